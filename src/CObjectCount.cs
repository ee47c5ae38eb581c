using System;

namespace game
{
	/// <summary>
	/// A number of inventory objects of one name, such as 3 "rag".
	/// </summary>
	[Serializable]
	public class CObjectCount
	{
		public string object_name = string.Empty;
		public int count;

		public CObjectCount(string _object_name, int _count)
		{
			object_name = _object_name;
			count = _count;
		}
	}
}
