// The level scene's HUD canvas, laid out as a scene designer would: the game's UI classes, their
// inspector values and the UI events bound to the game's public methods. No behaviour lives here.
using System.Collections.Generic;
using game;
using UnityEngine;
using UnityEngine.UI;
using static Player.Layout;

namespace Player
{
    public static class LevelHud
    {
        /// <summary>The HUD root: a Canvas holding CLevelController, CBubble, CDialog and CInGameAwards.</summary>
        public static GameObject Build()
        {
            var hud = Canvas("HUD").gameObject;
            // An overlay canvas: its centre sits at the screen centre, children are placed from it.
            hud.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            var lc = hud.AddComponent<CLevelController>();
            var bubble = hud.AddComponent<CBubble>();
            var dialog = hud.AddComponent<CDialog>();
            hud.AddComponent<CInGameAwards>();
            lc.add_resource_clip = Resources.Load<AudioClip>("add_resource");
            lc.add_inventory_clip = Resources.Load<AudioClip>("add_inventory");
            lc.end_level_clip = Resources.Load<AudioClip>("end_level");

            // Top bar: the two headers (CLevelController.Start finds both by GameObject.Find, so both
            // start active), resource counters, level label, medal timer, menu button.
            var top = Ui("top_panel", hud, 0, 410, 1600, 80);
            Image("bg_top_timer", top, "bg_top_timer", 0, 0, 1600, 80);
            Image("bg_top_no_timer", top, "bg_top_no_timer", 0, 0, 1600, 80);
            lc.food_text = Counter(top, "food", -740);
            lc.wood_text = Counter(top, "wood", -610);
            lc.gold_text = Counter(top, "gold", -480);
            lc.repute_text = Counter(top, "repute", -350);
            Text("level_number_text", top, "", 0, 0);
            LevelTiming(top);
            Button("menu_button", top, () => lc.showInGameMenu(true), "%Menu%", 730, 0);

            Objectives(hud);
            Inventory(hud);
            Craft(hud);
            SkillPanel(hud);

            // The hover bubble: CBubble reads title, need and income rows (res1-3, count1-3), weather.
            var bub = Image("bubble", hud, "bubble", 0, 0, 320, 170).gameObject;
            bub.AddComponent<Animator>();
            bubble.bubble = bub;
            Text("title", bub, "", 0, 55);
            ResourceRow(bub, "need", "%bubble_need%", 10);
            ResourceRow(bub, "income", "%bubble_income%", -40);
            Image("weather", bub, null, 0, -15, 64, 64);

            BuildPanel(hud, lc);

            // Danger marker: CUniversalObject finds it with GetComponentInChildren (active only);
            // CDisappear fades it in and out through the image alpha.
            var danger = Image("danger_marker", hud, "danger", 0, 0, 80, 80);
            danger.color = new Color(1, 1, 1, 0);
            danger.gameObject.AddComponent<CDisappear>().image = danger;

            Tutorial(hud, lc);
            Dialog(hud, dialog);

            var fireworks = Image("fireworks", hud, "fireworks", 0, 0, 1600, 900).gameObject;
            fireworks.AddComponent<Animator>();   // CLevelController.Start hides it

            var artef = Panel("artef_panel", hud, 0, 120, 500, 380);
            artef.AddComponent<CInGameArtef>();
            Text("artef_title", artef, "%New_artefact%", 0, 150);
            Image("artef", artef, null, 0, 20, 160, 160);
            Text("artef_name", artef, "", 0, -120);
            artef.SetActive(false);

            ResultPanel(hud, lc);
            InGameMenu(hud, lc);

            var puzzle = Panel("new_puzzle_panel", hud, 0, 300, 500, 120);
            Text("new_puzzle_text", puzzle, "%New_puzzle_part%");
            puzzle.SetActive(false);

            // Shown by CDialog once the dialog ends (at once with no dialog); closed by its button.
            var artefacts = Panel("use_artefacts_panel", hud, 0, 0, 900, 600);
            artefacts.AddComponent<СUseArtefactsController>();
            Text("use_artefacts_title", artefacts, "%Use_artefacts%", 0, 260);
            Button("close_artefacts_button", artefacts, () => artefacts.SetActive(false), "%Close%", 0, -260);
            artefacts.SetActive(false);
            return hud;
        }

