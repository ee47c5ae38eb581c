/*
 * Loads a tag-to-text dictionary once per run and swaps matching texts on every canvas. A copy on
 * disk, named by assets/strings/Config.xml, takes precedence over the built-in Resources copy.
 * Keys are stored wrapped in percent signs, and a Text whose content is such a key gets the
 * dictionary value. The dictionary is static and the component is a persistent singleton, so later
 * scenes reuse the same entries.
 */
using System;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


namespace game
{
    public class TextReplaceController : MonoBehaviour
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool SetWindowTextW(IntPtr hwnd, string lpString);

        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string className, string windowName);

        private string configName = "Config";
        private string subDirName = "assets/strings/";
        private string xml = ".xml";

        public static TextReplaceController instance = null;

        static private Dictionary<string, string> textDictionary = new Dictionary<string, string>();

        void Awake()
        {
            // A second instance, as when a scene holding one is loaded again, destroys itself and
            // keeps the existing dictionary.
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;
            DontDestroyOnLoad(gameObject);
            string text = loadInstruction();
            fillDictionary(text);
            // Called directly so the first scene is translated; on later scene loads Unity invokes
            // the method itself.
            OnLevelWasLoaded(0);
            RenameMainWindow();
        }

        /// <summary>
        /// Reads the Dictionary element's Name from the config, then loads that file from the same
        /// folder. If the config or the named file is missing, the same lookup is made through the
        /// Resources copies of Config and the named asset. Paths are relative to the working
        /// directory.
        /// </summary>
        private string loadInstruction()
        {
            Regex instructionRegex = new Regex("<Dictionary Name=\"(\\w+).xml\" />", RegexOptions.IgnoreCase);

            if (System.IO.File.Exists(subDirName + configName + xml))
            {
                string configText;
                using (System.IO.StreamReader instuction = new System.IO.StreamReader((subDirName + configName + xml)))
                {
                    configText = instuction.ReadToEnd();
                }
                String textName = instructionRegex.Match(configText).Groups[1].Value;
                if (System.IO.File.Exists(subDirName + textName + xml))
                {
                    using (System.IO.StreamReader strings = new System.IO.StreamReader((subDirName + textName + xml)))
                    {
                        return strings.ReadToEnd();
                    }
                }
            }
            TextAsset instruction = Resources.Load<TextAsset>(configName);
            String textResourceName = instructionRegex.Match(instruction.text).Groups[1].Value;
            TextAsset textResource = Resources.Load<TextAsset>(textResourceName);
            return textResource.text;
        }

        private void fillDictionary(string text)
        {
            // Matches an element with a tag attribute followed, after one whitespace character, by
            // a text attribute. Example: tag="Play" text="Start" gives key %Play% and value Start.
            string pattern = "<([^?]\\w*)\\s+tag=\"([^\"]*)\"\\stext=\"([^\"]*)\"";
            foreach (Match m in Regex.Matches(text, pattern, RegexOptions.Singleline))
            {
                // The first occurrence of a tag wins, and elements with an empty tag are skipped.
                if (!textDictionary.ContainsKey("%" + m.Groups[2].Value + "%") && m.Groups[2].Value != String.Empty)
                    textDictionary.Add("%" + m.Groups[2].Value + "%", m.Groups[3].Value.Replace("&quot;", "\""));
            }
        }

		private void OnLevelWasLoaded(int level)
		{
            if (CGameController.Instance && !CGameController.Instance.PELLARA_MODE)
            {
                // Remove before Add keeps Add from throwing when the key already exists.
                textDictionary.Remove("%copyright_text%");
                textDictionary.Add("%copyright_text%", " ");
            }

            Canvas[] canvasArray = FindObjectsOfType<Canvas>();
			foreach(Canvas canvas in canvasArray)
			{
                Text[] textList = canvas.GetComponentsInChildren<Text>(true);
                foreach (Text t in textList)
                {
                    // Texts that are not keys stay unchanged because getText returns its input
                    // when no value is found.
                    t.text = getText(t.text);
                }
            }
		}

        /// <summary>
        /// Returns the key itself when it is absent or maps to an empty string, so callers can
        /// detect a miss by comparing result and key.
        /// </summary>
        public string getText(string key)
        {
            string result;
            textDictionary.TryGetValue(key, out result);
            if (result == null || result == String.Empty)
                return key;
            return result;
        }

        public string getTextByKey(string key)
        {
            return getText("%" + key + "%");
        }

        /// <summary>
        /// On a miss, returns the bare key without percent signs; otherwise replaces only the first
        /// #p with the parameter's ToString.
        /// </summary>
        public string getTextWithParameter<T>(string key, T parameter)
        {
            string textWithParameters = getTextByKey(key);
            if ("%" + key + "%" == textWithParameters)
                return key;
            Regex r = new Regex(Regex.Escape("#p"));
            return r.Replace(textWithParameters, parameter.ToString(), 1);
        }

        /// <summary>
        /// key must already include the percent signs. Each parameter replaces the next #p in
        /// order: "Level #p of #p" with ["2","5"] becomes "Level 2 of 5"; extra parameters are
        /// ignored and extra markers stay.
        /// </summary>
        public string getTextWithParameters(string key, string[] parameters)
        {
            String result = getText(key);
            if (key == result)
                return key;
            Regex r = new Regex(Regex.Escape("#p"));
            for (int i = 0; i < parameters.Length; ++i)
            {
                result = r.Replace(result, parameters[i], 1);
            }
            return result;
        }

        /// <summary>
        /// Finds the window whose title equals the product name and sets its title to the
        /// translated TitleName text through the Windows API.
        /// </summary>
        private void RenameMainWindow()
        {
            string textName = getTextByKey("TitleName");
            string appsName = Application.productName;
            IntPtr windowHandle = FindWindow(null, appsName);
            SetWindowTextW(windowHandle, textName);
        }


    }
}
