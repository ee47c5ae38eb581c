/*
 * Holds per-level settings edited in the inspector, which CLevelController copies in its Start,
 * and publishes itself as Instance when enabled. Gold_time asks the level list for the gold time
 * of the level CGameController reports as current.
 */
using UnityEngine;
using System.Collections.Generic;

namespace game
{
public class CLevelConfig : MonoBehaviour
{
	[System.Serializable]
	public class Skill
	{
		public E_SKILL_TYPE skill;
		public float reloadTime = 40f;
	}

	/// <summary>
	/// Set in OnEnable, so the most recently enabled config is the one every reader sees; nothing
	/// here clears it.
	/// </summary>
	public static CLevelConfig Instance {get; private set;}

	[Header("Upgrade")]
	public int mill_upgrade_count = 0;
	public int mine_upgrade_count = 0;
	public int lumbercamp_upgrade_count = 0;
	public int fairy_upgrade_count = 0;
	public int atelier_upgrade_count = 0;
	
	[Header("Extra Lock")]
	public bool ground_mill_lock;
	public bool ground_mine_lock;
	public bool ground_lumbercamp_lock;
	public bool ground_fairy_lock;
	public bool water_mill_lock;
	public bool water_mine_lock;
	public bool water_lumbercamp_lock;
	public bool water_fairy_lock;
	
	[Header("Resource")]
	public CResource start_resorce;

	[Header("Objectives")]
	public List<CObective> objectives;

	[Header("Craft")]
	public List<CCraftConfig> craft_objects;

	[Header("Dialog")]
	public string dialog_left_name;
	public string dialog_right_name;
	public string dialog_key;
	public bool dialog_left_first = true;

	[Header("Skills")]
	public List<Skill> skills;

	[Header("Worker count")]
	public int max_worker_count = 2;
	
	[Header("MUSIC")]
	public LEVEL_MUSIC_TYPE music;

	[Header("CARTOON")]
	public string next_cartoon = string.Empty;

	[Header("Level Timing")]
	private float gold_time = 3 * 60;

	void OnEnable()
	{
		Instance = this;
	}

    public float Gold_time
	{
       get
       {
          // Without a level list the value is 3*60 = 180. With one, CGameController.Instance must
          // exist, because its current_level is read.
          if (!CLevelsConfig.Instance) return 3*60;
          return CLevelsConfig.Instance.getGoldTime(CGameController.Instance.current_level);
       }
	}
}
}
