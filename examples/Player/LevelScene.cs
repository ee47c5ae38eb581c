// The level scene, laid out in code as a scene designer would: the world (camera, level config,
// waypoints, castle and units, map objects, weather, enemies); LevelHud lays out the HUD canvas.
// Timers are short so that a session of a few minutes reaches every part.
using System;
using System.Collections.Generic;
using game;
using UnityEngine;
using UnityEngine.UI;
using static Player.Layout;

namespace Player
{
    /// <summary>
    /// Lays out the level's world in code. Build places the camera, level config, HUD, waypoint
    /// graph, castle and units, map objects, weather slots and enemy bases. RegisterPrefabs
    /// registers builders for the objects the game makes at run time: workers, enemies, income
    /// texts and weather items.
    /// </summary>
    public static class LevelScene
    {
        /// <summary>Waypoints: 0 is the castle door; 10 is guarded by the ruins and 12 lies behind them; 14 lies in the swamp.</summary>
        static readonly Vector3[] points =
        {
            new Vector3(-7, -2), new Vector3(-4, -2), new Vector3(-1, -2), new Vector3(2, -2), new Vector3(5, -2),
            new Vector3(-4, 1), new Vector3(-1, 1), new Vector3(2, 1), new Vector3(5, 1),
            new Vector3(-4, 3.5f), new Vector3(2, 3.5f), new Vector3(7, -2), new Vector3(5, 3.5f), new Vector3(7, 1),
            new Vector3(-2.5f, -2),
        };
        /// <summary>
        /// Each row names two indexes into points, giving 18 edges over 15 points. Point 14, at
        /// (-2.5, -2), sits between points 1 and 2, so the bottom path runs through the swamp.
        /// Point 12 can only be reached through point 10.
        /// </summary>
        static readonly int[,] edges =
        {
            {0, 1}, {1, 14}, {14, 2}, {2, 3}, {3, 4}, {4, 11}, {1, 5}, {2, 6}, {3, 7}, {4, 8},
            {5, 6}, {6, 7}, {7, 8}, {5, 9}, {7, 10}, {10, 12}, {8, 13}, {11, 13},
        };

        /// <summary>
        /// The order here sets each weather's slot in CWeatherController. Slot i sits at x = -3 +
        /// 1.2i, so E_SUN is at -3 and E_WAVE at 0.6.
        /// </summary>
        public static readonly E_WEATHER_STATES[] weathers = { E_WEATHER_STATES.E_SUN, E_WEATHER_STATES.E_RAIN_CLOUD, E_WEATHER_STATES.E_WIND, E_WEATHER_STATES.E_WAVE };

        /// <summary>
        /// Adds gold times of 120 for level 1 and 90 for level 2. It appends, so a second call adds
        /// duplicate entries.
        /// </summary>
        public static void SetGoldTimes(CLevelsConfig levels)
        {
            levels.gold_times.Add(new CLevelsConfig.GoldTime { level = 1, time = 120 });
            levels.gold_times.Add(new CLevelsConfig.GoldTime { level = 2, time = 90 });
        }

        /// <summary>
        /// Adds three entries for each of the nine award names, 27 in all: bronze at 1, silver at
        /// 50 and gold at 200. For example, "enemy_kill_silver" gets level 50.
        /// </summary>
        public static void SetAwardLevels(CAwardLevelsHolder holder)
        {
            foreach (string award in new[] { "food_ready", "wood_ready", "gold_ready", "workers_ready", "building_ready", "enemy_kill", "craft_ready", "sun_ready", "rain_ready" })
            {
                holder.award_levels.Add(new CAwardLevelsHolder.AwardLevel { name = award + "_bronze", level = 1 });
                holder.award_levels.Add(new CAwardLevelsHolder.AwardLevel { name = award + "_silver", level = 50 });
                holder.award_levels.Add(new CAwardLevelsHolder.AwardLevel { name = award + "_gold", level = 200 });
            }
        }

