using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace game{
/// <summary>
/// квадрат ,в котором враг появляеться каждые timer
/// from -to определлюьт промежуток появление вдоль одой линии , так как xy любая линии
/// используя для задание Update condition,при которой квадаривае отключаеться
/// <para>condition будте перевен в true если будет используеться</para>
/// </summary>
	[System.Serializable]
public class EnemyBase
	{
		public GameObject from;///<левый краю квадарта, вдоль которого враг будет передвигатся
		public GameObject to;
		
		public bool enable=true;
		
		public E_ENEMY_TYPES enemy_type;
		public CUniversalObject respawn_object;///<здания , если оно разширяет свой радиус появления врага
		
		/// <summary>
		/// This counts living enemies from this base; spawning stops at max_count until a death
		/// calls removeEnemy.
		/// </summary>
		public int current_count=0;
		public int max_count=1;
		public float timer=30;
		public float start_timer=10;
		public int from_near_point{get; private set;}///<первоначальная опорная точка маршрута врага
		public int to_near_point{get;private set;}
		
		public IEnumerator moveNextEnemy()
	{
		while(enable)
		{
			// The first enemy appears only after a full timer; start_timer is not used here.
			yield return new WaitForSeconds(timer);
			if(current_count<max_count)
			{
				current_count++;//количество врагов в текущей мере
				GameObject new_enemy;
				if(enemy_type==E_ENEMY_TYPES.ENEMY_SPIRIT)
					new_enemy=Object.Instantiate(Resources.Load("spirit")) as GameObject;
				else if(enemy_type==E_ENEMY_TYPES.ENEMY_GOBLIN)
					new_enemy=Object.Instantiate(Resources.Load("goblin")) as GameObject;
				else
					new_enemy=Object.Instantiate(Resources.Load("golem")) as GameObject;
					
				new_enemy.GetComponent<CEnemy>().setCurrentPosition(from.transform.position);//начальная позиция
				from_near_point=CWaypoins.Instance.getNearPoint(from.transform.position);//определим точки с которой и к которой враг будет движеться
                    to_near_point = CWaypoins.Instance.getNearPoint(to.transform.position);
				//waypoin  to- from
				yield return new WaitForSeconds(0.5f);//wait for instantiate
					new_enemy.GetComponent<CEnemy>().config(from_near_point,to_near_point,enemy_type );//враг начинает выполнение  E_ENEMY_STATE.E_MOVE_TO_OBJECT
				// The enemy is listed only after the delay, so one that is destroyed during those
				// 0.5 s is never added.
				CEnemyController.Instance.enemy.Add(new_enemy.GetComponent<CEnemy>());
			}
		}
	}
	
/// <summary>
/// при избиении врага закончить создания других врагов
/// </summary>
	public void removeEnemy()
	{
		current_count--;
	}
		
	}
/// <summary>
/// Контроллер врагов
/// </summary>
public class CEnemyController : MonoBehaviour 
{
		public static CEnemyController Instance{get;private set;}
		private void OnEnable()
		{
			Instance=this;
		}

 
		public List<EnemyBase> enemies_base;
		public List<CEnemy> enemy=new List<CEnemy>();
		
		void Start () 
		{
			foreach(EnemyBase eb in enemies_base)
				StartCoroutine(eb.moveNextEnemy()); //для каждого отдельменного квадарта запускаем корватину создания врагов
		}
		
		
/// <summary>
/// уничтожения врага
/// </summary>
/// <param name="_enemy">Enemy.</param>
		public void destroyEnemy(CEnemy _enemy)
		{
			foreach(EnemyBase eb in enemies_base)
				if(eb.from_near_point==_enemy.start_pos) //проверяем какой квадранд был использован для перемешения врага
				{
					eb.removeEnemy();
					break;
				}
			enemy.Remove(_enemy);
		}
		
/// <summary>
/// при разширение  рудники и посевного поля, при это сокращаются квадрант откуда может приходить враг
/// если закончить рудник , то кванрант откуда выходит враг открывается снова
/// </summary>
		void Update () 
		{
			foreach(EnemyBase eb in enemies_base)
			{
			// Once the linked building is no longer dangerous, the base is disabled for good; the
			// loop in moveNextEnemy ends when enable is false, since StopCoroutine gets a new
			// enumerator here.
			if(eb.respawn_object && !eb.respawn_object.config.danger)
			{
				eb.enable=false;
				eb.max_count=0;
				StopCoroutine(eb.moveNextEnemy());
			}
			}
		}
		
		/// <summary>
		/// Gets the free enemy.
		/// вернем первого врага, которого не погменяли , чтобы создать на его место феи
		/// </summary>
		/// <returns>The free enemy.</returns>
		public CEnemy getFreeEnemy()
		{
			foreach(CEnemy e in enemy)
				if(!e.weather_set) // не испльзуеться для погоды
					return e;
			
			return null;
		}
		
}
}