        /// <summary>
        /// Points the tutorial hint at a world object (the bush) once the level has made it; without
        /// it the hint points at the food counter.
        /// </summary>
        public static void PointHintAt(GameObject hud, CUniversalObject target)
        {
            hud.GetComponentInChildren<CTutorial>(true).hints[0].hint_object = target;
        }

        static GameObject Panel(string name, GameObject parent, float x, float y, float w, float h)
        {
            return Image(name, parent, name, x, y, w, h).gameObject;
        }

        static ParticleSystem Particles(string name, GameObject parent)
        {
            return Ui(name, parent).AddComponent<ParticleSystem>();
        }

        static Text Counter(GameObject parent, string res, float x)
        {
            Image(res + "_icon", parent, res, x, 0, 40, 40);
            return Text(res + "_text", parent, "0", x + 60, 0);
        }

        /// <summary>A bubble row: a label Text with res1-3 icons and count1-3 numbers.</summary>
        static void ResourceRow(GameObject bubble, string name, string label, float y)
        {
            var row = Text(name, bubble, label, -100, y).gameObject;
            for (int i = 1; i <= 3; i++)
            {
                Image("res" + i, row, null, 40 + 70 * i, 0, 32, 32);
                Text("count" + i, row, "", 70 + 70 * i, 0);
            }
        }

        static void LevelTiming(GameObject top)
        {
            // Its own object beside the headers: relax mode hides its children, it keeps counting.
            var go = Ui("level_timing", top, 430, 0, 420, 60);
            var timing = go.AddComponent<CLevelTiming>();
            timing.gold_image = Bar("gold_image", go, -140);
            timing.silver_image = Bar("silver_image", go, 0);
            timing.bronze_image = Bar("bronze_image", go, 140);
            timing.gold_star_image = Image("gold_star_image", go, "star_gold", -70, 0, 40, 40).gameObject;
            timing.gold_star_image.AddComponent<Animator>();
            timing.silver_star_image = Image("silver_star_image", go, "star_silver", 70, 0, 40, 40).gameObject;
            timing.silver_star_image.AddComponent<Animator>();
            var freeze = Image("freeze_image", go, "freeze", 0, 0, 420, 60);
            freeze.color = new Color(1, 1, 1, 0);
            timing.freeze_image = freeze.gameObject;
            timing.snow_particle = Particles("snow_particle", go);
        }

        static GameObject Bar(string name, GameObject parent, float x)
        {
            var bar = Image(name, parent, name.Replace("_image", "_bar"), x, 0, 130, 30);
            bar.fillAmount = 1;   // a filled image: CLevelTiming drains it
            return bar.gameObject;
        }

        /// <summary>
        /// One skill button slot per skill of the level (five): CSkillPanel gives each its skill and
        /// hides the slots left over. A slot is what CSkillButton.Awake reads: the Button on it, the
        /// images SkillImage (its starting colour is the dimmed look), InactiveSkillImage and
        /// InactivImage (filled images that the cooldown drains), found by name, and a ParticleSystem.
        /// </summary>
        static void SkillPanel(GameObject hud)
        {
            var go = Ui("skill_panel", hud, -500, -400, 500, 100);
            go.AddComponent<CSkillPanel>().skill_time = 3;
            for (int i = 1; i <= 5; i++)
            {
                var b = Button("skill_button" + i, go, null, null, -200 + 100 * (i - 1), 0);
                ((RectTransform)b.transform).sizeDelta = new Vector2(90, 90);
                var skill = b.gameObject.AddComponent<CSkillButton>();
                skill.skill_press_clip = Resources.Load<AudioClip>("skill_press");
                skill.skill_ready_clip = Resources.Load<AudioClip>("skill_ready");
                Image("SkillImage", b.gameObject, null, 0, 0, 80, 80).color = new Color(0.5f, 0.5f, 0.5f, 1);
                Image("InactiveSkillImage", b.gameObject, null, 0, 0, 80, 80);
                Image("InactivImage", b.gameObject, "skill_inactive", 0, 0, 80, 80);
                Particles("skill_ready_particle", b.gameObject);
            }
        }

