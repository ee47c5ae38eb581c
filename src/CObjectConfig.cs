using System;
using UnityEngine;

namespace game
{
	/// <summary>
	/// Settings and state of a map object. Stages are numbered from 1 and -1 marks a retired
	/// object.
	/// </summary>
	[Serializable]
	public class CObjectConfig
	{
		public string name = string.Empty;
		/// <summary>
		/// Text key of the bubble title; "" shows no bubble.
		/// </summary>
		public string name_title = string.Empty;
		public Vector3 bubble_offset;
		public int current_stage = 1;
		public bool danger;
		public CStage[] arr_stage = new CStage[0];
		public CStageUpgrade upgrade_price = new CStageUpgrade();
		public int tmp_value1;
		public int tmp_value2;

		public CStage getCurrentStage()
		{
			return arr_stage[current_stage - 1];
		}

		/// <summary>
		/// The first stage with that name, or null when there is none.
		/// </summary>
		public CStage getStageByName(string _name)
		{
			foreach (CStage stage in arr_stage)
			{
				if (stage.stage_name == _name)
					return stage;
			}
			return null;
		}

		/// <summary>
		/// Makes the first stage with that name current; an unknown name leaves the stage as it is.
		/// </summary>
		public void setStageByName(string _name)
		{
			for (int i = 0; i < arr_stage.Length; i++)
			{
				if (arr_stage[i].stage_name == _name)
				{
					current_stage = i + 1;
					return;
				}
			}
		}
	}
}
