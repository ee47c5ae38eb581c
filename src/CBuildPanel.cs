/*
 * Drives a build menu whose buttons reflect, on every GUI pass, whether each building is locked,
 * affordable or too expensive. Start turns the level configuration into eight lock flags, one per
 * building kind on ground and on water. OnGUI then reads those flags together with the current
 * resources and inventory from CLevelController to restyle whichever buttons are active.
 * pressButton uses current_button for a select-then-confirm pattern, and both setVisible overloads
 * clear that selection before showing or hiding the panel. getCurrentButtonName exposes the
 * selected button's object name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace game
{
	public class CBuildPanel : MonoBehaviour
	{


		/// <summary>
		/// Ground-variant buttons. OnGUI skips a button that is unassigned or inactive. Each button
		/// is expected to have children named icon, icon_dark, lock and need, and need is expected
		/// to hold count (plus count1 for the fairy buttons).
		/// </summary>
		public GameObject mill_button;
		public GameObject mine_button;
		public GameObject lumbercamp_button;
		public GameObject fairy_button;

		/// <summary>
		/// Water-variant buttons. OnGUI pairs them with the water lock flags by building kind:
		/// water_food_button with lock_water_mill, water_wood_button with lock_water_lumbercamp.
		/// </summary>
		public GameObject water_food_button;
		public GameObject water_wood_button;

		/// <summary>
		/// water_gold_button pairs with lock_water_mine, and water_fairy_button with
		/// lock_water_fairy.
		/// </summary>
		public GameObject water_gold_button;
		public GameObject water_fairy_button;

		/// <summary>
		/// The button picked by the first press in pressButton. Its "marker" child image is what
		/// shows the selection; null means nothing is selected.
		/// </summary>
		private GameObject current_button = null;

		/// <summary>
		/// Lock flags can be preset in the inspector. Start only ever sets them to true, and
		/// nothing here resets them to false, so a flag preset to true stays locked for the whole
		/// level.
		/// </summary>
		public bool lock_mill = false;
		public bool lock_mine = false;
		public bool lock_lumbercamp = false;
		public bool lock_fairy = false;

		public bool lock_water_mill = false;
		public bool lock_water_mine = false;
		public bool lock_water_lumbercamp = false;
		public bool lock_water_fairy = false;

		/// <summary>
		/// Runs once and must finish before OnGUI's lock branches mean anything. It is skipped
		/// entirely when CLevelConfig.Instance is missing, which leaves the inspector values in
		/// place.
		/// </summary>
		void Start ()
		{
			

			if (CLevelConfig.Instance) {
			
				// An upgrade count of -1 locks the building on both ground and water at once. For
				// example, mill_upgrade_count == -1 sets lock_mill and lock_water_mill even if
				// ground_mill_lock and water_mill_lock are false.
				if (CLevelConfig.Instance.mill_upgrade_count == -1) {
					
					lock_mill = true;
					lock_water_mill = true;
				
				} else {
				
					// When the count is anything other than -1, the ground and water locks are
					// taken independently from the config, so a mill can be buildable on ground
					// but locked on water.
					if (CLevelConfig.Instance.ground_mill_lock)
						lock_mill = true; 
					if (CLevelConfig.Instance.water_mill_lock)
						lock_water_mill = true;
				}
			
			
				// Same rule as the mill: -1 locks both mine variants, otherwise each per-surface
				// flag is applied separately.
				if (CLevelConfig.Instance.mine_upgrade_count == -1) {
				
					lock_mine = true;
					lock_water_mine = true;
				
				} else {
				
					if (CLevelConfig.Instance.ground_mine_lock)
						lock_mine = true; 
					if (CLevelConfig.Instance.water_mine_lock)
						lock_water_mine = true; 
				
				}
			
				// Same rule for the lumber camp.
				if (CLevelConfig.Instance.lumbercamp_upgrade_count == -1) {
				
					lock_lumbercamp = true;
					lock_water_lumbercamp = true;
				
				} else {
				
					if (CLevelConfig.Instance.ground_lumbercamp_lock)
						lock_lumbercamp = true;
					if (CLevelConfig.Instance.water_lumbercamp_lock)
						lock_water_lumbercamp = true;
				
				}
			
			
				// Same rule for the fairy building.
				if (CLevelConfig.Instance.fairy_upgrade_count == -1) {
				
					lock_fairy = true;
					lock_water_fairy = true;
				
				} else {
				
					if (CLevelConfig.Instance.ground_fairy_lock)
						lock_fairy = true;
					if (CLevelConfig.Instance.water_fairy_lock)
						lock_water_fairy = true;
				
				}
			
			
			}
		
		}
		
		/// <summary>
		/// Restyles each button into one of three states. Locked: the dark icon is shown, the
		/// button is non-interactable and the lock image is enabled, while the need text colours
		/// are left untouched. Affordable: the bright icon is shown, the button is interactable and
		/// the cost text is black. Otherwise: dark icon, non-interactable, red cost text. The costs
		/// are fixed in the conditions below rather than read from config.
		/// </summary>
		void OnGUI ()
		{

			// Only the panel's own active flag is checked, so nothing is restyled while the panel
			// is hidden through setVisible.
			if (gameObject.activeSelf) {
			
				// Checking each button's activeSelf means only the ground or the water set is
				// refreshed, depending on which set setVisible last enabled.
				if (mill_button != null && mill_button.gameObject.activeSelf) {

					if (lock_mill) {
						CommonIncludes.getChildGameObject (mill_button, "icon").GetComponent<Canvas> ().enabled = false;
						CommonIncludes.getChildGameObject (mill_button, "icon_dark").GetComponent<Canvas> ().enabled = true;
						mill_button.GetComponent<Button> ().interactable = false;
						CommonIncludes.getChildGameObject (mill_button, "lock").GetComponent<Image> ().enabled = true;
					} else if (CLevelController.Instance.getResourceByType (RESOURCE_TYPE.E_WOOD) >= 40) {
						CommonIncludes.getChildGameObject (mill_button, "icon").GetComponent<Canvas> ().enabled = true;
						CommonIncludes.getChildGameObject (mill_button, "icon_dark").GetComponent<Canvas> ().enabled = false;
						mill_button.GetComponent<Button> ().interactable = true;
						CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (mill_button, "need"), "count").GetComponent<Text> ().color = Color.black;
					} else {
						CommonIncludes.getChildGameObject (mill_button, "icon").GetComponent<Canvas> ().enabled = false;
						CommonIncludes.getChildGameObject (mill_button, "icon_dark").GetComponent<Canvas> ().enabled = true;
						mill_button.GetComponent<Button> ().interactable = false;
						CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (mill_button, "need"), "count").GetComponent<Text> ().color = Color.red;
					}

				}

				if (lumbercamp_button != null && lumbercamp_button.gameObject.activeSelf) {

					if (lock_lumbercamp) {
						CommonIncludes.getChildGameObject (lumbercamp_button, "icon").GetComponent<Canvas> ().enabled = false;
						CommonIncludes.getChildGameObject (lumbercamp_button, "icon_dark").GetComponent<Canvas> ().enabled = true;
						lumbercamp_button.GetComponent<Button> ().interactable = false;
						CommonIncludes.getChildGameObject (lumbercamp_button, "lock").GetComponent<Image> ().enabled = true;
					} else if (CLevelController.Instance.getResourceByType (RESOURCE_TYPE.E_FOOD) >= 40) {
						CommonIncludes.getChildGameObject (lumbercamp_button, "icon").GetComponent<Canvas> ().enabled = true;
						CommonIncludes.getChildGameObject (lumbercamp_button, "icon_dark").GetComponent<Canvas> ().enabled = false;
						lumbercamp_button.GetComponent<Button> ().interactable = true;
						CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (lumbercamp_button, "need"), "count").GetComponent<Text> ().color = Color.black;
					} else {
						CommonIncludes.getChildGameObject (lumbercamp_button, "icon").GetComponent<Canvas> ().enabled = false;
						CommonIncludes.getChildGameObject (lumbercamp_button, "icon_dark").GetComponent<Canvas> ().enabled = true;
						lumbercamp_button.GetComponent<Button> ().interactable = false;
						CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (lumbercamp_button, "need"), "count").GetComponent<Text> ().color = Color.red;
					}
				}

				if (mine_button != null && mine_button.gameObject.activeSelf) {

					if (lock_mine) {
						CommonIncludes.getChildGameObject (mine_button, "icon").GetComponent<Canvas> ().enabled = false;
						CommonIncludes.getChildGameObject (mine_button, "icon_dark").GetComponent<Canvas> ().enabled = true;
						mine_button.GetComponent<Button> ().interactable = false;
						CommonIncludes.getChildGameObject (mine_button, "lock").GetComponent<Image> ().enabled = true;
					} else if (CLevelController.Instance.getResourceByType (RESOURCE_TYPE.E_WOOD) >= 60) {
						CommonIncludes.getChildGameObject (mine_button, "icon").GetComponent<Canvas> ().enabled = true;
						CommonIncludes.getChildGameObject (mine_button, "icon_dark").GetComponent<Canvas> ().enabled = false;
						mine_button.GetComponent<Button> ().interactable = true;
						CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (mine_button, "need"), "count").GetComponent<Text> ().color = Color.black;
					} else {
						CommonIncludes.getChildGameObject (mine_button, "icon").GetComponent<Canvas> ().enabled = false;
						CommonIncludes.getChildGameObject (mine_button, "icon_dark").GetComponent<Canvas> ().enabled = true;
						mine_button.GetComponent<Button> ().interactable = false;
						CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (mine_button, "need"), "count").GetComponent<Text> ().color = Color.red;
					}
				}

				if (fairy_button != null && fairy_button.gameObject.activeSelf) {

					if (lock_fairy) {
						CommonIncludes.getChildGameObject (fairy_button, "icon").GetComponent<Canvas> ().enabled = false;
						CommonIncludes.getChildGameObject (fairy_button, "icon_dark").GetComponent<Canvas> ().enabled = true;
						fairy_button.GetComponent<Button> ().interactable = false;
						CommonIncludes.getChildGameObject (fairy_button, "lock").GetComponent<Image> ().enabled = true;
					} else if (CLevelController.Instance.getResourceByType (RESOURCE_TYPE.E_FOOD) >= 30 && CLevelController.Instance.getInventoryObjectCount ("fairy") >= 1) {
						CommonIncludes.getChildGameObject (fairy_button, "icon").GetComponent<Canvas> ().enabled = true;
						CommonIncludes.getChildGameObject (fairy_button, "icon_dark").GetComponent<Canvas> ().enabled = false;
						fairy_button.GetComponent<Button> ().interactable = true;
						CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (fairy_button, "need"), "count").GetComponent<Text> ().color = Color.black;
						CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (fairy_button, "need"), "count1").GetComponent<Text> ().color = Color.black;
					} else {
						CommonIncludes.getChildGameObject (fairy_button, "icon").GetComponent<Canvas> ().enabled = false;
						CommonIncludes.getChildGameObject (fairy_button, "icon_dark").GetComponent<Canvas> ().enabled = true;
						fairy_button.GetComponent<Button> ().interactable = false;
						if (CLevelController.Instance.getResourceByType (RESOURCE_TYPE.E_FOOD) < 30) {
							CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (fairy_button, "need"), "count").GetComponent<Text> ().color = Color.red;
						} else {
							CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (fairy_button, "need"), "count").GetComponent<Text> ().color = Color.black;
						}
						if (CLevelController.Instance.getInventoryObjectCount ("fairy") < 1) {
							CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (fairy_button, "need"), "count1").GetComponent<Text> ().color = Color.red;
						} else {
							CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (fairy_button, "need"), "count1").GetComponent<Text> ().color = Color.black;
						}
					}
				}



				// WATER

				if (water_food_button != null && water_food_button.gameObject.activeSelf) {

					// Uses the same 40-wood cost as the ground mill, but locks only through
					// lock_water_mill.
					if (lock_water_mill) {
						CommonIncludes.getChildGameObject (water_food_button, "icon").GetComponent<Canvas> ().enabled = false;
						CommonIncludes.getChildGameObject (water_food_button, "icon_dark").GetComponent<Canvas> ().enabled = true;
						water_food_button.GetComponent<Button> ().interactable = false;
						CommonIncludes.getChildGameObject (water_food_button, "lock").GetComponent<Image> ().enabled = true;
					} else if (CLevelController.Instance.getResourceByType (RESOURCE_TYPE.E_WOOD) >= 40) {
						CommonIncludes.getChildGameObject (water_food_button, "icon").GetComponent<Canvas> ().enabled = true;
						CommonIncludes.getChildGameObject (water_food_button, "icon_dark").GetComponent<Canvas> ().enabled = false;
						water_food_button.GetComponent<Button> ().interactable = true;
						CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (water_food_button, "need"), "count").GetComponent<Text> ().color = Color.black;
					} else {
						CommonIncludes.getChildGameObject (water_food_button, "icon").GetComponent<Canvas> ().enabled = false;
						CommonIncludes.getChildGameObject (water_food_button, "icon_dark").GetComponent<Canvas> ().enabled = true;
						water_food_button.GetComponent<Button> ().interactable = false;
						CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (water_food_button, "need"), "count").GetComponent<Text> ().color = Color.red;
					}
				
				}

				if (water_wood_button != null && water_wood_button.gameObject.activeSelf) {

					// Uses the same 40-food cost as the ground lumber camp, gated by
					// lock_water_lumbercamp.
					if (lock_water_lumbercamp) {
						CommonIncludes.getChildGameObject (water_wood_button, "icon").GetComponent<Canvas> ().enabled = false;
						CommonIncludes.getChildGameObject (water_wood_button, "icon_dark").GetComponent<Canvas> ().enabled = true;
						water_wood_button.GetComponent<Button> ().interactable = false;
						CommonIncludes.getChildGameObject (water_wood_button, "lock").GetComponent<Image> ().enabled = true;
					} else if (CLevelController.Instance.getResourceByType (RESOURCE_TYPE.E_FOOD) >= 40) {
						CommonIncludes.getChildGameObject (water_wood_button, "icon").GetComponent<Canvas> ().enabled = true;
						CommonIncludes.getChildGameObject (water_wood_button, "icon_dark").GetComponent<Canvas> ().enabled = false;
						water_wood_button.GetComponent<Button> ().interactable = true;
						CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (water_wood_button, "need"), "count").GetComponent<Text> ().color = Color.black;
					} else {
						CommonIncludes.getChildGameObject (water_wood_button, "icon").GetComponent<Canvas> ().enabled = false;
						CommonIncludes.getChildGameObject (water_wood_button, "icon_dark").GetComponent<Canvas> ().enabled = true;
						water_wood_button.GetComponent<Button> ().interactable = false;
						CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (water_wood_button, "need"), "count").GetComponent<Text> ().color = Color.red;
					}
				}

				if (water_gold_button != null && water_gold_button.gameObject.activeSelf) {

					// Uses the same 60-wood cost as the ground mine, gated by lock_water_mine.
					if (lock_water_mine) {
						CommonIncludes.getChildGameObject (water_gold_button, "icon").GetComponent<Canvas> ().enabled = false;
						CommonIncludes.getChildGameObject (water_gold_button, "icon_dark").GetComponent<Canvas> ().enabled = true;
						water_gold_button.GetComponent<Button> ().interactable = false;
						CommonIncludes.getChildGameObject (water_gold_button, "lock").GetComponent<Image> ().enabled = true;
					} else if (CLevelController.Instance.getResourceByType (RESOURCE_TYPE.E_WOOD) >= 60) {
						CommonIncludes.getChildGameObject (water_gold_button, "icon").GetComponent<Canvas> ().enabled = true;
						CommonIncludes.getChildGameObject (water_gold_button, "icon_dark").GetComponent<Canvas> ().enabled = false;
						water_gold_button.GetComponent<Button> ().interactable = true;
						CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (water_gold_button, "need"), "count").GetComponent<Text> ().color = Color.black;
					} else {
						CommonIncludes.getChildGameObject (water_gold_button, "icon").GetComponent<Canvas> ().enabled = false;
						CommonIncludes.getChildGameObject (water_gold_button, "icon_dark").GetComponent<Canvas> ().enabled = true;
						water_gold_button.GetComponent<Button> ().interactable = false;
						CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (water_gold_button, "need"), "count").GetComponent<Text> ().color = Color.red;
					}
				}

				if (water_fairy_button != null && water_fairy_button.gameObject.activeSelf) {

					// Follows the same two-requirement rule as the ground fairy button: 30 food
					// plus one fairy in inventory, with count and count1 coloured separately when
					// it fails.
					if (lock_water_fairy) {
						CommonIncludes.getChildGameObject (water_fairy_button, "icon").GetComponent<Canvas> ().enabled = false;
						CommonIncludes.getChildGameObject (water_fairy_button, "icon_dark").GetComponent<Canvas> ().enabled = true;
						water_fairy_button.GetComponent<Button> ().interactable = false;
						CommonIncludes.getChildGameObject (water_fairy_button, "lock").GetComponent<Image> ().enabled = true;
					} else if (CLevelController.Instance.getResourceByType (RESOURCE_TYPE.E_FOOD) >= 30 && CLevelController.Instance.getInventoryObjectCount ("fairy") >= 1) {
						CommonIncludes.getChildGameObject (water_fairy_button, "icon").GetComponent<Canvas> ().enabled = true;
						CommonIncludes.getChildGameObject (water_fairy_button, "icon_dark").GetComponent<Canvas> ().enabled = false;
						water_fairy_button.GetComponent<Button> ().interactable = true;
						CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (water_fairy_button, "need"), "count").GetComponent<Text> ().color = Color.black;
						CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (water_fairy_button, "need"), "count1").GetComponent<Text> ().color = Color.black;
					} else {
						CommonIncludes.getChildGameObject (water_fairy_button, "icon").GetComponent<Canvas> ().enabled = false;
						CommonIncludes.getChildGameObject (water_fairy_button, "icon_dark").GetComponent<Canvas> ().enabled = true;
						water_fairy_button.GetComponent<Button> ().interactable = false;
						if (CLevelController.Instance.getResourceByType (RESOURCE_TYPE.E_FOOD) < 30) {
							CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (water_fairy_button, "need"), "count").GetComponent<Text> ().color = Color.red;
						} else {
							CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (water_fairy_button, "need"), "count").GetComponent<Text> ().color = Color.black;
						}
						if (CLevelController.Instance.getInventoryObjectCount ("fairy") < 1) {
							CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (water_fairy_button, "need"), "count1").GetComponent<Text> ().color = Color.red;
						} else {
							CommonIncludes.getChildGameObject (CommonIncludes.getChildGameObject (water_fairy_button, "need"), "count1").GetComponent<Text> ().color = Color.black;
						}
					}
				}

			}
			
		}
		

		/// <summary>
		/// Implements select-then-confirm. The previous marker is always hidden first. Pressing a
		/// new button selects it and shows its marker. Pressing the already selected button calls
		/// buildButtonPress and leaves its marker hidden. Trace: A then A marks A and then builds;
		/// A then B moves the marker to B without building.
		/// </summary>
		public void pressButton(Button _button)
		{
			if (current_button != null) {
			
				CommonIncludes.getChildGameObject (current_button, "marker").GetComponent<Image> ().enabled = false;
			}

			// current_button is deliberately not cleared after a confirm. A third press on the
			// same button therefore calls buildButtonPress again, and getCurrentButtonName keeps
			// returning that button's name.
			if (current_button == _button.gameObject) {
				
				CLevelController.Instance.buildButtonPress ();
			
			} else {
			
				current_button = _button.gameObject;
				CommonIncludes.getChildGameObject (current_button, "marker").GetComponent<Image> ().enabled = true;
			}
		}

		/// <summary>
		/// Reports only the panel's own active flag. It returns true even if a parent object is
		/// inactive and the panel is not actually on screen.
		/// </summary>
		public bool isVisible()
		{
		
			return gameObject.activeSelf;
		}

		/// <summary>
		/// Clears the selection before toggling, so the first press after the panel reopens only
		/// selects a button and does not build.
		/// </summary>
		public void setVisible(bool b)
		{
		
			if (current_button != null) {
			
				CommonIncludes.getChildGameObject (current_button, "marker").GetComponent<Image> ().enabled = false;
				current_button = null;
			
			}
		
			gameObject.SetActive (b);
		}


	

		/// <summary>
		/// Chooses which four buttons are active before the panel itself is activated, so OnGUI
		/// only styles the matching set. Any panel type other than BUILD_PANEL_GROUND shows the
		/// water set. Unlike OnGUI, this overload dereferences all eight button fields without
		/// checking for null, so every one must be assigned.
		/// </summary>
		public void setVisible(bool b, BUILD_PANEL_TYPE _type)
		{
		
			if (current_button != null) {
			
				CommonIncludes.getChildGameObject (current_button, "marker").GetComponent<Image> ().enabled = false;
				current_button = null;
			
			}

			if (_type == BUILD_PANEL_TYPE.BUILD_PANEL_GROUND) {

				mill_button.gameObject.SetActive (true);
				lumbercamp_button.gameObject.SetActive (true);
				mine_button.gameObject.SetActive (true);
				fairy_button.gameObject.SetActive (true);
			
				water_food_button.gameObject.SetActive (false);
				water_wood_button.gameObject.SetActive (false);
				water_gold_button.gameObject.SetActive (false);
				water_fairy_button.gameObject.SetActive (false);
			
			} else {
			
				mill_button.gameObject.SetActive (false);
				lumbercamp_button.gameObject.SetActive (false);
				mine_button.gameObject.SetActive (false);
				fairy_button.gameObject.SetActive (false);
			
				water_food_button.gameObject.SetActive (true);
				water_wood_button.gameObject.SetActive (true);
				water_gold_button.gameObject.SetActive (true);
				water_fairy_button.gameObject.SetActive (true);

			}

			gameObject.SetActive (b);
		
		}



		/// <summary>
		/// Returns the selected button's GameObject name, which stays set after a confirming press.
		/// It returns an empty string once setVisible has cleared the selection, or before anything
		/// has been pressed.
		/// </summary>
		public string getCurrentButtonName()
		{
		
			if (current_button != null) {
				return current_button.name;
			}
			
			return string.Empty;
		}
	}
}
