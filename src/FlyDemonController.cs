/*
 * Watches the parent CUniversalObject's stage config every frame. The first time the current stage
 * is named "fly1" or "fly2", it starts a coroutine that finishes that stage's left objects after 4
 * seconds and its right objects 4 seconds later. Start must fetch config before Update reads it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace game
{
	public class FlyDemonController : MonoBehaviour
	{
		
	

		[Header("Stage1")]
		public List<CUniversalObject> stage1_left;
		public List<CUniversalObject> stage1_right;
		[Header("Stage2")]
		public List<CUniversalObject> stage2_left;
		public List<CUniversalObject> stage2_right;

		
		/// <summary>
		/// One-shot latches, so each stage's coroutine starts only once even though the stage name
		/// keeps matching frame after frame.
		/// </summary>
		bool stage1_ready = false;
		bool stage2_ready = false;
		
		//private
		CObjectConfig config;
		//private end
		
		void Start ()
		{
					config=gameObject.GetComponentInParent<CUniversalObject>().config;
		}

		void Update ()
		{
			if(config.current_stage>0){
				if(config.getCurrentStage().stage_name=="fly1"&&!stage1_ready){
					stage1_ready=true;
					StartCoroutine(fall(stage1_left,stage1_right));
				}
				if(config.getCurrentStage().stage_name=="fly2"&&!stage2_ready){
					stage2_ready=true;
					StartCoroutine(fall(stage2_left,stage2_right));
				}
			}
		}
		/// <summary>
		/// Called only from Update: 4 s wait, left group finished, another 4 s, right group
		/// finished, 8 s in all.
		/// </summary>
		IEnumerator fall(List<CUniversalObject> left,List<CUniversalObject> right){
			yield return new WaitForSeconds(4f);
			foreach(CUniversalObject obj in left){
				obj.finishWorking();
			}
			yield return new WaitForSeconds(4f);
			foreach(CUniversalObject obj in right){
				obj.finishWorking();
			}
		}
	}
}
