// The "menu" scene as a scene designer would lay it out: the main buttons, the profile list, the
// settings panel and the puzzle board, wired to the game's public methods. Layout only.
// The camera is a pixel camera (world units are screen pixels), so the UI colliders that the game
// uses line up with the pointer: NewPlayerControl.OnMouseDown picks a row by the mouse's world y,
// and the puzzle pieces show their tip on hover.
using game;
using UnityEngine;
using UnityEngine.UI;
using static Player.Layout;

namespace Player
{
    public static class MenuScene
    {
        public static void Build()
        {
            float w = Screen.width, h = Screen.height;
            Obj("Main Camera", null, w / 2, h / 2, -10).AddComponent<Camera>().orthographicSize = h / 2;

            // An overlay canvas: its centre sits at the screen centre, children are placed from it.
            var canvas = Canvas("Canvas").gameObject;
            canvas.transform.position = new Vector3(w / 2, h / 2, 0);
            var main = canvas.AddComponent<CMainMenuScene>();
            Text("Title", canvas, "%TitleName%", 0, 400);
            Text("Copyright", canvas, "%copyright_text%", 0, -420);

            var players = Players(canvas, main);
            var settings = Settings(canvas);
            var puzzle = Puzzle(canvas);

            var buttons = Ui("MainPanel", canvas, -600, 0, 200, 300);
            Button("Players", buttons, () => main.showPanel(players), "%Players%", 0, 60);
            Button("Settings", buttons, () => { main.showPanel(settings.gameObject); settings.loadSettings(); }, "%Settings%", 0, 0);
            Button("Puzzle", buttons, () => main.showPanel(puzzle), "%Puzzle%", 0, -60);

            // The profile list starts open: its Start loads the last player and then hides it,
            // or keeps it open with the create panel when there is no player yet.
            main.current_panel = players;
        }

