/*
 * Drives one clickable map object through its configured stages. Stages are numbered from 1 and
 * read as arr_stage[current_stage - 1], and -1 marks an object that has run out of stages. A click
 * checks the route, resources and inventory, deducts the price and hands the object to
 * CUnitController as a worker or hero target. The public startWorking and finishWorking methods
 * begin and end a job, and resetObject refunds and rewinds a cancelled one. finishWorking is also
 * reached from Update when a timed stage expires, and straight from a click for stages that need
 * no worker. Every danger change is pushed to CLevelController for the waypoint at place_pos.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CUniversalObject : MonoBehaviour
    {
        /// <summary>
        /// Index of the waypoint nearest the object, shifted by its offset_point child. It is set
        /// once in Start and used for danger updates and for the route check on click.
        /// </summary>
        public int place_pos { get; private set; }
        public CObjectConfig config;

        private AudioSource stage_sound;
        private GameObject main_image;
        /// <summary>
        /// Count of V markers shown, one per worker or hero sent here, whether still walking or
        /// already working. It changes only inside showMarker_V, and only when the named marker
        /// child exists.
        /// </summary>
        private int current_V_marker_visible;
        /// <summary>
        /// Round-robin index into the offset_point children. getOffsetPosition advances it so that
        /// successive workers stand at different spots.
        /// </summary>
        private int worker_offset_point_number;
        /// <summary>
        /// Seconds since the last startWorking. It drives the frame-by-frame work animation in
        /// Update.
        /// </summary>
        private float current_timer;
        /// <summary>
        /// Seconds spent in a stage whose stage_time is above 0. It is reset to 0 when the stage
        /// expires.
        /// </summary>
        private float stage_current_timer;
        /// <summary>
        /// Workers that have actually started work, as opposed to markers shown. finishWorking
        /// stops the looping sound only when this drops to 0.
        /// </summary>
        private int current_workers;
        /// <summary>
        /// Set every frame the pointer is over the collider and cleared on exit. The right-click
        /// cancel in Update requires it.
        /// </summary>
        private bool is_mouse_over;
        public bool is_object_work { get; private set; }
        /// <summary>
        /// True only between an OnMouseEnter that passed its checks and the next OnMouseExit.
        /// </summary>
        public bool is_mouse_enter { get; private set; }
        private Slider timing_slider;

        public int getVMarkerState() { return current_V_marker_visible; }

        void Start()
        {
            is_mouse_enter = false;
            is_object_work = false;
            // Each object gets its own AudioSource, so the stage loops and end sounds of different
            // objects play independently.
            stage_sound = gameObject.AddComponent<AudioSource>();
            stage_sound.volume = 0.2f;

            main_image = CommonIncludes.getChildGameObject(gameObject, "main_image");

            // Without an offset_point child, the object's own position picks the nearest waypoint.
            Vector3 offset_position = new Vector3(0, 0, 0);
            if (CommonIncludes.getChildGameObject(gameObject, "offset_point"))
            {
                offset_position = CommonIncludes.getChildGameObject(gameObject, "offset_point").transform.localPosition;
            }
            place_pos = CWaypoins.Instance.getNearPoint(transform.position + offset_position);
            if(config.current_stage >= 0)
          { 
            config.danger = config.arr_stage[config.current_stage - 1].start_danger;
          }
            //в инвентарь зданий
            CLevelController.Instance.addObject(this);

            // The timing slider is optional. When present, it stays hidden until a timed stage
            // runs.
            if (CommonIncludes.getChildGameObject(gameObject, "timing"))
            {
                timing_slider = CommonIncludes.getChildGameObject(gameObject, "timing").GetComponent<Slider>();
                timing_slider.gameObject.SetActive(false);
            }
        }

        void Update()
        {
            // Objects at stage -1 do nothing per frame.
            if (config.current_stage == -1)
                return;

            // Releasing the right button cancels a pending worker. More markers than working
            // workers means someone is still on the way, so CUnitController is asked to drop one
            // worker target for this object.
            if (Input.GetMouseButtonUp(1) && is_mouse_over && (current_V_marker_visible > current_workers) && current_V_marker_visible > 0)
            {
                CUnitController.Instance.removeWorkerTarget(this);
                return;
            }

            // Frame animation: each child of a common_anim_node is one frame, and the visible
            // frame is the last child with an enabled renderer. That frame is swapped for the next
            // one as current_timer passes each step of work_time.
            if (is_object_work)
            {
                current_timer += Time.deltaTime;
                //анимирование объекта
                for (int i = 0; i < config.getCurrentStage().animation.common_anim_node.Count; i++)
                {
                    GameObject anim_node = CommonIncludes.getChildGameObject(gameObject, config.getCurrentStage().animation.common_anim_node[i]);
                    if (anim_node)
                    {
                        int children_count = anim_node.transform.childCount;
                        // A node with one child or none ends the animation pass for this frame,
                        // including any nodes listed after it.
                        if (children_count <= 1)
                            break;  //сделать единичный объект контейнером с одним дочкой (это будет анимироваться)
                                    // если больше 1го ребенка тогда фигарим анимацию
                        float div_work_time = config.getCurrentStage().work_time / (children_count - 1);
                        int current_child = -1;
                        for (int j = 0; j < children_count; j++)
                        {
                            if (anim_node.transform.GetChild(j).gameObject.GetComponent<Renderer>().enabled)
                            {
                                current_child = j;
                            }
                        }
                        // With no visible frame, or the last frame already showing, the pass ends
                        // without changes.
                        if (current_child == -1 || current_child == children_count - 1)
                            break;
                        // The time window makes each swap happen once per step, because after the
                        // swap the next frame is the visible one and the window moves on.
                        if (current_timer > div_work_time * (current_child + 1) && current_timer < div_work_time * (current_child + 2))
                        {
                            anim_node.transform.GetChild(current_child).gameObject.GetComponent<Renderer>().enabled = false;
                            anim_node.transform.GetChild(current_child + 1).gameObject.GetComponent<Renderer>().enabled = true;
                        }

                    }
                }
            }

            // Stages with a stage_time finish on their own when it runs out, whether or not anyone
            // is working. The slider shows the elapsed fraction, so 4 s into a 10 s stage gives
            // 0.4.
            if (config.arr_stage[config.current_stage - 1].stage_time > 0)
            {
                stage_current_timer += Time.deltaTime;
                if (timing_slider != null)
                {
                    timing_slider.gameObject.SetActive(true);
                    timing_slider.value = stage_current_timer / config.getCurrentStage().stage_time;
                }
                if (stage_current_timer >= config.getCurrentStage().stage_time)
                {
                    if (timing_slider != null)
                    {
                        timing_slider.gameObject.SetActive(false);
                    }
                    // Reset before finishWorking so the next timed stage starts from zero.
                    stage_current_timer = 0;
                    finishWorking();
                }
            }
        }

        /// <summary>
        /// Hover highlighting and the request bubble. Nothing happens under an open UI panel, on
        /// finished objects or on stages marked not_press.
        /// </summary>
        void OnMouseEnter()
        {
            if (CLevelController.Instance.isUIPanelVisible())
                return;

            if (config.current_stage == -1)
                return;

            if (config.getCurrentStage().not_press)
                return;

            is_mouse_enter = true;

            // While mouse_with_weather is set, the cursor is left unchanged.
            if (CGameController.Instance && !CLevelController.Instance.mouse_with_weather)
            {
                CGameController.Instance.setCursor(CURSOR_TYPE.HIT_CURSOR);
            }

            // The hover tint is a lighter grey (140) than the normal 128 that OnMouseExit
            // restores. The first child of main_image is tinted as well.
            Color obj_color = CommonIncludes.ConvertColor(140, 140, 140, 128);
            if (main_image)
            {
                main_image.GetComponent<Renderer>().material.SetColor("_TintColor", obj_color);
                if (main_image.transform.childCount > 0 && main_image.transform.GetChild(0).gameObject.GetComponent<Renderer>())
                {
                    main_image.transform.GetChild(0).gameObject.GetComponent<Renderer>().material.SetColor("_TintColor", obj_color);
                }

            }

            // The bubble appears only while another worker can still be sent, or worker_count is
            // 0, and the object is not working.
            if (!CLevelController.Instance.mouse_with_weather)
            {
                //если на объект можно отправлять еще рабочих, то показываем плашку
                if (current_V_marker_visible < config.getCurrentStage().worker_count || config.getCurrentStage().worker_count == 0)
                {
                    if (!is_object_work)
                    {
                        CLevelController.Instance.gameObject.GetComponent<CBubble>().showObjectBubble(this);
                    }
                }
            }
        }

        /// <summary>
        /// Always hides the bubble and restores the tint, with no UI or stage checks. That is why
        /// it can also be called directly after a click or when work finishes.
        /// </summary>
        void OnMouseExit()
        {
            CLevelController.Instance.gameObject.GetComponent<CBubble>().hideBubble();
            is_mouse_enter = false;

            if (CGameController.Instance && !CLevelController.Instance.mouse_with_weather)
            {
                CGameController.Instance.setCursor(CURSOR_TYPE.GAME_CURSOR);
            }

            Color obj_color = CommonIncludes.ConvertColor(128, 128, 128, 128);
            if (main_image)
            {
                main_image.GetComponent<Renderer>().material.SetColor("_TintColor", obj_color);
                if (main_image.transform.childCount > 0 && main_image.transform.GetChild(0).gameObject.GetComponent<Renderer>())
                {
                    main_image.transform.GetChild(0).gameObject.GetComponent<Renderer>().material.SetColor("_TintColor", obj_color);
                }

            }
            is_mouse_over = false;
        }

        /// <summary>
        /// Re-shows a bubble that was hidden while the pointer stayed on the object. The conditions
        /// match OnMouseEnter, except that a stage with worker_count 0 never qualifies here.
        /// </summary>
        void OnMouseOver()
        {
            if (CLevelController.Instance.isUIPanelVisible())
                return;

            if (config.current_stage == -1)
                return;

            if (is_mouse_enter && !CLevelController.Instance.mouse_with_weather && current_V_marker_visible < config.getCurrentStage().worker_count && !is_object_work &&
                !CLevelController.Instance.gameObject.GetComponent<CBubble>().isBubbleVisible())
                {
                    CLevelController.Instance.gameObject.GetComponent<CBubble>().showObjectBubble(this);
                }
            is_mouse_over = true;
        }

        /// <summary>
        /// Click handler that starts a job. The checks run in order and the first one that fails
        /// ends the click; route and price failures flash the X marker.
        /// </summary>
        public void OnMouseUp()
        {
            if (CLevelController.Instance.isUIPanelVisible())
                return;
            //отправка рабочего
            if (config.current_stage == -1 || (config.current_stage > config.arr_stage.Length))
                return;

            if (config.getCurrentStage().not_press)
                return;

            // Stages that need weather are never started by clicking.
            if (config.getCurrentStage().weather != E_WEATHER_STATES.E_NULL_WEATHER)
                return;

            // A stage with no worker type completes at once, before any route or price check.
            if (config.getCurrentStage().worker_type == E_PEOPLE_TYPE.E_EMPTY)
            {
                finishWorking();
                return;
            }

            // A result other than -1 is the index of a dangerous waypoint on the route from the
            // units to this object. That waypoint gets the CDisappear effect and the click is
            // refused.
            int danger_point = CWaypoins.Instance.isRoadDanger(CUnitController.Instance.getPlacePos(), place_pos);
            if (danger_point != -1)
            {
                Vector3 dng_pos = CWaypoins.Instance.getPoint(danger_point).position;
                CLevelController.Instance.GetComponentInChildren<CDisappear>().Show(dng_pos);
                showMarker_X(true);
                return;
            }

            // Resources and every required inventory object must be on hand before anything is
            // deducted.
            if (!CLevelController.Instance.getResource().isLargerThan(config.getCurrentStage().need.need_res))
            {
                showMarker_X(true);
                return;
            }
            foreach (CObjectCount obj_count in config.getCurrentStage().need.need_object)
            {
                if (CLevelController.Instance.getInventoryObjectCount(obj_count.object_name) < obj_count.count)
                {
                    showMarker_X(true);
                    return;
                }
            }

            if (config.getCurrentStage().worker_type == E_PEOPLE_TYPE.E_WORKER)
            {
                // A worker stage with worker_count 0 completes at once after the checks, without
                // deducting the price.
                if (config.getCurrentStage().worker_count == 0)
                {
                    finishWorking();
                    return;
                }
                // Every worker slot already has a marker.
                if (current_V_marker_visible >= config.getCurrentStage().worker_count)
                    return;
                // Each accepted click adds one marker, one worker target and one price deduction;
                // resetObject undoes them.
                showMarker_V(true);
                CUnitController.Instance.addWorkerTarget(this);
                considerPrice();
                // OnMouseExit clears the bubble and tint, but the pointer is still over the
                // object, so the hit cursor is set again.
                OnMouseExit();
                if (CGameController.Instance)
                {
                    CGameController.Instance.setCursor(CURSOR_TYPE.HIT_CURSOR);
                }
            }
            else
            {
                // A hero stage takes a single hero, so a second click while its marker is shown
                // does nothing.
                if (current_V_marker_visible > 0)
                    return;
                showMarker_V(true);
                CUnitController.Instance.addHeroTarget(this);
                considerPrice();
                OnMouseExit();
                if (CGameController.Instance)
                {
                    CGameController.Instance.setCursor(CURSOR_TYPE.HIT_CURSOR);
                }
            }
        }

        /// <summary>
        /// Shows or hides one V marker. Markers are children named marker_V, marker_V2, marker_V3
        /// and so on; showing uses the next free one and hiding uses the most recent. With 2 shown,
        /// showing uses marker_V3 and hiding uses marker_V2.
        /// </summary>
        public void showMarker_V(bool b)
        {
            string visible_post_name = string.Empty;
            if (b)
            {
                if (current_V_marker_visible > 0)
                    visible_post_name = (current_V_marker_visible + 1).ToString();

            }
            else
            {
                if (current_V_marker_visible > 1)
                    visible_post_name = current_V_marker_visible.ToString();
            }

            GameObject marker_V = CommonIncludes.getChildGameObject(gameObject, "marker_V" + visible_post_name);
            if (marker_V)
            {
                marker_V.GetComponent<Renderer>().enabled = b;
                if (b)
                {
                    current_V_marker_visible++;
                    marker_V.GetComponent<Animator>().Play("show", -1, 0f);
                }
                else
                {
                    // Hiding never takes the count below 0.
                    if (current_V_marker_visible>0)
                    current_V_marker_visible--;
                }
            }
        }

        /// <summary>
        /// Flashes the X (refused) marker, except when all worker slots are already marked.
        /// </summary>
        public void showMarker_X(bool b)
        {
            if (current_V_marker_visible >= config.getCurrentStage().worker_count)
                return;

            GameObject marker_X = CommonIncludes.getChildGameObject(gameObject, "marker_X");
            if (marker_X)
            {
                marker_X.GetComponent<Renderer>().enabled = b;
                if (b)
                {
                    marker_X.GetComponent<Animator>().Play("show_hide", -1, 0f);
                }
            }
        }

        /// <summary>
        /// Undoes a sent job. It removes one V marker, or all of them with _all_targets, refunds
        /// one stage price per marker removed (at least one), stops work and rewinds each frame
        /// node to its first frame. Build places left in a build_ stage return to default_stage.
        /// </summary>
        public void resetObject(bool _all_targets = false)
        {
            //возвращаем виртуального рабочего
            if (_all_targets)
            {
                while (current_V_marker_visible > 0)
                {
                    showMarker_V(false);
                    // Each marker stands for one price paid; the refund below covers the last.
                    if (current_V_marker_visible > 0)
                        giveBackPrice();
                }
            }
            else
            {
                showMarker_V(false);
            }
            // The refund reads the current stage's need, so it has to run before any stage change.
            giveBackPrice();
            is_object_work = false;

            //делаем невидимыми все анимации в объекте
            for (int i = 0; i < config.getCurrentStage().animation.common_anim_node.Count; i++)
            {
                GameObject anim_node = CommonIncludes.getChildGameObject(gameObject, config.arr_stage[config.current_stage - 1].animation.common_anim_node[i]);
                if (anim_node)
                {
                    CommonIncludes.setAllChildVisible(anim_node, false);
                    if (anim_node.transform.childCount > 0)
                    {
                        anim_node.transform.GetChild(0).GetComponent<Renderer>().enabled = true;
                    }
                }
            }

            //сбросить анимацию куста
            if (config.name == "bush")
            {
                GameObject main_img = CommonIncludes.getChildGameObject(gameObject, "main_image");
                // Bush objects replay the hide_leafs state on main_image.
                main_img.GetComponent<Animator>().Play("hide_leafs");
            }

            // Build places keep their sound. Every other object also zeroes current_workers and
            // stops its sound through resetSound.
            if (config.name == "build_place" || config.name == "build_place_water")
            {
                if (config.getCurrentStage().stage_name.Contains("build_"))
                {
                    config.setStageByName("default_stage");
                }
            }
            else
                resetSound();
        }

        /// <summary>
        /// Counts the worker, restarts the frame timer and applies start_danger to the waypoint. It
        /// then plays the stage sound and the start_anim entries.
        /// </summary>
        public void startWorking()
        {
            is_object_work = true;
            current_workers++;
            current_timer = 0;

            config.danger = config.arr_stage[config.current_stage - 1].start_danger;
            CLevelController.Instance.updatePointDanger(place_pos);
            //звуки кто тем временем
            if (config.arr_stage[config.current_stage - 1].sound)
            {
                // The volume follows CSoundManager when it exists, otherwise it is full volume.
                if (CSoundManager.Instance)
                    stage_sound.volume = CSoundManager.Instance.sound_volume;
                else
                    stage_sound.volume = 1.0f;
                stage_sound.clip = config.arr_stage[config.current_stage - 1].sound;
                // The work sound loops until finishWorking or resetSound stops it.
                stage_sound.loop = true;
                stage_sound.Play();
            }

            for (int i = 0; i < config.arr_stage[config.current_stage - 1].animation.start_anim.Count; i++)
            {
                GameObject anim_node = CommonIncludes.getChildGameObject(gameObject, config.arr_stage[config.current_stage - 1].animation.start_anim[i].node);
                // The node name "this" targets the object itself instead of a child.
                if (config.arr_stage[config.current_stage - 1].animation.start_anim[i].node == "this")
                {
                    anim_node = gameObject;
                }

                if (anim_node)
                {
                    // A state of visible or invisible toggles the renderer. Any other state is
                    // played from its start as an Animator state.
                    if (config.arr_stage[config.current_stage - 1].animation.start_anim[i].state == "visible")
                    {
                        anim_node.GetComponent<Renderer>().enabled = true;
                    }
                    else
                    if (config.arr_stage[config.current_stage - 1].animation.start_anim[i].state == "invisible")
                    {
                        anim_node.GetComponent<Renderer>().enabled = false;
                    }
                    else
                    if (anim_node.GetComponent<Animator>())
                    {
                        anim_node.GetComponent<Animator>().Play(config.arr_stage[config.current_stage - 1].animation.start_anim[i].state, -1, 0f);
                    }
                }

            }

        }

        /// <summary>
        /// Ends the current stage. It restores danger and markers, plays the end sound and finish
        /// animations, and pays income. It then drives linked objects, awards and the specific
        /// function, and finally advances to the next stage or retires the object.
        /// </summary>
        public void finishWorking()
        {
            if (config.current_stage < 0)
            {
                return;
            }
            is_object_work = false;

            // The guard keeps the count at 0 for stages that end without a startWorking, such as
            // instant or timed ones.
            if (current_workers > 0)
            {
                current_workers--;
            }

            // end_danger replaces the start_danger set by startWorking, and the waypoint is then
            // refreshed.
            config.danger = config.arr_stage[config.current_stage - 1].end_danger;

            CLevelController.Instance.updatePointDanger(place_pos);

            //показываем что объект свободен
            showMarker_V(false);

            // Clears the bubble and tint if the pointer is over the object.
            if (is_mouse_enter)
            {
                OnMouseExit();
            }

            //остановка звука
            if (stage_sound.isPlaying && current_workers == 0)
            {
                stage_sound.Stop();
            }

            //звук окончания
            if (config.arr_stage[config.current_stage - 1].end_stage_sound)
            {
                // The end sound replaces the loop clip and plays once, even while other workers
                // remain.
                if (CSoundManager.Instance)
                    stage_sound.volume = CSoundManager.Instance.sound_volume;
                else
                    stage_sound.volume = 1.0f;
                stage_sound.clip = config.arr_stage[config.current_stage - 1].end_stage_sound;
                stage_sound.loop = false;
                stage_sound.Play();
            }

            //делаем видимой последнюю анимацию в объекте
            for (int i = 0; i < config.getCurrentStage().animation.common_anim_node.Count; i++)
            {
                GameObject anim_node = CommonIncludes.getChildGameObject(gameObject, config.getCurrentStage().animation.common_anim_node[i]);
                if (anim_node)
                {
                    CommonIncludes.setAllChildVisible(anim_node, false);
                    if (anim_node.transform.childCount > 0)
                    {
                        // Only the last frame of each frame node is left visible.
                        anim_node.transform.GetChild(anim_node.transform.childCount - 1).gameObject.GetComponent<Renderer>().enabled = true;
                    }
                }

            }

            
            for (int i = 0; i < config.getCurrentStage().animation.finish_anim.Count; i++)
            {
                GameObject anim_node = CommonIncludes.getChildGameObject(gameObject, config.arr_stage[config.current_stage - 1].animation.finish_anim[i].node);
                if (config.arr_stage[config.current_stage - 1].animation.finish_anim[i].node == "this")
                {
                    anim_node = gameObject;
                }

                if (anim_node)
                {
                    if (config.arr_stage[config.current_stage - 1].animation.finish_anim[i].state == "visible")
                    {
                        // Particle systems are cleared and restarted or stopped. Other nodes have
                        // their renderer and all their children switched.
                        if (anim_node.GetComponent<ParticleSystem>())
                        {
                            anim_node.GetComponent<ParticleSystem>().Clear();
                            anim_node.GetComponent<ParticleSystem>().Play();
                        }
                        else if (anim_node.GetComponent<Renderer>())
                        {
                            anim_node.GetComponent<Renderer>().enabled = true;
                            CommonIncludes.setAllChildVisible(anim_node, true);
                        }
                    }
                    else
                    if (config.arr_stage[config.current_stage - 1].animation.finish_anim[i].state == "invisible")
                    {
                        if (anim_node.GetComponent<ParticleSystem>())
                        {
                            anim_node.GetComponent<ParticleSystem>().Clear();
                            anim_node.GetComponent<ParticleSystem>().Stop();
                        }
                        else if (anim_node.GetComponent<Renderer>())
                        {
                            anim_node.GetComponent<Renderer>().enabled = false;
                            CommonIncludes.setAllChildVisible(anim_node, false);
                        }
                    }
                    else
                    if (anim_node.GetComponent<Animator>())
                    {
                        anim_node.GetComponent<Animator>().Play(config.arr_stage[config.current_stage - 1].animation.finish_anim[i].state, -1, 0f);
                    }
                }

            }

            // income_object_hide is always added, with the flag false. income_object is added only
            // for stages with no worker type, with the flag true.
            foreach (CObjectCount obj_count in config.getCurrentStage().income.income_object_hide)
            {
                CLevelController.Instance.addInventoryObject(obj_count.object_name, obj_count.count, false);
            }

            //если не рабочий
            if (config.getCurrentStage().worker_type == E_PEOPLE_TYPE.E_EMPTY)
            {
                foreach (CObjectCount obj_count in config.getCurrentStage().income.income_object)
                {
                    CLevelController.Instance.addInventoryObject(obj_count.object_name, obj_count.count, true);
                }
            }

            //связанные объекты
            if (config.arr_stage[config.current_stage - 1].linked_object.objects.Count != 0)
            {
                string linked_go_to_stage = config.arr_stage[config.current_stage - 1].linked_object.go_to_stage;

                // Each linked object is finished, which runs its own income, links and stage
                // advance, and is then set to go_to_stage, so links can cascade. An empty
                // go_to_stage skips them.
                if (linked_go_to_stage != string.Empty)
                {
                    foreach (CUniversalObject linked_obj in config.arr_stage[config.current_stage - 1].linked_object.objects)
                    {
                        linked_obj.finishWorking();
                        linked_obj.config.setStageByName(linked_go_to_stage);
                    }
                }

            }

            //аварды в игре
            if (config.getCurrentStage().award_progress != string.Empty)
            {
                CInGameAwards.Instance.addProgress(config.getCurrentStage().award_progress, 1);
            }

            //особая функция
            if (GetComponent<SpecificFunctions>() && config.arr_stage[config.current_stage - 1].specific_function!=string.Empty)
            {
                // Invoke calls the named method on SpecificFunctions with zero delay.
                GetComponent<SpecificFunctions>().Invoke(config.arr_stage[config.current_stage - 1].specific_function, 0);
            }

            // A next_stage of -1, or one past the array length, retires the object. A value of 0
            // jumps by next_stage_name, and any other value is a 1-based stage number.
            int next_stage = config.arr_stage[config.current_stage - 1].next_stage;
            //конец анимации
            if (next_stage == -1 || (next_stage > config.arr_stage.Length))
            {
                // A retired object stops marking its waypoint as dangerous.
                config.danger = false;
                CLevelController.Instance.updatePointDanger(place_pos);

                if (!config.arr_stage[config.current_stage - 1].last_stage_visible)
                {
                    foreach (Transform child in gameObject.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
                // Stage -1 makes Update and the mouse handlers ignore the object, and the disabled
                // collider stops further clicks.
                config.current_stage = -1;

                if (gameObject.GetComponent<BoxCollider2D>())
                {
                    gameObject.GetComponent<BoxCollider2D>().enabled = false;
                }
                return;
            }

            if (next_stage == 0)
            {
                // With an empty name the stage stays the same and will run again.
                if (config.arr_stage[config.current_stage - 1].next_stage_name != string.Empty)
                {
                    config.setStageByName(config.arr_stage[config.current_stage - 1].next_stage_name);
                }
            }
            else
            {
                config.current_stage = next_stage;
            }

            //если мы отправляем таймер следующего цикла то включаем его включить
            if (config.arr_stage[config.current_stage - 1].stage_time > 0 && timing_slider!=null)
            {
                // The slider is shown as soon as a timed stage is entered, before Update fills it.
                timing_slider.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Returns where the next worker should stand. Offset points are named offset_point,
        /// offset_point2 and so on, and the index cycles modulo worker_count: with worker_count 3,
        /// calls give offset_point, offset_point2, offset_point3, then offset_point again. A
        /// missing point falls back to the waypoint at place_pos.
        /// </summary>
        public Vector3 getOffsetPosition()
        {
            string offset_point_suffix = string.Empty;
            if (worker_offset_point_number > 0)
            {
                offset_point_suffix = (worker_offset_point_number + 1).ToString();
            }

            if (config.getCurrentStage().worker_count > 0)
            {
                worker_offset_point_number = (worker_offset_point_number + 1) % config.getCurrentStage().worker_count;
            }

            if (CommonIncludes.getChildGameObject(gameObject, "offset_point" + offset_point_suffix))
            {
                Vector3 offset_position = CommonIncludes.getChildGameObject(gameObject, "offset_point" + offset_point_suffix).transform.localPosition;
                return transform.position + offset_position;
            }
            return CWaypoins.Instance.getPoint(place_pos).position;
        }

        public int getPlacePos()
        {
            return place_pos;
        }

        /// <summary>
        /// Deducts the current stage's resources and inventory objects; giveBackPrice adds the same
        /// amounts back.
        /// </summary>
        void considerPrice()
        {
            CLevelController.Instance.removeResource(config.arr_stage[config.current_stage - 1].need.need_res);
            foreach (CObjectCount obj_count in config.arr_stage[config.current_stage - 1].need.need_object)
            {
                CLevelController.Instance.removeInventoryObject(obj_count.object_name, obj_count.count);
            }

        }
        void giveBackPrice()
        {
            CLevelController.Instance.addResource(config.arr_stage[config.current_stage - 1].need.need_res);
            foreach (CObjectCount obj_count in config.arr_stage[config.current_stage - 1].need.need_object)
            {
                CLevelController.Instance.addInventoryObject(obj_count.object_name, obj_count.count);
            }

        }

        /// <summary>
        /// These stage getters return -1, an empty string or E_NULL_WEATHER for a retired object.
        /// </summary>
        public float getWorkTime()
        {
            if (config.current_stage != -1)
                return config.arr_stage[config.current_stage - 1].work_time;
            return -1;
        }
        public string getWorkerAnim()
        {
            if (config.current_stage != -1)
                return config.arr_stage[config.current_stage - 1].worker_animation;
            return string.Empty;
        }

        public string getWorkerPostfixAnim()
        {
            if (config.current_stage != -1)
                return config.arr_stage[config.current_stage - 1].worker_postfix_animation;
            return string.Empty;
        }

        public E_WEATHER_STATES getNeedWeather()
        {
            if (config.current_stage != -1)
                return config.arr_stage[config.current_stage - 1].weather;
            return E_WEATHER_STATES.E_NULL_WEATHER;
        }

        /// <summary>
        /// World position for the stage's weather effect: the object position plus weather_offset.
        /// </summary>
        public Vector3 getWeatherPosition()
        {
            return this.transform.position + config.arr_stage[config.current_stage - 1].weather_offset;
        }

        /// <summary>
        /// Returns the stage income only when it has resources or objects to give, otherwise null.
        /// </summary>
        public CStageIncome getCurrentStageIncome()
        {
            if (config.current_stage != -1 && (
                config.arr_stage[config.current_stage - 1].income.income_res.isNotNull() || config.arr_stage[config.current_stage - 1].income.income_object.Count != 0
                ))
                return config.arr_stage[config.current_stage - 1].income;
            return null;
        }

        /// <summary>
        /// Forgets all working workers and stops any playing stage sound.
        /// </summary>
        public void resetSound()
        {
            current_workers = 0;
            if (stage_sound.isPlaying)
            {
                stage_sound.Stop();
            }
        }
    }

}
