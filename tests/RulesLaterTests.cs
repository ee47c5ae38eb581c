// The rules under the level jobs L12-L21: unit states with enemies, award tiers, the best medal kept.
using game;
using Player;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class RulesLaterTests
    {
        /// <summary>
        /// Returns the component of type T on the scene object found by name.
        /// </summary>
        static T Get<T>(string name) => Host.Find(name).GetComponent<T>();

        /// <summary>A goblin that stands where the unit is (it scares every frame from there).</summary>
        static GameObject GoblinOn(Component unit)
        {
            // Spawns a goblin from Resources and places it on the unit's position, so the scare
            // starts on the next frames.
            var goblin = (GameObject)Object.Instantiate(Resources.Load("goblin"));
            goblin.GetComponent<CEnemy>().setCurrentPosition(unit.transform.position);
            return goblin;
        }

        [Fact]
        public void Scared_worker_runs_home_keeps_its_load_and_is_free_at_home_hero_fights_on_his_way_and_still_stands_after_a_fight_at_home()
        {
            var s = Session.Level();
            var w = Get<CWorker>("worker_a");
            s.Run("click ruins", "wait 1");
            Assert.False(w.isFreeState());
            var goblin = GoblinOn(w);
            // Two frames let the scare reach the worker, which is still busy with the ruins job.
            s.Run("frames 2");
            Assert.Equal(E_WORKER_STATE.E_MOVE_BACK_PANIC, w.getCurrentState());
            Object.Destroy(goblin);
            s.Run("wait 3");
            // Once home after the panic run, the worker waits and counts as free again.
            Assert.Equal(E_WORKER_STATE.E_WAIT, w.getCurrentState());
            Assert.True(w.isFreeState());

            s.Run("click bush", "wait 3.5");   // worked, walking home with 15 food
            Assert.Equal(E_WORKER_STATE.E_MOVE_FROM, w.getCurrentState());
            Assert.False(w.isFreeState());
            goblin = GoblinOn(w);
            // The worker is scared while carrying 15 food home.
            s.Run("frames 2");
            Object.Destroy(goblin);
            s.Run("wait 4");
            // Food still goes from 60 to 75, so the load survives the scare.
            Assert.Contains("food_text \"75\"", s.Show("food_text"));

            var hero = Get<CHero>("hero");
            s.Run("click stone", "wait 1");
            // This goblin is kept alive so that the hero meets it on his way.
            GoblinOn(hero);
            s.Run("frames 2");
            Assert.False(hero.isFreeState());   // fighting
            s.Run("wait 6");
            // After the fight the stone still pays 80 wood.
            Assert.Contains("wood_text \"80\"", s.Show("wood_text"));
            Assert.Equal(E_HERO_STATE.E_HERO_MOVE_FROM, hero.getCurrentState());
            // Walking back home counts as free for the hero.
            Assert.True(hero.isFreeState());
            s.Run("wait 4");
            GoblinOn(hero);   // at home, standing
            s.Run("wait 2");
            // At home, a goblin on the hero's spot does not set him walking.
            Assert.False(hero.isMoving);
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void A_scare_refunds_every_worker_sent_to_the_object()
        {
            var s = Session.Level();
            Get<CUniversalObject>("captive").config.getCurrentStage().worker_count = 2;   // as an inspector may set it
            s.Run("wait 42", "click captive", "click captive");   // both roads run through the goblin
            // Two sends from food 60 leave 40.
            Assert.Contains("food_text \"40\"", s.Show("food_text"));
            s.Run("wait 3");
            // Three seconds later the scare has refunded both sends, and food is back at 60.
            Assert.Contains("food_text \"60\"", s.Show("food_text"));
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void Award_tiers_show_the_highest_new_one_only_in_collector_mode()
        {
            Session.Level();
            var awards = CInGameAwards.Instance;
            var profile = CProfileManager.Instance.current_profile;
            // A progress of 250 reaches the gold tier of sun_ready. Only the highest new tier gets
            // an image, even though the bronze tier is also marked as shown in the profile.
            awards.addProgress("sun_ready", 250);
            // An award without tiers appears under its own name.
            awards.addProgress("extra_award1", 1);
            awards.saveResults();
            Assert.Equal(new[] { "sun_ready_gold", "extra_award1" }, awards.award_medal_image);
            Assert.Equal(1, profile.getProperty("sun_ready_bronze_is_show"));

            CGameController.Instance.COLLECTOR_MODE = false;
            awards.addProgress("craft_ready", 200);
            awards.saveResults();
            // With collector mode off, no medal images are queued.
            Assert.Empty(awards.award_medal_image);
        }

        [Fact]
        public void Results_keep_the_best_medal_and_a_played_next_level()
        {
            var s = Session.Level();
            var profile = CProfileManager.Instance.current_profile;
            profile.setProperty("level1_medal", 3);
            profile.setProperty("level2_medal", 2);
            // The run is finished by a key press and ends with silver, as the comment on this line
            // says.
            s.Run("wait 121", "key KeypadEnter", "wait 3.5");   // silver this time
            // The stored 3 for level 1 outlives this run's silver, and the stored 2 for level 2 is
            // left as it was.
            Assert.Equal(3, profile.getProperty("level1_medal"));
            Assert.Equal(2, profile.getProperty("level2_medal"));
            Assert.Equal("", s.errors.ToString());
        }
    }
}
