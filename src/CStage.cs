using System;
using UnityEngine;

namespace game
{
	/// <summary>
	/// One stage of a map object: who works it, what it costs and gives, its sounds and
	/// animations, and which stage comes next.
	/// </summary>
	[Serializable]
	public class CStage
	{
		public string stage_name = string.Empty;
		/// <summary>
		/// Text key of the bubble title; "-" or "" shows the object's name_title instead.
		/// </summary>
		public string stage_title = string.Empty;
		public int worker_count;
		public E_PEOPLE_TYPE worker_type;
		/// <summary>
		/// The weather the stage waits for; E_NULL_WEATHER means none, and the stage is started by
		/// a click.
		/// </summary>
		public E_WEATHER_STATES weather = E_WEATHER_STATES.E_NULL_WEATHER;
		public float work_time;
		/// <summary>
		/// Above 0, the stage ends by itself after that many seconds.
		/// </summary>
		public float stage_time;
		public bool not_press;
		public bool start_danger;
		public bool end_danger;
		public AudioClip sound;
		public AudioClip end_stage_sound;
		public CStageNeed need = new CStageNeed();
		public CStageIncome income = new CStageIncome();
		public CStageAnimation animation = new CStageAnimation();
		public CLinkedObject linked_object = new CLinkedObject();
		/// <summary>
		/// Award key counted when the stage ends; "" counts nothing.
		/// </summary>
		public string award_progress = string.Empty;
		/// <summary>
		/// Name of a SpecificFunctions method invoked when the stage ends; "" calls nothing.
		/// </summary>
		public string specific_function = string.Empty;
		/// <summary>
		/// 1-based next stage; -1 or past the last stage retires the object, 0 goes to
		/// next_stage_name.
		/// </summary>
		public int next_stage;
		public string next_stage_name = string.Empty;
		public bool last_stage_visible;
		public string worker_animation = string.Empty;
		public string worker_postfix_animation = string.Empty;
		public Vector3 weather_offset;
		public Vector3 bubble_offset;
	}
}
