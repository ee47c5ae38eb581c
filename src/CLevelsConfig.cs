using UnityEngine;
using System.Collections.Generic;

namespace game
{
	/// <summary>
	/// Gold-medal times of all levels, set in the scene; not to be confused with the per-level
	/// CLevelConfig.
	/// </summary>
	public class CLevelsConfig : MonoBehaviour
	{
		[System.Serializable]
		public class GoldTime
		{
			public int level;
			/// <summary>
			/// Seconds the gold medal lasts on that level.
			/// </summary>
			public float time = 3 * 60;
		}

		public static CLevelsConfig Instance {get; private set;}

		public List<GoldTime> gold_times = new List<GoldTime>();

		void OnEnable()
		{
			Instance = this;
			// Made once before the first scene, and kept across scenes.
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// The listed time of the level id (such as 3, 103 or 1003); a level not listed gets 180 s.
		/// </summary>
		public float getGoldTime(int level)
		{
			foreach (GoldTime gold_time in gold_times)
			{
				if (gold_time.level == level)
					return gold_time.time;
			}
			return 3 * 60;
		}
	}
}
