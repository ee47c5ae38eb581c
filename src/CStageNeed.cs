using System;
using System.Collections.Generic;

namespace game
{
	/// <summary>
	/// The price of a stage: resources and inventory objects.
	/// </summary>
	[Serializable]
	public class CStageNeed
	{
		public CResource need_res = new CResource();
		public List<CObjectCount> need_object = new List<CObjectCount>();

		public bool isNotEmpty()
		{
			return need_res.isNotNull() || need_object.Count > 0;
		}
	}
}