        public static void RegisterPrefabs()
        {
            // Each registration pairs a name with a lambda. The lambda builds a new object every
            // time it is invoked.
            UnityEngine.Player.RegisterPrefab("worker", () => People<CWorker>("worker").gameObject);
            UnityEngine.Player.RegisterPrefab("spirit", () => Enemy("spirit", E_WEATHER_STATES.E_SUN));
            UnityEngine.Player.RegisterPrefab("goblin", () => Enemy("goblin", E_WEATHER_STATES.E_RAIN_CLOUD));
            UnityEngine.Player.RegisterPrefab("golem", () => Enemy("golem", E_WEATHER_STATES.E_WIND));
            UnityEngine.Player.RegisterPrefab("IncomeText", () =>
            {
                var t = Text("IncomeText", null);
                t.gameObject.AddComponent<CIncomeText>();
                Image("icon", t.gameObject);
                return t.gameObject;
            });
            foreach (var w in weathers)
            {
                // Each lambda captures its own local copy of the weather. The registered name, for
                // example weatherAsString(E_SUN) + "_weather", matches the root name that Weather
                // gives the object it builds.
                var type = w;
                UnityEngine.Player.RegisterPrefab(CommonIncludes.weatherAsString(type) + "_weather", () => Weather(type));
            }
        }

        /// <summary>A walking unit: the "image" child holds its sprite and animator.</summary>
        static T People<T>(string name, GameObject parent = null, float x = 0, float y = 0, bool works = true) where T : CPeople
        {
            // The root sits at (x, y) under the parent. Its "image" child carries the sprite,
            // which is looked up by the unit's name, and the Animator.
            var go = Obj(name, parent, x, y);
            var image = Obj("image", go);
            Sprite(image, name);
            image.AddComponent<Animator>();
            if (works) Slider("timing", go);   // the work slider; enemies do no work
            // The three effect children start inactive, so their particle systems don't play until
            // something turns them on.
            foreach (string effect in new[] { "fast_particle", "slow_particle", "scary_particle" })
            {
                var p = Obj(effect, go);
                p.AddComponent<ParticleSystem>();
                p.SetActive(false);
            }
            var star = Obj("star", go);
            Sprite(star, "star").enabled = false;
            // The CPeople component is added last, once every child it may look up already exists.
            return go.AddComponent<T>();
        }

        static GameObject Enemy(string name, E_WEATHER_STATES weather)
        {
            // With works: false, an enemy gets no "timing" slider. It also gets a 1.2x1.2
            // collider, a weather_pos point 0.8 above it and an arrow 1 above it.
            var e = People<CEnemy>(name, works: false);
            e.weather = weather;
            e.gameObject.AddComponent<AudioSource>();
            Box(e.gameObject, 1.2f, 1.2f);
            Obj("weather_pos", e.gameObject, 0, 0.8f);
            var arrow = Obj("arrow", e.gameObject, 0, 1);
            arrow.AddComponent<Animator>();
            return e.gameObject;
        }

        static GameObject Weather(E_WEATHER_STATES type)
        {
            string name = CommonIncludes.weatherAsString(type);
            var go = Obj(name + "_weather");
            // The root takes a 3D BoxCollider, while the zone child below takes a 2D one.
            var box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(0.8f, 0.8f, 1);
            Sprite(Obj("image", go), name);
            var zone = Obj("zone", go);
            zone.layer = 2;   // Ignore Raycast: the drop zone doesn't hide from the mouse what lies under it
            Box(zone, 0.6f, 0.6f);
            zone.AddComponent<Animator>();
            Slider("timing", go);
            var w = go.AddComponent<CWeather>();
            w.weather_type = type;
            return go;
        }

        /// <summary>
        /// Default stage: one E_WORKER, work_time 2, no weather, next_stage -1. The set callback
        /// runs last, so it can override any default. For example, Stage("x", s =&gt;
        /// s.worker_count = 3) keeps everything else and uses three workers.
        /// </summary>
        public static CStage Stage(string name, Action<CStage> set = null)
        {
            var s = new CStage();
            s.stage_name = name;
            s.stage_title = name;
            s.weather = E_WEATHER_STATES.E_NULL_WEATHER;
            s.worker_type = E_PEOPLE_TYPE.E_WORKER;
            s.worker_count = 1;
            s.work_time = 2;
            s.next_stage = -1;
            if (set != null) set(s);
            return s;
        }

        static CResource Res(int food = 0, int wood = 0, int gold = 0, int repute = 0)
        {
            // The fourth CResource argument is always 0 here. For example, Res(wood: 40) becomes
            // (0, 40, 0, 0, 0).
            return new CResource(food, wood, gold, 0, repute);
        }

