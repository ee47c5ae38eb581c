// The "menu" scene as a scene designer would lay it out: the main buttons, the profile list, the
// settings panel and the puzzle board, wired to the game's public methods. Layout only.
// The profile rows and the puzzle pieces sit one world unit or more apart, because the game
// picks a row by the mouse's world y (NewPlayerControl.OnMouseDown) and the pieces by collider.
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
            var cam = Obj("Main Camera", null, 0, 0, -10).AddComponent<Camera>();
            cam.orthographicSize = 5;

            var canvas = Canvas("Canvas").gameObject;
            var main = canvas.AddComponent<CMainMenuScene>();
            Text("Title", canvas, "%TitleName%", 0, 4.5f);
            Text("Copyright", canvas, "%copyright_text%", 0, -4.7f);

            var players = Players(canvas, main);
            var settings = Settings(canvas);
            var puzzle = Puzzle(canvas);

            var buttons = Ui("MainPanel", canvas, -6, 0);
            Button("Players", buttons, () => main.showPanel(players), "%Players%", 0, 1);
            Button("Settings", buttons, () => { main.showPanel(settings.gameObject); settings.loadSettings(); }, "%Settings%", 0, 0);
            Button("Puzzle", buttons, () => main.showPanel(puzzle), "%Puzzle%", 0, -1);

            // The profile list starts open: its Start loads the last player and then hides it,
            // or keeps it open with the create panel when there is no player yet.
            main.current_panel = players;
        }

        /// <summary>The profile list: five name rows one unit apart, their collider, and the create, delete and message panels.</summary>
        static GameObject Players(GameObject canvas, CMainMenuScene main)
        {
            var panel = Ui("PlayerPanel", canvas, 0, 0, 6, 6);
            var list = panel.AddComponent<NewPlayerControl>();
            Box(panel, 6, 5.5f);
            list.main = main;
            Text("Header", panel, "%Choose_player%", 0, 2.9f);
            list.border = Image("Border", panel, "border", 0, 2, 5, 0.9f);
            for (int i = 0; i < 5; i++) list.textFields.Add(Text("Row" + i, panel, "", 0, 2 - i));

            Button("Play", panel, list.selectActivePlayer, "%Select%", -2, -3.3f);
            Button("create_button", panel, () => list.activateCreatePanel(true), "%New_player%", 0, -3.3f);
            Button("Delete", panel, () => list.activateDeletePanel(true), "%Delete%", 2, -3.3f);

            var normal = Toggle("Normal", panel, on => { if (on) list.reSetDifficulty(0); });
            var relax = Toggle("Relax", panel, on => { if (on) list.reSetDifficulty(1); });
            Text("Label", normal.gameObject, "%Normal%");
            Text("Label", relax.gameObject, "%Relax%");
            normal.transform.localPosition = new Vector3(-2, -4.2f, 0);
            relax.transform.localPosition = new Vector3(2, -4.2f, 0);
            list.modeButtons.Add(normal);
            list.modeButtons.Add(relax);

            list.createPanel = Ui("CreatePanel", panel, 0, 0, 5, 3);
            Text("Label", list.createPanel, "%Enter_name%", 0, 1);
            list.inputField = Ui("InputField", list.createPanel, 0, 0, 4, 0.8f).AddComponent<InputField>();
            list.inputField.onValueChanged.AddListener(_ => list.OnTextChange());
            list.createPanelOkButton = Button("OK", list.createPanel, list.createNewPlayer, "%OK%", -1, -1);
            list.createPanelCanselButton = Button("Cancel", list.createPanel, () => list.activateCreatePanel(false), "%Cancel%", 1, -1);
            list.createPanel.SetActive(false);

            list.deletePanel = Ui("DeletePanel", panel, 0, 0, 5, 3);
            Text("Label", list.deletePanel, "%Delete_question%", 0, 1);
            Button("Yes", list.deletePanel, list.deleteActivePlayer, "%Yes%", -1, -1);
            Button("No", list.deletePanel, () => list.activateDeletePanel(false), "%No%", 1, -1);
            list.deletePanel.SetActive(false);

            list.mesagePanel = Ui("MessagePanel", panel, 0, 0, 5, 3);
            list.messageField = Text("Message", list.mesagePanel, "", 0, 0.5f);
            Button("MessageOK", list.mesagePanel, () => list.mesagePanel.SetActive(false), "%OK%", 0, -1);
            list.mesagePanel.SetActive(false);
            return panel;
        }

        /// <summary>The settings panel: its controls call applySettings, the full-screen toggle changeVideoMode.</summary>
        static SettingsPanelControl Settings(GameObject canvas)
        {
            var panel = Ui("SettingsPanel", canvas, 0, 0, 6, 6);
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
                controls[i].transform.localPosition = new Vector3(0, 2 - i, 0);
                Text("Label", controls[i].gameObject, labels[i], -2, 0);
            }
            Button("PlaySound", panel, s.playExampleSound, "%Play_sound%", -1, -3.3f);
            Button("Save", panel, s.saveSettings, "%Save%", 1, -3.3f);

            s.warningPanel = Ui("WarningPanel", panel, 0, 0, 5, 3);
            Text("Warning", s.warningPanel, "%Windowed_warning%", 0, 0.5f);
            Button("WarningOK", s.warningPanel, () => s.warningPanel.SetActive(false), "%OK%", 0, -1);
            s.warningPanel.SetActive(false);
            panel.SetActive(false);
            return s;
        }

        /// <summary>The puzzle board: one piece per level with a collider, and their sibling Tip.</summary>
        static GameObject Puzzle(GameObject canvas)
        {
            var panel = Ui("PuzzlePanel", canvas, 0, 0, 10, 6);
            Text("Header", panel, "%Puzzle_title%", 0, 2.9f);
            var board = Ui("Board", panel, 0, 0, 10, 4);
            int[] levels = { 1, 2, 3, 103 };
            for (int i = 0; i < levels.Length; i++)
            {
                var piece = Image("Piece" + (i + 1), board, "puzzle_part" + (i + 1), -3 + 2 * i, 0, 1.8f, 1.8f).gameObject;
                Box(piece, 1.8f, 1.8f);
                piece.AddComponent<puzzle>().level = levels[i];
            }
            var tip = Ui("Tip", board, 0, 0, 3, 1.5f);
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
