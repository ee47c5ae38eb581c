/*
 * Keeps the players' profiles, one plain text file per player and difficulty under
 * Application.persistentDataPath, named profile_<name>_<difficulty>.txt. The last line of a file
 * is "hash=" and the SHA-256 of the text above it, so an edited file reads back as
 * HASH_DOES_NOT_MATCH and a file without that line as HASH_NOT_FOUND. Also wraps PlayerPrefs for
 * the player list. Kept across scenes; a second instance destroys itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace game
{
	public class CProfileManager : MonoBehaviour
	{
		public static CProfileManager Instance {get; private set;}

		/// <summary>
		/// Never null: a fresh profile, not saved anywhere, until a load or create succeeds.
		/// </summary>
		public CUserProfile current_profile {get; private set;} = new CUserProfile();

		/// <summary>
		/// Name and difficulty whose file saveProfile writes; an empty name means the current
		/// profile belongs to no player and is not saved.
		/// </summary>
		private string current_name = string.Empty;
		private int current_difficulty;

		private const string hash_prefix = "hash=";

		void Awake()
		{
			if (Instance != null && Instance != this)
			{
				Destroy(gameObject);
				return;
			}

			Instance = this;
			DontDestroyOnLoad(gameObject);
		}

		public static string GetString(string key, string def)
		{
			return PlayerPrefs.GetString(key, def);
		}

		public static int GetInt(string key, int def)
		{
			return PlayerPrefs.GetInt(key, def);
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}

		public static void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}

		public static void SavePlayerPrefs()
		{
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Checks every file of the player: FILE_NOT_FOUND when there is none, otherwise the
		/// worst result among them (an edited file, then a file without a hash).
		/// </summary>
		public READ_PROFILE_RESULT checkProfile(string name)
		{
			List<int> difficulties = getDifficulties(name);
			if (difficulties.Count == 0)
				return READ_PROFILE_RESULT.FILE_NOT_FOUND;

			READ_PROFILE_RESULT result = READ_PROFILE_RESULT.READ_SUCCESS;
			foreach (int difficulty in difficulties)
			{
				CUserProfile profile;
				READ_PROFILE_RESULT file_result = readProfile(name, difficulty, out profile);
				if (file_result == READ_PROFILE_RESULT.HASH_DOES_NOT_MATCH || file_result == READ_PROFILE_RESULT.FILE_NOT_FOUND)
					return file_result;
				if (file_result == READ_PROFILE_RESULT.HASH_NOT_FOUND)
					result = file_result;
			}
			return result;
		}

		/// <summary>
		/// Makes the player's profile at that difficulty current and sets its "difficulty"
		/// property. A player who has a file only at another difficulty gets a new profile for
		/// this one (READ_SUCCESS), so switching difficulty keeps the player. A file without a
		/// hash is loaded and answers HASH_NOT_FOUND. On FILE_NOT_FOUND or HASH_DOES_NOT_MATCH a
		/// fresh unsaved profile becomes current.
		/// </summary>
		public READ_PROFILE_RESULT loadProfile(string name, int difficulty)
		{
			current_difficulty = difficulty;

			CUserProfile profile;
			READ_PROFILE_RESULT result = readProfile(name, difficulty, out profile);
			if (result == READ_PROFILE_RESULT.FILE_NOT_FOUND && getDifficulties(name).Count > 0)
			{
				profile = new CUserProfile();
				result = READ_PROFILE_RESULT.READ_SUCCESS;
			}

			if (result == READ_PROFILE_RESULT.FILE_NOT_FOUND || result == READ_PROFILE_RESULT.HASH_DOES_NOT_MATCH)
			{
				current_profile = new CUserProfile();
				current_profile.setProperty("difficulty", difficulty);
				current_name = string.Empty;
				return result;
			}

			profile.setProperty("difficulty", difficulty);
			current_profile = profile;
			current_name = name;
			applySoundVolume();
			return result;
		}

		/// <summary>
		/// Makes a new profile for the player, at the difficulty of the last load, current and
		/// saves it.
		/// </summary>
		public void createProfile(string name)
		{
			current_profile = new CUserProfile();
			current_profile.setProperty("difficulty", current_difficulty);
			current_name = name;
			saveProfile();
			applySoundVolume();
		}

		/// <summary>
		/// Writes the current profile to its player's file; does nothing when it belongs to no
		/// player.
		/// </summary>
		public void saveProfile()
		{
			if (current_name == string.Empty)
				return;

			Directory.CreateDirectory(dataFolder());
			string body = current_profile.toText();
			File.WriteAllText(profilePath(current_name, current_difficulty), body + hash_prefix + hashOf(body) + "\n");
		}

		/// <summary>
		/// Deletes every file of the player. If it is the current player, the profile stays in
		/// memory but is no longer saved.
		/// </summary>
		public void deleteProfile(string name)
		{
			foreach (int difficulty in getDifficulties(name))
				File.Delete(profilePath(name, difficulty));

			if (name == current_name)
				current_name = string.Empty;
		}

		/// <summary>
		/// Reads one file. The hash covers the text above the "hash=" line.
		/// </summary>
		private READ_PROFILE_RESULT readProfile(string name, int difficulty, out CUserProfile profile)
		{
			profile = null;
			string path = profilePath(name, difficulty);
			if (!File.Exists(path))
				return READ_PROFILE_RESULT.FILE_NOT_FOUND;

			string text = File.ReadAllText(path);
			string body = text;
			READ_PROFILE_RESULT result = READ_PROFILE_RESULT.HASH_NOT_FOUND;

			string trimmed = text.TrimEnd('\n');
			int last_line = trimmed.LastIndexOf('\n') + 1;
			if (trimmed.Substring(last_line).StartsWith(hash_prefix, StringComparison.Ordinal))
			{
				body = trimmed.Substring(0, last_line);
				string stored_hash = trimmed.Substring(last_line + hash_prefix.Length).Trim();
				if (stored_hash == hashOf(body))
					result = READ_PROFILE_RESULT.READ_SUCCESS;
				else
					result = READ_PROFILE_RESULT.HASH_DOES_NOT_MATCH;
			}

			profile = CUserProfile.fromText(body);
			return result;
		}

		private static string hashOf(string text)
		{
			using (SHA256 sha = SHA256.Create())
			{
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
				StringBuilder hex = new StringBuilder();
				foreach (byte b in hash)
					hex.Append(b.ToString("x2"));
				return hex.ToString();
			}
		}

		/// <summary>
		/// The difficulties that have a file for this player.
		/// </summary>
		private List<int> getDifficulties(string name)
		{
			List<int> difficulties = new List<int>();
			if (!Directory.Exists(dataFolder()))
				return difficulties;

			string prefix = "profile_" + name + "_";
			foreach (string path in Directory.GetFiles(dataFolder(), "profile_*.txt"))
			{
				string file = Path.GetFileNameWithoutExtension(path);
				int difficulty;
				if (file.StartsWith(prefix, StringComparison.Ordinal)
					&& int.TryParse(file.Substring(prefix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out difficulty))
				{
					difficulties.Add(difficulty);
				}
			}
			difficulties.Sort();
			return difficulties;
		}

		/// <summary>
		/// Application.persistentDataPath, or the working folder when it is not set.
		/// </summary>
		private static string dataFolder()
		{
			string folder = Application.persistentDataPath;
			return string.IsNullOrEmpty(folder) ? "." : folder;
		}

		private static string profilePath(string name, int difficulty)
		{
			return Path.Combine(dataFolder(), "profile_" + name + "_" + difficulty.ToString(CultureInfo.InvariantCulture) + ".txt");
		}

		/// <summary>
		/// The sound manager takes the volumes of the profile just made current.
		/// </summary>
		private void applySoundVolume()
		{
			if (CSoundManager.Instance)
			{
				CSoundManager.Instance.setMusicVolume(current_profile.music_volume);
				CSoundManager.Instance.setSoundVolume(current_profile.sound_volume);
			}
		}
	}
}
