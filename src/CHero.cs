using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace game{
/// <summary>
/// Герой на карте из CPeople добвляються функционал в забивание врага
/// </summary>
	public class CHero : CPeople
	{
		public E_PEOPLE_TYPE hero_type=E_PEOPLE_TYPE.E_HERO;
		public string dance_anim="happy";
		private E_HERO_STATE state;
		private bool is_fight_state=false;
		private float work_max_timer=1;
		private float wait_after_max_timer=0;
		private float wait_after_current_timer=0;
		private float work_current_timer=0;
		private CUniversalObject target;
		private Slider timing_slider;
		private Vector3 castle_offset; //начальная точка создани героя
		public AudioClip attack_enemy_sound;//sound fightening with enemy
		private AudioSource audio_source;
		
		// Use this for initialization
		void Start ()
		{
			base.Start();
			
			if(CommonIncludes.getChildGameObject(gameObject,"timing"))
			{
				timing_slider=CommonIncludes.getChildGameObject(gameObject,"timing").GetComponent<Slider>();
				timing_slider.gameObject.SetActive(false);
			}
			setIdleState("stay");	
			
			castle_offset=transform.position;
			audio_source=gameObject.AddComponent<AudioSource>();
			audio_source.clip=attack_enemy_sound;
			audio_source.loop=true;
			if(CSoundManager.Instance)
			audio_source.volume=CSoundManager.Instance.sound_volume;
		}
		
		// Update is called once per frame
		void Update ()
		{
			base.Update();
			// While fighting, state changes are frozen; the fight coroutine resumes them.
			if(state!=E_HERO_STATE.E_HERO_WAIT && !is_fight_state)
				goToNextState();
		}
		
		void OnGUI()
		{
			if(state==E_HERO_STATE.E_HERO_WORK && timing_slider!=null && timing_slider.IsActive())
			{
				timing_slider.value=work_current_timer/work_max_timer;


			}

		}
		
		/// <summary>
		/// Gets the current state.
		/// </summary>
		/// <returns>The current state.</returns>
		public E_HERO_STATE getCurrentState()
		{
			return state;
		}

		/// <summary>
		/// Sets the dance state.
		/// после окончания погоды герои начинают наслаждатся погодой
		/// </summary>
		public void setDanceState()
		{
			state=E_HERO_STATE.E_HERO_PROBLEM_STOP;
			setIdleState(dance_anim);
		}
		
		/// <summary>
		/// Adds the target. добавить строение , который герой начнет забивать
		/// </summary>
		/// <param name="_target">Target.</param>
		public void addTarget	(CUniversalObject _target)
		{
			
			target=_target;
			prefix_text="run_";
			moveTo(target.getPlacePos(),target.getOffsetPosition());
			state=E_HERO_STATE.E_HERO_MOVE_TO_OBJECT;
		}

		/// <summary>
		/// Gets the target.
		/// </summary>
		/// <returns>The target.</returns>
		public CUniversalObject getTarget()
		{
			return target;
		}
		
		public void removeTarget(CUniversalObject _target)
		{

			if(target==_target)
			{
				if(timing_slider!=null)
					timing_slider.gameObject.SetActive(false);
				state=E_HERO_STATE.E_HERO_WAIT_AFTER;
				setIdleState();//stay
				target=null;
				work_current_timer=0; //the next job starts its timer from zero
			}
		}
		
		/// <summary>
		/// A hero walking home can be given new work.
		/// </summary>
		public bool isFreeState()//check, wether hero has something else to do
		{
			return (state==E_HERO_STATE.E_HERO_WAIT || state==E_HERO_STATE.E_HERO_WAIT_AFTER || state==E_HERO_STATE.E_HERO_MOVE_FROM )&& !is_fight_state;
		} 
		
	
	/// <summary>
	/// Goes to next state.
	/// Поэтапно описываются герой в переходный state
	/// </summary>
	/// <returns><c>true</c>, if to next state was gone, <c>false</c> otherwise.</returns>
		private bool goToNextState()
		{
			switch (state)
			{
			case E_HERO_STATE.E_HERO_MOVE_TO_OBJECT:
				if(!isMoving)
				{
					
					// Reaching the spot always enters work, even with no target; with a null
					// target the work branch times out without giving income.
					state=E_HERO_STATE.E_HERO_WORK;
					if(target)
					{
						nextAnim(target.gameObject.transform.position);// перемещать героя в ту сторону, где стоять цель
						if(target.getWorkerAnim()!=string.Empty)
						{
							if(target.getWorkerPostfixAnim()!=string.Empty)
								setStaticState(target.getWorkerAnim(),target.getWorkerPostfixAnim());
							else
								setStaticState(target.getWorkerAnim());
						}
						work_max_timer=target.getWorkTime(); //запустить таймер забивания
						target.startWorking();
						// A work time of zero or less finishes on the next frame, so the slider is
						// not shown.
						if(work_max_timer>0 && timing_slider!=null)
							timing_slider.gameObject.SetActive(true);
					}	
				}
				break;
				
			case E_HERO_STATE.E_HERO_WORK:
				work_current_timer+=Time.deltaTime; // контроллер времени работы героя
				if(work_current_timer>=work_max_timer) // работа с объектом закончена
				{
					work_current_timer=0;
					if(target)
					{
						CStageIncome current_income=target.getCurrentStageIncome(); // добоыить доход объекта
						if(current_income!=null)
						{
							CLevelController.Instance.addResource(current_income.income_res,true);

							foreach(CObjectCount count in current_income.income_object)
                            {

                              
								CLevelController.Instance.addInventoryObject(count.object_name,count.count,true);
                                
                            } // добавить возможнный артефакт
						
						}
						state=E_HERO_STATE.E_HERO_WAIT_AFTER;
						setIdleState("stay");
						target.finishWorking();//анмация герои готов
						target=null;
					}	
					if(timing_slider!=null)
						timing_slider.gameObject.SetActive(false);
				}
				break;
				
			case E_HERO_STATE.E_HERO_WAIT_AFTER:
				wait_after_current_timer+=Time.deltaTime;
				// wait_after_max_timer is 0, so the hero heads home on the very next frame.
				if(wait_after_current_timer>=wait_after_max_timer) // возаращееться на начальную точку через таймаут
				{
					wait_after_current_timer=0;
					state=E_HERO_STATE.E_HERO_MOVE_FROM;
					prefix_text="run_";
					moveTo(CWaypoins.Instance.getNearPoint(castle_offset),castle_offset);
				
				}

				break;
			case E_HERO_STATE.E_HERO_MOVE_FROM:
				if(!isMoving)
				{
					setIdleState("stay"); //появляеться на начальной точке
					// Back home in E_HERO_WAIT the hero is free again, and Update stops calling
					// goToNextState.
					state=E_HERO_STATE.E_HERO_WAIT;
				}
				break;
			}
			return false;
		}

/// <summary>
/// инициалиация начального смещения , когда все герои появились на карте
/// </summary>
	public void setCastleOffset (Vector3 _offset)
	{
		castle_offset=_offset;
	}
	
	//warrior, witch
	public IEnumerator fightWithEnemy(CEnemy enemy)
	{
		// Only one hero can take on a given enemy; setWeather marks it as claimed straight away.
		if(enemy.weather_set)
			yield break;
		enemy.setWeather();
		string tmp_prefix=prefix_text;
		bool was_moving=isMoving; //a hero standing still stays still after the fight
		pauseMove(true);
		if(hero_type!=E_PEOPLE_TYPE.E_WOMAN_HERO)//warrior atack?magic stick
			setStaticState("attack_");
		else
			setStaticState("magic_");
		is_fight_state=true;
		audio_source.Play();	
		// The enemy dies at the start of the fight; the 1.8 s wait only holds the attack pose and
		// sound.
		enemy.deathEnemy();
		yield return new WaitForSeconds(1.8f);
		audio_source.Stop();	
		is_fight_state=false;
		// Brings back the movement animation prefix that was in use before the fight.
		setStaticState(tmp_prefix);
		pauseMove(!was_moving);
	}
		
}
}
