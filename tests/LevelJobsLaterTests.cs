// Level jobs L12-L26 (but L17, L22), played through the start program's commands.
using System.IO;
using game;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so dir is a new temporary folder per test; only
    /// sessions made through Ann or given dir keep their profile there, while Session.Level()
    /// sessions are made without it.
    /// </summary>
    public class LevelJobsLaterTests
    {
        readonly string dir = Directory.CreateTempSubdirectory("game-test").FullName;
        /// <summary>
        /// These are clicked after the level scene loads; the tests that restart a level repeat
        /// only the three dialog clicks.
        /// </summary>
        const string Start = "click dialog_panel|click dialog_panel|click dialog_panel|click close_artefacts_button";

        /// <summary>A player "Ann" made in the menu, in the level (its number as a map would set it).</summary>
        Session Ann(int level = 1)
        {
            // Starting on the menu scene with dir as the data folder, typing the name and pressing
            // OK makes the player whose file Profile reads.
            var s = new Session("menu", dir);
            s.Run("type InputField Ann", "click OK");
            // This is set before the level scene loads so that the level reads it; L20 passes 3
            // and then expects the title Level 3 and level3 and level4 keys in the profile.
            CGameController.Instance.current_level = level;
            // Run takes each command as its own string, hence the split on the pipe.
            s.Run(("scene level|" + Start).Split('|'));
            return s;
        }

        /// <summary>
        /// The file is read anew on each call, so an assertion sees it as last saved; the name is
        /// made from the player's name and slot 0.
        /// </summary>
        string Profile() => File.ReadAllText(Path.Combine(dir, "profile_Ann_0.txt"));

        /// <summary>
        /// One Show call renders the object once, so every part is checked against the same moment.
        /// </summary>
        static void Sees(Session s, string name, params string[] parts)
        {
            string shown = s.Show(name);
            foreach (string part in parts) Assert.Contains(part, shown);
        }

        static void Lacks(Session s, string name, string part) => Assert.DoesNotContain(part, s.Show(name));

        [Fact]
        public void L12_enemies_come_the_golem_patrols_a_scared_worker_is_refunded()
        {
            var s = Session.Level();
            // After 42 s the goblin casts on its waypoint and the golem runs left; 2 s later the
            // golem runs right, so it goes back and forth.
            s.Run("wait 42");
            Sees(s, "goblin", "<magic>");   // standing on waypoint 5
            Sees(s, "golem", "<run_left>");
            s.Run("wait 2");
            Sees(s, "golem", "<run_right>");
            // Sending the captive's worker costs 10 food (60 to 50); within 3 s the 10 food is
            // refunded and the captive's V marker is gone.
            s.Run("click captive");   // its road runs through the goblin
            Sees(s, "food_text", "\"50\"");
            s.Run("wait 3");
            Sees(s, "food_text", "\"60\"");
            Lacks(s, "captive", "marker_V [marker_V]");
            // Like every test in this class, it ends by requiring that nothing was written to
            // errors.
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void L13_enemies_die_by_weather_hero_and_tower_and_the_cleared_ruins_send_no_golem()
        {
            var s = Session.Level();
            // The ruins are cleared and the tower is built first; sun dropped on the spirit kills
            // it within 3.2 s, and the body is removed within 2.6 s more.
            s.Run("click ruins", "wait 9", "click tower", "wait 14", "drag sun_weather spirit", "wait 3.2");
            Sees(s, "spirit", "<death>");
            s.Run("wait 2.6");
            Sees(s, "spirit", "no object");
            // After the stump click, the goblin is expected to be dying within 3 s.
            s.Run("wait 1", "click stump", "wait 3");
            Sees(s, "goblin", "<death>");
            // Sun is dropped on the tower; the spirit that appears is gone within 11 s, and no
            // golem has come from the cleared ruins.
            s.Run("drag sun_weather tower", "wait 10");
            Sees(s, "spirit", "<magic>");   // the base sent another
            s.Run("wait 11");
            Sees(s, "spirit", "no object");
            Sees(s, "golem", "no object");
            // KeypadEnter leads to the results, as in L20, and the kills earn the enemy_kill
            // bronze award.
            s.Run("key KeypadEnter", "wait 3.5");
            Sees(s, "awards", "[enemy_kill_bronze]");
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void L14_the_flooded_swamp_slows_the_hero_on_his_way()
        {
            // Two sessions compare the same stone click: on dry ground the hero is attacking
            // within 2.6 s, while with the swamp flooded (its ground image gone) he is still
            // running then and is attacking by 3.4 s.
            var dry = Session.Level();
            dry.Run("click stone", "wait 2.6");
            Sees(dry, "hero", "<attack_");
            var wet = Session.Level();
            wet.Run("click swamp", "click stone", "wait 2.6");
            Lacks(wet, "swamp", "ground_image");
            Sees(wet, "hero", "<run_right>");
            wet.Run("wait 0.8");
            Sees(wet, "hero", "<attack_");
            Assert.Equal("", wet.errors.ToString());
        }

        [Fact]
        public void L15_extra_workers_cost_their_tier_and_stop_at_the_cap()
        {
            var s = Session.Level();
            s.Run("hover upgrade_button");
            Sees(s, "bubble", "title \"Hire a worker\"", "count2 \"20\"");   // 50 food, 20 gold
            s.Run("click upgrade_button");
            // The first hire raises the castle to level 2 and adds a third, idle worker.
            Sees(s, "Units", "castle [castle_level2]", "3 [worker_icon] <icon_default>");
            Sees(s, "bubble", "count1 \"50\" #A92222", "count3 \"40\"");   // the next price: 50 food (short), 50 wood, 40 gold
            Assert.Contains("is not interactable", s.Run("click upgrade_button"));
            // Alpha1 to Alpha3 add resources so that the second hire can be paid; the bush click
            // then busies a worker, so the fourth icon shows dark.
            s.Run("key Alpha1", "key Alpha2", "key Alpha3", "click upgrade_button", "click bush", "wait 0.5");
            Sees(s, "Units", "castle [castle_level3]", "3 [worker_icon] <icon_default>", "4 [worker_icon] <icon_dark>");
            // At castle level 3 the hire button is gone from Units, yet clicking it by name still
            // reports it as not interactable.
            Lacks(s, "Units", "upgrade_button");
            Assert.Contains("is not interactable", s.Run("click upgrade_button"));
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void L16_scripted_objects_rescue_leave_cover_ripen_link_fall_upgrade_demolish()
        {
            var s = Session.Level();
            // The upgrade spends the wood down to 0 and sets the mill image to stage1.
            s.Run("click mill/Canvas/upgrade_button");
            Sees(s, "mill", "mill_image <stage1>");
            Sees(s, "wood_text", "\"0\"");
            s.Run("click mill/Canvas/break_button");   // its 40 wood back pays for the dust
            // The captive, the old man and the demon get workers; after 1.5 s the lever is clicked
            // while the dust still covers it.
            s.Run("click captive", "click oldman", "click demon", "wait 1.5", "click lever");
            Sees(s, "oldman", "<run_top>");
            Lacks(s, "lever", "marker_V [marker_V]");   // the dust took the click
            Sees(s, "dust", "marker_V [marker_V]");
            // A timing value of 0.something shows the flower's ripening under way.
            Sees(s, "flower", "timing =0.");   // ripening
            // After 9 s the lever and the fallen stone are clicked; by then the flower has
            // bloomed, the stone plays its fall, and the old man has left the scene.
            s.Run("wait 9", "click lever", "click stone_fall", "hover flower");
            Sees(s, "bubble", "title \"Blooming flower\"");
            Sees(s, "stone_fall", "main_image [stone_fall] <fall>");
            Assert.Equal("oldman is not shown\n", s.Show("oldman"));   // gone
            // After 9 s more the gate plays open, the workers bar counts three, and wood stands at
            // 40.
            s.Run("wait 9");
            Sees(s, "gate", "main_image [gate] <open>");
            Sees(s, "workers", "3 [worker_icon]");   // the captive joined
            Sees(s, "wood_text", "\"40\"");   // 5 + 5 paid, 10 from the stone
            // Two presses on build_lumbercamp build it, as two presses build the mine in L7; 8 s
            // later the demolish tip is read while food stands at 10.
            s.Run("click build_place", "click build_lumbercamp", "click build_lumbercamp", "wait 8", "hover build_place/Canvas/break_button");
            Sees(s, "bubble", "title \"Demolish building\"");
            Sees(s, "food_text", "\"10\"");
            // Demolishing refunds 40 food (10 to 50), brings back the empty site and removes its
            // Canvas.
            s.Run("click build_place/Canvas/break_button");
            Sees(s, "food_text", "\"50\"");   // the lumber camp's 40 food back
            Sees(s, "build_place", "main_image [build_place]");   // the site again
            Lacks(s, "build_place", "Canvas");
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void L18_objectives_count_down_to_the_level_complete()
        {
            var s = Session.Level();
            Sees(s, "objectives", "\"Open the chest behind the ruins: 1 left\"");
            // Once the ruins are cleared and the chest opened, that objective line goes, leaving
            // crystals with 1 left.
            s.Run("click ruins", "wait 8", "click chest", "wait 9");
            Lacks(s, "objectives", "chest");
            Sees(s, "objectives", "\"Collect crystals: 1 left\"");
            // Alpha5 adds a crystal (see L11); two frames later no objective line is left and the
            // fireworks start.
            s.Run("key Alpha5", "frames 2");
            Lacks(s, "objectives", "objective_text");
            Sees(s, "fireworks", "<start>");
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void L19_medal_bars_run_out_in_turn()
        {
            var s = Session.Level();
            // The gold bar ends between 119.8 and 120.2 s and its star falls; the silver bar is
            // still there at 149.8 s and is gone by 150.2 s.
            s.Run("wait 119.8");
            Sees(s, "level_timing", "gold_image");
            s.Run("wait 0.4");
            Lacks(s, "level_timing", "gold_image");
            Sees(s, "level_timing", "gold_star_image [star_gold] <fall>");
            s.Run("wait 29.6");
            Sees(s, "level_timing", "silver_image");
            s.Run("wait 0.4");
            Lacks(s, "level_timing", "silver_image");
            // Finished after both bars have run out, the level earns the bronze flag.
            s.Run("key KeypadEnter", "wait 3.5");
            Sees(s, "medal", "[level_flag_bronze]");
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void L20_level_complete_shows_artefact_and_results_saves_and_goes_on()
        {
            var s = Ann(3);
            // Enter completes the level; 1 s later the hero dances and the artefact panel names
            // the compass.
            s.Run("key KeypadEnter", "wait 1");
            Sees(s, "hero", "<happy>");   // dancing
            Sees(s, "artef_panel", "artef_name \"Magic compass\"");
            s.Run("wait 3");
            Assert.Equal("level_result_panel is not shown\n", s.Show("level_result_panel"));   // not yet: 3 s, plus 2 for the artefact
            s.Run("wait 1.5");
            Sees(s, "level_result_panel", "title \"Level 3\"", "medal [level_flag_gold]");
            // The gold medal is saved as 3, level 4 gets -1, and artefact 1 is recorded.
            foreach (string saved in new[] { "level3_medal=3", "level4_medal=-1", "artef1=1" }) Assert.Contains(saved, Profile());
            s.Run("click restart_button");
            Sees(s, "dialog_panel", "[dialog_panel]");   // the level again
            // After the restart, the three dialog clicks, Enter and 3.5 s lead to the results
            // again, and continue returns to the main menu.
            s.Run("click dialog_panel", "click dialog_panel", "click dialog_panel", "key KeypadEnter", "wait 3.5", "click continue_button");
            Sees(s, "MainPanel", "Players (button)");
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void L21_awards_add_to_the_profile_and_show_each_new_tier_once()
        {
            var s = Ann();
            // One bush trip and then finishing show the bronze Farmer award, whose tip is read by
            // hovering.
            s.Run("click bush", "wait 9", "key KeypadEnter", "wait 3.5");
            Sees(s, "awards", "award1 [food_ready_bronze]");
            s.Run("hover award1");
            Sees(s, "Tip", "Name \"Farmer\"", "Text \"Collect food.\"");
            Assert.Contains("food_ready=16", Profile());   // 15 food and one bush
            // In the second run, Alpha1's 50 food takes food_ready from 16 to 66, reaching the
            // silver tier, which is shown alone without the bronze again.
            s.Run("click restart_button", "click dialog_panel", "click dialog_panel", "click dialog_panel", "key Alpha1", "key KeypadEnter", "wait 3.5");
            Sees(s, "awards", "award1 [food_ready_silver]");
            Lacks(s, "awards", "bronze");
            Assert.Contains("food_ready=66", Profile());
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void L23_hints_show_in_turn_close_and_stay_hidden_when_off()
        {
            var s = Session.Level();
            // At 1.5 s the first hint points up with the bush text; after the bush click the gold
            // hint follows, and 5 s later no hint image is left.
            s.Run("wait 1.5");
            Sees(s, "tutorial", "<arrow_top>", "\"Click the bush to send a worker for food.\"");
            s.Run("click bush", "wait 1.5");
            Sees(s, "tutorial", "\"Gold pays for ripe berries, the tower and new workers.\"");
            s.Run("wait 5");
            Lacks(s, "tutorial", "hint_image");
            // A second session in the same dir turns Hints off in Settings and saves before the
            // level; after the same 1.5 s no hint shows.
            var off = new Session("menu", dir);
            off.Run(("type InputField Ann|click OK|click Settings|toggle Hints off|click Save|scene level|" + Start + "|wait 1.5").Split('|'));
            Lacks(off, "tutorial", "hint_image");
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void L24_escape_pauses_and_confirms_restart_or_leave()
        {
            var s = Session.Level();
            // The bush worker is sent, then Escape pauses: 10 paused seconds leave food at 60, and
            // 9 s after resuming it is 75, the bush's 15 added.
            s.Run("click bush", "key Escape", "wait 10");
            Sees(s, "in_game_menu", "in_game_menu_title \"Pause\"");
            Sees(s, "food_text", "\"60\"");
            s.Run("click resume_button", "wait 9");
            Sees(s, "food_text", "\"75\"");
            // Restarting through the menu asks first; yes puts food back at 60.
            s.Run("click menu_button", "click restart_level_button");
            Sees(s, "simple_panel", "title \"Restart the level?\"");
            s.Run("click yes_button");
            Sees(s, "food_text", "\"60\"");
            // Escape, then exit and yes, leave for the main menu.
            s.Run("key Escape", "click exit_level_button", "click yes_button");
            Sees(s, "MainPanel", "Players (button)");
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void L25_cheat_keys()
        {
            var s = Ann();
            // Seven cheat presses give 110 food, 50 repute, a rag and two fairies, with the two
            // Alpha7 presses stacking the fairy.
            s.Run("key Alpha1", "key Alpha2", "key Alpha3", "key Alpha4", "key Alpha6", "key Alpha7", "key Alpha7");
            Sees(s, "top_panel", "food_text \"110\"", "repute_text \"50\"");
            Sees(s, "slot1", "icon [rag]");
            Sees(s, "slot2", "icon [fairy]", "text \"2\"");
            // Q writes wood_ready=50 into the profile and C clears it.
            s.Run("key Q");
            Assert.Contains("wood_ready=50", Profile());
            s.Run("key C");
            Assert.DoesNotContain("wood_ready", Profile());
            // Alpha5 then Enter finish the level with the congratulations text.
            s.Run("key Alpha5", "key KeypadEnter", "wait 3.5");
            Sees(s, "level_result_panel", "congrats_text");
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void L26_indicators_and_the_puzzle_piece()
        {
            var s = Ann();
            Sees(s, "npc", "image {stand_sit=-1}");
            // Alpha3 shows +50 income; 0.1 s later the merchant's stand_sit goes from -1 to 1 and
            // it flashes an exclamation mark.
            s.Run("key Alpha3");
            Sees(s, "IncomeText", "IncomeText \"+50\"");
            s.Run("wait 0.1");
            Sees(s, "npc", "image {stand_sit=1}", "exclamation [exclamation]");
            s.Run("wait 3.5");
            Lacks(s, "npc", "exclamation");   // the flash is over
            // The bird's position is taken now and checked to have changed 0.2 s later.
            var bird = Player.Host.Find("bird1").transform.position;
            s.Run("wait 0.2");
            Assert.NotEqual(bird, Player.Host.Find("bird1").transform.position);
            // The found piece is saved as puzzle_part1=1, so after its panel and a reload of the
            // level it is hidden.
            s.Run("click puzzle_piece");
            Sees(s, "new_puzzle_panel", "\"You found a puzzle piece!\"");
            Assert.Contains("puzzle_part1=1", Profile());
            s.Run("wait 4.5", "scene level");
            Assert.Equal("puzzle_piece is not shown\n", s.Show("puzzle_piece"));   // found: hidden
            Assert.Equal("", s.errors.ToString());
        }
    }
}