        static void Objectives(GameObject hud)
        {
            var go = Ui("objectives", hud, -600, 280, 380, 200);
            var objectives = go.AddComponent<CObjectivesController>();
            objectives.objectives = new List<CObective>();   // the level config's list replaces it
            objectives.objectives_text = new List<Text>();
            Text("objectives_title", go, "%Objectives%", 0, 80);
            for (int i = 1; i <= 3; i++)
                objectives.objectives_text.Add(Text("objective_text" + i, go, "", 0, 80 - 45 * i));
        }

        static void Inventory(GameObject hud)
        {
            var panel = Ui("inventory_panel", hud, 740, 120, 100, 560);
            panel.AddComponent<CUIinventory>().inventory_panel = panel;
            for (int i = 1; i <= 6; i++)
            {
                var slot = Image("slot" + i, panel, "inventory_slot", 0, 250 - 90 * (i - 1), 80, 80).gameObject;
                Image("icon", slot, null, 0, 0, 64, 64);
                Text("text", slot, "", 25, -25);
                Particles("flash", slot);
            }
        }

        static void Craft(GameObject hud)
        {
            var panel = Ui("craft_panel", hud, 740, -260, 100, 360);
            panel.AddComponent<AudioSource>();
            var craft = panel.AddComponent<CCraftController>();
            craft.craft_panel = panel;
            craft.craft_objects = new List<CCraftConfig>();   // the level config's list replaces it
            craft.button_list = new List<Button>();
            craft.craftUI_list = new List<Image>();
            string[] kinds = { "rag", "column", "crystal", "weather" };
            for (int i = 0; i < kinds.Length; i++)
            {
                var b = Button("craft_" + kinds[i] + "_button", panel, null, null, 0, 130 - 85 * i);
                b.GetComponent<Image>().sprite = Resources.Load<Sprite>("craft_" + kinds[i]);
                b.onClick.AddListener(() => craft.pressCraftButton(b));
                Particles("particle", b.gameObject);
                craft.button_list.Add(b);
            }
            // Recipe rows, opened beside the pressed kind button. The create button's second Image
            // is the product picture, and pressing it passes that Image.
            for (int i = 1; i <= 4; i++)
            {
                var row = Image("craft_row" + i, panel, "inactive_craft_panel", -320, 130, 480, 170);
                Text("name", row.gameObject, "", 0, 60);
                var create = Button("create_button", row.gameObject, null, null, 150, 0);
                var product = Image("product", create.gameObject, null, 0, 0, 64, 64);
                Text("create_label", create.gameObject, "%Create%", 0, -45);
                create.onClick.AddListener(() => craft.pressCreateObjectButton(product));
                for (int k = 1; k <= 3; k++)
                {
                    Image("icon" + k, row.gameObject, null, -230 + 90 * k, -10, 40, 40);
                    Text("count" + k, row.gameObject, "", -230 + 90 * k, -50);
                }
                craft.craftUI_list.Add(row);
                row.gameObject.SetActive(false);
            }
        }

