namespace game
{
	/// <summary>
	/// One entry of the level's inventory list. Whether it was shown on the bar is not kept.
	/// </summary>
	public class CInventoryObject
	{
		public string name = string.Empty;
		public int count;

		public CInventoryObject(string _name, int _count, bool _need_show)
		{
			name = _name;
			count = _count;
		}
	}
}
