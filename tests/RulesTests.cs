/*
 * Checks the rules under the level jobs directly on a loaded level's singletons and components.
 * These cover waypoint routing and danger, dictionary lookups, edge bookkeeping in the Graf,
 * affordability, stage changes, build locks and crafting costs. Each test starts Session.Level and
 * changes state by direct calls or commands. It then asserts on the objects' fields or on Show
 * output.
 */
using System.Linq;
using game;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    /// <summary>The rules the level jobs rest on, on the loaded level's own objects.</summary>
    public class RulesTests
    {
        /// <summary>
        /// Returns the component of type T on the scene object found by name.
        /// </summary>
        static T Get<T>(string name) => Host.Find(name).GetComponent<T>();

        [Fact]
        public void Waypoints_avoid_a_dangerous_point_report_an_unavoidable_one_and_give_null_without_a_route_where_a_walk_stops()
        {
            var s = Session.Level();
            var w = CWaypoins.Instance;
            // Point 2 is marked dangerous.
            w.getPoint(2).setDanger(true);
            Assert.DoesNotContain(2, w.getPath(0, 3));
            // The route from 0 to 3 goes around point 2, so isRoadDanger reports -1, meaning no
            // danger it cannot avoid.
            Assert.Equal(-1, w.isRoadDanger(0, 3));
            // Reaching 12 needs point 10, so isRoadDanger returns that point's index.
            Assert.Equal(10, w.isRoadDanger(0, 12));   // behind the ruins: the only way
            Assert.Contains(10, w.getPath(0, 12));
            w.points.Add(new Point(new Vector3(9, 9, 0), w.points.Count));   // a point with no road
            // The appended point takes the next index, and getPath gives null in both directions.
            // It also gives null for index 99, which is past the list.
            Assert.Null(w.getPath(0, w.points.Count - 1));
            Assert.Null(w.getPath(w.points.Count - 1, 0));
            Assert.Null(w.getPath(0, 99));
            Assert.Equal(-1, w.isRoadDanger(0, w.points.Count - 1));
            var worker = Get<CWorker>("worker_a");
            var hero = Get<CHero>("hero");
            s.Run("click bush", "click stone", "wait 0.5");   // both on their way
            worker.moveFromTo(0, w.points.Count - 1);
            hero.moveTo(w.points.Count - 1);
            // Sending a moving unit to a point it cannot reach stops it instead of leaving it on
            // its old walk.
            Assert.False(worker.isMoving);
            Assert.False(hero.isMoving);
            // A few frames after the stop must produce no errors.
            s.Run("frames 3");
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void Dictionary_misses_give_the_key_back_and_each_parameter_fills_the_next_mark()
        {
            Session.Level();
            var texts = TextReplaceController.instance;
            // A missed key comes back wrapped in percent signs.
            Assert.Equal("%no_such_key%", texts.getTextByKey("no_such_key"));
            // With a parameter, a missed key comes back bare.
            Assert.Equal("no_such_key", texts.getTextWithParameter("no_such_key", 3));
            Assert.Equal("Level 7", texts.getTextWithParameter("Level", 7));
            // There is one mark and two parameters, so only "2" is used.
            Assert.Equal("Level 2", texts.getTextWithParameters("%Level%", new[] { "2", "5" }));
            // A missed key in the marked form comes back unchanged.
            Assert.Equal("%no_such_key%", texts.getTextWithParameters("%no_such_key%", new[] { "2" }));
        }

        [Fact]
        public void Graf_keeps_one_edge_either_way_and_renumbers_edges_when_a_point_goes()
        {
            Session.Level();
            var graf = Get<Graf>("Waypoints");
            int edges = graf.edges.Count;
            graf.addNewEdge(new Edge(5, 1));
            graf.addNewEdge(new Edge { start = 5, end = 1 });
            // Both adds describe the 5-1 edge, which the graph already holds, so the count stays
            // the same.
            Assert.Equal(edges, graf.edges.Count);
            graf.addNewEdge(new Edge(0, 13));
            // The edge 0-13 is new and adds one.
            Assert.Equal(edges + 1, graf.edges.Count);

            int points = graf.points.Count, touching = graf.edges.Count(e => e.start == 1 || e.end == 1);
            graf.deletePoint(1);
            Assert.Equal(points - 1, graf.points.Count);
            // Deleting point 1 removes every edge that touches it.
            Assert.Equal(edges + 1 - touching, graf.edges.Count);
            Assert.Contains(graf.edges, e => e.start == 4 && e.end == 8);   // was 5-9
            Assert.Contains(graf.edges, e => e.start == 0 && e.end == 12);  // was 0-13
            // Indices above 1 shift down by one, and every edge stays ordered and in range.
            Assert.DoesNotContain(graf.edges, e => e.start > e.end || e.end >= graf.points.Count);
        }

        [Fact]
        public void Equal_amounts_are_affordable_and_one_short_is_not()
        {
            var s = Session.Level();
            var have = CLevelController.Instance.getResource();
            // Equal to the gold cost, so the upgrade is affordable.
            have.gold = 20;   // the first extra worker costs 50 food and 20 gold
            // One frame lets the panel refresh its buttons.
            s.Run("frames 1");
            Assert.Contains("upgrade_button (button)", s.Show("Units"));
            have.gold = 19;
            s.Run("frames 1");
            // One gold short turns the button off.
            Assert.Contains("upgrade_button (button, off)", s.Show("Units"));
        }

        [Fact]
        public void A_stage_goes_to_its_number_by_its_name_stays_without_one_or_retires()
        {
            var s = Session.Level();
            var bush = Get<CUniversalObject>("bush");
            bush.finishWorking();
            // The first finish moves the bush to stage 2.
            Assert.Equal(2, bush.config.current_stage);   // a number
            bush.finishWorking();
            Assert.Equal(-1, bush.config.current_stage);  // -1: retired, hidden, not clickable
            // A retired object shows only its name.
            Assert.Equal("bush\n", s.Show("bush").Replace("\r", ""));
            Assert.False(bush.GetComponent<BoxCollider2D>().enabled);

            var mill = Get<CUniversalObject>("mill");
            mill.config.setStageByName("weather_mill");
            mill.finishWorking();
            // The weather_mill stage names its next stage, default_mill, which is index 0.
            Assert.Equal("default_mill", mill.config.getCurrentStage().stage_name);   // 0: by name
            var site = Get<CUniversalObject>("build_place");
            site.finishWorking();
            // A stage without a next name falls back to stage 0.
            Assert.Equal("default_stage", site.config.getCurrentStage().stage_name);  // 0 without a name

            Get<CUniversalObject>("ruins").finishWorking();   // retiring ends its danger
            // Before this, the road to 12 reported point 10. After the ruins retire, it reports
            // -1.
            Assert.Equal(-1, CWaypoins.Instance.isRoadDanger(0, 12));
        }

        [Fact]
        public void Build_options_lock_by_upgrade_count_and_need_every_cost()
        {
            var s = Session.Level();
            // An upgrade count of -1 locks the lumber camp on both build sites.
            CLevelConfig.Instance.lumbercamp_upgrade_count = -1;
            s.Run("click build_place", "frames 1");
            Assert.Contains("build_lumbercamp (button, off)", s.Show("build_panel"));
            s.Run("click close_build_button", "click build_place_water", "frames 1");
            string water = s.Show("build_panel");
            Assert.Contains("build_lumbercamp (button, off)", water);
            Assert.Contains("build_fairy (button, off)", water);   // food enough, no fairy
            // Black count: the food is enough. Red count: the fairy is missing.
            Assert.Equal(Color.black, Get<Text>("water_buttons/build_fairy/need/count").color);
            Assert.Equal(Color.red, Get<Text>("water_buttons/build_fairy/need/count1").color);
            s.Run("key Alpha7");
            // After key 7, the fairy option turns on.
            Assert.Contains("build_fairy (button)", s.Show("water_buttons"));
        }

        [Fact]
        public void A_recipe_takes_its_whole_cost_once_and_nothing_when_short()
        {
            var s = Session.Level();
            s.Run("key Alpha5", "key Alpha5", "key Alpha5", "key Alpha5", "key Alpha2", "click craft_crystal_button");
            string rows = s.Show("craft_panel");
            Assert.Contains("name \"Lamp\"", rows);
            // Only the recipes shown are Lamp and not Golden sun.
            Assert.DoesNotContain("Golden sun", rows);
            s.Run("click craft_row2/create_button");   // lamp: 40 wood, 2 crystals
            // Wood falls by the lamp's 40 to 70, and the lamp enters the inventory.
            Assert.Contains("wood_text \"70\"", s.Show("wood_text"));
            Assert.Contains("icon [lamp]", s.Show("inventory_panel"));
            Assert.Contains("text \"2\"", s.Show("slot1"));
            CCraftController.Instance.pressCreateObjectButton(Get<Image>("craft_row1/create_button/product"));
            Assert.Contains("food_text \"60\"", s.Show("food_text"));   // gold: 30 food, 3 crystals; 2 only
            Assert.Contains("gold_text \"40\"", s.Show("gold_text"));
            // This recipe is short of crystals, so food, gold and slot1 stay unchanged.
            Assert.Contains("text \"2\"", s.Show("slot1"));
        }
    }
}
