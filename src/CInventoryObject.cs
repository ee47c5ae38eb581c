namespace game
{
	/// <summary>
	/// One entry of the level's inventory list; need_show tells whether it was added to the bar.
	/// </summary>
	public class CInventoryObject
	{
		public string name = string.Empty;
		public int count;
		public bool need_show;

		public CInventoryObject(string _name, int _count, bool _need_show)
		{
			name = _name;
			count = _count;
			need_show = _need_show;
		}
	}
}
