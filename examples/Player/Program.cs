// The start: does the host's part only. It makes the objects that live across scenes, registers the
// two scenes and the prefabs, runs the engine stand-in's loop and reads typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using game;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public class Host
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern IntPtr OpenWindow(string title);

        public TextWriter output;

        public Host(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>What a boot scene would hold: the objects kept across scenes, the scenes and the prefabs.</summary>
        public static void Boot(int level = 1)
        {
            UnityEngine.Player.RegisterScene("menu", MenuScene.Build);
            UnityEngine.Player.RegisterScene("level", LevelScene.Build);
            LevelScene.RegisterPrefabs();
            if (Application.productName != "")
            {
                try { OpenWindow(Application.productName); }
                catch (DllNotFoundException) { }
            }
            UnityEngine.Player.Build(() =>
            {
                var gc = Layout.Obj("GameController").AddComponent<CGameController>();
                gc.current_level = level;
                gc.GAME_PLAY_CHEATS = true;
                gc.COLLECTOR_MODE = true;
                Layout.Obj("ProfileManager").AddComponent<CProfileManager>();
                Layout.Obj("SoundManager").AddComponent<CSoundManager>();
                Layout.Obj("SceneManager").AddComponent<CSceneManager>();
                Layout.Obj("TextReplaceController").AddComponent<TextReplaceController>();
                Layout.Obj("UpArtefactsPanel").AddComponent<CUpArtefactsPanel>();
                var levels = Layout.Obj("LevelsConfig").AddComponent<CLevelsConfig>();
                LevelScene.SetGoldTimes(levels);
                var awards = Layout.Obj("AwardLevelsHolder").AddComponent<CAwardLevelsHolder>();
                LevelScene.SetAwardLevels(awards);
                Layout.Obj("ScreenResolutionController").AddComponent<CScreenResolutionController>();
            });
        }

        /// <summary>
        /// Finds an object by name, or by a path "parent/child" whose last names are its parents'.
        /// Active objects come first.
        /// </summary>
        public static GameObject Find(string path)
        {
            // The last path part is the object's own name and each earlier part must name the next
            // parent up, so "PlayerPanel/Row0" matches a Row0 directly under a PlayerPanel
            // whatever lies above it; a path of one name only checks the name.
            string[] parts = path.Split('/');
            GameObject found = null;
            // An active match returns at once; otherwise the first inactive match in the order
            // AllObjects gives is kept, and null comes back when nothing matches.
            foreach (var go in UnityEngine.Player.AllObjects())
            {
                // Entries that test false as objects are skipped along with those whose name
                // differs.
                if (!go || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.gameObject.name == parts[i];
                }
                if (!match) continue;
                if (go.activeInHierarchy) return go;
                if (found == null) found = go;
            }
            return found;
        }

        /// <summary>
        /// A 2D collider's centre wins, then a 3D box collider's, then the transform position;
        /// drags and world moves aim at this point.
        /// </summary>
        static Vector3 PointOf(GameObject go)
        {
            var c2 = go.GetComponent<Collider2D>();
            if (c2 != null) return c2.bounds.center;
            var c3 = go.GetComponent<BoxCollider>();
            if (c3 != null) return c3.bounds.center;
            return go.transform.position;
        }

        /// <summary>
        /// The pointer leaves the UI control it was on, moves onto go (a control on a screen canvas
        /// by its screen point, any other object by its world point) and then enters go if it is a control.
        /// </summary>
        static void MouseTo(GameObject go)
        {
            // Pointing at null first leaves whatever control the pointer was on.
            UnityEngine.Player.Point(null);
            bool on_screen = true;
            // The object counts as on screen only if it and every ancestor have a RectTransform; a
            // single plain Transform in the chain sends the pointer to the world point instead.
            for (Transform t = go.transform; t != null; t = t.parent) on_screen &= t is RectTransform;
            if (on_screen) UnityEngine.Player.MoveMouse(go.transform.position);
            else UnityEngine.Player.MoveMouseToWorld(PointOf(go));
            UnityEngine.Player.Frame();
            // The enter happens after a frame at the new position and only when the object itself
            // has a RectTransform.
            if (go.transform is RectTransform) UnityEngine.Player.Point(go);
        }

        /// <summary>
        /// Presses and releases the given mouse button (0 for left, 1 for right) one frame apart,
        /// then runs three frames.
        /// </summary>
        static void ClickWorld(GameObject go, int button)
        {
            MouseTo(go);
            UnityEngine.Player.MouseDown(button);
            UnityEngine.Player.Frame();
            UnityEngine.Player.MouseUp(button);
            UnityEngine.Player.Frames(3);
        }

        /// <summary>Runs one command line; false after quit.</summary>
        public bool Run(string line)
        {
            // Splitting drops empty entries, so repeated spaces never produce empty words.
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # do nothing and keep the loop running.
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            string cmd = words[0];
            string arg = words.Length > 1 ? words[1] : null;
            try
            {
                // These commands need no object; every other command first resolves its argument
                // through Need.
                switch (cmd)
                {
                    case "quit":
                        return false;
                    case "wait":
                        // The invariant culture makes "0.5" parse the same on every system locale;
                        // a missing argument throws an ArgumentException caught below.
                        UnityEngine.Player.Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                        return true;
                    case "frames":
                        UnityEngine.Player.Frames(int.Parse(arg));
                        return true;
                    case "scene":
                        SceneManager.LoadScene(arg);
                        UnityEngine.Player.Frame();
                        return true;
                    case "key":
                        // Only a key release is sent, named as a KeyCode member; an unknown name
                        // makes Enum.Parse throw, and the message is printed.
                        UnityEngine.Player.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), arg));
                        UnityEngine.Player.Frame();
                        return true;
                    case "show":
                        // Without an argument the whole screen is shown; an empty result for a
                        // named object is reported as not shown.
                        string screen = UnityEngine.Player.Show(arg == null ? null : Need(arg));
                        output.Write(screen == "" ? arg + " is not shown\n" : screen);
                        return true;
                }
                // An unknown command still resolves its argument here, so a missing or wrong name
                // is reported before "unknown command".
                GameObject go = Need(arg);
                switch (cmd)
                {
                    case "click":
                        var button = go.GetComponent<Button>();
                        if (button != null)
                        {
                            // Buttons go through Player.Click and report when it returns false;
                            // objects without a Button get a left click at their point instead.
                            if (!UnityEngine.Player.Click(button)) output.WriteLine("button " + arg + " is not interactable");
                            UnityEngine.Player.Frame();
                        }
                        else ClickWorld(go, 0);
                        break;
                    case "rclick":
                        ClickWorld(go, 1);
                        break;
                    case "hover":
                        MouseTo(go);
                        // The pointer rests on the object for 0.6 seconds so that anything
                        // reacting to a lasting hover has time to run.
                        UnityEngine.Player.Wait(0.6f);
                        break;
                    case "drag":
                        // The target is the third word; without it Need throws "missing name"
                        // before the press.
                        GameObject target = Need(words.Length > 2 ? words[2] : null);
                        MouseTo(go);
                        UnityEngine.Player.MouseDown(0);
                        UnityEngine.Player.Frame();
                        // A hand's short steps: a fifth of a unit or less a frame.
                        Vector3 from = PointOf(go), to = PointOf(target);
                        // The step count is the distance divided by 0.2, rounded up, and at least
                        // 1: a distance of 1.0 gives 5 steps of 0.2, and 0.5 gives 3 steps of
                        // about 0.167.
                        int steps = Math.Max(1, (int)Math.Ceiling(Math.Sqrt((to - from).sqrMagnitude) / 0.2));
                        for (int i = 1; i <= steps; i++)
                        {
                            UnityEngine.Player.MoveMouseToWorld(from + (to - from) * ((float)i / steps));
                            UnityEngine.Player.Frame();
                        }
                        UnityEngine.Player.Frame();   // the hand rests on the target before it lets go
                        UnityEngine.Player.MouseUp(0);
                        UnityEngine.Player.Frame();
                        break;
                    case "type":
                        // The text is every word after the name joined by single spaces, so runs
                        // of spaces in the line become one.
                        UnityEngine.Player.Type(go.GetComponent<InputField>(), string.Join(" ", words.Skip(2)));
                        UnityEngine.Player.Frame();
                        break;
                    case "toggle":
                        // Any word other than "on" turns the toggle off; a missing word lands in
                        // the IndexOutOfRangeException handler.
                        go.GetComponent<Toggle>().isOn = words[2] == "on";
                        UnityEngine.Player.Frame();
                        break;
                    case "slider":
                        go.GetComponent<Slider>().value = float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture);
                        UnityEngine.Player.Frame();
                        break;
                    default:
                        output.WriteLine("unknown command: " + cmd);
                        break;
                }
            }
            catch (ArgumentException e)
            {
                output.WriteLine(e.Message);
            }
            catch (FormatException e)
            {
                output.WriteLine(e.Message);
            }
            catch (IndexOutOfRangeException)
            {
                output.WriteLine("missing argument: " + line);
            }
            catch (NullReferenceException)
            {
                // A missing Toggle, Slider or InputField ends up here as a null component.
                output.WriteLine(arg + " has no control for " + cmd);
            }
            return true;
        }

        /// <summary>
        /// Both a missing name and a name Find cannot resolve throw ArgumentException, which Run
        /// prints.
        /// </summary>
        static GameObject Need(string name)
        {
            if (name == null) throw new ArgumentException("missing name");
            GameObject go = Find(name);
            if (go == null) throw new ArgumentException("no object named " + name);
            return go;
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            // The first argument names the scene to start in (menu by default) and the second
            // gives the level number.
            string scene = args.Length > 0 ? args[0] : "menu";
            Application.productName = "Game";
            UnityEngine.Player.DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-player");
            // The data folder under the local application data is created before Boot so that
            // saved data has a place to go.
            Directory.CreateDirectory(UnityEngine.Player.DataPath);
            // The level number that a map scene would choose (1 when not given).
            Host.Boot(args.Length > 1 ? int.Parse(args[1]) : 1);
            SceneManager.LoadScene(scene);
            UnityEngine.Player.Frame();
            var host = new Host(Console.Out);
            Console.Write(UnityEngine.Player.Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Each input line is echoed with "> " so that the output reads as a transcript.
                Console.WriteLine("> " + line);
                if (!host.Run(line)) break;
            }
            // As the engine does when the application quits.
            PlayerPrefs.Save();
            return 0;
        }
    }
}
