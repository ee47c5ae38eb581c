using System;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace GameTests
{
    /// <summary>
    /// A player at the start program: a fresh save folder, the boot objects, one scene, and the
    /// program's own commands.
    /// </summary>
    public class Session
    {
        public readonly StringWriter output = new StringWriter();
        public readonly StringWriter errors = new StringWriter();
        readonly Player.Host host;

        public Session(string scene, string data_path = null, int level = 1)
        {
            UnityEngine.Player.Reset();
            UnityEngine.Player.Error = errors;
            UnityEngine.Player.DataPath = data_path ?? Directory.CreateTempSubdirectory("game-test").FullName;
            Player.Host.Boot(level);
            SceneManager.LoadScene(scene);
            UnityEngine.Player.Frame();
            host = new Player.Host(output);
        }

        /// <summary>Runs command lines and returns what they printed.</summary>
        public string Run(params string[] lines)
        {
            output.GetStringBuilder().Clear();
            foreach (string line in lines) host.Run(line);
            return output.ToString();
        }

        public string Show(string name)
        {
            return Run("show " + name);
        }

        /// <summary>The level after its dialog and the artefacts panel, as a player reaches it.</summary>
        public static Session Level()
        {
            var s = new Session("level");
            s.Run("click dialog_panel", "click dialog_panel", "click dialog_panel", "click close_artefacts_button");
            return s;
        }
    }
}