        static void BuildPanel(GameObject hud, CLevelController lc)
        {
            // Each option's GameObject name is the build place's stage that it builds (CBuildPanel
            // passes it to SpecificFunctions.buildButtonPress). A water building is the same kind as
            // its ground twin (the mill gives food, the lumbercamp wood, the mine gold), so the water
            // options carry the same names; only one set is active at a time.
            var panel = Image("build_panel", hud, "build_panel", 0, 0, 1000, 420);
            lc.build_panel = panel;
            var bp = panel.gameObject.AddComponent<CBuildPanel>();
            Text("build_title", panel.gameObject, "%Build%", 0, 180);
            var ground = Ui("ground_buttons", panel.gameObject, 0, 0, 1000, 300);
            var water = Ui("water_buttons", panel.gameObject, 0, 0, 1000, 300);
            bp.mill_button = BuildButton(bp, ground, "build_mill", "%Mill%", "mill", -360, "wood", 40);
            bp.lumbercamp_button = BuildButton(bp, ground, "build_lumbercamp", "%Lumbercamp%", "lumbercamp", -120, "food", 40);
            bp.mine_button = BuildButton(bp, ground, "build_mine", "%Mine%", "mine", 120, "wood", 60);
            bp.fairy_button = BuildButton(bp, ground, "build_fairy", "%Fairy_house%", "fairy", 360, "food", 30, "fairy", 1);
            bp.water_food_button = BuildButton(bp, water, "build_mill", "%Water_mill%", "water_mill", -360, "wood", 40);
            bp.water_wood_button = BuildButton(bp, water, "build_lumbercamp", "%Water_lumbercamp%", "water_lumbercamp", -120, "food", 40);
            bp.water_gold_button = BuildButton(bp, water, "build_mine", "%Water_mine%", "water_mine", 120, "wood", 60);
            bp.water_fairy_button = BuildButton(bp, water, "build_fairy", "%Water_fairy_house%", "water_fairy", 360, "food", 30, "fairy", 1);
            Button("close_build_button", panel.gameObject, lc.hideBuildPanel, "%Close%", 440, 180);
            panel.gameObject.SetActive(false);
        }

        static GameObject BuildButton(CBuildPanel bp, GameObject parent, string name, string label, string sprite,
            float x, string res, int count, string res1 = null, int count1 = 0)
        {
            var b = Button(name, parent, null, label, x, 0);
            b.onClick.AddListener(() => bp.pressButton(b));
            Image("icon", b.gameObject, sprite, 0, 40, 160, 160).gameObject.AddComponent<Canvas>();
            Image("icon_dark", b.gameObject, sprite + "_dark", 0, 40, 160, 160).gameObject.AddComponent<Canvas>().enabled = false;
            Image("lock", b.gameObject, "lock", 0, 40, 60, 60).enabled = false;
            Image("marker", b.gameObject, "marker", 0, 40, 180, 180).enabled = false;
            var need = Ui("need", b.gameObject, 0, -90, 200, 40);
            Image("res", need, res, -60, 0, 32, 32);
            Text("count", need, count.ToString(), -20, 0);
            if (res1 != null)
            {
                Image("res1", need, res1, 30, 0, 32, 32);
                Text("count1", need, count1.ToString(), 70, 0);
            }
            return b.gameObject;
        }

        static void Tutorial(GameObject hud, CLevelController lc)
        {
            var go = Ui("tutorial", hud, 0, 0, 1600, 900);
            var tutorial = go.AddComponent<CTutorial>();
            var hint = Image("hint_image", go, "hint", 0, 0, 420, 130).gameObject;
            hint.AddComponent<Animator>();
            Text("text", hint, "");
            hint.SetActive(false);
            tutorial.hint_image = hint;
            tutorial.hints = new List<TutorialHint>
            {
                // Shown once a bush stands at stage 1; closed when a bush reaches stage 2 (its
                // worker's income paid) or by a click on it.
                new TutorialHint
                {
                    start_object_name = "bush", start_object_stage = 1, start_object_count = 1,
                    finish_object_name = "bush", finish_object_stage = 2, finish_object_count = 1,
                    hint_text = "hint_bush", arrow_type = TutorialArrowType.arrow_top, duration = 10f,
                    hint_transform = lc.food_text.rectTransform,
                },
                // Then one over the gold counter, closed after its duration (or by a click). Names
                // left unset are empty, as the inspector leaves them.
                new TutorialHint
                {
                    start_object_name = "", finish_object_name = "", hint_text = "hint_gold", arrow_type = TutorialArrowType.arrow_top, duration = 5f,
                    hint_transform = lc.gold_text.rectTransform,
                },
            };
        }

