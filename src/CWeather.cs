/*
 * A draggable weather icon that the player drops onto a building or an enemy needing its weather.
 * It appears by growing in place. While dragged, it checks each frame which building overlaps its
 * zone or which enemy is under the cursor, and turns the zone animation green or red. Releasing
 * over a match starts a timed job: the icon sticks to the target, shows a progress slider and
 * loops a sound. When time runs out it pays the building's income or kills the enemy, then grows
 * back at its start position and reports ready to CWeatherController. Released over nothing, it
 * drifts for a few seconds and snaps home.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace game
{
    public class CWeather : MonoBehaviour
    {
        /// <summary>
        /// Home position recorded in Start. The icon returns here after drifting and after each
        /// job, and its z is kept while drifting.
        /// </summary>
        private Vector3 default_start_pos;		
		private float fly_current_timer = 0; //Счетчик для полета каждого объекта
        private float fly_max_timer = 3; //Максимальное время полета для кждого объекта
        private Vector3 mouseClickPos;
        private Vector3 offset; //Для перетаскивания объекта
        private GameObject main_image; //Основная картинка
        public E_WEATHER_STATES weather_type = E_WEATHER_STATES.E_NULL_WEATHER; //Тип погоды
        public E_WEATHER_STATES weather_type2 = E_WEATHER_STATES.E_NULL_WEATHER; //Золотой тип погоды
        public bool is_active; //Активная иконка или нет
        public bool stop_state = true; //Стоит или летит объект
        public bool work_state; //Находится ли этот объект сейчас в работе
        public Vector3 direction; //Направление куда будет лететь объект
        private GameObject zone_collider; //Тригер куда нужно ставить погоду
        /// <summary>
        /// Targets chosen while dragging. On release a building takes precedence over an enemy.
        /// </summary>
        private CUniversalObject hit_object;
        private CEnemy hit_enemy;
        /// <summary>
        /// Job clock. work_max_timer is set on each release, from the building's work time or fixed
        /// at 3 for enemies.
        /// </summary>
        private float work_current_timer = 0;
        private float work_max_timer = 3;
        private Slider timing_slider;
        /// <summary>
        /// Set by setGoldState and read by CWeatherController.isGoldWeather.
        /// </summary>
        public bool gold_weather;

        public AudioClip sound_clip;
        private AudioSource audio_source;


		/// <summary>
		/// CWeatherController.Instance must already be set because the appearance time is read from
		/// it. The controller creates these icons after its own OnEnable, so it is. The zone child
		/// is required; the image and timing children are optional.
		/// </summary>
		void Start()
        {
            main_image = CommonIncludes.getChildGameObject(this.gameObject, "image");
            default_start_pos = transform.position;
            zone_collider = CommonIncludes.getChildGameObject(this.gameObject, "zone");
            zone_collider.SetActive(false);
            if(CommonIncludes.getChildGameObject(this.gameObject, "timing")){
                timing_slider = CommonIncludes.getChildGameObject(this.gameObject, "timing").GetComponent<Slider>();
                timing_slider.gameObject.SetActive(false);
            }
            // The first appearance passes first_time, which skips the shrink step and grows from
            // zero.
            if(isFastShow()){
                StartCoroutine(show(CWeatherController.Instance.fast_show_timer, true));
            } else {
                StartCoroutine(show(CWeatherController.Instance.default_show_timer, true));
            }

            audio_source = this.gameObject.AddComponent<AudioSource>();
            if(sound_clip){
                audio_source.clip = sound_clip;
                audio_source.loop = true;
            }

            
        }

        /// <summary>
        /// Artefacts shorten the appearance for pairs of types: artef1 for rain cloud and wind,
        /// artef2 for super sun and moon, artef7 for sun and wave. Only weather_type is checked,
        /// not the gold type.
        /// </summary>
        private bool isFastShow(){
            if(CUpArtefactsPanel.Instance.isEnableArtefact("artef1")){
                if(weather_type == E_WEATHER_STATES.E_RAIN_CLOUD || weather_type == E_WEATHER_STATES.E_WIND){
                    return true;
                }
            }
            if(CUpArtefactsPanel.Instance.isEnableArtefact("artef2")){
                if(weather_type == E_WEATHER_STATES.E_SUPER_SUN || weather_type == E_WEATHER_STATES.E_MOON){
                    return true;
                }
            }
            if(CUpArtefactsPanel.Instance.isEnableArtefact("artef7")){
                if(weather_type == E_WEATHER_STATES.E_SUN || weather_type == E_WEATHER_STATES.E_WAVE){
                    return true;
                }
            }

            return false;
        }
		
        void Update()
        {
            // A working icon runs the job clock and follows a moving enemy at z = 1, the depth it
            // was given when placed.
            if (work_state)
            {
                work_current_timer += Time.deltaTime;
                if (work_current_timer >= work_max_timer)
                {
                    work_current_timer = 0;
                    finishWorking();
                }
                if(hit_enemy){
                    Vector3 pos = hit_enemy.getWeatherPos();
                    pos.z = 1;
                    this.transform.position = pos;
                }
            }
            else if (!stop_state && !is_active)
            {
                // A released, unmatched icon drifts along direction at 0.3 of its length per
                // second. With each component at most 1 in size, it moves at most 0.9 units per
                // axis in the 3 seconds before it snaps back to its start position.
                fly_current_timer += Time.deltaTime;
                if (fly_current_timer >= fly_max_timer)
                {
                    fly_current_timer = 0;
                    stop_state = true;
                    transform.position = default_start_pos;
                }
                else
                {
                    transform.Translate(direction * Time.deltaTime * 0.3f);
                    transform.position = new Vector3(transform.position.x, transform.position.y, default_start_pos.z);
                }
            }
        }

        void OnGUI()
        {
            if (this.work_state && timing_slider != null)
            {
                // Elapsed over total, so a 4 s job after 1 s reads 0.25.
                timing_slider.value = work_current_timer / work_max_timer;
            }
        }

        void OnMouseEnter()
        {
			Color col = CommonIncludes.ConvertColor(136, 136, 136, 128);
			
			if(main_image)
				main_image.GetComponent<Renderer>().material.SetColor("_TintColor", col);

			if(CGameController.Instance){
				CGameController.Instance.setCursor(CURSOR_TYPE.FINGER_CURSOR);
			}
        }

        void OnMouseExit()
        {
            Color col = CommonIncludes.ConvertColor(128, 128, 128, 128);

            if(main_image)
                main_image.GetComponent<Renderer>().material.SetColor("_TintColor", col);
			
			if(CGameController.Instance){
				CGameController.Instance.setCursor(CURSOR_TYPE.GAME_CURSOR);
			}
        }

        /// <summary>
        /// Icons in a job ignore mouse input. Keeping the offset between icon and cursor lets the
        /// drag move the icon without its centre jumping to the cursor. mouse_with_weather flags
        /// the level controller while the drag lasts.
        /// </summary>
        void OnMouseDown()
        {
            if (work_state)
            {
                return;
            }
            CLevelController.Instance.mouse_with_weather = true;
            zone_collider.SetActive(true);
            is_active = true;
            mouseClickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            offset = transform.position - mouseClickPos;
        }

        /// <summary>
        /// The drift state is set up first but only takes effect when nothing matched, since
        /// work_state makes Update skip drifting. The zone is hidden in every case.
        /// </summary>
        void OnMouseUp()
        {
            if (work_state)
            {
                return;
            }
            CLevelController.Instance.mouse_with_weather = false;
            is_active = false;
            stop_state = false;
            fly_current_timer = 0;
            // Only x and y of direction matter, because Update resets z to default_start_pos.z
            // after each Translate.
            direction = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), default_start_pos.z);
            if (hit_object)
            {
                hit_object.startWorking();
                work_current_timer = 0;
                // A work time of 0 ends the job on the next Update, since any deltaTime reaches
                // it. The slider stays hidden in that case.
                work_max_timer = hit_object.getWorkTime();
                work_state = true;
                Vector3 pos = hit_object.getWeatherPosition();
                pos.z = 1;
                transform.position = pos;
                if (work_max_timer > 0 && timing_slider != null)
                {
                    timing_slider.gameObject.SetActive(true);
                }
                // The award key is the weather name plus _ready, counted once per started job.
                CInGameAwards.Instance.addProgress(CommonIncludes.weatherAsString(this.weather_type) + "_ready", 1);
                if(CSoundManager.Instance){
                    // The job sound plays at half the game's sound volume, or at full volume when
                    // there is no CSoundManager.
                    audio_source.volume = CSoundManager.Instance.sound_volume * 0.5f;
                } else {
                    audio_source.volume = 1.0f;
                }
                audio_source.Play();
            }
            else if (hit_enemy)
            {
                work_current_timer = 0;
                // Enemy jobs always last 3 seconds.
                work_max_timer = 3;
                work_state = true;
                Vector3 pos = hit_enemy.getWeatherPos();
                hit_enemy.setWeather(); //Переводит врага в ожидание
                pos.z = 1;
                transform.position = pos;
                if (work_max_timer > 0 && timing_slider != null)
                {
                    timing_slider.gameObject.SetActive(true);
                }
                CInGameAwards.Instance.addProgress(CommonIncludes.weatherAsString(this.weather_type) + "_ready", 1);
                if(CSoundManager.Instance){
                    audio_source.volume = CSoundManager.Instance.sound_volume * 0.5f;
                } else {
                    audio_source.volume = 1.0f;
                }
                audio_source.Play();
            }
            zone_collider.SetActive(false);
        }

        /// <summary>
        /// Ends a job. The looping sound fades out. A building pays its current stage's income into
        /// level resources and inventory before its own finishWorking call; an enemy dies instead.
        /// Both targets are cleared, and the icon replays show, shrinking first and growing back at
        /// its start position.
        /// </summary>
        private void finishWorking()
        {
            StartCoroutine(stopSound());
            work_state = false;
            if (hit_object != null)
            {
                CStageIncome income = hit_object.getCurrentStageIncome();
                if (income != null)
                {
                    CLevelController.Instance.addResource(income.income_res, true);
                    foreach (CObjectCount count in income.income_object)
                    {
                        CLevelController.Instance.addInventoryObject(count.object_name, count.count, true);
                    }
                }
                hit_object.finishWorking();
            }
            else if(hit_enemy != null)
            {
                hit_enemy.deathEnemy();
            }
            hit_enemy = null;
            hit_object = null;
            stop_state = true;
            if(isFastShow()){
                StartCoroutine(show(CWeatherController.Instance.fast_show_timer, false));
            } else {
                StartCoroutine(show(CWeatherController.Instance.default_show_timer, false));
            }
            if (timing_slider != null)
                timing_slider.gameObject.SetActive(false);
        }
		
		/// <summary>
        /// Перетаскивание объекта через движения мыши
        /// </summary>
        void OnMouseDrag()
        {
            if (work_state)
            {
                return;
            }
			Vector3 mouseTargetPos;
			Vector3 targetPos;
			
			mouseTargetPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			targetPos = mouseTargetPos + offset;
			transform.position = targetPos; //Перенос объекта
			if(CGameController.Instance){
				CGameController.Instance.setCursor(CURSOR_TYPE.FINGER_CURSOR);
			}
            // Buildings are checked first. Overlap compares the zone's 2D box with each building's
            // BoxCollider2D after moving the building's z to the zone's, so only x and y decide.
            // The first matching building ends the check. hit_object is replaced only when null,
            // so a chosen building stays chosen while any match remains under the zone. hit_enemy
            // is left as it is, which does not matter on release because a building wins.
            foreach (CUniversalObject obj in CLevelController.Instance.getObjectsList())
            {
                if (obj.gameObject.GetComponent<BoxCollider2D>())
                {
                    Bounds bounds = obj.gameObject.GetComponent<BoxCollider2D>().bounds;
                    Vector3 center = bounds.center;
                    bounds.center = new Vector3(center.x, center.y, zone_collider.GetComponent<BoxCollider2D>().bounds.center.z);
                    if (zone_collider.GetComponent<BoxCollider2D>().bounds.Intersects(bounds))
                    {
                        // Buildings needing no weather are skipped, so they never match an icon
                        // whose gold type is still E_NULL_WEATHER.
                        if(obj.getNeedWeather() == E_WEATHER_STATES.E_NULL_WEATHER){
                            continue;
                        }
                        if (obj.getNeedWeather() == weather_type || obj.getNeedWeather() == weather_type2)
                        {
                            if (hit_object == null)
                            {
                                hit_object = obj;
                                if (CommonIncludes.getChildGameObject(this.gameObject, "zone"))
                                {
                                    CommonIncludes.getChildGameObject(this.gameObject, "zone").GetComponent<Animator>().Play("green", -1, 0.0f);
                                }
                            }
                            return;
                        }
                    }
                }
            }
            if(CEnemyController.Instance){
                // Enemies are matched by their hover flag, not by the zone.
                foreach (CEnemy eney in CEnemyController.Instance.enemy)
                {
                    if (eney.is_mouse_enter)
                    {
                        if (eney.weather == weather_type || eney.weather == weather_type2)
                        {
                            // No matching building is under the icon now, so one chosen earlier
                            // is let go.
                            hit_object = null;
                            if (hit_enemy == null)
                            {
                                hit_enemy = eney;
                                if (CommonIncludes.getChildGameObject(this.gameObject, "zone"))
                                {
                                    CommonIncludes.getChildGameObject(this.gameObject, "zone").GetComponent<Animator>().Play("green", -1, 0.0f);
                                }
                            }
                            return;
                        }
                    }
                }
            }
            // With no match the zone turns red and both targets are dropped, so releasing here
            // leads to drifting.
            if (CommonIncludes.getChildGameObject(this.gameObject, "zone"))
            {
                CommonIncludes.getChildGameObject(this.gameObject, "zone").GetComponent<Animator>().Play("red", -1, 0.0f);
            }
            hit_object = null;
            hit_enemy = null;
		}

        /// <summary>
        /// Gives the icon a second accepted weather, the gold variant of its own type, so it can
        /// serve targets needing either. Types without a case keep weather_type2 unchanged.
        /// </summary>
        public void setGoldState()
        {
            gold_weather = true;
            switch (weather_type)
            {
                case E_WEATHER_STATES.E_WIND:
                    weather_type2 = E_WEATHER_STATES.E_GOLD_WIND;
                    break;

                case E_WEATHER_STATES.E_WAVE:
                    weather_type2 = E_WEATHER_STATES.E_GOLD_WAVE;
                    break;

                case E_WEATHER_STATES.E_SUN:
                    weather_type2 = E_WEATHER_STATES.E_GOLD_SUN;
                    break;

                case E_WEATHER_STATES.E_RAIN_CLOUD:
                    weather_type2 = E_WEATHER_STATES.E_GOLD_RAIN;
                    break;

                case E_WEATHER_STATES.E_SUPER_SUN:
                    weather_type2 = E_WEATHER_STATES.E_GOLD_RAINBOW;
                    break;

                case E_WEATHER_STATES.E_MOON:
                    weather_type2 = E_WEATHER_STATES.E_GOLD_MOON;
                    break;
            }
        }

        /// <summary>
        /// Lowers volume by 0.1 every 0.1 s, so from 0.5 (half volume with sound_volume 1) it takes
        /// about 0.5 s before Stop.
        /// </summary>
        private IEnumerator stopSound(){
            while(audio_source.volume > 0.0f){
                audio_source.volume -= 0.1f;
                yield return new WaitForSeconds(0.1f);
            }
            audio_source.Stop();
        }

        /// <summary>
        /// Disables the BoxCollider so mouse callbacks cannot fire while the icon animates. After a
        /// job, it first shrinks to zero over 0.3 s. It then moves to the start position and grows
        /// over _timer seconds, bounces up and back in 0.1 s each, re-enables the collider and
        /// tells CWeatherController the weather is ready.
        /// </summary>
        private IEnumerator show(float _timer, bool first_time = false){
            GetComponent<BoxCollider>().enabled = false;
            float elapsed_time = 0.0f;
            Vector3 fromScale = new Vector3 (0.0f, 0.0f, 1.0f);
            Vector3 toScale = new Vector3 (1.0f, 1.0f, 1.0f);
            if(!first_time){
            while (elapsed_time < 0.3f) {
                transform.localScale = Vector3.Lerp (toScale, fromScale, elapsed_time/0.3f);
                elapsed_time += Time.deltaTime;
                yield return new WaitForEndOfFrame ();
            }
            }

            elapsed_time = 0.0f;
            transform.position = default_start_pos;
            while (elapsed_time < _timer) {
                transform.localScale = Vector3.Lerp (fromScale, toScale, elapsed_time/_timer);
                elapsed_time += Time.deltaTime;
                yield return new WaitForEndOfFrame ();
            }
            // Subtracting a negative y puts up_pos 0.25 above the current position.
            Vector3 up_pos = transform.position - new Vector3(0.0f, -0.25f, 0.0f);
            elapsed_time = 0.0f;
            _timer = 0.1f;
            while (elapsed_time < _timer) {
                transform.position = Vector3.Lerp(default_start_pos, up_pos, elapsed_time/_timer);
                elapsed_time += Time.deltaTime;
                yield return new WaitForEndOfFrame ();
            }
            elapsed_time = 0.0f;
            _timer = 0.1f;
            while (elapsed_time < _timer) {
                transform.position = Vector3.Lerp(up_pos, default_start_pos, elapsed_time/_timer);
                elapsed_time += Time.deltaTime;
                yield return new WaitForEndOfFrame ();
            }

            
            GetComponent<BoxCollider> ().enabled = true;
            CWeatherController.Instance.weatherReady(this.weather_type);
        }
    }
}
