using UnityEngine;
using System.Collections.Generic;

namespace game
{
	/// <summary>
	/// Medal thresholds of the awards, set in the scene under names such as "craft_ready_gold".
	/// </summary>
	public class CAwardLevelsHolder : MonoBehaviour
	{
		[System.Serializable]
		public class AwardLevel
		{
			public string name = string.Empty;
			/// <summary>
			/// Total the profile must reach for this medal.
			/// </summary>
			public int level;
		}

		public static CAwardLevelsHolder Instance {get; private set;}

		public List<AwardLevel> award_levels = new List<AwardLevel>();

		void OnEnable()
		{
			Instance = this;
			// Made once before the first scene, and kept across scenes.
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// The threshold listed under that name; a name not listed gives int.MaxValue, a total no
		/// award reaches.
		/// </summary>
		public int getLevelByName(string _name)
		{
			foreach (AwardLevel award_level in award_levels)
			{
				if (award_level.name == _name)
					return award_level.level;
			}
			return int.MaxValue;
		}
	}
}
