using UnityEngine;
using UnityEngine.SceneManagement;

namespace game
{
	/// <summary>
	/// Moves between scenes. Kept across scenes; a second instance destroys itself.
	/// </summary>
	public class CSceneManager : MonoBehaviour
	{
		public static CSceneManager Instance {get; private set;}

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

		/// <summary>
		/// Loads the scene with time running again, since a menu may have paused it. Every caller
		/// passes false for _flag, and it changes nothing here.
		/// </summary>
		public void moveToScene(string _scene_name, bool _flag)
		{
			Time.timeScale = 1f;
			SceneManager.LoadScene(_scene_name);
		}
	}
}