        /// <summary>
        /// The profile list, a full-screen panel whose origin is the screen's lower-left corner
        /// (NewPlayerControl.Start puts it at world 0): five name rows 50 px apart over its
        /// collider, and the create, delete and message panels.
        /// </summary>
        static GameObject Players(GameObject canvas, CMainMenuScene main)
        {
            var panel = Ui("PlayerPanel", canvas, -Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
            var list = panel.AddComponent<NewPlayerControl>();
            Box(panel, 500, 260).offset = new Vector2(800, 500);
            list.main = main;
            Text("Header", panel, "%Choose_player%", 800, 680);
            list.border = Image("Border", panel, "border", 800, 600, 480, 46);
            for (int i = 0; i < 5; i++) list.textFields.Add(Text("Row" + i, panel, "", 800, 600 - 50 * i));

            Button("Play", panel, list.selectActivePlayer, "%Select%", 650, 320);
            Button("create_button", panel, () => list.activateCreatePanel(true), "%New_player%", 800, 320);
            Button("Delete", panel, () => list.activateDeletePanel(true), "%Delete%", 950, 320);

            // One toggle group: the toggle turned on turns the other off first, and only the one
            // turned on reloads the player.
            Toggle normal = null, relax = null;
            normal = Toggle("Normal", panel, on => { if (on) { relax.isOn = false; list.reSetDifficulty(0); } });
            relax = Toggle("Relax", panel, on => { if (on) { normal.isOn = false; list.reSetDifficulty(1); } });
            Text("Label", normal.gameObject, "%Normal%", 60, 0);
            Text("Label", relax.gameObject, "%Relax%", 60, 0);
            normal.transform.localPosition = new Vector3(650, 260, 0);
            relax.transform.localPosition = new Vector3(900, 260, 0);
            list.modeButtons.Add(normal);
            list.modeButtons.Add(relax);

            list.createPanel = Ui("CreatePanel", panel, 800, 450, 500, 240);
            Text("Label", list.createPanel, "%Enter_name%", 0, 60);
            list.inputField = Ui("InputField", list.createPanel, 0, 0, 400, 40).AddComponent<InputField>();
            list.inputField.onValueChanged.AddListener(_ => list.OnTextChange());
            list.createPanelOkButton = Button("OK", list.createPanel, list.createNewPlayer, "%OK%", -80, -70);
            list.createPanelCanselButton = Button("Cancel", list.createPanel, () => list.activateCreatePanel(false), "%Cancel%", 80, -70);
            list.createPanel.SetActive(false);

            list.deletePanel = Ui("DeletePanel", panel, 800, 450, 500, 240);
            Text("Label", list.deletePanel, "%Delete_question%", 0, 40);
            Button("Yes", list.deletePanel, list.deleteActivePlayer, "%Yes%", -80, -70);
            Button("No", list.deletePanel, () => list.activateDeletePanel(false), "%No%", 80, -70);
            list.deletePanel.SetActive(false);

            list.mesagePanel = Ui("MessagePanel", panel, 800, 450, 500, 240);
            list.messageField = Text("Message", list.mesagePanel, "", 0, 40);
            Button("MessageOK", list.mesagePanel, () => list.mesagePanel.SetActive(false), "%OK%", 0, -70);
            list.mesagePanel.SetActive(false);
            return panel;
        }

        /// <summary>The settings panel: its controls call applySettings, the full-screen toggle changeVideoMode.</summary>
        static SettingsPanelControl Settings(GameObject canvas)
        {
            var panel = Ui("SettingsPanel", canvas, 0, 0, 600, 500);
            var s = panel.AddComponent<SettingsPanelControl>();
            panel.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("example_sound");
            s.misucSlider = Slider("Music", panel, _ => s.applySettings());
            s.soundSlider = Slider("Sound", panel, _ => s.applySettings());
            s.cursorButton = Toggle("Cursor", panel, _ => s.applySettings());
            s.hints_button = Toggle("Hints", panel, _ => s.applySettings());
            s.full_screen_button = Toggle("FullScreen", panel, _ => s.changeVideoMode());
            string[] labels = { "%Music%", "%Sound%", "%System_cursor%", "%Hints%", "%Full_screen%" };
            Component[] controls = { s.misucSlider, s.soundSlider, s.cursorButton, s.hints_button, s.full_screen_button };
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i].transform.localPosition = new Vector3(100, 150 - 50 * i, 0);
                Text("Label", controls[i].gameObject, labels[i], -200, 0);
            }
            Button("PlaySound", panel, s.playExampleSound, "%Play_sound%", -100, -180);
            Button("Save", panel, s.saveSettings, "%Save%", 100, -180);

            s.warningPanel = Ui("WarningPanel", panel, 0, 0, 500, 240);
            Text("Warning", s.warningPanel, "%Windowed_warning%", 0, 40);
            Button("WarningOK", s.warningPanel, () => s.warningPanel.SetActive(false), "%OK%", 0, -70);
            s.warningPanel.SetActive(false);
            panel.SetActive(false);
            return s;
        }

        /// <summary>The puzzle board: one piece per level with a collider, and their sibling Tip.</summary>
        static GameObject Puzzle(GameObject canvas)
        {
            var panel = Ui("PuzzlePanel", canvas, 0, 0, 1000, 600);
            Text("Header", panel, "%Puzzle_title%", 0, 260);
            var board = Ui("Board", panel, 0, 0, 1000, 400);
            int[] levels = { 1, 2, 3, 103 };
            for (int i = 0; i < levels.Length; i++)
            {
                var piece = Image("Piece" + (i + 1), board, "puzzle_part" + (i + 1), -300 + 200 * i, 0, 180, 180).gameObject;
                Box(piece, 180, 180);
                piece.AddComponent<puzzle>().level = levels[i];
            }
            var tip = Ui("Tip", board, 0, 0, 300, 150);
            Image("Background", tip, "tip");
            Text("Name", tip);
            Text("Text", tip);
            Text("Result", tip);
            tip.AddComponent<Tip>();
            panel.SetActive(false);
            return panel;
        }
    }
}