        static void Dialog(GameObject hud, CDialog dialog)
        {
            var panel = Panel("dialog_panel", hud, 0, -220, 1500, 440);
            dialog.dialog_panel = panel;
            dialog.pers_left = Image("pers_left", panel, null, -600, 0, 260, 380);
            Text("left_pers_name", panel, "", -600, -190);
            Image("right_bg", panel, "dialog_right_bg", 600, 0, 280, 400);
            dialog.pers_right = Image("pers_right", panel, null, 600, 0, 260, 380);
            Image("right_hg", panel, "dialog_right_hg", 600, -190, 280, 50);
            Text("right_pers_name", panel, "", 600, -190);
            dialog.bubble_left = Image("bubble_left", panel, "dialog_bubble_left", -150, 60, 640, 220);
            Text("text", dialog.bubble_left.gameObject, "");
            dialog.bubble_right = Image("bubble_right", panel, "dialog_bubble_right", 150, 60, 640, 220);
            Text("text", dialog.bubble_right.gameObject, "");
            Text("dialog_click_text", panel, "%Dialog_click%", 0, -200);
            panel.SetActive(false);   // CDialog.Start opens it when the level config has a dialog
        }

        static void ResultPanel(GameObject hud, CLevelController lc)
        {
            var panel = Panel("level_result_panel", hud, 0, 0, 1000, 760);
            var result = panel.AddComponent<CLevelResult>();
            Text("title", panel, "", 0, 330);
            Text("time_text", panel, "", -200, 240);
            Text("resource_text", panel, "", -200, 190);
            Text("buildings_text", panel, "", -200, 140);
            Image("medal", panel, null, 300, 190, 160, 160);
            Text("congrats_text", panel, "", 0, 60);
            var awards = Ui("awards", panel, 0, -100, 700, 120);
            for (int i = 1; i <= 5; i++)
            {
                var award = Image("award" + i, awards, null, -270 + 135 * (i - 1), 0, 110, 110);
                award.enabled = false;
                Hover(award, () => result.showAwardTip(award.gameObject), result.hideTip);
            }
            var tip = Panel("Tip", panel, 0, -30, 420, 200);
            tip.AddComponent<Tip>();
            Text("Name", tip, "", 0, 70);
            Text("Text", tip, "", 0, 0);
            Text("Result", tip, "", 0, -70);
            // CLevelController.moveToScene(Button) tells the two apart by these names.
            var next = Button("continue_button", panel, null, "%Continue%", 220, -320);
            next.onClick.AddListener(() => lc.moveToScene(next));
            var again = Button("restart_button", panel, null, "%Restart%", -220, -320);
            again.onClick.AddListener(() => lc.moveToScene(again));
            panel.SetActive(false);
        }

        static void InGameMenu(GameObject hud, CLevelController lc)
        {
            var menu = Panel("in_game_menu", hud, 0, 0, 600, 520);
            Text("in_game_menu_title", menu, "%Pause%", 0, 210);
            Button("resume_button", menu, () => lc.showInGameMenu(false), "%Resume%", 0, 100);
            Button("restart_level_button", menu, () => { lc.showSimplePanel("Restart_question"); lc.setSinglePanelDelegate("currentLevel"); },
                "%Restart%", 0, 0);
            Button("exit_level_button", menu, () => { lc.showSimplePanel("Exit_question"); lc.setSinglePanelDelegate("menu"); },
                "%Exit%", 0, -100);
            // The confirm panel: the title and the yes button's target are set by the code.
            var simple = Panel("simple_panel", menu, 0, 0, 500, 300);
            Text("title", simple, "", 0, 80);
            Button("yes_button", simple, null, "%Yes%", -110, -80);
            Button("no_button", simple, () => simple.SetActive(false), "%No%", 110, -80);
            simple.SetActive(false);
            menu.SetActive(false);
        }
    }
}
