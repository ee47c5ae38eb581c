using UnityEngine;
using System.Collections;

namespace game {
/// <summary>
/// Враг на карте.Добавления функционала.
/// Добавления звуков в заготовку "CPeopeл"
/// "CPeople"   E_ENEMY_STATE.E_MOVE_TO_OBJECT -->"CEnemy.goToNextState()" вызов анимации смерти, звука
/// если враг стоит в зоне огня, что "CUnitController.scaryWorker" то 
/// враг проигрывает аниацию медиции и начинает двигатся в обратном направлении
/// </summary>
public class CEnemy : CPeople
{
	public bool is_mouse_enter;
	private GameObject weather_pos;///<позиция погоды, когда враг стоит в харкчевой балобоне 
	public E_WEATHER_STATES weather=E_WEATHER_STATES.E_SUN;
	/// <summary>
	/// Set once a weather effect is attached to this enemy; a set enemy is skipped by heroes and by
	/// getFreeEnemy.
	/// </summary>
	public bool weather_set{get;private set;}///<wenn enemy stop and destroing obects
	public E_ENEMY_STATE state=E_ENEMY_STATE.E_STAY;
	public int start_pos=-1;
	public int finish_pos=-1;
	/// <summary>
	/// Golem only: true means the next leg runs finish to start.
	/// </summary>
	private bool road_to=true;//перемещение от В2 до В1 и наоборот
	private bool need_show_arrow=true;
	
	public AudioClip create_enemy;///<звук  появление врага на карте
	public AudioClip kill_enemy;///<звук исчезновения врага 
	private E_ENEMY_TYPES enemy_type;
	// Use this for initialization
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		if(gameObject.GetComponent<AudioSource>() && CProfileManager.Instance)
		{
			gameObject.GetComponent<AudioSource>().volume = CProfileManager.Instance.current_profile.sound_volume;
			gameObject.GetComponent<AudioSource>().clip = create_enemy;
			gameObject.GetComponent<AudioSource>().Play();
		}   
	}
/// <summary>
/// коорицируем анимаци , обновления позиции погоды
/// </summary>
	void OnEnable()
	{
		// Runs on every enable, so the base setup and the "magic" idle state are applied again
		// each time the object is re-enabled.
		base.Start();
		setIdleState("magic");		
		weather_pos=CommonIncludes.getChildGameObject(gameObject,"weather_pos");
		weather_set=false;
	}
	
	// Update is called once per frame
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
		base.Update();
		if(state!=E_ENEMY_STATE.E_STAY)
			goToNextState();

		// Living enemies scare nearby workers on every frame; dead ones stop doing so.
		if(state!=E_ENEMY_STATE.E_DEATH)
			CUnitController.Instance.scaryWorker(gameObject);
	}
	
/// <summary>
/// Config the specified from, to and _type.
/// задание конечного и начального пути 
/// </summary>
/// <param name="from">From.</param>
/// <param name="to">To.</param>
/// <param name="_type">Type.</param>
	public void config(int from, int to,E_ENEMY_TYPES _type)
	{
		start_pos=from;//waypoins
		finish_pos=to;
		state=E_ENEMY_STATE.E_MOVE_TO_OBJECT;
		prefix_text="run_";
		// The route is given as waypoint indices, as chosen by EnemyBase.
		moveFromTo(from,to);
		enemy_type=_type;
	}
	
	/// <summary>
	/// Goes to next state.
	/// смена состаяний врага
	/// </summary>
	private void goToNextState()
	{
		switch (state)
		{
		case E_ENEMY_STATE.E_MOVE_TO_OBJECT:
			if(!isMoving)
			{
                    // Other enemy types stop at the end of the route and idle; a golem keeps
                    // walking back and forth between the two points.
                    if(enemy_type!=E_ENEMY_TYPES.ENEMY_GOLEM) //тип генерируется один раз
                    {
                        state=E_ENEMY_STATE.E_STAY;
                        setIdleState("magic");
                    }
                    else //голем идет вдоль карты в обоие стороны
                    {
                        if(road_to)
                            moveFromTo(finish_pos,start_pos);
                        else
                            moveFromTo(start_pos,finish_pos);
                        road_to=!road_to;
                    }
			}
			break;
		}
	}
	
	/// <summary>
	/// Deaths the state of the enemy.
	/// анимация смерти при убийстве врага
	/// </summary>
	public void deathEnemy ()
	{
		// Guards against double death, which would count the kill twice and start two destroy
		// coroutines.
		if(state==E_ENEMY_STATE.E_DEATH)
			return;
		state=E_ENEMY_STATE.E_DEATH;
		setIdleState("death");
		CInGameAwards.Instance.addProgress("enemy_kill",1);
		CLevelController.Instance.addInventoryObject("enemy_kill",1,false);
		if(gameObject.GetComponent<AudioSource>() && CProfileManager.Instance)
		{
			gameObject.GetComponent<AudioSource>().volume = CProfileManager.Instance.current_profile.sound_volume;
			gameObject.GetComponent<AudioSource>().clip = kill_enemy;
			gameObject.GetComponent<AudioSource>().Play();
		}
		StartCoroutine(destroyEnemy());
	}
/// <summary>
/// destroye the enemy.
/// </summary>
	IEnumerator destroyEnemy ()
	{
		// The delay lets the death animation and sound play before removal; removing it from the
		// controller also frees its spawn slot.
		yield return new WaitForSeconds(2.5f);
		CEnemyController.Instance.destroyEnemy(this);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Raises the mouse enter on this enemy event.
	/// метка над врагом , чтобы еговыделить на карте
	/// </summary>
	void OnMouseEnter()
	{
		if(CLevelController.Instance.isUIPanelVisible())
			return;
		is_mouse_enter=true;
		StartCoroutine(showArrow());
	}

	/// <summary>
	/// Показать стрелку врага, чтобы легко было его найти на карте
	/// </summary>
	/// <returns>The arrow.</returns>
	IEnumerator showArrow()
	{
		// Stops the arrow from restarting while it is already showing; mouse entries within 3
		// seconds are ignored.
		if(!need_show_arrow)
			yield break;
		need_show_arrow=false;
		if(CommonIncludes.getChildGameObject(gameObject,"arrow"))
			CommonIncludes.getChildGameObject(gameObject,"arrow").GetComponent<Animator>().Play("show",-1,0);
		yield return new  WaitForSeconds(3);
		need_show_arrow=true;
	}

/// <summary>
/// курсор ушел с врага
/// </summary>
	void OnMouseExit()
	{
		is_mouse_enter=false;
	}
	
	/// <summary>
	/// Gets the weather position.
	/// позиция для вставки ФЕИ
	/// </summary>
	/// <returns>The weather position.</returns>
	public Vector3 getWeatherPos()
	{
		return weather_pos.transform.position;
	}
	
	/// <summary>
	/// Sets the weather.
	/// </summary>
	public void setWeather()
	{
		if(CommonIncludes.getChildGameObject(gameObject,"arrow"))
			CommonIncludes.getChildGameObject(gameObject,"arrow").SetActive(false);
		// Turning the collider off also stops mouse enter and exit events for this enemy.
		gameObject.GetComponent<BoxCollider2D>().enabled=false;
		weather_set=true;
	}
}
}
