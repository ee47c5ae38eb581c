/*
 * Keeps one player's settings and named int properties, and turns them into line-based text and
 * back. toText writes a [settings] section, then a [properties] section in ordinal key order.
 * fromText starts a fresh profile from the field defaults and fills it line by line, and the last
 * header seen decides how each key=value line is read. Both directions use the invariant culture,
 * so the text does not depend on the machine's locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace game
{
	/// <summary>
	/// One player's settings and int properties (medals, awards, artefacts, "difficulty"). An
	/// absent property reads as 0.
	/// </summary>
	public class CUserProfile
	{
		public float sound_volume = 1f;
		public float music_volume = 1f;
		public bool isSystemCursor = false;
		public bool isShowHint = true;

		/// <summary>
		/// Absent keys are not stored, and getProperty reads them as 0, so a key set to 0 reads the
		/// same as a missing one.
		/// </summary>
		private Dictionary<string, int> properties = new Dictionary<string, int>();

		public int getProperty(string key)
		{
			int value;
			if (properties.TryGetValue(key, out value))
				return value;
			return 0;
		}

		public void setProperty(string key, int value)
		{
			properties[key] = value;
		}

		public void removeAllProperty()
		{
			properties.Clear();
		}

		/// <summary>
		/// The profile as "key=value" lines: a [settings] section, then a [properties] section
		/// sorted by key.
		/// </summary>
		public string toText()
		{
			StringBuilder text = new StringBuilder();
			text.Append("[settings]\n");
			// R keeps enough digits for fromText to read back the same float.
			text.Append("sound_volume=").Append(sound_volume.ToString("R", CultureInfo.InvariantCulture)).Append('\n');
			text.Append("music_volume=").Append(music_volume.ToString("R", CultureInfo.InvariantCulture)).Append('\n');
			text.Append("isSystemCursor=").Append(isSystemCursor ? 1 : 0).Append('\n');
			text.Append("isShowHint=").Append(isShowHint ? 1 : 0).Append('\n');
			text.Append("[properties]\n");
			List<string> keys = new List<string>(properties.Keys);
			keys.Sort(string.CompareOrdinal);
			foreach (string key in keys)
				text.Append(key).Append('=').Append(properties[key].ToString(CultureInfo.InvariantCulture)).Append('\n');
			return text.ToString();
		}

		/// <summary>
		/// Reads what toText wrote. Lines that do not parse are skipped, so a damaged setting
		/// keeps its default.
		/// </summary>
		public static CUserProfile fromText(string text)
		{
			CUserProfile profile = new CUserProfile();
			// Lines before any header are read as settings.
			bool in_properties = false;
			foreach (string raw_line in text.Split('\n'))
			{
				string line = raw_line.Trim();
				if (line == "[settings]")
				{
					in_properties = false;
					continue;
				}
				if (line == "[properties]")
				{
					in_properties = true;
					continue;
				}

				int eq = line.IndexOf('=');
				// Skips lines with no '=' or with nothing before it. Only the whole line is
				// trimmed, so "gold = 5" stores the key "gold " (the value " 5" still parses) and
				// getProperty("gold") stays 0. A repeated key keeps its last value.
				if (eq <= 0)
					continue;
				string key = line.Substring(0, eq);
				string value = line.Substring(eq + 1);
				int int_value;
				float float_value;
				if (in_properties)
				{
					if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int_value))
						profile.properties[key] = int_value;
				}
				else if (key == "sound_volume" || key == "music_volume")
				{
					if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float_value))
					{
						if (key == "sound_volume")
							profile.sound_volume = float_value;
						else
							profile.music_volume = float_value;
					}
				}
				else if (key == "isSystemCursor" || key == "isShowHint")
				{
					// Any nonzero integer reads as true, so 2 gives true; a word such as true
					// fails to parse and keeps the default.
					if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int_value))
					{
						if (key == "isSystemCursor")
							profile.isSystemCursor = int_value != 0;
						else
							profile.isShowHint = int_value != 0;
					}
				}
			}
			return profile;
		}
	}
}
