using System;
using System.Collections.Generic;

namespace game
{
	/// <summary>
	/// What a finished stage gives. income_object_hide goes to the inventory without showing in
	/// the bar.
	/// </summary>
	[Serializable]
	public class CStageIncome
	{
		public CResource income_res = new CResource();
		public List<CObjectCount> income_object = new List<CObjectCount>();
		public List<CObjectCount> income_object_hide = new List<CObjectCount>();

		/// <summary>
		/// Only resources and shown objects count, as the bubble shows only those.
		/// </summary>
		public bool isNotEmpty()
		{
			return income_res.isNotNull() || income_object.Count > 0;
		}
	}
}