        /// <summary>
        /// A map object: collider, main image, V and X markers, an offset point and its stages.
        /// </summary>
        public static CUniversalObject MapObject(string name, string config_name, float x, float y, params CStage[] stages)
        {
            // The map object's root has no parent, so (x, y) is its world position. Its collider
            // is 1.4x1.2.
            var go = Obj(name, null, x, y);
            Box(go, 1.4f, 1.2f);
            var main = Obj("main_image", go);
            Sprite(main, config_name);
            main.AddComponent<Animator>();
            // All four markers sit 0.8 above the object with their sprites turned off, so they
            // stay hidden until shown.
            foreach (string marker in new[] { "marker_V", "marker_V2", "marker_V3", "marker_X" })
            {
                var m = Obj(marker, go, 0, 0.8f);
                Sprite(m, marker).enabled = false;
                m.AddComponent<Animator>();
            }
            Obj("offset_point", go, 0, -0.5f);
            var obj = go.AddComponent<CUniversalObject>();
            // The stage array is stored exactly as passed, and current_stage starts at 1. A call
            // with no stages stores an empty array.
            obj.config.name = config_name;
            obj.config.name_title = config_name;
            obj.config.current_stage = 1;
            obj.config.arr_stage = stages;
            return obj;
        }

        /// <summary>A building site: the kinds' images with their piles, the weather arrow, and the upgrade canvas.</summary>
        static CUniversalObject BuildPlace(string name, string config_name, float x, float y, bool water, string start_stage)
        {
            // The site's stage list is built from this list, and the images added further down
            // also use it.
            string[] kinds = { "mill", "mine", "lumbercamp", "fairy" };
            // On water, the mill and mine take E_WAVE and the lumbercamp takes E_SUN. On ground,
            // they take rain, wind and rain. The fairy takes E_SUN in both places.
            var weather_of = new Dictionary<string, E_WEATHER_STATES>
            {
                // The weathers that SpecificFunctions.buildingReady's arrow sprites point to.
                { "mill", water ? E_WEATHER_STATES.E_WAVE : E_WEATHER_STATES.E_RAIN_CLOUD },
                { "mine", water ? E_WEATHER_STATES.E_WAVE : E_WEATHER_STATES.E_WIND },
                { "lumbercamp", water ? E_WEATHER_STATES.E_SUN : E_WEATHER_STATES.E_RAIN_CLOUD }, { "fairy", E_WEATHER_STATES.E_SUN },
            };
            // These are the same prices that LevelHud's build options show, for example a mine
            // costing 60 wood. The fairy house also needs one "fairy" object, added below.
            var build_cost = new Dictionary<string, CResource>
            {
                { "mill", Res(wood: 40) }, { "mine", Res(wood: 60) }, { "lumbercamp", Res(food: 40) }, { "fairy", Res(food: 30) },
            };
            // The stage list is default_stage, then build_, default_ and weather_ for each kind,
            // then wait_fairy: 1 + 4 × 3 + 1 = 14 stages.
            var stages = new List<CStage>();
            // The empty site needs no worker. Its function opens the water or ground build panel,
            // depending on the site.
            stages.Add(Stage("default_stage", s => { s.worker_type = E_PEOPLE_TYPE.E_EMPTY; s.specific_function = water ? "showBuildPanelWater" : "showBuildPanel"; s.next_stage = 0; }));
            foreach (string kind in kinds)
            {
                // A per-iteration copy, so each stage lambda reads its own kind.
                string k = kind;
                stages.Add(Stage("build_" + k, s =>
                {
                    s.need.need_res = build_cost[k];
                    if (k == "fairy") s.need.need_object.Add(new CObjectCount("fairy", 1));
                    // The site's picture goes when the building stands (breakBuilding shows it again).
                    s.animation.finish_anim.Add(new CAnimationNode { node = "main_image", state = "invisible" });
                    s.specific_function = "buildingReady";
                    s.next_stage = 0;
                    // The build stage names default_<kind> as the stage that comes after it.
                    s.next_stage_name = "default_" + k;
                }));
                stages.Add(Stage("default_" + k, s =>
                {
                    // A standing building's stage needs three workers.
                    s.worker_count = 3;
                    s.specific_function = "buildingFinishStage";
                    s.next_stage = 0;
                    s.next_stage_name = "default_" + k;
                    // For the fairy house the stage that follows is wait_fairy, not default_fairy
                    // again.
                    if (k == "fairy") s.next_stage_name = "wait_fairy";
                }));
                stages.Add(Stage("weather_" + k, s =>
                {
                    // The weather stage takes no workers. The mill pays 20 food, the mine 20 gold,
                    // and the lumbercamp and fairy house 20 wood.
                    s.weather = weather_of[k];
                    s.worker_count = 0;
                    s.income.income_res = k == "mill" ? Res(food: 20) : k == "mine" ? Res(gold: 20) : Res(wood: 20);
                    // The weather takes the full pile and the arrow goes; the next cycle grows it from res1.
                    s.animation.finish_anim.Add(new CAnimationNode { node = k + "_image/res3", state = "invisible" });
                    s.animation.finish_anim.Add(new CAnimationNode { node = "arrow", state = "hide" });
                    s.next_stage = 0;
                    s.next_stage_name = "default_" + k;
                }));
            }
            // Pays one "crystals" item and names itself as the next stage, so it repeats. The
            // level's crystals objective counts these items.
            stages.Add(Stage("wait_fairy", s => { s.income.income_object.Add(new CObjectCount("crystals", 1)); s.next_stage = 0; s.next_stage_name = "wait_fairy"; }));
            var obj = MapObject(name, config_name, x, y, stages.ToArray());
            // setStageByName runs after MapObject has set current_stage to 1, so the named stage
            // is the one that counts.
            obj.config.setStageByName(start_stage);
            // Only a site placed as "default_mill" gets this ready setup. A placed building of
            // another kind would show its pictures below, but nothing here sets its income or
            // upgrade price.
            if (start_stage == "default_mill")
            {
                // A mill placed ready: the income and first upgrade price that buildingReady gives a new
                // one, and the site's picture hidden as the build stage's finish hides it.
                obj.config.getStageByName("default_mill").income.income_res = Res(food: 20);
                CommonIncludes.getChildGameObject(obj.gameObject, "main_image").GetComponent<SpriteRenderer>().enabled = false;
                // The first upgrade costs 60 wood and 20 gold, and raises the mill's income to 35
                // food.
                obj.config.upgrade_price.need.need_res = Res(wood: 60, gold: 20);
                obj.config.upgrade_price.income = Res(food: 35);
            }
            foreach (string kind in kinds)
            {
                // Each kind gets an image with six parts, and each part has a hidden "pile" child.
                // Its node paths, such as "mill_image/res3", are the ones the weather stage's
                // finish animation names.
                var image = Obj(kind + "_image", obj.gameObject);
                image.AddComponent<Animator>();
                foreach (string part in new[] { "static_anim", "res_default", "res0", "res1", "res2", "res3" })
                {
                    var piece = Obj(part, image);
                    // A building placed ready shows its picture and first pile, as buildingReady does.
                    Sprite(piece, kind + "_" + part).enabled = start_stage == "default_" + kind && (part == "static_anim" || part == "res_default" || part == "res0");
                    Sprite(Obj("pile", piece), kind + "_pile").enabled = false;
                }
            }
            var arrow = Obj("arrow", obj.gameObject, 0, 1.2f);
            arrow.AddComponent<Animator>();
            // The arrow marker starts with the rain arrow sprite.
            Sprite(Obj("arrow_marker", arrow), "arrow_rain");
            var canvas = Canvas("Canvas", obj.gameObject);
            // Empty sites start with their upgrade canvas off. Sites placed as buildings start
            // with it on.
            canvas.enabled = start_stage != "default_stage";
            var functions = obj.gameObject.AddComponent<SpecificFunctions>();
            // Both buttons call this site's own SpecificFunctions, and their hover handlers share
            // mouseExitButton.
            Hover(Button("upgrade_button", canvas.gameObject, functions.upgradeBuilding, "%Upgrade_building%"), functions.mouseEnterUpgradeButton, functions.mouseExitButton);
            Hover(Button("break_button", canvas.gameObject, functions.breakBuilding, "%Delete_building%"), functions.mouseEnterBreakButton, functions.mouseExitButton);
            Slider("timing", obj.gameObject);
            return obj;
        }

