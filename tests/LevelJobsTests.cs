/*
 * Plays two level jobs through a Session that has already clicked past the level's dialog. In the
 * first, a worker goes to the bush and brings food home. In the second, the hero works the stone,
 * pays wood and walks back. Each test sends clicks and waits, then reads the counters through
 * Show, and finally requires an empty error stream.
 */
using Xunit;

namespace GameTests
{
    public class LevelJobsTests
    {
        [Fact]
        public void L2_worker_brings_the_bush_income_home_and_can_be_sent_again()
        {
            var s = Session.Level();
            Assert.Contains("food_text \"60\"", s.Show("food_text"));
            s.Run("click bush");
            Assert.Contains("marker_V [marker_V]", s.Show("bush"));
            // Nine seconds cover one whole trip: food goes from 60 to 75, so one bush trip brings
            // 15.
            s.Run("wait 9");
            Assert.Contains("food_text \"75\"", s.Show("food_text"));
            Assert.Contains("gold_text \"40\"", s.Show("gold_text"));
            // A second trip adds the same 15 food (75 to 90), while gold falls by 5, from 40 to
            // 35.
            s.Run("click bush", "wait 9");
            Assert.Contains("food_text \"90\"", s.Show("food_text"));
            Assert.Contains("gold_text \"35\"", s.Show("gold_text"));
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void L6_hero_works_the_stone_pays_at_once_and_walks_back()
        {
            var s = Session.Level();
            s.Run("click stone", "wait 1");
            // The hero's dump loses the <stay> mark while he is on his way. Wood is already 80 at
            // the six-second check, but <stay> comes back only by twelve seconds, so the payment
            // lands before the walk home ends.
            Assert.DoesNotContain("<stay>", s.Show("hero"));
            s.Run("wait 5");
            Assert.Contains("wood_text \"80\"", s.Show("wood_text"));
            s.Run("wait 6");
            Assert.Contains("<stay>", s.Show("hero"));
            s.Run("click stone", "wait 10");
            Assert.Contains("wood_text \"100\"", s.Show("wood_text"));
            Assert.Equal("", s.errors.ToString());
        }
    }
}
