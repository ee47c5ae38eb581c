/*
 * Manages the units around a castle: a list of workers, where only the first workersCount entries
 * are active and the rest are a hidden pool, plus the heroes. Start fills the pool, places units
 * at the castle's waypoint and sets up the upgrade canvas and sounds. Callers queue targets with
 * addWorkerTarget and addHeroTarget, and Update hands the head of each queue to a free unit.
 * Buying workers moves the active boundary forward through the pool. Speed changes, slow effects,
 * enemy scares and target removal act only on the active range and the heroes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 
namespace game
{
    public class CUnitController : MonoBehaviour
    {
        /// <summary>
        /// Set in OnEnable, so it points to whichever controller was enabled last.
        /// </summary>
        public static CUnitController Instance { get; private set; }

        /// <summary>
        /// Waypoint child position if present, otherwise the controller's own position; assigned in
        /// Start.
        /// </summary>
        public Vector3 door_position { get; private set; }

        void OnEnable()
        {
            Instance = this;
        }
 
        /// <summary>
        /// Nearest waypoint index to the door, found through CWaypoins in Start and returned by
        /// getPlacePos.
        /// </summary>
        int place_pos;
        /// <summary>
        /// Pool size: Start instantiates this many extra workers after the scene-assigned ones, and
        /// OnGUI checks this many icons.
        /// </summary>
        int inGameMaxWorkers = 7;
        public List<CWorker> workers;
        /// <summary>
        /// Active workers are workers[0..workersCount); entries at and beyond this index are pooled
        /// and ignored by Update, OnGUI, speedUp and scaryWorker.
        /// </summary>
        int workersCount;
        int magickWorkersCount;
        public List<CHero> heroes;

        List<CUniversalObject> worker_targets;
        List<CUniversalObject> hero_targets;
        GameObject worker_icons;

        public float default_speed = 0.06f;
        public float default_hero_speed = 0.06f;
        public float slow_speed = 0.03f;
        /// <summary>
        /// Defaults to 2 unless CLevelConfig overrides it in Start; the upgrade canvas is shown
        /// only when this exceeds 2.
        /// </summary>
        int max_worker_count = 2;
        List<CResource> upgrade_price;
        /// <summary>
        /// Index into upgrade_price; addWorker raises it and stops at the last entry.
        /// </summary>
        int upgrade_stage = 0;
        Button upgrade_button;

        AudioClip add_worker_sound;
        AudioClip delete_target_sound;
        AudioClip scary_sound;

 
        // Use this for initialization
        void Start()
        {
            // Counted before instantiateWorkers appends the pool, so only the scene-assigned
            // workers start active.
            workersCount = workers.Count;
            if (CLevelConfig.Instance != null)
                max_worker_count = CLevelConfig.Instance.max_worker_count;
            Vector3 pos = transform.position;
            GameObject wp = CommonIncludes.getChildGameObject(this.gameObject, "waypoint");
            if (wp) {
                pos = wp.transform.position;
            }
            door_position = pos;
            place_pos = CWaypoins.Instance.getNearPoint(pos);            
            worker_targets = new List<CUniversalObject>();
            hero_targets = new List<CUniversalObject>();

            // Workers are drawn at depth 5 and heroes at depth 6.
            pos.z = 5;

            instantiateWorkers();

            foreach(CWorker w in workers) {                
                w.setCurrentPosition(pos);
                w.speed = default_speed;
            }

            // Hero positions come from children named "hero1_pos", "hero2_pos" and so on, in list
            // order; a hero with no such child uses the door position.
            int i = 1;
            Vector3 hero_pos = pos;
            foreach (CHero h in heroes)
            {
                wp = CommonIncludes.getChildGameObject(this.gameObject, "hero" + i.ToString() + "_pos");
                if (wp)
                {
                    hero_pos = wp.transform.position;
                }
                else {
                    hero_pos = pos;
                }
                hero_pos.z = 6;
                h.setCurrentPosition(hero_pos);
                h.setCastleOffset(hero_pos);
                h.speed = default_hero_speed;
                i++;
            }

            worker_icons = CommonIncludes.getChildGameObject(this.gameObject, "workers");

            if (CommonIncludes.getChildGameObject(this.gameObject, "Canvas")) {
                if (max_worker_count > 2)
                {
                    CommonIncludes.getChildGameObject(this.gameObject, "Canvas").GetComponent<Canvas>().enabled = true;
                    upgrade_button = CommonIncludes.getChildGameObject(this.gameObject, "upgrade_button").GetComponent<Button>();
                }
                else {
                    CommonIncludes.getChildGameObject(this.gameObject, "Canvas").GetComponent<Canvas>().enabled = false;
                }
            }
           
            // One price per upgrade stage; after the third purchase the last price repeats.
            upgrade_price = new List<CResource>();
            upgrade_price.Add(new CResource(50, 0, 20, 0,0));
            upgrade_price.Add(new CResource(50, 50, 40, 0, 0));
            upgrade_price.Add(new CResource(70, 70, 70, 0, 0));


            //Sounds
            AudioSource audio = this.gameObject.AddComponent<AudioSource>();
            audio.loop = false;
            // Loaded once here and swapped into the single AudioSource as each sound is played.
            add_worker_sound = Resources.Load("Add_Worker") as AudioClip;
            delete_target_sound = Resources.Load("Delete_Target") as AudioClip;
            scary_sound = Resources.Load("Scary_worker") as AudioClip;
            audio.clip = add_worker_sound;
            if (CSoundManager.Instance){
                audio.volume = CSoundManager.Instance.sound_volume;
            }
        }

        /// <summary>
        /// Adds inGameMaxWorkers new workers from the "worker" resource at the waypoint, appending
        /// them after the existing entries as the inactive pool.
        /// </summary>
        void instantiateWorkers() {
            Vector3 pos = transform.position;
            GameObject wp = CommonIncludes.getChildGameObject(this.gameObject, "waypoint");
            if (wp) {
                pos = wp.transform.position;
            }
            for (int i = 0; i < inGameMaxWorkers; i++) {                
                GameObject new_worker = (GameObject)Instantiate(Resources.Load("worker"), pos, new Quaternion());
                CWorker cw = new_worker.GetComponent<CWorker>();
                cw.setCurrentPosition(pos);
                workers.Add(cw);
            }
        }

        public void addArtefactWorker() {
            // A plain worker, like a bought one: a star flag left from a removed magick worker is
            // cleared.
            workers[workersCount].starActive = false;
            workersCount++;
        }
       
        /// <summary>
        /// Activates the next pooled worker with the star flag and counts it as magick, so
        /// remMagickWorker can find and remove it later.
        /// </summary>
        public void addMagickWorker() {
            workers[workersCount].starActive = true;
            workersCount++;
            magickWorkersCount++;
        }

        /// <summary>
        /// Moves the first starred active worker to the last active slot, shifting the ones after
        /// it down by one, then shrinks the active range so that worker becomes the first pooled
        /// entry. Example: active [A, B*, C], so B goes last, giving [A, C, B*], and workersCount
        /// drops from 3 to 2.
        /// </summary>
        public void remMagickWorker() {
            int firstStarWorkerIndex = findIndexFirstStarWorker();
            CWorker swap = workers[firstStarWorkerIndex];
            for (int i = firstStarWorkerIndex; i < workersCount - 1; i++)
            {
                workers[i] = workers[i + 1];
            }
            workers[workersCount-1] = swap;

            // With no magick workers counted, the reordering above still happens but both counts
            // stay unchanged.
            if (magickWorkersCount <= 0)
                return;
            workersCount--;
            magickWorkersCount--;
        }

        /// <summary>
        /// Searches only the active range; returns -1 when no active worker has the star flag.
        /// </summary>
        private int findIndexFirstStarWorker()
        {
            for (int i = 0; i < workersCount; i++) {
                if (workers[i].starActive)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Buys one worker at the current stage's price; nothing happens unless the level's
        /// resources pass isLargerThan for that price.
        /// </summary>
        public void addWorker() {
            if (!CLevelController.Instance.getResource().isLargerThan(upgrade_price[upgrade_stage]))
                return;            
            CLevelController.Instance.removeResource(upgrade_price[upgrade_stage]);
            CInGameAwards.Instance.addProgress("workers_ready", 1);

            if (CommonIncludes.getChildGameObject(this.gameObject, "castle"))
            {
                // Stage 0 loads "castle_level2", stage 1 "castle_level3", and so on.
                CommonIncludes.getChildGameObject(this.gameObject, "castle").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("castle_level" + ((upgrade_stage + 2).ToString()));
            }
           

            workers[workersCount].starActive = false;
            workersCount++;
            // Hides the canvas once the stage reaches the limit. Example: with max_worker_count 4,
            // the stage-0 purchase checks 4 <= 3 and keeps the button, and the stage-1 purchase
            // checks 4 <= 4 and hides it.
            if (max_worker_count <= upgrade_stage + 3)
            {
                CommonIncludes.getChildGameObject(this.gameObject, "Canvas").GetComponent<Canvas>().enabled = false;
                upgrade_button = null;
                mouseExitButton();
            }
            if (upgrade_stage < upgrade_price.Count-1) {
                upgrade_stage++;
            }
            // The bubble of a button still shown now gives the next purchase's price.
            if (upgrade_button != null) mouseEnterUpgradeButton();
            // Relies on the AudioSource added in Start, so it must not run before Start.
            AudioSource audio = this.gameObject.GetComponent<AudioSource>();
            audio.clip = add_worker_sound;
            if (CSoundManager.Instance){
                audio.volume = CSoundManager.Instance.sound_volume;
            }
            else {
                audio.volume = 1.0f;
            }
            audio.Play();
        }


        /// <summary>
        /// Places a given worker in the first pooled slot, overwriting that list entry, and
        /// activates it.
        /// </summary>
        public void addWorker(CWorker _new_worker)
        {
            CInGameAwards.Instance.addProgress("workers_ready", 1);
            workers[workersCount] = _new_worker;         
            workersCount++;
           
        }

        /// <summary>
        /// Adds or subtracts 0.03 to both default speeds, for example 0.06 to 0.09 and back. Slowed
        /// units keep slow_speed and only get the fast-effect flag, and slowUnit later restores
        /// them to the adjusted default.
        /// </summary>
        public void speedUp(bool b) {
            if (b)
            {
                default_speed += 0.03f;
                default_hero_speed += 0.03f;
            }
            else {
                default_speed -= 0.03f;
                default_hero_speed -= 0.03f;
            }
            for (int i = 0; i < workersCount; i++)
            {
                CWorker w = workers[i];
                
                w.setFastEffect(b);
                if (!w.slow_effect) {
                    w.speed = default_speed;
                }
            }

            foreach (CHero h in heroes)
            {
                h.setFastEffect(b);
                if (!h.slow_effect)                {
                    h.speed = default_hero_speed;
                }
            }
        }

        /// <summary>
        /// Looks up the child named for the next worker slot, for example "worker3_pos" when two
        /// workers are active, falling back to the controller's position.
        /// </summary>
        public Vector3 getCastleWorkerOffset() {
            Vector3 pos = transform.position;
            GameObject wp = CommonIncludes.getChildGameObject(this.gameObject, "worker" + (workersCount+1).ToString() + "_pos");
            if (wp) {
                pos = wp.transform.position;
            }
            return pos;
        }

        /// <summary>
        /// Shows the price of the current stage in a bubble placed at the canvas position.
        /// </summary>
        public void mouseEnterUpgradeButton() {            
            CStageUpgrade su = new CStageUpgrade();
            su.need.need_res = upgrade_price[upgrade_stage];
            Vector3 position = CommonIncludes.getChildGameObject(this.gameObject, "Canvas").transform.position;
            CLevelController.Instance.gameObject.GetComponent<CBubble>().showButtonBubble(su, "worker_inc_building", position);
        }

        public void mouseExitButton()
        {
            CLevelController.Instance.gameObject.GetComponent<CBubble>().hideBubble();
        }

 
        // Update is called once per frame
        void Update()
        {
            // Gives at most one worker target per frame, in queue order, to the first free active
            // worker; if none is free the queue waits.
            if (worker_targets.Count > 0) {                    
                for (int i = 0; i < workersCount; i++) {
                    CWorker w = workers[i];
                    if (w.isFreeState()) {                        
                        w.addTarget(worker_targets[0]);
                        worker_targets.RemoveAt(0);
                        break;
                    }                    
                }
            }
            if (hero_targets.Count > 0)
            {
                foreach(CHero h in heroes) {
                    if (h.isFreeState()){
                        // Only the head target is considered; a free hero takes it if its type
                        // matches the target's current stage worker_type or it is a demon. When no
                        // hero qualifies, the head blocks every later hero target.
                        if (h.hero_type == hero_targets[0].config.getCurrentStage().worker_type || h.hero_type == E_PEOPLE_TYPE.E_DEMON){
                            h.addTarget(hero_targets[0]);
                            hero_targets.RemoveAt(0);
                            break;
                        }
                    }
                }
            }
        }
       
        void OnGUI() {
            if (worker_icons != null)
            {
                // Number of active workers in the wait state.
                int total = 0;
                for (int i = 0; i < workersCount; i++)
                {
                    CWorker w = workers[i];
                    if (w.getCurrentState() == E_WORKER_STATE.E_WAIT)
                        total++;
                }
                // Icons are children named "1" to "7". Example: 3 active workers with 1 waiting
                // gives icon 1 default, icons 2 and 3 dark, and icons 4 to 7 hidden.
                for (int i = 1; i <= inGameMaxWorkers; i++)
                {
                    GameObject icon = CommonIncludes.getChildGameObject(worker_icons, i.ToString());
                    if (icon)
                    {
                        if (i <= workersCount)
                        {
                            icon.GetComponent<SpriteRenderer>().enabled = true;
                            if (i <= total)
                            {
                                icon.GetComponent<Animator>().Play("icon_default", -1, 0f);
                            }
                            else
                            {
                                icon.GetComponent<Animator>().Play("icon_dark", -1, 0f);
                            }
                        }
                        else
                        {
                            icon.GetComponent<SpriteRenderer>().enabled = false;
                        }
                    }
                }
            }
            if (upgrade_button != null)
            {
                // Rechecked on every GUI call, so the button follows the current resources.
                if (!CLevelController.Instance.getResource().isLargerThan(upgrade_price[upgrade_stage]))
                {
                    upgrade_button.interactable = false;
                }
                else
                {
                    upgrade_button.interactable = true;
                }
            }    
        }

        public int getPlacePos()
        {
            return place_pos;
        }

        public void addWorkerTarget(CUniversalObject _target) {            
            worker_targets.Add(_target);            
        }

        /// <summary>
        /// Plays the delete sound and resets the target, then removes it from the worker queue,
        /// then from assigned workers, then from the hero queue, then from assigned heroes. Without
        /// all_targets it stops at the first match; with it every match is cleared.
        /// </summary>
        public void removeWorkerTarget(CUniversalObject _target, bool all_targets = false) {

            AudioSource audio = this.gameObject.GetComponent<AudioSource>();
            audio.clip = delete_target_sound;
            audio.Play();
            _target.resetObject(all_targets);

            int i;

            // Scans from the end so RemoveAt does not skip entries during the scan.
            for (i = worker_targets.Count - 1; i >= 0;i-- ) {
                if (worker_targets[i] == _target) {
                    worker_targets.RemoveAt(i);
                    if (!all_targets)
                        return;
                }
            }
            for (i = 0; i < workersCount; i++) { 
                if (workers[i].getTarget() == _target) {
                    // A worker already in the work state keeps its target.
                    if (workers[i].getCurrentState() == E_WORKER_STATE.E_WORK)
                        continue;
                    workers[i].removeTarget(_target);
                    if (!all_targets)
                        return;
                }
            }

            for (i = hero_targets.Count - 1; i >= 0;i-- ) {
                if (hero_targets[i] == _target) {
                    hero_targets.RemoveAt(i);
                    if (!all_targets)
                        return;
                }
            }
            for (i = 0; i < heroes.Count; i++){
                if (heroes[i].getTarget() == _target){
                    // Same rule for heroes already working.
                    if (heroes[i].getCurrentState() == E_HERO_STATE.E_HERO_WORK)
                        continue;
                    heroes[i].removeTarget(_target);
                    if (!all_targets)
                        return;
                }
            }

        }

        public void addHeroTarget(CUniversalObject _target) {                        
            hero_targets.Add(_target);
        }

        /// <summary>
        /// Affects units whose position lies inside the enemy's collider bounds. The z is copied
        /// from the bounds centre so only the 2D overlap counts.
        /// </summary>
        public void scaryWorker(GameObject enemy) {
            int i;
            Bounds enemy_bounds = enemy.GetComponent<Collider2D>().bounds;
            for (i = 0; i < workersCount; i++)
            {
                CWorker w = workers[i];
                Vector3 wpos = w.gameObject.transform.position;
                wpos.z = enemy_bounds.center.z;
                if (enemy_bounds.Contains(wpos))
                {
                    CUniversalObject obj = w.getTarget();
                    if (obj) {
                        // Clears every reference to the worker's target in the queues and in other
                        // units, plays the scare sound, and then sends the worker back in panic
                        // even if it had no target.
                        removeWorkerTarget(obj, true);
                        w.removeTarget(obj);
                        AudioSource audio = this.gameObject.GetComponent<AudioSource>();
                        audio.clip = scary_sound;
                        audio.Play();
                    }

                    w.moveBackPanic();
                }
            }
            foreach (CHero h in heroes) {
                Vector3 wpos = h.gameObject.transform.position;
                wpos.z = enemy_bounds.center.z;
                if (enemy_bounds.Contains(wpos)) {
                    // The fight coroutine runs on this controller, and only the first hero inside
                    // the bounds is engaged.
                    StartCoroutine(h.fightWithEnemy(enemy.GetComponent<CEnemy>()));                    
                    return;
                }
            }
        }

        /// <summary>
        /// Slowing sets slow_speed on any CPeople. Restoring uses the current default speed for the
        /// unit's type, including any speedUp change. The slow flag is set in both cases, and
        /// speedUp checks it.
        /// </summary>
        public void slowUnit(GameObject unit, bool b) {
            if (b) {     
                unit.GetComponent<CPeople>().speed = slow_speed;           
            }
            else{
                if (unit.GetComponent<CWorker>()) {
                    unit.GetComponent<CWorker>().speed = default_speed;
                }
                else {                    
                    if (unit.GetComponent<CHero>()) {
                        unit.GetComponent<CHero>().speed = default_hero_speed;
                    }
                }
            }
            unit.GetComponent<CPeople>().setSlowEffect(b);
        }

        public void endLevelDance() {
            
            // Iterates the whole list, so pooled workers beyond workersCount are also set to
            // dance.
            foreach (CWorker w in workers)
            {
                w.setDanceState();
            }
            foreach (CHero h in heroes)
            {                
                h.setDanceState();
            }
        }
    }
}