        /// <summary>
        /// The config is built before LevelHud.Build, and the HUD before the bush, because
        /// PointHintAt reaches into the HUD's tutorial.
        /// </summary>
        public static void Build()
        {
            var camera = Obj("Main Camera", null, 0, 0, -10);
            camera.AddComponent<Camera>();

            var config = Obj("LevelConfig").AddComponent<CLevelConfig>();
            // Starting stock is 60 food, 60 wood, 40 gold and no repute.
            config.start_resorce = Res(food: 60, wood: 60, gold: 40, repute: 0);
            config.max_worker_count = 4;
            config.mill_upgrade_count = 2;
            config.mine_upgrade_count = 1;
            config.lumbercamp_upgrade_count = 1;
            config.ground_fairy_lock = true;
            config.water_mine_lock = true;
            config.music = LEVEL_MUSIC_TYPE.FOREST_LEVEL;
            config.next_cartoon = "menu";   // Continue: the player has no map or cartoon scenes, so back to the menu
            config.dialog_key = "dialog_level";
            config.dialog_left_name = "king";
            config.dialog_right_name = "worker";
            // Level 2's dialog opens with the right speaker.
            config.dialog_left_first = CGameController.Instance.current_level != 2;
            // The two objectives are one chest and one "crystals" item in the inventory. Only the
            // fairy house's wait_fairy stage pays crystals.
            config.objectives.Add(new CObective { object_name = "chest", object_stage = -1, object_count = 1, dict_text = "objective_chest" });
            config.objectives.Add(new CObective { inventory_name = "crystals", inventory_count = 1, dict_text = "objective_crystals" });
            // Four craft configs, as many as the craft buttons and recipe rows that LevelHud
            // builds.
            foreach (var type in new[] { E_CRAFT_OBJECT_TYPE.E_CRAFT_OBJECT_DRESS, E_CRAFT_OBJECT_TYPE.E_CRAFT_GOLD, E_CRAFT_OBJECT_TYPE.E_CRAFT_SUPER_SUN, E_CRAFT_OBJECT_TYPE.E_CRAFT_LAMP })
                config.craft_objects.Add(new CCraftConfig { craft_object_type = type });
            // Five skills, each with a reload time of 5, one for each of the five skill slots in
            // LevelHud.
            foreach (var skill in new[] { E_SKILL_TYPE.E_SKILL_FAST_SPEED, E_SKILL_TYPE.E_SKILL_FREEZE, E_SKILL_TYPE.E_SKILL_RANDOM_RES, E_SKILL_TYPE.E_SKILL_PLUS_WORKER, E_SKILL_TYPE.E_SKILL_MORE_RES_GOLD })
                config.skills.Add(new CLevelConfig.Skill { skill = skill, reloadTime = 5 });

            var hud = LevelHud.Build();

            // The waypoint graph.
            var waypoints = Obj("Waypoints");
            // Points are added in array order, so their indexes match the ones used by edges.
            var graf = waypoints.AddComponent<Graf>();
            foreach (var p in points) graf.points.Add(p);
            // GetLength(0) is the number of rows, 18, and each row becomes one Edge.
            for (int i = 0; i < edges.GetLength(0); i++) graf.addNewEdge(new Edge(edges[i, 0], edges[i, 1]));
            waypoints.AddComponent<CWaypoins>();

            // The castle with its units.
            var castle_root = Obj("Units", null, -7.8f, -2);
            // The Units root sits at (-7.8, -2). Its "waypoint" child 0.8 to the right lands at
            // (-7, -2), which is point 0, the castle door.
            var castle = Obj("castle", castle_root, 0, 0.8f);
            Sprite(castle, "castle_level1");
            Obj("waypoint", castle_root, 0.8f, 0);
            Obj("hero1_pos", castle_root, 0.3f, -1);
            // Seven worker spots 0.2 apart: worker1 at x 0.2 and worker7 at x 1.4 relative to the
            // root.
            for (int i = 1; i <= 7; i++) Obj("worker" + i + "_pos", castle_root, 0.2f * i, -0.5f);
            var icons = Obj("workers", castle_root, 0, 2);
            for (int i = 1; i <= 7; i++)
            {
                // The icons are named "1" to "7", spaced 0.3 apart, two units above the castle
                // root.
                var icon = Obj(i.ToString(), icons, 0.3f * i, 0);
                Sprite(icon, "worker_icon");
                icon.AddComponent<Animator>();
            }
            var units = castle_root.AddComponent<CUnitController>();
            var upgrade = Canvas("Canvas", castle_root);
            // The "+" button calls CUnitController.addWorker. The config caps the workers at 4.
            var buy = Button("upgrade_button", upgrade.gameObject, units.addWorker, "+");
            Hover(buy, units.mouseEnterUpgradeButton, units.mouseExitButton);
            // The level starts with two workers. The hero stands at (0.3, -1), the same place as
            // hero1_pos.
            units.workers = new List<CWorker> { People<CWorker>("worker_a", castle_root), People<CWorker>("worker_b", castle_root) };
            var hero = People<CHero>("hero", castle_root, 0.3f, -1);
            hero.hero_type = E_PEOPLE_TYPE.E_HERO;
            units.heroes = new List<CHero> { hero };

            // Map objects.
            var bush = MapObject("bush", "bush", -4, -1.3f,
                Stage("bush", s => { s.income.income_res = Res(food: 15); s.next_stage = 2; s.award_progress = "food_ready"; }),
                Stage("bush_berries", s => { s.need.need_res = Res(gold: 5); s.income.income_res = Res(food: 15); }));
            // Must run after the bush exists. From here on, the first hint points at the bush
            // instead of the food counter.
            LevelHud.PointHintAt(hud, bush);
            // The stone needs the hero and pays 20 wood. Its next_stage is 1, so it returns to its
            // only stage.
            MapObject("stone", "stone", -1, -1.3f,
                Stage("stone", s => { s.worker_type = E_PEOPLE_TYPE.E_HERO; s.income.income_res = Res(wood: 20); s.next_stage = 1; s.worker_animation = "attack_"; }));
            // A second hero stage, reached through waypoint 5 where the goblin comes to stand.
            MapObject("stump", "stump", -5, 1.9f,
                Stage("stump", s => { s.worker_type = E_PEOPLE_TYPE.E_HERO; s.income.income_res = Res(wood: 10); s.next_stage = 1; s.worker_animation = "attack_"; }));
            // Two empty sites, one on ground and one on water, plus a mill placed ready at (-1,
            // 1.7).
            BuildPlace("build_place", "build_place", 2, -1.3f, false, "default_stage");
            BuildPlace("build_place_water", "build_place_water", 5, -1.3f, true, "default_stage");
            var mill = BuildPlace("mill", "build_place", -1, 1.7f, false, "default_mill");
            // The ruins costs 10 food and has next_stage -1. The golem's enemy base below is
            // linked to it.
            var ruins = MapObject("ruins", "ruins", 2, 4.1f,
                Stage("ruins", s => { s.start_danger = true; s.need.need_res = Res(food: 10); s.end_danger = false; s.next_stage = -1; }));
            MapObject("chest", "chest", 5, 4.1f, Stage("chest", s => { s.income.income_res = Res(gold: 30); }));

            // Costs 10 food. Its last stage stays visible, and its function sends a worker to the
            // castle.
            var captive = MapObject("captive", "captive", -4, 4.1f, Stage("captive", s => { s.need.need_res = Res(food: 10); s.specific_function = "workerGoToCastle"; s.next_stage = -1; s.last_stage_visible = true; }));
            UnityEngine.Object.Destroy(captive.GetComponent<BoxCollider2D>());
            captive.gameObject.AddComponent<PolygonCollider2D>().size = new Vector2(1.2f, 1.2f);
            // AddPeople gives the captive an "image" child whose sprite is named "captive".
            AddPeople<CWorker>(captive.gameObject).invisible_wait_state = false;
            captive.gameObject.AddComponent<SpecificFunctions>();

            // Needs no worker and names stage 1 as next. Its second_point sits 3 units above it.
            var oldman = MapObject("oldman", "oldman", 7, -1.3f, Stage("oldman", s => { s.worker_type = E_PEOPLE_TYPE.E_EMPTY; s.specific_function = "oldmanGoHome"; s.next_stage = 1; }));
            AddPeople<CPeople>(oldman.gameObject);
            oldman.gameObject.AddComponent<SpecificFunctions>();
            Obj("second_point", oldman.gameObject, 0, 3);

            // The dust falls on the lever, which takes no clicks until the dust is cleared.
            var dust = MapObject("dust", "fog", 7, 3,
                Stage("dust_fall", s => { s.worker_type = E_PEOPLE_TYPE.E_EMPTY; s.not_press = true; s.stage_time = 1; s.specific_function = "startDustIntersects"; s.next_stage = 2; }),
                Stage("dust", s => { s.need.need_res = Res(wood: 5); s.specific_function = "finishDustIntersects"; }));
            dust.gameObject.AddComponent<SpecificFunctions>();
            // The flower takes no clicks for stage_time 8, then its ripe stage pays 5 repute.
            MapObject("flower", "flower", 7, 0.3f, Stage("flower", s => { s.not_press = true; s.stage_time = 8; s.next_stage = 2; }), Stage("flower_ripe", s => { s.income.income_res = Res(repute: 5); }));
            // The flower is looked up by its object name, so this depends on the map object having
            // been made with the name "flower".
            Slider("timing", GameObject.Find("flower"));

            // The closed gate's finish plays "open" on main_image and moves on to stage 2. Neither
            // gate stage can be clicked.
            var gate = MapObject("gate", "gate", 4, 2.7f, Stage("gate_closed", s => { s.not_press = true; s.next_stage = 2; s.animation.finish_anim.Add(new CAnimationNode { node = "main_image", state = "open" }); }), Stage("gate_open", s => { s.worker_type = E_PEOPLE_TYPE.E_EMPTY; s.not_press = true; }));
            var door = Obj("door", gate.gameObject);
            Obj("frame", door);
            Obj("flap", door).AddComponent<MeshRenderer>().material = new Material();
            var flap = door.AddComponent<CDoor>();
            // The door's speed is 30 and its maxAngle is 60.
            flap.speed = 30;
            flap.maxAngle = 60;
            // The lever costs 5 wood and moves its linked gate to the "gate_open" stage.
            MapObject("lever", "lever", 7, 3, Stage("lever", s => { s.need.need_res = Res(wood: 5); s.linked_object.objects.Add(gate); s.linked_object.go_to_stage = "gate_open"; }));

            // The demon's fly controller lists the hanging stone in stage1_left. Once fallen, that
            // stone pays 10 wood.
            var demon = MapObject("demon", "demon", -7, 3.5f, Stage("demon", s => { s.worker_type = E_PEOPLE_TYPE.E_EMPTY; s.next_stage = 2; }), Stage("fly1", s => { s.not_press = true; s.next_stage = 2; }));
            var falling = MapObject("stone_fall", "stone_fall", -7, 2, Stage("hanging", s => { s.not_press = true; s.next_stage = 2; s.animation.finish_anim.Add(new CAnimationNode { node = "main_image", state = "fall" }); }), Stage("fallen", s => { s.income.income_res = Res(wood: 10); }));
            var fly = Obj("fly", demon.gameObject).AddComponent<FlyDemonController>();
            fly.stage1_left.Add(falling);

            // The tower costs 10 gold, then its work stage runs under E_SUN with a work_time of
            // 20.
            var tower = MapObject("tower", "tower", 7, 4.3f, Stage("tower", s => { s.need.need_res = Res(gold: 10); s.next_stage = 2; }),
                Stage("work_stage", s => { s.weather = E_WEATHER_STATES.E_SUN; s.work_time = 20; s.next_stage = 2; }));
            Sprite(Obj("bullet", tower.gameObject), "bullet").enabled = false;
            tower.gameObject.AddComponent<CTower>();

            var swamp = MapObject("swamp", "swamp", -2.5f, -2, Stage("swamp_dry", s => { s.worker_type = E_PEOPLE_TYPE.E_EMPTY; s.next_stage = 2; s.animation.finish_anim.Add(new CAnimationNode { node = "ground_image", state = "invisible" }); }),
                Stage("swamp", s => { s.not_press = true; s.next_stage = 1; }));
            // The position is set after MapObject because Obj places the root at z 0. The slow
            // zone's local z of 0.5 puts it at world z 1.
            swamp.transform.position = new Vector3(-2.5f, -2, 0.5f);
            Sprite(Obj("ground_image", swamp.gameObject), "ground");
            Obj("slow_zone", swamp.gameObject, 0, 0, 0.5f).AddComponent<PolygonCollider2D>().size = new Vector2(1.5f, 1);   // behind the swamp, which takes the click
            swamp.gameObject.AddComponent<CSlowEffect>();

            // The NPC costs 50 gold and pays 10 repute plus one "craft_sun" item.
            var npc = MapObject("npc", "npc", -4, -3.3f, Stage("npc", s => { s.need.need_res = Res(gold: 50); s.income.income_res = Res(repute: 10); s.income.income_object.Add(new CObjectCount("craft_sun", 1)); }));
            var npc_image = Obj("image", npc.gameObject);
            npc_image.AddComponent<Animator>();
            npc.gameObject.AddComponent<CNPCAnimation>();
            var mark = Obj("exclamation", npc.gameObject, 0, 1.2f);
            Sprite(mark, "exclamation");
            mark.AddComponent<ParticleSystem>();
            mark.AddComponent<CExclamation>();

            // Two birds, "bird1" and "bird2". Each gets five animator controllers, and its
            // birdType is bird1 plus its index.
            for (int i = 0; i < 2; i++)
            {
                var bird = Obj("bird" + (i + 1));
                Sprite(bird, "bird");
                bird.AddComponent<Animator>();
                var b = bird.AddComponent<CBird>();
                for (int j = 0; j < 5; j++) b.BirdAnimations.Add(new RuntimeAnimatorController());
                b.birdType = CBird.Bird.bird1 + i;
            }

            var piece = Obj("puzzle_piece", null, 6.5f, -3.5f);
            Sprite(piece, "puzzle_piece");
            Box(piece, 0.6f, 0.6f);
            piece.AddComponent<PuzzlePart>();

            // Weather icons.
            var weather = Obj("Weather").AddComponent<CWeatherController>();
            // The controller gets its own list, filled with the same four weathers in the same
            // order.
            weather.weather_types = new List<E_WEATHER_STATES>(weathers);
            weather.default_show_timer = 2;
            weather.fast_show_timer = 1.5f;
            for (int i = 0; i < weathers.Length; i++)
            {
                // Slot i is at x = -3 + 1.2i. For example, i = 3 is at 0.6. The "_pos" point also
                // sits at z -1.
                Obj("weather" + i + "_pos", weather.gameObject, -3 + 1.2f * i, 0.6f, -1);
                var image = Obj("image" + i, weather.gameObject, -3 + 1.2f * i, 0.6f);
                Sprite(image, "weather_slot");
                // Each slot has nine parts. Every part has a hidden sprite, an Animator and a
                // ParticleSystem.
                foreach (string part in new[] { "anim", "bg", "bg_gold", "hg", "hg_crown", "hg_gold", "flash", "particle", "blast" })
                {
                    var p = Obj(part, image);
                    Sprite(p, part).enabled = false;
                    p.AddComponent<Animator>();
                    p.AddComponent<ParticleSystem>();
                }
            }
            Sprite(Obj("fly_gold_weather", weather.gameObject), "fly_gold_weather").enabled = false;

            // Enemy bases: one for each kind, the golem's linked to the ruins.
            var enemies = Obj("Enemies").AddComponent<CEnemyController>();
            var kinds = new[] { E_ENEMY_TYPES.ENEMY_SPIRIT, E_ENEMY_TYPES.ENEMY_GOBLIN, E_ENEMY_TYPES.ENEMY_GOLEM };
            // Pairs of waypoint indexes, from and to: spirit goes 13→8, goblin 9→5 (the waypoint
            // by the stump), and golem 12→10 (from behind the ruins to the point it guards).
            int[][] routes = { new[] { 13, 8 }, new[] { 9, 5 }, new[] { 12, 10 } };
            for (int i = 0; i < kinds.Length; i++)
            {
                var eb = new EnemyBase();
                eb.enemy_type = kinds[i];
                // The bases copy their positions from points. For example, base0_from is at point
                // 13, (7, 1).
                eb.from = Obj("base" + i + "_from", enemies.gameObject, points[routes[i][0]].x, points[routes[i][0]].y);
                eb.to = Obj("base" + i + "_to", enemies.gameObject, points[routes[i][1]].x, points[routes[i][1]].y);
                // The base timers are 20, 30 and 40.
                eb.timer = 20 + 10 * i;
                if (kinds[i] == E_ENEMY_TYPES.ENEMY_GOLEM) eb.respawn_object = ruins;
                enemies.enemies_base.Add(eb);
            }
        }

        /// <summary>Adds a walking unit's parts to a map object that walks (the captive, the old man).</summary>
        static T AddPeople<T>(GameObject go) where T : CPeople
        {
            // Gives an existing map object an "image" child that uses the object's own name as its
            // sprite, then adds the unit component.
            var image = Obj("image", go);
            Sprite(image, go.name);
            image.AddComponent<Animator>();
            return go.AddComponent<T>();
        }
    }
}
