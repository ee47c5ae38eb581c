/*
 * Each test opens the level through Session.Level and drives it with text commands such as click,
 * rclick, hover, drag, key, wait and frames. It then checks either the text that Show renders or
 * component state read through Get. Several tests also compare object scale, position, material
 * tint or cursor texture, and L9 sets a profile property directly before acting. Every test makes
 * its own session, and L1 also builds a second one from the menu.
 */
using game;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class LevelJobsMoreTests
    {
        /// <summary>
        /// Host.Find takes a slash path such as bubble/need/count1 as well as a plain name.
        /// </summary>
        static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
        /// <summary>
        /// Red 169, 34, 34 is the colour a bubble gives a need the player can't meet; rendered text
        /// shows it as #A92222 (L15).
        /// </summary>
        static readonly Color short_need = CommonIncludes.ConvertColor(169, 34, 34, 255);

        [Fact]
        public void L1_level_starts_with_config_resources_timer_header_label_idle_workers_and_enemy_timers()
        {
            var s = Session.Level();
            // The start state comes from the level config: 60 food, a timer background, the level
            // label and two idle workers.
            string top = s.Show("top_panel");
            Assert.Contains("food_text \"60\"", top);
            Assert.Contains("bg_top_timer", top);
            Assert.DoesNotContain("bg_top_no_timer", top);
            Assert.Contains("level_number_text \"Level 1\"", top);
            Assert.Contains("2 [worker_icon] <icon_default>", s.Show("Units"));
            // At first the wind is still growing and no spirit exists; by 21 s the wind is full
            // size and the spirit has come.
            Assert.True(Host.Find("wind_weather").transform.localScale.x < 1);
            Assert.Contains("no object named spirit", s.Show("spirit"));
            s.Run("wait 21");
            Assert.True(Host.Find("wind_weather").transform.localScale.x > 0.99f);
            Assert.Contains("image [spirit]", s.Show("spirit"));
            Assert.Equal("", s.errors.ToString());

            // Choosing Relax in the menu drops the timer background and the gold medal bar.
            var relax = new Session("menu");
            relax.Run("type InputField Ann", "click OK", "toggle Relax on", "scene level");
            top = relax.Show("top_panel");
            Assert.Contains("bg_top_no_timer", top);
            Assert.DoesNotContain("gold_image", top);
        }

        [Fact]
        public void L3_hover_tints_the_object_and_shows_its_bubble_with_a_short_need_in_red()
        {
            var s = Session.Level();
            // Hovering the merchant shows its bubble with the 50 count in short_need red, the hit
            // cursor, and a tint of 140/255 on its image.
            s.Run("hover npc");
            string bubble = s.Show("bubble");
            Assert.Contains("title \"Merchant\"", bubble);
            Assert.Contains("count1 \"50\"", bubble);
            Assert.Equal(short_need, Get<Text>("bubble/need/count1").color);
            Assert.Equal("hit_cursor", Cursor.texture.name);
            Assert.Equal(140 / 255f, Get<Renderer>("npc/main_image").material.GetColor("_TintColor").r);
            // Moving to the tower returns the merchant's tint to 128/255, and the tower's need is
            // not red.
            s.Run("hover tower");
            Assert.Contains("title \"Tower\"", s.Show("bubble"));
            Assert.NotEqual(short_need, Get<Text>("bubble/need/count1").color);   // 10 gold of 40
            Assert.Equal(128 / 255f, Get<Renderer>("npc/main_image").material.GetColor("_TintColor").r);
        }

        [Fact]
        public void L4_right_click_calls_back_a_worker_on_the_way_and_refunds()
        {
            var s = Session.Level();
            // The captive's trip costs 10 food and the bush's costs none, so food is 50 after
            // both.
            s.Run("click captive", "click bush");
            Assert.Contains("food_text \"50\"", s.Show("food_text"));
            // Right-clicking the captive calls its worker back: the 10 food returns and the V
            // marker goes.
            s.Run("rclick captive");
            Assert.Contains("food_text \"60\"", s.Show("food_text"));
            Assert.DoesNotContain("[marker_V]", s.Show("captive"));
            s.Run("rclick npc");   // nothing sent there: nothing happens
            Assert.Contains("food_text \"60\"", s.Show("food_text"));
            Assert.Contains("gold_text \"40\"", s.Show("gold_text"));
        }

        [Fact]
        public void L5_a_route_through_the_ruins_is_refused_until_they_are_cleared()
        {
            var s = Session.Level();
            Assert.DoesNotContain("[danger]", s.Show("danger_marker"));
            // Before the ruins are cleared, the chest is refused with an X and the danger marker
            // appears on waypoint 10.
            s.Run("click chest");
            Assert.Contains("marker_X [marker_X] <show_hide>", s.Show("chest"));
            Assert.Contains("danger_marker [danger]", s.Show("danger_marker"));
            Assert.Equal(CWaypoins.Instance.getPoint(10).position, Host.Find("danger_marker").transform.position);
            // 8 s after the ruins are clicked, the same chest order is accepted and costs 10 food.
            s.Run("click ruins", "wait 8", "click chest");
            Assert.Contains("marker_V [marker_V]", s.Show("chest"));
            Assert.Contains("food_text \"50\"", s.Show("food_text"));
        }

        [Fact]
        public void L7_build_panel_shows_locks_and_costs_and_two_presses_build_a_mine_that_pays()
        {
            var s = Session.Level();
            // One frame lets the panel build; the fairy button is off and locked.
            s.Run("click build_place", "frames 1");
            string panel = s.Show("build_panel");
            Assert.Contains("build_fairy (button, off)", panel);
            Assert.Contains("lock [lock]", panel);
            // Two presses build the mine, spending the wood down to 0; 6 s later the mine's
            // animation has replaced the site and its upgrade button is off.
            s.Run("click build_mine", "click build_mine", "wait 6");
            Assert.Contains("wood_text \"0\"", s.Show("wood_text"));
            string site = s.Show("build_place");
            Assert.Contains("static_anim [mine_static_anim]", site);
            Assert.DoesNotContain("[build_place]", site);
            Assert.Contains("upgrade_button (button, off)", site);   // 40 food, 60 wood
            // Clicking the built mine brings 20 gold (40 to 60) within 9 s.
            s.Run("click build_place", "wait 9");
            Assert.Contains("gold_text \"60\"", s.Show("gold_text"));
            // The mill is refused on the water site, and its cost there is plain Color.red rather
            // than short_need.
            s.Run("click build_place_water", "click build_mill");
            Assert.Contains("build_mill is not interactable", s.output.ToString());
            Assert.Equal(Color.red, Get<Text>("water_buttons/build_mill/need/count").color);
        }

        [Fact]
        public void L8_each_work_step_pays_and_grows_the_pile_then_the_mill_needs_rain()
        {
            var s = Session.Level();
            string pile = "";
            // Each step's pile image (res1, res2, res3) replaces the previous one.
            for (int step = 1; step <= 3; step++)
            {
                s.Run("click mill", "wait 6");
                pile = s.Show("mill/mill_image").Replace("\r", "");
                Assert.Contains("res" + step + " [mill_res" + step + "]\n    pile [mill_pile]", pile);
                Assert.DoesNotContain("res" + (step - 1) + " [", pile);
                if (step == 1)
                {
                    // 3 s after the first step the mill's 20 food has come in (60 to 80).
                    s.Run("wait 3");
                    Assert.Contains("food_text \"80\"", s.Show("food_text"));   // the mill's 20 food
                }
            }
            // After three steps the arrow shows, a further click leaves no V marker, and the
            // bubble asks for rain.
            Assert.Contains("arrow <show>", s.Show("mill"));
            s.Run("click mill", "hover bush", "hover mill");
            Assert.DoesNotContain("[marker_V]", s.Show("mill"));
            Assert.Contains("weather [rain]", s.Show("bubble"));
        }

        [Fact]
        public void L9_rain_dropped_on_the_mill_pays_and_regrows_sooner_with_artefact_1_wind_drifts_back()
        {
            var s = Session.Level();
            // Three mill steps and 10 s of work come first, so the mill is waiting for rain.
            s.Run("click mill", "click mill", "click mill", "wait 10");
            var wind = Host.Find("wind_weather").transform;
            Vector3 home = wind.position;
            // Wind dropped on the mill moves off and is back at its exact start within 4 s.
            s.Run("drag wind_weather mill", "wait 1");
            Assert.NotEqual(home, wind.position);
            s.Run("wait 3");
            Assert.Equal(home, wind.position);
            // Artefact 1 is set directly in the profile before the rain is dropped, which gives
            // the shorter regrow.
            CProfileManager.Instance.current_profile.setProperty("artef1", 1);
            s.Run("drag rain_weather mill");
            Assert.Contains("timing", s.Show("rain_weather"));
            s.Run("wait 3.2");
            Assert.Contains("food_text \"140\"", s.Show("food_text"));   // 3 steps and the rain, 20 each
            Assert.True(Host.Find("rain_weather").transform.localScale.x < 1);
            s.Run("wait 0.75");   // 2 s of work, 0.3 s of shrinking, then 1.5 s of regrow instead of 2
            Assert.True(Host.Find("rain_weather").transform.localScale.x > 0.99f);
            // By now the mill has gone back to its default stage.
            Assert.Equal("default_mill", Get<CUniversalObject>("mill").config.getCurrentStage().stage_name);
        }

        [Fact]
        public void L10_crafting_gives_an_item_80_gold_or_a_golden_weather()
        {
            var s = Session.Level();
            // Five crystals pay for a crystal craft worth 80 gold (40 to 120).
            s.Run("key Alpha5", "key Alpha5", "key Alpha5", "key Alpha5", "key Alpha5", "click craft_crystal_button");
            s.Run("click craft_row1/create_button");
            Assert.Contains("gold_text \"120\"", s.Show("gold_text"));
            // A hand's click on the open kind's button again (pressed and let go on it, then its
            // click) closes the panel.
            s.Run("drag craft_crystal_button craft_crystal_button", "click craft_crystal_button");
            Assert.Equal("craft_row1 is not shown\n", s.Show("craft_row1"));
            // The weather craft's create button is off at first.
            s.Run("click craft_weather_button");
            Assert.Contains("create_button (button, off)", s.Show("craft_row1"));
            // After 8 more crystals, the weather craft brings gold down to 30, adds the crown item
            // and turns the sun golden.
            s.Run("key Alpha3", "click npc", "wait 6");   // the merchant sells the sun charm
            for (int i = 0; i < 8; i++) s.Run("key Alpha5");
            s.Run("click craft_weather_button", "click craft_row1/create_button", "wait 1");
            Assert.Contains("gold_text \"30\"", s.Show("gold_text"));
            Assert.Contains("hg_crown [hg_crown]", s.Show("image0"));
            Assert.Equal(E_WEATHER_STATES.E_GOLD_SUN, Get<CWeather>("sun_weather").weather_type2);
        }

        [Fact]
        public void L11_items_stack_flash_and_free_their_slot_at_zero()
        {
            var s = Session.Level();
            // Alpha5, Alpha6, Alpha5, Alpha5: three crystals stack in slot 1 with its flash
            // playing.
            s.Run("key Alpha5", "key Alpha6", "key Alpha5", "key Alpha5");
            Assert.Contains("slot1 [inventory_slot]\n    icon [crystals]\n    text \"3\"", s.Show("inventory_panel").Replace("\r", ""));
            Assert.True(Get<ParticleSystem>("slot1/flash").isPlaying);
            // Crafting uses up the crystals and Alpha7 adds a fairy, which takes the freed first
            // slot ahead of the rag.
            s.Run("click craft_crystal_button", "click craft_row1/create_button", "key Alpha7");
            string bar = s.Show("inventory_panel").Replace("\r", "");
            Assert.Contains("slot1 [inventory_slot]\n    icon [fairy]\n    text \"1\"", bar);
            Assert.Contains("slot2 [inventory_slot]\n    icon [rag]", bar);
            Assert.DoesNotContain("crystals", bar);
            var ui = Get<CUIinventory>("inventory_panel");   // turned off and on again, it keeps its slots
            ui.enabled = false;
            ui.enabled = true;
            // A crystal added after the off-and-on cycle still shows.
            s.Run("key Alpha5");
            Assert.Contains("icon [crystals]", s.Show("inventory_panel"));
        }
    }
}
