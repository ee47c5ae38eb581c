// Stand-in for the game engine: Resources, PlayerPrefs, Application and SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();

        /// A prefab registered under that name, else a blank sound named so.
        public static Object Load(string path) =>
            Player.prefabs.TryGetValue(path, out var prefab) ? prefab : Load<AudioClip>(path);

        /// Sprite, AudioClip, Texture2D...: a blank asset named exactly path. GameObject: a registered prefab or null.
        /// TextAsset: the file "path.*" under a Resources folder (beside the program, then in the working directory) or null.
        public static T Load<T>(string path) where T : Object
        {
            var type = typeof(T);
            if (type == typeof(Object)) return (T)Load(path);
            if (type == typeof(GameObject)) return Player.prefabs.TryGetValue(path, out var prefab) ? (T)(Object)prefab : null;
            if (type == typeof(TextAsset)) return (T)(Object)ReadText(path);
            if (typeof(Component).IsAssignableFrom(type)) return null;
            // Unlike Unity, which returns null when nothing is stored at the path, this makes a
            // blank asset of the type with its parameterless constructor, keeps one per type and
            // path, and makes a new one if the kept one was destroyed, so these loads never give
            // null.
            if (!cache.TryGetValue((type, path), out var asset) || !asset)
                cache[(type, path)] = asset = (Object)Activator.CreateInstance(type);
            asset.name = path;
            return (T)asset;
        }

        static TextAsset ReadText(string path)
        {
            foreach (var root in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                var full = Path.Combine(root, "Resources", path);
                var dir = Path.GetDirectoryName(full);
                if (!Directory.Exists(dir)) continue;
                var file = File.Exists(full) ? full
                    : Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
                if (file != null) return new TextAsset { name = path, text = File.ReadAllText(file) };
            }
            return null;
        }
    }

    /// Kept in "playerprefs.txt" under Application.persistentDataPath: read when first needed, written by Save.
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.txt";
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedFrom;

        static Dictionary<string, object> Values
        {
            get
            {
                if (loadedFrom == Player.DataPath) return values;
                loadedFrom = Player.DataPath;
                values.Clear();
                var file = Path.Combine(loadedFrom, FileName);
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Unescape(p[1]), v = Unescape(p[2]);
                        values[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                                    : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static void SetInt(string key, int value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);

        /// <summary>
        /// Unity keeps these values in a platform store; here every key is written as one
        /// tab-separated line of type letter, key and value, with backslash escapes, into a text
        /// file in the folder the values were last read from.
        /// </summary>
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values)
            {
                var type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                var text = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            Directory.CreateDirectory(loadedFrom);
            File.WriteAllText(Path.Combine(loadedFrom, FileName), sb.ToString());
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                var c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    public static class Application
    {
        public static string productName { get; set; } = "Game";

        /// Player.DataPath (created when asked for).
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(Player.DataPath); return Player.DataPath; }
        }

        /// The name of the scene last loaded with SceneManager.LoadScene.
        public static string loadedLevelName { get; internal set; } = "";

    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// At the end of the current frame (at once outside a frame): destroys the scene's objects except the
        /// DontDestroyOnLoad ones, runs the builder registered with Player.RegisterScene, sends OnLevelWasLoaded(0).
        public static void LoadScene(string sceneName) => Player.LoadScene(sceneName);
    }
}
