/*
 * Runs one level's economy and UI: the player's resources and inventory, the four resource Text
 * fields, floating income labels, the list of placed objects with their waypoints' danger flags,
 * and the end-of-level sequence of fireworks, artefact panel and results panel. Other scripts
 * reach it through Instance, which OnEnable sets along with empty containers. Start then loads
 * starting resources and upgrade counts from CLevelConfig and adds the AudioSource that the add
 * and completion sounds reuse. Update adds to time_taken, counts down to the results panel, opens
 * the pause menu on Escape and handles debug keys when cheats are on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace game
{
public class CLevelController : MonoBehaviour
{
	public Text food_text;
	public Text wood_text;
	public Text gold_text;
	public Text repute_text;
	public Image build_panel;

	/// <summary>
	/// Inspector defaults, replaced in Start by the CLevelConfig values whenever a config exists.
	/// </summary>
	public int mill_upgrade_count = 2;
	public int mine_upgrade_count = 2;
	public int lumbercamp_upgrade_count = 2;
	public int fairy_upgrade_count = 0;
	public int atelier_upgrade_count = 0;

	public static CLevelController Instance {get; private set;}
	/// <summary>
	/// Running total of everything added during the level. removeResource does not subtract from
	/// it, unlike the spendable resource.
	/// </summary>
	public CResource all_level_resource {get; private set;}
	public List<CUniversalObject> objects_list {get; private set;}
	public float time_taken {get; private set;}
	/// <summary>
	/// Counts only food, wood and gold gains; both add methods leave repute out.
	/// </summary>
	public int resource_collected { get; private set; }
	public int buildings_built { get; private set; }
	
	private CResource resource;
	private List<CInventoryObject> inventory_list;
	public bool mouse_with_weather;
	private CUniversalObject current_press_object;
	/// <summary>
	/// -1 means idle. setLevelComplete sets it to 0, which starts the count toward the results
	/// panel.
	/// </summary>
	private float firework_timer = -1f;

	public Button tmp_go_to_map;
	/// <summary>
	/// Replaced in Start by the game controller's setting when one exists.
	/// </summary>
	private bool CHEATS = true;

	private GameObject level_results_panel;
	private GameObject in_game_menu_panel;
	
    private Animator fireworks;
	/// <summary>
	/// Seconds between the fireworks starting and the results panel opening. An artefact award adds
	/// 2, making 5.
	/// </summary>
	private float time_to_show_level_results = 3f;
	private bool is_level_complete;

	public AudioClip add_resource_clip;
	public AudioClip add_inventory_clip;
	public AudioClip end_level_clip;

	void OnEnable()
	{
		Instance = this;
		resource = new CResource();
		all_level_resource = new CResource();
		objects_list = new List<CUniversalObject>();
		inventory_list = new List<CInventoryObject>();
	}

	public int getResourceByType(RESOURCE_TYPE type)
	{
		return resource.get(type);
	}

	public CResource getResource()
	{
		return resource;
	}

	/// <summary>
	/// A count of zero returns before any change, label or sound. The sound plays through the
	/// AudioSource that Start adds to this object.
	/// </summary>
	public void addResourceByType(RESOURCE_TYPE type, int count, bool need_show = true)
	{
		if (count == 0)
			return;

		resource.add(type, count);
		this.all_level_resource.add(type,count);

		updateResourceStrings();
		if (type != RESOURCE_TYPE.E_REPUTE) //game statistics
			resource_collected += count;

		if (need_show)
			showIncomeText (type, count);

		AudioSource source = gameObject.GetComponent<AudioSource> ();
		if (CSoundManager.Instance)
			source.volume = CSoundManager.Instance.sound_volume;
		else source.volume = 1f;

		source.clip = add_resource_clip;
		source.Play ();
	}

	/// <summary>
	/// An empty bundle (isNull) returns early. Each of the four types gets its own label, and
	/// showIncomeText skips types with zero.
	/// </summary>
	public void addResource(CResource res, bool need_show = true)
	{
		if (res.isNull())
			return;
		resource.add(res);
		this.all_level_resource.add(res);
		updateResourceStrings();
		resource_collected += res.food + res.wood + res.gold;

		if (need_show)
		{
			showIncomeText(RESOURCE_TYPE.E_FOOD, res.food);
			showIncomeText(RESOURCE_TYPE.E_WOOD, res.wood);
			showIncomeText(RESOURCE_TYPE.E_GOLD, res.gold);
			showIncomeText(RESOURCE_TYPE.E_REPUTE, res.repute);
		}

		AudioSource source = gameObject.GetComponent<AudioSource> ();
		if (CSoundManager.Instance)
			source.volume = CSoundManager.Instance.sound_volume;
		else source.volume = 1f;

		source.clip = add_resource_clip;
		source.Play ();
	}

	/// <summary>
	/// Loads a fresh IncomeText prefab for each call and places it at CUnitController's
	/// door_position, converted by interfacePosition. The label destroys itself when its animation
	/// ends.
	/// </summary>
	private void showIncomeText(RESOURCE_TYPE type, int count)
	{
		if (count == 0)
			return;

		GameObject income_text = (GameObject)Instantiate(Resources.Load("IncomeText"));
		income_text.transform.SetParent(this.transform);

		Vector3 pos = interfacePosition (CUnitController.Instance.door_position);
		StartCoroutine(income_text.GetComponent<CIncomeText>().show(count, type, pos));
	}

	public void addRandomRes(Vector3 pos)
	{
		// The integer Random.Range excludes its maximum, so only the first two enum values can
		// come out. count is 20, 25, 30, 35, 40 or 45.
		RESOURCE_TYPE res =  (RESOURCE_TYPE)Random.Range(0,2);
		int count = Random.Range (0, 6) * 5 + 20;
		// The label for this amount is shown here, at pos, in place of the one at the door.
		addResourceByType(res, count, false);

		GameObject income_text = (GameObject)Instantiate(Resources.Load("IncomeText"));
		income_text.transform.parent = this.transform;

		StartCoroutine(income_text.GetComponent<CIncomeText>().show(count, res, pos));
	}

	/// <summary>
	/// Only the spendable amounts drop; all_level_resource and resource_collected keep their
	/// totals.
	/// </summary>
	public void removeResource(CResource res)
	{
		resource.remove(res);
		updateResourceStrings();
	}
	
	// Use this for initialization
	void Start()
	{
		// OnEnable has already built empty containers. When a config exists, its starting
		// resources replace the empty bundle before the texts are filled below.
		if (CLevelConfig.Instance)
		{
			resource = CLevelConfig.Instance.start_resorce;
			mill_upgrade_count = CLevelConfig.Instance.mill_upgrade_count;
			mine_upgrade_count = CLevelConfig.Instance.mine_upgrade_count;
			lumbercamp_upgrade_count = CLevelConfig.Instance.lumbercamp_upgrade_count;
			fairy_upgrade_count = CLevelConfig.Instance.fairy_upgrade_count;
			atelier_upgrade_count = CLevelConfig.Instance.atelier_upgrade_count;
		}

        // Without a profile manager, difficulty is 0 and the timer background shows; only
        // difficulty 1 shows the no-timer one.
        int difficulty = CProfileManager.Instance ? CProfileManager.Instance.current_profile.getProperty("difficulty") : 0;
		GameObject.Find("bg_top_timer").SetActive (difficulty != 1);
		GameObject.Find("bg_top_no_timer").SetActive (difficulty == 1);

		// Added once here and reused by every sound call in this class. Loop is off, so each clip
		// plays once.
		AudioSource source = gameObject.AddComponent<AudioSource> ();
		source.loop = false;

		food_text.text = resource.food.ToString();
		wood_text.text = resource.wood.ToString();
		gold_text.text = resource.gold.ToString();
		repute_text.text = resource.repute.ToString();


		if (CommonIncludes.getChildGameObject(gameObject, "fireworks"))
		{
			fireworks = CommonIncludes.getChildGameObject(gameObject, "fireworks").GetComponent<Animator>();
			fireworks.gameObject.SetActive(false);
		}

		if (CommonIncludes.getChildGameObject(gameObject, "level_number_text") && TextReplaceController.instance && CGameController.Instance)
		{
			int tmp_level = 0;
			if (CGameController.Instance)
				tmp_level = CGameController.Instance.current_level;

			// Example: level 105 gives "5(A)", level 1007 gives "7(B)", and level 100 gives just
			// "0".
			string level_str = (tmp_level % 100).ToString();
			if (tmp_level > 100)
				level_str += (tmp_level > 1000) ? "(B)" : "(A)";
			CommonIncludes.getChildGameObject(gameObject, "level_number_text").GetComponent<Text>().text = TextReplaceController.instance.getTextWithParameter<string>("Level", level_str);
		}

		level_results_panel = CommonIncludes.getChildGameObject(gameObject, "level_result_panel");
		in_game_menu_panel = CommonIncludes.getChildGameObject(gameObject, "in_game_menu");

		if (CGameController.Instance)
		{
			CHEATS = CGameController.Instance.GAME_PLAY_CHEATS;
		}

		setAllSoundVolume();
	}

	// Update is called once per frame
	void Update()
	{
		time_taken += Time.deltaTime;

		// The timer only counts while it is non-negative. Resetting it to -1 before opening the
		// panel makes the panel open only once.
		if (firework_timer >= 0)
		{
			firework_timer += Time.deltaTime;
			if (firework_timer > time_to_show_level_results)
			{
				firework_timer = -1;
				showLevelResultPanel();
			}
		}

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			showInGameMenu(true);
		}

		// Debug keys: 1 to 4 add 50 of a resource, 5 to 7 add one inventory item, Q saves award
		// results, C wipes and saves the profile, and keypad Enter completes the level.
		if (CHEATS)
		{
			if (Input.GetKeyUp(KeyCode.Alpha1))
			{
				addResourceByType(RESOURCE_TYPE.E_FOOD, 50);
			}

			if (Input.GetKeyUp(KeyCode.Alpha2))
			{
				addResourceByType(RESOURCE_TYPE.E_WOOD, 50);
			}

			if (Input.GetKeyUp(KeyCode.Alpha3))
			{
				addResourceByType(RESOURCE_TYPE.E_GOLD, 50);
			}

			if (Input.GetKeyUp(KeyCode.Alpha4))
			{
				addResourceByType(RESOURCE_TYPE.E_REPUTE, 50);
			}

			if (Input.GetKeyUp(KeyCode.Alpha5))
			{
                addInventoryObject("crystals", 1, true);
			}

			if (Input.GetKeyUp(KeyCode.Alpha6))
			{
				addInventoryObject("rag", 1, true);
			}

			if (Input.GetKeyUp(KeyCode.Alpha7))
			{
				addInventoryObject("fairy", 1, true);
			}

			if (Input.GetKeyUp(KeyCode.Q))
			{
				CInGameAwards.Instance.saveResults();
			}

			if (Input.GetKeyUp(KeyCode.C)) //clear profile
			{
				CProfileManager.Instance.current_profile.removeAllProperty();
				CProfileManager.Instance.saveProfile();
			}

			if (Input.GetKeyUp(KeyCode.KeypadEnter))
			{
				setLevelComplete();
			}
		}
	}

	private void updateResourceStrings()
	{
		food_text.text = resource.food.ToString();
		wood_text.text = resource.wood.ToString();
		gold_text.text = resource.gold.ToString();
		repute_text.text = resource.repute.ToString();
	}

	//--------------------------------------------------------------
	public void addObject(CUniversalObject _obj)
	{
		// Marks the object's waypoint as dangerous at once; only updatePointDanger ever sets the
		// flag back to false.
		if (_obj.config.danger)
			CWaypoins.Instance.getPoint(_obj.place_pos).setDanger(true);
		objects_list.Add(_obj);
	}

	/// <summary>
	/// Recomputes a waypoint's flag from the list as it stands at call time. The flag is true if
	/// any listed object at that place is dangerous, and false otherwise.
	/// </summary>
	public void updatePointDanger(int _place_pos)
	{
		foreach (CUniversalObject obj in objects_list)
		{
			if (obj.place_pos == _place_pos && obj.config.danger)
			{
				CWaypoins.Instance.getPoint(_place_pos).setDanger(true);
				return;
			}
		}
		CWaypoins.Instance.getPoint(_place_pos).setDanger(false);
	}

	public List<CUniversalObject> getObjectsList()
	{
		return objects_list;
	}

	/// <summary>
	/// Stage 0 matches any stage. Among the matches, the one with the smallest z wins: z values 5
	/// and 2 pick the object at 2. No match returns null.
	/// </summary>
	public CUniversalObject getObjectByName(string _name, int _stage = 0)
	{
		CUniversalObject res = null;
		float z = float.PositiveInfinity;
		foreach (CUniversalObject obj in objects_list)
		{
			if (obj.config.name == _name)
			{
				if (_stage == 0 || obj.config.current_stage == _stage)
				{
					if (obj.transform.position.z < z)
					{
						res = obj;
						z = res.transform.position.z;
					}
				}
			}
		}
		return res;
	}

	public int getObjectCount(string _name)
	{
		int count = 0;
		foreach (CUniversalObject obj in objects_list)
		{
			if (obj.config.name == _name)
			{
				count++;
			}
		}
		return count;
	}

	public int getObjectCount(string _name, int _stage)
	{
		int count = 0;
		foreach (CUniversalObject obj in objects_list)
		{
			if (obj.config.name == _name && obj.config.current_stage == _stage)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// The UI and sound are touched only when _need_show is true, but the count is stored either
	/// way. An existing entry with the same name has the amount added; otherwise a new entry is
	/// created.
	/// </summary>
	public void addInventoryObject(string _name, int _count, bool _need_show = true)
	{
		if (_need_show)
		{
			CUIinventory.Instance.addInventoryObject(_name, _count);

			AudioSource source = gameObject.GetComponent<AudioSource> ();
			if (CSoundManager.Instance)
				source.volume = CSoundManager.Instance.sound_volume;
			else source.volume = 1f;

			source.clip = add_inventory_clip;
			source.Play ();
		}

		foreach (CInventoryObject io in inventory_list)
		{
			if (io.name == _name)
			{
				io.count += _count;
				return;
			}
		}
		CInventoryObject res = new CInventoryObject(_name, _count, _need_show);
		inventory_list.Add(res);
	}
	/// <summary>
	/// The UI is updated first. An entry is dropped once its count reaches 0 or below, and
	/// returning right after Remove stops the foreach from stepping over the changed list. Unknown
	/// names change nothing in the list.
	/// </summary>
	public void removeInventoryObject(string _name, int _count)
	{
		CUIinventory.Instance.removeInventoryObject(_name, _count);
		foreach (CInventoryObject io in inventory_list)
		{
			if (io.name == _name)
			{
				io.count -= _count;
				if (io.count <= 0)
					inventory_list.Remove(io);
				return;
			}
		}
	}

	public int getInventoryObjectCount(string _name)
	{
		foreach (CInventoryObject io in inventory_list)
		{
			if (io.name == _name)
			{
				return io.count;
			}
		}
		return 0;
	}

	public void showBubble(CUniversalObject _object)
	{
		gameObject.GetComponent<CBubble>().showObjectBubble(_object);
	}

	public void hideBubble()
	{
		gameObject.GetComponent<CBubble>().hideBubble();
	}

	/// <summary>
	/// The plain | evaluates every operand, so build_panel, level_results_panel and
	/// in_game_menu_panel must all be set. Any open panel, or a completed level, counts as visible.
	/// </summary>
	public bool isUIPanelVisible()
	{
		bool b_dialog = false;
		bool b_craft = false;
		bool b_use_artefacts = false;
		
		if (gameObject.GetComponent<CDialog>())
			b_dialog = gameObject.GetComponent<CDialog>().dialog_panel.activeSelf;
		if (CCraftController.Instance)
			b_craft = CCraftController.Instance.panel_visible;
		if (FindObjectOfType<СUseArtefactsController>())
			b_use_artefacts = FindObjectOfType<СUseArtefactsController> ().gameObject.activeSelf;

		return (build_panel.GetComponent<CBuildPanel>().isVisible() | level_results_panel.activeSelf | b_dialog | b_craft | is_level_complete | in_game_menu_panel.activeSelf | b_use_artefacts);
	}

	public void showBuildPanel(CUniversalObject _obj, BUILD_PANEL_TYPE _panel_type)
	{
		current_press_object = _obj;
		build_panel.GetComponent<CBuildPanel>().setVisible(true, _panel_type);
	}

	public void hideBuildPanel()
	{
		build_panel.GetComponent<CBuildPanel>().setVisible(false);
		current_press_object = null;
	}

	/// <summary>
	/// Needs showBuildPanel to have set current_press_object first. The chosen button's name is
	/// passed to that object's SpecificFunctions, and the reference is then cleared.
	/// </summary>
	public void buildButtonPress()
	{
		string name = build_panel.GetComponent<CBuildPanel>().getCurrentButtonName();
		build_panel.GetComponent<CBuildPanel>().setVisible(false);

		current_press_object.gameObject.GetComponent<SpecificFunctions>().buildButtonPress(name);
		
		current_press_object = null;
	}

	/// <summary>
	/// continue_button goes to the level's next_cartoon when one is set, or to MapScene otherwise.
	/// For levels 13 and 103, a demo build goes to NagScreen instead. restart_button reloads the
	/// current scene; other button names do nothing.
	/// </summary>
	public void moveToScene(Button _button)
	{
		if (_button.gameObject.name == "continue_button")
		{
			//go to next level
            if (CGameController.Instance.current_level == 13 || CGameController.Instance.current_level == 103)
            {
			    if (CGameController.Instance.DEMO_BUILD)
                {    
				    CSceneManager.Instance.moveToScene("NagScreen", false);
                }
                else
                {
				    if (CLevelConfig.Instance.next_cartoon != string.Empty)
					    CSceneManager.Instance.moveToScene(CLevelConfig.Instance.next_cartoon, false);
					else CSceneManager.Instance.moveToScene("MapScene", false);
                }
            }    
			else
			{
				//go to next level
				if (CLevelConfig.Instance.next_cartoon != string.Empty)
					CSceneManager.Instance.moveToScene(CLevelConfig.Instance.next_cartoon, false);
				else CSceneManager.Instance.moveToScene("MapScene", false);

			}
		}
		else if (_button.gameObject.name == "restart_button")
        {
			CSceneManager.Instance.moveToScene(Application.loadedLevelName, false);
		}
	}

	public void moveToScene(string scene_name)
	{
		CSceneManager.Instance.moveToScene(scene_name, false);
	}

	/// <summary>
	/// Opening sets timeScale to 0 and pauses every AudioSource not on the CSoundManager's object;
	/// closing unpauses them. CSoundManager.Instance must exist for the click sound.
	/// </summary>
	public void showInGameMenu(bool b)
	{
		in_game_menu_panel.SetActive(b);
		setAllSoundPause (b);
		if (b) {
			Time.timeScale = 0f;
		} else {
			// A dialog still open keeps the level paused until it is read.
			CDialog dialog = gameObject.GetComponent<CDialog>();
			Time.timeScale = (dialog && dialog.dialog_panel.activeSelf) ? 0f : 1f;
		}
		CSoundManager.Instance.buttonClick ();
	}

	public void showSimplePanel(string title)
	{
		GameObject go = CommonIncludes.getChildGameObject (in_game_menu_panel, "simple_panel");
		CommonIncludes.getChildGameObject (go, "title").GetComponent<Text> ().text = TextReplaceController.instance.getTextByKey (title);
		go.SetActive (true);

		CSoundManager.Instance.buttonClick ();
	}

	/// <summary>
	/// "currentLevel" stands for the scene currently loaded. Old listeners are removed first, so
	/// repeated calls leave yes_button with a single target, the name captured by the lambda.
	/// </summary>
	public void setSinglePanelDelegate(string scene_name)
	{
		if (scene_name == "currentLevel")
		{
			scene_name = Application.loadedLevelName;
		}

		GameObject go = CommonIncludes.getChildGameObject(in_game_menu_panel, "simple_panel");
		CommonIncludes.getChildGameObject (go, "yes_button").GetComponent<Button>().onClick.RemoveAllListeners();
		CommonIncludes.getChildGameObject (go, "yes_button").GetComponent<Button>().onClick.AddListener(() => {moveToScene(scene_name);});
	}

	public void addBuildingsCount() {
		buildings_built++;
	}

	/// <summary>
	/// The is_level_complete guard makes repeated calls, such as from the debug key, run the
	/// sequence only once. With fireworks, the results panel waits for the timer in Update; without
	/// them, it opens at once.
	/// </summary>
	public void setLevelComplete()
	{
		if (!is_level_complete)
		{
			is_level_complete = true;
			CUnitController.Instance.endLevelDance();

			AudioSource source = gameObject.GetComponent<AudioSource> ();
			if (CSoundManager.Instance)
				source.volume = CSoundManager.Instance.sound_volume;
			else source.volume = 1f;
			
			source.clip = end_level_clip;
			source.Play ();

			if (fireworks)
			{
				firework_timer = 0f;
				fireworks.gameObject.SetActive(true);
				fireworks.Play("start", -1, 0);
                showLevelArtefPanel();
			}
			else
			{
				showLevelResultPanel();
			}
		}
	}

	private void showLevelResultPanel()
	{
		// Takes the first CLevelResult among the children, inactive ones included, because show is
		// what activates it.
		CLevelResult result = gameObject.GetComponentsInChildren<CLevelResult>(true)[0];
		result.show();
	}

	/// <summary>
	/// An empty name means no artefact was awarded. Otherwise the results delay grows by 2 seconds
	/// while the artefact panel is showing.
	/// </summary>
	private void showLevelArtefPanel()
	{
        string artef_name = CInGameAwards.Instance.saveLevelArtef();
		if (artef_name != string.Empty)
		{
			time_to_show_level_results += 2f;
			CInGameArtef artef = gameObject.GetComponentsInChildren<CInGameArtef>(true)[0];
			artef.show(artef_name);
		}
	}

	/// <summary>
	/// Converts a world point to coordinates centred on this RectTransform, with x scaled by the
	/// camera aspect over 16:9. Example: viewport (0.75, 0.5) on a 1920x1080 rect gives (480, 0) at
	/// 16:9; at 4:3 the factor is 0.75, so x becomes 360.
	/// </summary>
	public Vector3 interfacePosition(Vector3 pos)
	{
		RectTransform rect_transform = GetComponent<RectTransform>();
		Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(pos);

		float aspect_modif = (Camera.main.aspect/1.7777778f);
		Vector2 result = new Vector2((ViewportPosition.x * rect_transform.sizeDelta.x - rect_transform.sizeDelta.x * 0.5f) * aspect_modif,
		                             ViewportPosition.y * rect_transform.sizeDelta.y - rect_transform.sizeDelta.y * 0.5f);
		return result;
	}

	/// <summary>
	/// Sets every AudioSource except those on the CSoundManager's object to the profile volume, or
	/// to 1 when there is no profile manager.
	/// </summary>
	public void setAllSoundVolume()
	{
		float volume = CProfileManager.Instance ? CProfileManager.Instance.current_profile.sound_volume : 1f;
		AudioSource[] sources = FindObjectsOfType<AudioSource> ();
		foreach (AudioSource source in sources)
		{
			if (source.gameObject.GetComponent<CSoundManager> () == null)
				source.volume = volume;
		}
	}

	/// <summary>
	/// Uses the same filter as setAllSoundVolume, so the CSoundManager's own sources keep playing
	/// while the menu is open.
	/// </summary>
	public void setAllSoundPause(bool b)
	{
		AudioSource[] sources = FindObjectsOfType<AudioSource> ();
		foreach (AudioSource source in sources)
		{
			if (source.gameObject.GetComponent<CSoundManager> () == null)
			{
				if (b)
					source.Pause();
				else source.UnPause();
			}
		}
	}

}
}
