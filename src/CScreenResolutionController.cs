using UnityEngine;

namespace game
{
	/// <summary>
	/// Switches between full screen and windowed mode for the settings panel.
	/// </summary>
	public class CScreenResolutionController : MonoBehaviour
	{
		public static CScreenResolutionController Instance {get; private set;}

		/// <summary>
		/// Set in the scene when windowed mode is not available; the settings panel then keeps
		/// full screen.
		/// </summary>
		public bool IsFailWindowed = false;

		public bool IsFullScreen
		{
			get { return Screen.fullScreen; }
			set { Screen.fullScreen = value; }
		}

		void OnEnable()
		{
			Instance = this;
			// Made once before the first scene, and kept across scenes.
			DontDestroyOnLoad(gameObject);
		}
	}
}
