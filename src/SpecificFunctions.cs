/*
 * Level-specific actions for buildings and units, called from UI buttons and stage events:
 * building setup, step-by-step construction, paid upgrades, demolition with refunds, sending units
 * home, and temporarily switching off overlapping colliders. Shared state lives in the sibling
 * CUniversalObject's config. There, tmp_value1 counts finished construction steps, tmp_value2
 * counts upgrades done, and upgrade_price holds the next upgrade's cost together with the income
 * it will grant. Update polls two flags set by oldmanGoHome and workerGoToCastle and completes the
 * object once its movement stops. OnGUI keeps the upgrade button's interactable state matched to
 * what the player can afford.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace game
{
	public class SpecificFunctions : MonoBehaviour
	{

		//private
		bool is_object_move=false;
		/// <summary>
		/// Set by workerGoToCastle; Update clears it once the worker has stopped moving, so the
		/// hand-back runs a single time.
		/// </summary>
		bool is_worker_move_home=false;
		
		/// <summary>
		/// Found once in Start. It stays null when there is no upgrade_button child, which turns
		/// off the OnGUI affordability check.
		/// </summary>
		Button upgrade_button;
		//private end

		void Start ()
		{
			if(CommonIncludes.getChildGameObject(gameObject,"upgrade_button")){
				upgrade_button=CommonIncludes.getChildGameObject(gameObject,"upgrade_button").GetComponent<Button>();
			}
		}

		void Update ()
		{
			// Follows oldmanGoHome: once CPeople reports it is no longer moving, the object
			// finishes its work and is deactivated.
			if (is_object_move && gameObject.GetComponent<CPeople> ().isMoving == false) {
					is_object_move = false;
					gameObject.GetComponent<CUniversalObject> ().finishWorking ();
					gameObject.SetActive (false);
			}
			// Follows workerGoToCastle: on arrival the worker is finished, set idle, given the
			// castle offset and registered back with the unit controller, in that order.
			if (is_worker_move_home && gameObject.GetComponent<CWorker> ().isMoving == false) {
					is_worker_move_home = false;
					gameObject.GetComponent<CUniversalObject> ().finishWorking ();
					gameObject.GetComponent<CWorker> ().setIdleState ();
					gameObject.GetComponent<CWorker> ().setCastleOffset (CUnitController.Instance.getCastleWorkerOffset ());
					CUnitController.Instance.addWorker (gameObject.GetComponent<CWorker> ());
			}
		}

		/// <summary>
		/// Recomputed from scratch on every GUI pass, so the button tracks resource changes without
		/// any event hook.
		/// </summary>
		void OnGUI(){
			if (upgrade_button != null) {
					CObjectConfig config = gameObject.GetComponent<CUniversalObject> ().config;

					bool buttonActive = true;
					// This is the same test upgradeBuilding makes before paying, so an
					// interactable button means the upgrade will go through.
					if (CLevelController.Instance.getResource ().isLargerThan (config.upgrade_price.need.need_res) == false) {		
							buttonActive = false;
					}
					foreach (CObjectCount current_obj in config.upgrade_price.need.need_object) {
							if (CLevelController.Instance.getInventoryObjectCount (current_obj.object_name) < current_obj.count) {
									buttonActive = false;
									// A single object in short supply is enough to disable the
									// button, so the remaining entries are not checked.
									break;
							}
					}
			
					if (buttonActive) {
							upgrade_button.interactable = true;
					} else {
							upgrade_button.interactable = false;
					}
			}
		}

		/// <summary>
		/// Opens the ground build panel for this object; showBuildPanelWater differs only in the
		/// panel type.
		/// </summary>
		public void showBuildPanel ()
		{
				CLevelController.Instance.showBuildPanel (gameObject.GetComponent<CUniversalObject> (), BUILD_PANEL_TYPE.BUILD_PANEL_GROUND);
		}

		public void showBuildPanelWater ()
		{
				CLevelController.Instance.showBuildPanel (gameObject.GetComponent<CUniversalObject> (), BUILD_PANEL_TYPE.BUILD_PANEL_WATER);
		}

		/// <summary>
		/// Called from the build panel with a stage name: it switches the config to that stage,
		/// then reruns the object's own click handler so the click logic acts on the new stage.
		/// </summary>
		public void buildButtonPress (string build_name)
		{
				gameObject.GetComponent<CUniversalObject> ().config.setStageByName (build_name);
				gameObject.GetComponent<CUniversalObject> ().OnMouseUp ();
		}
	
			 
		/// <summary>
		/// Runs when construction finishes. The building kind comes from the current stage name.
		/// The method sets the base income on that kind's default stage, stores the first upgrade's
		/// cost and promised income in a fresh upgrade_price, resets the kind's image to animation
		/// stage0, and decides whether the upgrade button shows.
		/// </summary>
		public void buildingReady ()
		{
				//Achievement
				CInGameAwards.Instance.addProgress ("building_ready", 1);
			
				CObjectConfig config = gameObject.GetComponent<CUniversalObject> ().config;
		
				string kind = string.Empty;
				// The default of 2 survives only when no kind matches; otherwise the level
				// controller's per-kind limit replaces it.
				int upgrade_count = 2;
				int artefact_bonus = 0;
				int artefact_upgrade_bonus = 0;
		
				// Replaces the previous price, so the costs and incomes below are set on a new
				// instance rather than added to old values.
				config.upgrade_price=new CStageUpgrade();
				
				// Kinds are tested in order and the first substring match wins, so a stage name
				// containing two kind words takes the earlier kind.
				if (config.getCurrentStage ().stage_name.Contains ("mill")) {
						kind = "mill";
						upgrade_count = CLevelController.Instance.mill_upgrade_count;
						// With artef8 enabled, mill base income becomes 20 + 4 = 24 food and the
						// promised first-upgrade income 35 + 7 = 42. Mine (artef4) and lumbercamp
						// (artef5) follow the same pattern.
						if (CUpArtefactsPanel.Instance.isEnableArtefact ("artef8")) {	
								artefact_bonus = 4;
								artefact_upgrade_bonus = 7;
						}
					
						config.getStageByName ("default_mill").income.income_res.food = 20 + artefact_bonus;
					// The marker sprite depends on whether this config is named build_place: mill
					// uses rain or wave, mine wind or wave, lumbercamp rain or sun.
					if (config.name == "build_place") {
						CommonIncludes.getChildGameObject(gameObject, "arrow/arrow_marker").GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>("arrow_rain");
					}else{
						CommonIncludes.getChildGameObject(gameObject, "arrow/arrow_marker").GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>("arrow_wave");	
					}
						// Cost of the first mill upgrade. The income set next is only a promise;
						// upgradeBuilding copies it into default_mill when the upgrade is bought.
						config.upgrade_price.need.need_res = new CResource (0, 60, 20, 0, 0);
						config.upgrade_price.income.food = 35 + artefact_upgrade_bonus;
				} else if (config.getCurrentStage ().stage_name.Contains ("mine")) {
						kind = "mine";
						upgrade_count = CLevelController.Instance.mine_upgrade_count;
						if (CUpArtefactsPanel.Instance.isEnableArtefact ("artef4")) {	
								artefact_bonus = 4;
								artefact_upgrade_bonus = 7;
						}
					
						config.getStageByName ("default_mine").income.income_res.gold = 20 + artefact_bonus;
					if (config.name == "build_place") {
						CommonIncludes.getChildGameObject(gameObject, "arrow/arrow_marker").GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>("arrow_wind");
					}else{
						CommonIncludes.getChildGameObject(gameObject, "arrow/arrow_marker").GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>("arrow_wave");	
					}
				
						config.upgrade_price.need.need_res = new CResource (40, 60, 0, 0, 0);
						config.upgrade_price.income.gold = 35 + artefact_upgrade_bonus;
			
				} else if (config.getCurrentStage ().stage_name.Contains ("lumbercamp")) {
						kind = "lumbercamp";
						upgrade_count = CLevelController.Instance.lumbercamp_upgrade_count;
						if (CUpArtefactsPanel.Instance.isEnableArtefact ("artef5")) {	
								artefact_bonus = 4;
								artefact_upgrade_bonus = 7;
						}
					
						config.getStageByName ("default_lumbercamp").income.income_res.wood = 20 + artefact_bonus;
					if (config.name == "build_place") {
						CommonIncludes.getChildGameObject(gameObject, "arrow/arrow_marker").GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>("arrow_rain");
					}else{
						CommonIncludes.getChildGameObject(gameObject, "arrow/arrow_marker").GetComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>("arrow_sun");	
					}
						config.upgrade_price.need.need_res = new CResource (60, 0, 20, 0, 0);
						config.upgrade_price.income.wood = 35 + artefact_upgrade_bonus;
			
				} else if (config.getCurrentStage ().stage_name.Contains ("fairy")) {
						kind = "fairy";
						upgrade_count = CLevelController.Instance.fairy_upgrade_count;
						// Fairy income is one crystal object rather than resources, with no
						// artefact bonus. Its first upgrade needs two fairy objects on top of the
						// resource cost.
						config.getStageByName ("default_fairy").income.income_object=new List<CObjectCount>();
					config.getStageByName ("default_fairy").income.income_object.Add(new CObjectCount("crystals",1));
								
					
						config.upgrade_price.need.need_res = new CResource (50, 0, 0, 0, 0);
				config.upgrade_price.need.need_object.Clear();
				config.upgrade_price.need.need_object.Add (new CObjectCount ("fairy", 2));
				} else if (config.getCurrentStage ().stage_name.Contains ("atelier")) {
						// Atelier gets only an upgrade price here; its rag output is set in
						// upgradeBuilding.
						kind = "atelier";
						upgrade_count = CLevelController.Instance.atelier_upgrade_count;	
						config.upgrade_price.need.need_res = new CResource (40, 40, 0, 0, 0);
				}
		
		
				// The child named kind + "_image" carries the building's animator. Playing stage0
				// from normalized time 0 restarts the un-upgraded look.
				GameObject game_object = CommonIncludes.getChildGameObject (gameObject, kind + "_image");
				game_object.GetComponent<Animator> ().Play ("stage0", -1, 0);
				// Each layer is optional and is enabled only when present.
				if (CommonIncludes.getChildGameObject (game_object, "static_anim")) {
						CommonIncludes.getChildGameObject (game_object, "static_anim").GetComponent<Renderer> ().enabled = true;
				}
				if (CommonIncludes.getChildGameObject (game_object, "res0")) {
						CommonIncludes.getChildGameObject (game_object, "res0").GetComponent<Renderer> ().enabled = true;
				}
				if (CommonIncludes.getChildGameObject (game_object, "res_default")) {
						CommonIncludes.getChildGameObject (game_object, "res_default").GetComponent<Renderer> ().enabled = true;
				}


				CLevelController.Instance.addBuildingsCount ();
			
				// Shows the child Canvas, which breakBuilding hides again.
				if (CommonIncludes.getChildGameObject (gameObject, "Canvas")) {
						CommonIncludes.getChildGameObject (gameObject, "Canvas").GetComponent<Canvas> ().enabled = true;
				}
		
				// Both counters restart for the new building: tmp_value1 for construction steps in
				// buildingFinishStage, and tmp_value2 for upgrades in upgradeBuilding.
				config.tmp_value1 = 0;
				config.tmp_value2 = 0;	
				// A per-kind limit of 0 hides the upgrade button for that kind entirely.
				if (upgrade_count > 0) {
						CommonIncludes.getChildGameObject(gameObject, "upgrade_button").GetComponent<Image>().enabled=true;
				} else {
						CommonIncludes.getChildGameObject(gameObject, "upgrade_button").GetComponent<Image>().enabled=false;
				}
		}
	

		/// <summary>
		/// Called as each construction step ends. The kind is read from the stage before the
		/// current one, so current_stage must be at least 1. Each call hides layer res{n}, shows
		/// res{n+1} for n = tmp_value1, then increments the counter and lowers the stage's
		/// worker_count.
		/// </summary>
		public void buildingFinishStage ()
		{
				CObjectConfig config = gameObject.GetComponent<CUniversalObject> ().config;
		
				string kind = string.Empty;//mill, mine, lumber
				if (config.arr_stage [config.current_stage - 1].stage_name.Contains ("mill")) {
						kind = "mill";
				} else if (config.arr_stage [config.current_stage - 1].stage_name.Contains ("mine")) {
						kind = "mine";
				} else if (config.arr_stage [config.current_stage - 1].stage_name.Contains ("lumbercamp")) {
						kind = "lumbercamp";
				} else if (config.arr_stage [config.current_stage - 1].stage_name.Contains ("fairy")) {
						gameObject.GetComponent<CUniversalObject> ().config.setStageByName ("wait_fairy");
						return;
				}
				GameObject game_object = CommonIncludes.getChildGameObject (gameObject, kind + "_image");
				if (CommonIncludes.getChildGameObject (game_object, "res" + config.tmp_value1)) {
						CommonIncludes.setAllChildVisible (CommonIncludes.getChildGameObject (game_object, "res" + config.tmp_value1), false);
				}
				if (CommonIncludes.getChildGameObject (game_object, "res" + (config.tmp_value1 + 1))) {
						CommonIncludes.setAllChildVisible (CommonIncludes.getChildGameObject (game_object, "res" + (config.tmp_value1 + 1)), true);
				}
		
				config.tmp_value1++;
				// Example: after the first step tmp_value1 is 1 and worker_count 2; after the
				// second, 2 and 1.
				config.getCurrentStage ().worker_count = 3 - config.tmp_value1;
		
				// On the third step the counter wraps to 0, worker_count returns to 3 and the
				// stage becomes weather_{kind}, for example weather_mill.
				if (config.tmp_value1 == 3) {
						config.tmp_value1 = 0;
						config.getCurrentStage ().worker_count = 3;
						gameObject.GetComponent<CUniversalObject> ().config.setStageByName ("weather_" + kind);
						// The arrow child is optional; its show animation replays from the start.
						if (CommonIncludes.getChildGameObject (gameObject, "arrow")) {
								CommonIncludes.getChildGameObject (gameObject, "arrow").GetComponent<Animator> ().Play ("show", -1, 0);
						}
				}
		}

		/// <summary>
		/// Shows the bubble for the current upgrade_price just up and right of the Canvas.
		/// upgradeBuilding calls this again after a purchase so the bubble shows the new price.
		/// </summary>
		public void mouseEnterUpgradeButton ()
		{
				CObjectConfig config = gameObject.GetComponent<CUniversalObject> ().config;
				Vector3 tmp_position = CommonIncludes.getChildGameObject (gameObject, "Canvas").transform.position;
				tmp_position += new Vector3 (0.05f, 0.2f);
				CLevelController.Instance.gameObject.GetComponent<CBubble> ().showButtonBubble (config.upgrade_price, "Upgrade_building", tmp_position);
		}

		/// <summary>
		/// Same placement scheme as the upgrade bubble, but offset below the Canvas.
		/// </summary>
		public void mouseEnterBreakButton ()
		{
				Vector3 tmp_position = CommonIncludes.getChildGameObject (gameObject, "Canvas").transform.position;
				tmp_position += new Vector3 (0.05f, -0.3f);
				CLevelController.Instance.gameObject.GetComponent<CBubble> ().showSimpleBubble ("Delete_building", tmp_position);
		}
	
		public void mouseExitButton ()
		{
				CLevelController.Instance.gameObject.GetComponent<CBubble> ().hideBubble ();
		}
	
		/// <summary>
		/// Demolishes the building. It refunds the cost of the kind's build_ stage, hides every
		/// kind image and shows main_image, returns to default_stage, clears markers and worker
		/// targets, hides the Canvas and timing UI, and plays the destroy sound.
		/// </summary>
		public void breakBuilding ()
		{//pereraspredelit rabochih
				CObjectConfig config = gameObject.GetComponent<CUniversalObject> ().config;

				string kind = string.Empty;
				if (config.getCurrentStage ().stage_name.Contains ("mill")) {
						kind = "mill";
				} else if (config.getCurrentStage ().stage_name.Contains ("mine")) {
						kind = "mine";
				} else if (config.getCurrentStage ().stage_name.Contains ("lumbercamp")) {
						kind = "lumbercamp";
				} else if (config.getCurrentStage ().stage_name.Contains ("fairy")) {
						kind = "fairy";
				}
		
				// Atelier and unmatched stages leave kind empty and get no refund.
				if (kind != string.Empty) {
						CStageNeed need_for_returned = config.getStageByName ("build_" + kind).need;
						CLevelController.Instance.addResource (need_for_returned.need_res, true);
						foreach (CObjectCount current_object in need_for_returned.need_object) {
								CLevelController.Instance.addInventoryObject (current_object.object_name, current_object.count, true);
						}
				}

				// All four kind images are hidden regardless of kind, so any building type ends up
				// showing only main_image.
				CommonIncludes.setAllChildVisible (CommonIncludes.getChildGameObject (gameObject, "mill_image"), false);
				CommonIncludes.setAllChildVisible (CommonIncludes.getChildGameObject (gameObject, "mine_image"), false);
				CommonIncludes.setAllChildVisible (CommonIncludes.getChildGameObject (gameObject, "lumbercamp_image"), false);
				CommonIncludes.setAllChildVisible (CommonIncludes.getChildGameObject (gameObject, "fairy_image"), false);
				CommonIncludes.setAllChildVisible (CommonIncludes.getChildGameObject (gameObject, "main_image"), true);
		
				config.setStageByName ("default_stage");
		
				for (int i = 0; i < 3; i++) {
						gameObject.GetComponent<CUniversalObject> ().showMarker_V (false);
				}

				CUnitController.Instance.removeWorkerTarget (gameObject.GetComponent<CUniversalObject>(), false);
		
				if (CommonIncludes.getChildGameObject (gameObject, "Canvas")) {
						CommonIncludes.getChildGameObject (gameObject, "Canvas").GetComponent<Canvas> ().enabled = false;
				}
				if (CommonIncludes.getChildGameObject (gameObject, "timing")) {
						CommonIncludes.getChildGameObject (gameObject, "timing").SetActive (false);
				}

				// Any sound on the object is reset first; then the AudioSource, if present, is
				// stopped and plays the destroy clip once without looping.
				gameObject.GetComponent<CUniversalObject>().resetSound ();
				AudioClip sound = Resources.Load ("Destroy_building") as AudioClip;//Sound
				if (GetComponent<AudioSource> ()) {
					AudioSource audio = GetComponent<AudioSource> ();			
							audio.Stop ();
							audio.clip = sound;
							audio.loop = false;
							audio.Play ();
				}
		}
	

		/// <summary>
		/// Pays for and applies one upgrade, returning early with nothing charged if resources or
		/// any needed object fall short. After payment it moves the promised income into the kind's
		/// default stage, builds the next price, advances tmp_value2 up to the kind's limit and
		/// plays animation stage{tmp_value2}.
		/// </summary>
		public void upgradeBuilding ()
		{
				CObjectConfig config = gameObject.GetComponent<CUniversalObject> ().config;
		
				if (CLevelController.Instance.getResource ().isLargerThan (config.upgrade_price.need.need_res) == false) {
						return;
				}
				foreach (CObjectCount current_obj in config.upgrade_price.need.need_object) {
						if (CLevelController.Instance.getInventoryObjectCount (current_obj.object_name) < current_obj.count) {
								return;
						}
				}

				// Charging happens only after every check has passed, so a failed upgrade removes
				// nothing.
				CLevelController.Instance.removeResource (config.upgrade_price.need.need_res);
		
				foreach (CObjectCount current_obj in config.upgrade_price.need.need_object) {
						CLevelController.Instance.removeInventoryObject (current_obj.object_name, current_obj.count);
				}
		
				string kind = string.Empty;
				int upgrade_count = 2;
				// Saved before upgrade_price is replaced, because this is the income the previous
				// price promised.
				CResource income = config.upgrade_price.income;
		
				config.upgrade_price=new CStageUpgrade();
		
				int artefact_upgrade_bonus = 0;
				
				// Example with artef8: buildingReady promised 42 food; here 42 becomes the mill's
				// income and the next upgrade promises 50 + 10 = 60 food.
				if (config.getCurrentStage ().stage_name.Contains ("mill")) {
						kind = "mill";
						upgrade_count = CLevelController.Instance.mill_upgrade_count;
						config.getStageByName ("default_mill").income.income_res = income;
						config.upgrade_price.need.need_res = new CResource (0, 40, 40, 0, 0);
						// Later upgrades also cost one decor object.
						config.upgrade_price.need.need_object.Add (new CObjectCount ("decor", 1));
						if (CUpArtefactsPanel.Instance.isEnableArtefact ("artef8")) {	
								artefact_upgrade_bonus = 10;
						}
						config.upgrade_price.income.food = 50 + artefact_upgrade_bonus;
				} else if (config.getCurrentStage ().stage_name.Contains ("mine")) {
						kind = "mine";
						upgrade_count = CLevelController.Instance.mine_upgrade_count;
						config.getStageByName ("default_mine").income.income_res = income;
						config.upgrade_price.need.need_res = new CResource (60, 60, 0, 0, 0);
						config.upgrade_price.need.need_object.Add (new CObjectCount ("decor", 1));
						if (CUpArtefactsPanel.Instance.isEnableArtefact ("artef4")) {	
								artefact_upgrade_bonus = 10;
						}
						config.upgrade_price.income.gold = 50 + artefact_upgrade_bonus;
				} else if (config.getCurrentStage ().stage_name.Contains ("lumbercamp")) {
						kind = "lumbercamp";
						upgrade_count = CLevelController.Instance.lumbercamp_upgrade_count;
						config.getStageByName ("default_lumbercamp").income.income_res = income;
						config.upgrade_price.need.need_res = new CResource (40, 0, 40, 0, 0);
						config.upgrade_price.need.need_object.Add (new CObjectCount ("decor", 1));
						if (CUpArtefactsPanel.Instance.isEnableArtefact ("artef5")) {	
								artefact_upgrade_bonus = 10;
						}
						config.upgrade_price.income.wood = 50 + artefact_upgrade_bonus;

				} else if (config.getCurrentStage ().stage_name.Contains ("fairy")) {
						kind = "fairy";	
						upgrade_count = CLevelController.Instance.fairy_upgrade_count;
						config.getStageByName ("default_fairy").income.income_res = income;
						config.getStageByName ("default_fairy").income.income_object.Clear();
				// Crystal output scales with upgrades already done: tmp_value2 of 0 gives 2
				// crystals and 1 gives 3, read before the increment below.
				config.getStageByName ("default_fairy").income.income_object.Add(new CObjectCount("crystals",config.tmp_value2 + 2));
				config.upgrade_price.need.need_res = new CResource (50, 0, 0, 0, 0);
				config.upgrade_price.need.need_object.Add (new CObjectCount ("fairy", 3));
				} else if (config.getCurrentStage ().stage_name.Contains ("atelier")) {
						kind = "atelier";
						upgrade_count = CLevelController.Instance.atelier_upgrade_count;
						// Atelier output is rag objects on the buy_atelier stage, scaled by
						// tmp_value2 the same way as fairy crystals.
						config.getStageByName ("buy_atelier").income.income_object.Clear();
						config.getStageByName ("buy_atelier").income.income_object.Add (new CObjectCount ("rag", config.tmp_value2 + 2));
						config.upgrade_price.need.need_res = new CResource (0, 60, 60, 0, 0);
				}
		
				// tmp_value2 never passes upgrade_count, which also bounds the stage{n} animation
				// index.
				if (config.tmp_value2 < upgrade_count) {
						config.tmp_value2 ++;
				}
		
				GameObject game_object = CommonIncludes.getChildGameObject (gameObject, kind + "_image");
				game_object.GetComponent<Animator> ().Play ("stage" + config.tmp_value2, -1, 0);
		
				// Clear then Play restarts the particle burst even if one is still running.
				if (CommonIncludes.getChildGameObject (gameObject, "main_particle")) {
						CommonIncludes.getChildGameObject (gameObject, "main_particle").GetComponent<ParticleSystem> ().Clear ();
						CommonIncludes.getChildGameObject (gameObject, "main_particle").GetComponent<ParticleSystem> ().Play ();
				}

					AudioClip sound = Resources.Load ("Restore_building") as AudioClip;//Sound
					if (GetComponent<AudioSource> ()) {
							AudioSource audio = GetComponent<AudioSource> ();			
							audio.Stop ();
							audio.clip = sound;
							audio.loop = false;
							audio.Play ();
					}

				// At the limit the button image is hidden and the bubble closed; otherwise the
				// bubble reopens showing the new price.
				if (config.tmp_value2 == upgrade_count) {
						CommonIncludes.getChildGameObject (gameObject, "upgrade_button").GetComponent<Image>().enabled=false;
						mouseExitButton ();
				} else {
						mouseEnterUpgradeButton ();
				}
		}
	
		/// <summary>
		/// Sends the object running to the waypoint nearest its second_point child, or to waypoint
		/// 0 when there is none. Update then finishes and deactivates it once it stops.
		/// </summary>
		public void oldmanGoHome () //old man
		{
				int target_point = 0;
				if (CommonIncludes.getChildGameObject (gameObject, "second_point")) {
						target_point = CWaypoins.Instance.getNearPoint (CommonIncludes.getChildGameObject (gameObject, "second_point").transform.position);
				}
		
				is_object_move = true;
				gameObject.GetComponent<CPeople> ().setPrefixText ("run_");
				gameObject.GetComponent<CPeople> ().moveTo (target_point);
		}

		public void workerGoToCastle ()
		{//workers
				is_worker_move_home = true;
				// Reparented under the unit controller before moving.
				gameObject.transform.parent = CUnitController.Instance.transform;
				gameObject.GetComponent<CWorker> ().setPrefixText ("run_");
				gameObject.GetComponent<CWorker> ().moveTo (CUnitController.Instance.getPlacePos (), CUnitController.Instance.getCastleWorkerOffset ());
				// The PolygonCollider2D is disabled here and is not re-enabled anywhere in this
				// class.
				gameObject.GetComponent<PolygonCollider2D> ().enabled = false;
		}

		/// <summary>
		/// Disables the BoxCollider2D of each level object, other than those whose config is named
		/// fog, whose box overlaps this object's box. finishDustIntersects re-enables by repeating
		/// the same overlap test, so if this object moves or resizes in between, a different set
		/// gets restored.
		/// </summary>
		public void startDustIntersects ()
		{
				for (int i = 0; i < CLevelController.Instance.objects_list.Count; i++) {
						// Objects without a BoxCollider2D are skipped.
						if (CLevelController.Instance.objects_list [i].gameObject.GetComponent<BoxCollider2D> ()) {
								Bounds current_bounds = CLevelController.Instance.objects_list [i].gameObject.GetComponent<BoxCollider2D> ().bounds;
								if (CLevelController.Instance.objects_list [i].config.name != "fog") {
										if (gameObject.GetComponent<BoxCollider2D> ().bounds.Intersects (current_bounds)) {
												Debug.Log ("Intersects " + CLevelController.Instance.objects_list [i].name);
												CLevelController.Instance.objects_list [i].gameObject.GetComponent<BoxCollider2D> ().enabled = false;
										}
								}
						}
				}
		}

		/// <summary>
		/// Mirror of startDustIntersects: the same loop and filters, but it enables the overlapping
		/// colliders again.
		/// </summary>
		public void finishDustIntersects ()
		{
				for (int i = 0; i < CLevelController.Instance.objects_list.Count; i++) {
						if (CLevelController.Instance.objects_list [i].gameObject.GetComponent<BoxCollider2D> ()) {
								Bounds current_bounds = CLevelController.Instance.objects_list [i].gameObject.GetComponent<BoxCollider2D> ().bounds;
								if (CLevelController.Instance.objects_list [i].config.name != "fog") {
										if (gameObject.GetComponent<BoxCollider2D> ().bounds.Intersects (current_bounds)) {
												CLevelController.Instance.objects_list [i].gameObject.GetComponent<BoxCollider2D> ().enabled = true;
										}
								}
						}
				}
		}
	}
}
