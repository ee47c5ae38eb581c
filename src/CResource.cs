using System;

namespace game
{
	/// <summary>
	/// An amount of each resource. The constructor takes them in RESOURCE_TYPE order: food, wood,
	/// gold, crystal, repute; no amount of crystal is kept.
	/// </summary>
	[Serializable]
	public class CResource
	{
		public int food;
		public int wood;
		public int gold;
		public int repute;

		public CResource()
		{
		}

		public CResource(int _food, int _wood, int _gold, int _crystal, int _repute)
		{
			food = _food;
			wood = _wood;
			gold = _gold;
			repute = _repute;
		}

		/// <summary>
		/// E_CRYSTAL and E_NONE_RESOURCE have no amount and give 0.
		/// </summary>
		public int get(RESOURCE_TYPE _type)
		{
			switch (_type)
			{
				case RESOURCE_TYPE.E_FOOD: return food;
				case RESOURCE_TYPE.E_WOOD: return wood;
				case RESOURCE_TYPE.E_GOLD: return gold;
				case RESOURCE_TYPE.E_REPUTE: return repute;
			}
			return 0;
		}

		public void add(RESOURCE_TYPE _type, int _count)
		{
			switch (_type)
			{
				case RESOURCE_TYPE.E_FOOD: food += _count; break;
				case RESOURCE_TYPE.E_WOOD: wood += _count; break;
				case RESOURCE_TYPE.E_GOLD: gold += _count; break;
				case RESOURCE_TYPE.E_REPUTE: repute += _count; break;
			}
		}

		public void add(CResource _res)
		{
			food += _res.food;
			wood += _res.wood;
			gold += _res.gold;
			repute += _res.repute;
		}

		/// <summary>
		/// No clamp at zero: callers check isLargerThan first.
		/// </summary>
		public void remove(CResource _res)
		{
			food -= _res.food;
			wood -= _res.wood;
			gold -= _res.gold;
			repute -= _res.repute;
		}

		/// <summary>
		/// True when every amount is 0.
		/// </summary>
		public bool isNull()
		{
			return food == 0 && wood == 0 && gold == 0 && repute == 0;
		}

		public bool isNotNull()
		{
			return !isNull();
		}

		/// <summary>
		/// True when every amount is at least the one in _need; equal amounts are enough.
		/// </summary>
		public bool isLargerThan(CResource _need)
		{
			return food >= _need.food && wood >= _need.wood && gold >= _need.gold && repute >= _need.repute;
		}
	}
}
