/*
 * Drives the craft side panel: one button per recipe category, a column of recipe rows for the
 * chosen category, and a particle glow on each button whose category has an affordable recipe.
 * Start configures the recipes, hides buttons with no recipes and packs the remaining buttons into
 * recorded slots. pressCraftButton picks a category into current_craft_objects and positions the
 * rows; OnGUI then fills and enables the rows on each pass. Update closes the panel on outside
 * clicks and refreshes the glows. pressCreateObjectButton spends the costs and grants the result
 * through CLevelController, which is also the source of all stock checks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace game
{
	public class CCraftController : MonoBehaviour 
	{
		/// <summary>
		/// Set in OnEnable, so other code reaches the most recently enabled controller.
		/// </summary>
		public static CCraftController Instance { get; private set; }
		/// <summary>
		/// Last seen camera aspect; OnGUI compares it with the current one and repositions the
		/// panel only on change.
		/// </summary>
		private float current_aspect;

		public bool panel_visible { get; private set; }
		public GameObject craft_panel;
		public List<Image> craftUI_list;
		public List<Button> button_list;
		/// <summary>
		/// The category button whose rows are open, or null when the panel is closed.
		/// </summary>
		private Button current_press_button;

		/// <summary>
		/// Recipes of the open category. pressCraftButton rebuilds this list, hidePanel clears it,
		/// and OnGUI draws one row per entry.
		/// </summary>
		private List<CCraftConfig> current_craft_objects;

		/// <summary>
		/// Comes from the Inspector unless CLevelConfig exists; in that case Start replaces it with
		/// the level's list.
		/// </summary>
		public List<CCraftConfig> craft_objects;

		/// <summary>
		/// Parallel lists indexed by slot: button_position holds each button's original anchored
		/// spot, and list_position holds where the top row goes when the panel opens from that
		/// slot.
		/// </summary>
		List<Vector2> button_position;
		List<Vector2> list_position;

		ParticleSystem rag_particle;
		ParticleSystem column_particle;
		ParticleSystem crystal_particle;
		ParticleSystem weather_particle;

		Vector3 weather_position;

		void OnEnable()
		{
			Instance = this;
		}

		// Use this for initialization
		void Start () 
		{
			panel_visible = false;
			int rag_objects = 0;
			int column_objects = 0;
			int crystal_objects = 0;
			int weather_objects = 0;
			if ( CLevelConfig.Instance != null ) {
				craft_objects = CLevelConfig.Instance.craft_objects;
			}

			// Seeds the aspect so OnGUI's first comparison does not reposition again.
			current_aspect = Camera.main.aspect;
			updatePanelPosition ();

			// config() must run before the counting loop because craft_type is only set there.
			foreach ( CCraftConfig conf in craft_objects ) {
				conf.config ();
			}
			current_craft_objects = new List<CCraftConfig> ();

			foreach ( CCraftConfig conf in craft_objects ) {
				if ( conf.craft_type == E_CRAFT_TYPE.E_CRAFT_CRYSTAL ) {
					crystal_objects++;
				} else if ( conf.craft_type == E_CRAFT_TYPE.E_CRAFT_RAG ) {
					rag_objects++;
				} else if ( conf.craft_type == E_CRAFT_TYPE.E_CRAFT_COLUMN ) {
					column_objects++;
				} else if ( conf.craft_type == E_CRAFT_TYPE.E_CRAFT_WEATHER ) {
					weather_objects++;
				}
			}

			button_position = new List<Vector2> ();
			list_position = new List<Vector2> ();
			// Example: if row 0 sits at y=0, four buttons get list positions y=0, -85, -170 and
			// -255.
			Vector3 base_position = craftUI_list [0].GetComponent<RectTransform> ().anchoredPosition;
			foreach ( Button button in button_list ) {
				button_position.Add (button.GetComponent<RectTransform> ().anchoredPosition);
				list_position.Add (base_position);
				base_position += new Vector3 (0f, -85f, 0f);
			}

			// index counts only the buttons that stay visible, and each one moves into the next
			// free slot. If the second button's category is empty, the third button takes slot 1
			// and no gap remains. Particles are fetched even for hidden buttons because
			// calculateAllCraftObjects sets emission on all four each frame. So all four named
			// buttons, each with a "particle" child, must be in button_list.
			int index = 0;
			foreach ( Button but in button_list ) {
				if ( but.gameObject.name == "craft_rag_button" ) {
					rag_particle = CommonIncludes.getChildGameObject (but.gameObject, "particle").GetComponent<ParticleSystem>();
					if ( rag_objects > 0 ) {
						but.GetComponent<RectTransform> ().anchoredPosition = button_position [index];
						index++;
					} else {
						but.gameObject.SetActive (false);
					}
				}
				if ( but.gameObject.name == "craft_column_button" ) {
					column_particle = CommonIncludes.getChildGameObject (but.gameObject, "particle").GetComponent<ParticleSystem>();
					if ( column_objects > 0 ) {
						but.GetComponent<RectTransform> ().anchoredPosition = button_position [index];
						index++;
					} else {
						but.gameObject.SetActive (false);
					}
				}
				if ( but.gameObject.name == "craft_crystal_button" ) {
					crystal_particle = CommonIncludes.getChildGameObject (but.gameObject, "particle").GetComponent<ParticleSystem>();
					if ( crystal_objects > 0 ) {
						but.GetComponent<RectTransform> ().anchoredPosition = button_position [index];
						index++;
					} else {
						but.gameObject.SetActive (false);
					}
				}
				if ( but.gameObject.name == "craft_weather_button" ) {
					weather_particle = CommonIncludes.getChildGameObject (but.gameObject, "particle").GetComponent<ParticleSystem>();
					if ( weather_objects > 0 ) {
						but.GetComponent<RectTransform> ().anchoredPosition = button_position [index];
						index++;
					} else {
						but.gameObject.SetActive (false);
					}
					// Read once the button sits in its slot; z is cleared so the weather effect
					// spawns in the 2D plane at the button's screen spot.
					weather_position = but.gameObject.transform.position;
					weather_position.z = 0;
				}
			}
		}
		
		// Update is called once per frame
		void Update () 
		{
			if ( Input.GetMouseButtonDown(0) && panel_visible ) {
				bool outside = true;
				// Only visible rows count; a click is outside when it misses every active row and the
				// pressed kind button, so clicking any row keeps the panel open and pressCraftButton
				// closes it when that button is pressed again.
				for (int i = 0; i < craftUI_list.Count; i++) {
					if ( craftUI_list[i].gameObject.activeSelf ) {
						outside &= isClickedOutside (craftUI_list[i].gameObject);
					}
				}
				// current_press_button is non-null here because panel_visible is true only between
				// pressCraftButton and hidePanel.
				if ( outside && isClickedOutside (current_press_button.gameObject) ) {
					hidePanel ();
				}
			}
			// Runs every frame, open or not, so the glows follow stock changes right away.
			calculateAllCraftObjects ();
		}

		void OnGUI()
		{
			if ( current_aspect != Camera.main.aspect ) {
				current_aspect = Camera.main.aspect;
				updatePanelPosition ();
			}
            // While a category is open, rows are refreshed on every pass, so colours and button
            // state follow the stock. Recipes beyond craftUI_list.Count are not shown, and unused
            // rows are deactivated.
            if (current_press_button != null)
            {
                int index = 0;
                foreach (CCraftConfig craft_config in current_craft_objects)
                {
                 
                    if (index < craftUI_list.Count)
                    {
                        craftUI_list[index].gameObject.SetActive(true);
                        bool enough = fillCraftList(craftUI_list[index].gameObject, craft_config);
                        if (enough)
                        {
                            craftUI_list[index].GetComponentInChildren<Button>().interactable = true;
                            craftUI_list[index].sprite = Resources.Load<Sprite>("active_craft_panel");
                        }
                        else
                        {
                            craftUI_list[index].GetComponentInChildren<Button>().interactable = false;
                            craftUI_list[index].sprite = Resources.Load<Sprite>("inactive_craft_panel");
                        }
                        index++;
                    }
                }
                for (; index < craftUI_list.Count; index++)
                {
                    craftUI_list[index].gameObject.SetActive(false);
                }
            }
		}

		/// <summary>
		/// Tests the mouse position against the panel's rect using Camera.main, and returns true
		/// when the mouse is outside it.
		/// </summary>
		bool isClickedOutside( GameObject panel )
		{
			if ( RectTransformUtility.RectangleContainsScreenPoint (panel.GetComponent<RectTransform>(), Input.mousePosition, Camera.main) ) {
				return false;
			} else {
				return true;
			}
		}

		/// <summary>
		/// Fills one row: the name, the result icon, and up to three cost slots (icon1..icon3 with
		/// count1..count3) in the order food, wood, gold, then items. Returns false if any shown
		/// cost exceeds the current stock. Example: altar gives wood, gold and cement in slots 1 to
		/// 3.
		/// </summary>
		bool fillCraftList( GameObject _list, CCraftConfig _conf )
		{
			if ( CommonIncludes.getChildGameObject(_list, "name") ) {
				CommonIncludes.getChildGameObject(_list, "name").GetComponent<Text>().text = _conf.name;
			}
			if ( CommonIncludes.getChildGameObject(_list, "create_button") ) {
				// GetComponentsInChildren includes the button's own Image, so index 1 skips it.
				// The sprite name set here is the key pressCreateObjectButton matches against
				// income_object_name.
				CommonIncludes.getChildGameObject(_list, "create_button").GetComponentsInChildren<Image>()[1].sprite = Resources.Load<Sprite>(_conf.income_object_name);
			}

			int index = 1;
			bool enough = true;

			if ( _conf.need_res.food != 0 ) {
				string count = string.Empty;
				
				GameObject go = CommonIncludes.getChildGameObject(_list, "icon" + index);
				if ( go != null ) {
					go.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("food");
				}
				
				count = _conf.need_res.food.ToString ();
				go = CommonIncludes.getChildGameObject(_list, "count" + index);
				if ( go != null ) {
					go.GetComponent<Text> ().text = count;
					// A cost counts as short only when it is strictly greater than the stock, so a
					// need equal to the stock is affordable and keeps the normal colour.
					if ( _conf.need_res.food > CLevelController.Instance.getResourceByType(RESOURCE_TYPE.E_FOOD) ) {
						go.GetComponent<Text>().color = CommonIncludes.ConvertColor(248, 158, 158, 255);
						enough = false;
					} else {
						go.GetComponent<Text>().color = CommonIncludes.ConvertColor(255, 223, 156, 255);
					
					}
				}
				
				CommonIncludes.getChildGameObject(_list, "count" + index).GetComponent<Text>().enabled = true;
				CommonIncludes.getChildGameObject(_list, "icon" + index).GetComponent<Image>().enabled = true;
				index++;
			}

			// index < 4 caps the slots at three; with food present, wood takes slot 2.
			if ( _conf.need_res.wood != 0 && index < 4 ) {
				string count = string.Empty;
				
				GameObject go = CommonIncludes.getChildGameObject(_list, "icon" + index);
				if ( go != null ) {
					go.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("wood");
				}
				
				count = _conf.need_res.wood.ToString ();
				go = CommonIncludes.getChildGameObject(_list, "count" + index);
				if ( go != null ) {
					go.GetComponent<Text> ().text = count;
					if ( _conf.need_res.wood > CLevelController.Instance.getResourceByType(RESOURCE_TYPE.E_WOOD) ) {
						go.GetComponent<Text>().color = CommonIncludes.ConvertColor(248, 158, 158, 255);
						enough = false;
					} else {
						go.GetComponent<Text>().color = CommonIncludes.ConvertColor(255, 223, 156, 255);
					}
				}
				
				CommonIncludes.getChildGameObject(_list, "count" + index).GetComponent<Text>().enabled = true;
				CommonIncludes.getChildGameObject(_list, "icon" + index).GetComponent<Image>().enabled = true;
				index++;
			}

			if ( _conf.need_res.gold != 0 && index < 4 ) {
				string count = string.Empty;
				
				GameObject go = CommonIncludes.getChildGameObject(_list, "icon" + index);
				if ( go != null ) {
					go.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("gold");
				}
				
				count = _conf.need_res.gold.ToString ();
				go = CommonIncludes.getChildGameObject(_list, "count" + index);
				if ( go != null ) {
					go.GetComponent<Text> ().text = count;
					if ( _conf.need_res.gold > CLevelController.Instance.getResourceByType(RESOURCE_TYPE.E_GOLD) ) {
						go.GetComponent<Text>().color = CommonIncludes.ConvertColor(248, 158, 158, 255);
						enough = false;
					} else {
						go.GetComponent<Text>().color = CommonIncludes.ConvertColor(255, 223, 156, 255);
					}
				}
				
				CommonIncludes.getChildGameObject(_list, "count" + index).GetComponent<Text>().enabled = true;
				CommonIncludes.getChildGameObject(_list, "icon" + index).GetComponent<Image>().enabled = true;
				index++;
			}

			// Items fill the remaining slots, with index advancing alongside i. Items past slot 3
			// are not displayed.
			for ( int i = 0; i < _conf.need_object.Count && index < 4; index++, i++ ) {
				string count = string.Empty;
				
				GameObject go = CommonIncludes.getChildGameObject(_list, "icon" + index);
				if ( go != null ) {
					go.GetComponent<Image> ().sprite = Resources.Load<Sprite> (_conf.need_object[i].object_name);
				}
				
				count = _conf.need_object[i].count.ToString ();
				go = CommonIncludes.getChildGameObject(_list, "count" + index);
				if ( go != null ) {
					go.GetComponent<Text> ().text = count;
					if ( _conf.need_object[i].count > CLevelController.Instance.getInventoryObjectCount(_conf.need_object[i].object_name) ) {
						go.GetComponent<Text>().color = CommonIncludes.ConvertColor(248, 158, 158, 255);
						enough = false;
					} else {
						go.GetComponent<Text>().color = CommonIncludes.ConvertColor(255, 223, 156, 255);
					}
				}
				
				CommonIncludes.getChildGameObject(_list, "count" + index).GetComponent<Text>().enabled = true;
				CommonIncludes.getChildGameObject(_list, "icon" + index).GetComponent<Image>().enabled = true;
			}

			// Rows are reused across recipes, so leftover slots are hidden to avoid showing an
			// earlier recipe's costs.
			for ( ; index < 4; index++ ) {
				CommonIncludes.getChildGameObject(_list, "count" + index).GetComponent<Text>().enabled = false;
				CommonIncludes.getChildGameObject(_list, "icon" + index).GetComponent<Image>().enabled = false;
			}

			return enough;
		}

		/// <summary>
		/// Same affordability test without touching the UI: the whole resource set via
		/// isLargerThan, then each item count. Returns false at the first shortfall.
		/// </summary>
		bool calculateCraftObject( CCraftConfig _conf )
		{
			if ( !CLevelController.Instance.getResource().isLargerThan(_conf.need_res) ) {
				return false;
			}

			foreach ( CObjectCount count in _conf.need_object ) {
				if ( CLevelController.Instance.getInventoryObjectCount(count.object_name) < count.count ) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// A category's particle emits when at least one of its recipes passes
		/// calculateCraftObject. A category with none stops emitting.
		/// </summary>
		void calculateAllCraftObjects()
		{
			int rag_enough = 0;
			int crystal_enough = 0;
			int column_enough = 0;
			int weather_enough = 0;

			for ( int i = 0; i < craft_objects.Count; i++ ) {
				if ( calculateCraftObject(craft_objects[i]) ) {
					switch ( craft_objects[i].craft_type )
					{
						case E_CRAFT_TYPE.E_CRAFT_RAG :
							rag_enough++;
							break;

						case E_CRAFT_TYPE.E_CRAFT_COLUMN :
							column_enough++;
							break;

						case E_CRAFT_TYPE.E_CRAFT_CRYSTAL :
							crystal_enough++;
							break;

						case E_CRAFT_TYPE.E_CRAFT_WEATHER :
							weather_enough++;
							break;
					}
				}
			}

			if ( rag_enough > 0 ) {
				rag_particle.enableEmission = true;
			} else {
				rag_particle.enableEmission = false;
			}
			if ( column_enough > 0 ) {
				column_particle.enableEmission = true;
			} else {
				column_particle.enableEmission = false;
			}
			if ( crystal_enough > 0 ) {
				crystal_particle.enableEmission = true;
			} else {
				crystal_particle.enableEmission = false;
			}
			if ( weather_enough > 0 ) {
				weather_particle.enableEmission = true;
			} else {
				weather_particle.enableEmission = false;
			}
		}

		/// <summary>
		/// Button names not listed fall back to the crystal category.
		/// </summary>
		public void pressCraftButton( Button _button )
		{
			GetComponent<AudioSource>().Play();
			E_CRAFT_TYPE craft_type;
			if ( _button.gameObject.name == "craft_rag_button" ) {
				craft_type = E_CRAFT_TYPE.E_CRAFT_RAG;
			} else if ( _button.gameObject.name == "craft_column_button" ) {
				craft_type = E_CRAFT_TYPE.E_CRAFT_COLUMN;
			} else if ( _button.gameObject.name == "craft_weather_button" ) {
				craft_type = E_CRAFT_TYPE.E_CRAFT_WEATHER;
			} else {
				craft_type = E_CRAFT_TYPE.E_CRAFT_CRYSTAL;
			}

			// Finds the slot whose recorded position equals the pressed button's position and
			// starts the rows at that slot's list position. Without a match, rows start at row 0's
			// current spot. Rows then step down 185 each; for example, from slot 2 with base y=0
			// they sit at -170, -355, -540.
			Vector3 panel_offset = craftUI_list [0].GetComponent<RectTransform> ().anchoredPosition;
			for ( int i = 0; i < button_position.Count; i++ ) {
				if ( _button.gameObject.GetComponent<RectTransform> ().anchoredPosition == button_position[i] ) {
					panel_offset = list_position [i];
				}
			}
			foreach ( Image img in craftUI_list ) {
				img.gameObject.GetComponent<RectTransform> ().anchoredPosition = panel_offset;
				panel_offset += new Vector3 (0f, -185f, 0f);
			}

			// A different button switches category without closing the panel; the same button
			// closes it. The rows themselves are activated by the next OnGUI pass.
			if ( current_press_button != _button ) {
				panel_visible = true;
				current_press_button = _button;
				current_craft_objects.Clear ();
				foreach (CCraftConfig craft_config in craft_objects) {
					if (craft_config.craft_type == craft_type) {
						current_craft_objects.Add (craft_config);
					}
				}
			} else {
				hidePanel ();
			}
		}

		/// <summary>
		/// Clearing current_press_button stops OnGUI from redrawing rows and lets the next press of
		/// any button reopen the panel.
		/// </summary>
		void hidePanel()
		{
			GetComponent<AudioSource>().Play();
			panel_visible = false;
			current_press_button = null;
			current_craft_objects.Clear ();
			foreach (Image image in craftUI_list) {
				image.gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// _img carries the sprite set in fillCraftList, so its name identifies the recipe. Costs
		/// are checked again here, and nothing is spent on any shortfall. Only the first matching
		/// recipe is processed.
		/// </summary>
		public void pressCreateObjectButton( Image _img )
		{
			GetComponent<AudioSource>().Play();
			
			foreach (CCraftConfig conf in current_craft_objects) {
				if (conf.income_object_name == _img.sprite.name) {
					if (!CLevelController.Instance.getResource().isLargerThan (conf.need_res)) {
						return;
					}
					foreach (CObjectCount need in conf.need_object) {
						if (CLevelController.Instance.getInventoryObjectCount (need.object_name) < need.count) {
							return;
						}
					}
					// Costs are removed only after every check has passed, and before the result
					// is granted.
					CLevelController.Instance.removeResource (conf.need_res);
					foreach (CObjectCount need in conf.need_object) {
						CLevelController.Instance.removeInventoryObject (need.object_name, need.count);
					}
					CInGameAwards.Instance.addProgress("craft_ready", 1);
					// gold80 is granted as a resource rather than an inventory item.
					if (_img.sprite.name == "gold80") {
						CLevelController.Instance.addResource (new CResource (0, 0, 80, 0, 0),true);
					} else if (_img.sprite.name == "super_wind") {
						// Weather results start an effect at weather_position, captured in Start,
						// and add the item with an extra false argument. All other results use the
						// two-argument call.
						CWeatherController.Instance.setGoldWeather (E_WEATHER_STATES.E_WIND, weather_position);
						CLevelController.Instance.addInventoryObject (_img.sprite.name, 1, false);
					} else if (_img.sprite.name == "super_wave") {
						CWeatherController.Instance.setGoldWeather (E_WEATHER_STATES.E_WAVE, weather_position);
						CLevelController.Instance.addInventoryObject (_img.sprite.name, 1, false);
					} else if (_img.sprite.name == "super_sun") {
						CWeatherController.Instance.setGoldWeather (E_WEATHER_STATES.E_SUN, weather_position);
						CLevelController.Instance.addInventoryObject (_img.sprite.name, 1, false);
					} else if (_img.sprite.name == "super_rain") {
						CWeatherController.Instance.setGoldWeather (E_WEATHER_STATES.E_RAIN_CLOUD, weather_position);
						CLevelController.Instance.addInventoryObject (_img.sprite.name, 1, false);
					} else if (_img.sprite.name == "super_rainbow") {
						CWeatherController.Instance.setGoldWeather (E_WEATHER_STATES.E_SUPER_SUN, weather_position);
						CLevelController.Instance.addInventoryObject (_img.sprite.name, 1, false);
					} else if (_img.sprite.name == "super_moon") {
						CWeatherController.Instance.setGoldWeather (E_WEATHER_STATES.E_MOON, weather_position);
						CLevelController.Instance.addInventoryObject (_img.sprite.name, 1, false);
					} else {
						CLevelController.Instance.addInventoryObject (_img.sprite.name, 1);
					}
					return;
				}
			}
		}

		/// <summary>
		/// Sets only the panel's x from aspect bands and keeps y. Above 1.7 gives 908.25, 1.59 to
		/// 1.7 gives 810, 1.49 to 1.59 gives 757, 1.3 to 1.49 gives 669, and anything lower gives
		/// 623.2. For example, 16:9 (about 1.78) gives 908.25, 16:10 (1.6) gives 810 and 4:3 (about
		/// 1.33) gives 669.
		/// </summary>
		void updatePanelPosition()
		{
			if ( current_aspect > 1.7 ) {
				craft_panel.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (908.25f, craft_panel.GetComponent<RectTransform> ().anchoredPosition.y);
			} else if ( current_aspect >= 1.59f ) {
				craft_panel.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (810.0f, craft_panel.GetComponent<RectTransform> ().anchoredPosition.y);
			} else if ( current_aspect >= 1.49f ) {
				craft_panel.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (757.0f, craft_panel.GetComponent<RectTransform> ().anchoredPosition.y);
			} else if ( current_aspect >= 1.3 ) {
				craft_panel.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (669.0f, craft_panel.GetComponent<RectTransform> ().anchoredPosition.y);
			} else {
				craft_panel.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (623.2f, craft_panel.GetComponent<RectTransform> ().anchoredPosition.y);
			}
		}
	}
}
