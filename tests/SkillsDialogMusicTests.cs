// Skills (L17), the dialog that opens on the right (L22) and the level music, played through the
// start program's commands.
using System.Linq;
using game;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class SkillsDialogMusicTests
    {
        /// <summary>
        /// Parses a Text as a whole number and throws if the text is not one.
        /// </summary>
        static int Count(string name) => int.Parse(Host.Find(name).GetComponent<Text>().text);
        static float Fill(string name) => Host.Find(name).GetComponent<Image>().fillAmount;

        [Fact]
        public void L17_skill_buttons_cool_down_then_each_does_its_effect_and_cools_down_again()
        {
            var s = Session.Level();
            // Skill buttons start off and stay off for about five seconds.
            Assert.Contains("skill_button1 (button, off)", s.Show("skill_panel"));
            Assert.Contains("SkillImage [e_skill_freeze]", s.Show("skill_button2"));
            Assert.Contains("button skill_button1 is not interactable", s.Run("click skill_button1"));
            s.Run("wait 5.1");
            Assert.DoesNotContain("(button, off)", s.Show("skill_panel"));

            // The lasting skills hold for the panel's skill time (3 s in the scene).
            s.Run("click skill_button1", "click skill_button4");
            // While the skill lasts, unit speed goes from 0.06 to 0.09, both on the controller
            // default and on a worker.
            Assert.Equal(0.09f, CUnitController.Instance.default_speed, 3);
            Assert.Equal(0.09f, Host.Find("worker_a").GetComponent<CWorker>().speed, 3);
            // The workers counter reads 3 while the skill lasts.
            Assert.Contains("3 [worker_icon]", s.Show("workers"));
            float fill = Fill("gold_image");
            s.Run("click skill_button2", "wait 2");
            // Freeze holds the gold timer's fill for two seconds and shows the freeze image.
            Assert.Equal(fill, Fill("gold_image"));
            Assert.Contains("freeze_image [freeze]", s.Show("level_timing"));
            s.Run("wait 1.5");
            // At 3.5 s the lasting skills have ended: speed is 0.06 again and the extra worker is
            // gone.
            Assert.Equal(0.06f, CUnitController.Instance.default_speed, 3);
            Assert.DoesNotContain("3 [worker_icon]", s.Show("workers"));
            fill = Fill("gold_image");
            s.Run("wait 1");
            // The gold fill drops again once the freeze is over.
            Assert.True(Fill("gold_image") < fill);

            // Resources: 20 to 45 in steps of 5, food or wood at random, gold for its skill.
            int food_wood = Count("food_text") + Count("wood_text"), gold = Count("gold_text");
            s.Run("click skill_button3", "click skill_button5");
            // Food and wood together rise by 20 to 45, in steps of 5.
            int added = Count("food_text") + Count("wood_text") - food_wood;
            Assert.InRange(added, 20, 45);
            Assert.Equal(0, added % 5);
            Assert.InRange(Count("gold_text") - gold, 20, 45);
            Assert.Equal(0, (Count("gold_text") - gold) % 5);

            // A used skill goes off and comes back after another five seconds.
            Assert.Contains("skill_button5 (button, off)", s.Show("skill_panel"));
            s.Run("wait 5.1");
            Assert.DoesNotContain("(button, off)", s.Show("skill_panel"));
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void L22_a_dialog_that_opens_on_the_right_plays_through_to_the_artefacts_panel()
        {
            var s = new Session("level", level: 2);
            string dialog = s.Show("dialog_panel");
            Assert.Contains("bubble_right [dialog_bubble_right]", dialog);
            Assert.Contains("\"Welcome! The village needs food before winter.\"", dialog);
            // The level 2 dialog opens with the right bubble only.
            Assert.DoesNotContain("bubble_left", dialog);
            s.Run("key Escape", "click resume_button");
            // Resuming the pause menu keeps time at 0 while the dialog is open.
            Assert.Equal(0f, Time.timeScale);   // the dialog still holds the level
            s.Run("click dialog_panel");
            Assert.Contains("bubble_left [dialog_bubble_left]", s.Show("dialog_panel"));
            Assert.Contains("\"We will gather berries and build a mill, my king.\"", s.Show("bubble_left"));
            s.Run("click dialog_panel");
            Assert.Contains("\"Mind the ruins: spirits haunt them.\"", s.Show("bubble_right"));
            // The artefacts panel waits until the dialog's last click.
            Assert.Equal("use_artefacts_panel is not shown\n", s.Show("use_artefacts_panel"));
            s.Run("click dialog_panel");
            Assert.Equal("dialog_panel is not shown\n", s.Show("dialog_panel"));
            Assert.Contains("use_artefacts_title", s.Show("use_artefacts_panel"));
            // Closing the dialog shows the artefacts panel and restores time to 1.
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("", s.errors.ToString());
        }

        [Fact]
        public void Music_the_level_plays_its_clip_looping_at_the_profile_music_volume()
        {
            var s = new Session("menu");
            // Saves a music volume of 0.3 on the menu, then loads the level.
            s.Run("type InputField Ann", "click OK", "click Settings", "slider Music 0.3", "click Save", "scene level");
            // Single requires exactly one looping source under the SoundManager.
            var music = Host.Find("SoundManager").GetComponentsInChildren<AudioSource>().Single(a => a.loop);
            Assert.Equal("forest_level", music.clip.name);
            Assert.True(music.isPlaying);
            // The music plays at the volume saved in the profile.
            Assert.Equal(0.3f, music.volume, 3);
            Assert.Equal("", s.errors.ToString());
        }
    }
}
