using UnityEngine;

namespace game
{
	/// <summary>
	/// Holds the sound and music volumes and plays the interface sounds on its own AudioSources,
	/// which the level's global volume and pause leave alone. Kept across scenes; a second
	/// instance destroys itself.
	/// </summary>
	public class CSoundManager : MonoBehaviour
	{
		public static CSoundManager Instance {get; private set;}

		/// <summary>
		/// Volume, 0 to 1, that the game's sound effects play at.
		/// </summary>
		public float sound_volume {get; private set;}

		private AudioSource sound_source;
		private AudioSource music_source;
		private AudioClip click_clip;

		void Awake()
		{
			if (Instance != null && Instance != this)
			{
				Destroy(gameObject);
				return;
			}

			Instance = this;
			DontDestroyOnLoad(gameObject);

			sound_volume = 1f;
			sound_source = gameObject.AddComponent<AudioSource>();
			sound_source.loop = false;
			music_source = gameObject.AddComponent<AudioSource>();
			music_source.loop = true;
			click_clip = Resources.Load<AudioClip>("Button_Click");
		}

		/// <summary>
		/// Sent after a scene load, once the scene's objects woke: a level's CLevelConfig is then
		/// Instance, and the one of a level left is destroyed, so a scene with none plays nothing
		/// new. The level's music is the clip named as its LEVEL_MUSIC_TYPE in lower case
		/// ("forest_level"), looping at the profile's music volume, which the source already has
		/// (CProfileManager sets it on each load and the settings on each change).
		/// </summary>
		void OnLevelWasLoaded(int level)
		{
			if (Instance != this || !CLevelConfig.Instance)
				return;

			music_source.clip = Resources.Load<AudioClip>(CLevelConfig.Instance.music.ToString().ToLowerInvariant());
			music_source.Play();
		}

		public void setSoundVolume(float volume)
		{
			sound_volume = volume;
		}

		public void setMusicVolume(float volume)
		{
			music_source.volume = volume;
		}

		/// <summary>
		/// Plays the button click at the sound volume; it also plays while Time.timeScale is 0.
		/// </summary>
		public void buttonClick()
		{
			sound_source.Stop();
			sound_source.clip = click_clip;
			sound_source.volume = sound_volume;
			sound_source.Play();
		}
	}
}
