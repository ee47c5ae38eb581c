using UnityEngine;

namespace game
{
	/// <summary>
	/// Tells which artefacts ("artef1" to "artef9") the player has found; each raises some income
	/// or weather effect in the level.
	/// </summary>
	public class CUpArtefactsPanel : MonoBehaviour
	{
		public static CUpArtefactsPanel Instance {get; private set;}

		void OnEnable()
		{
			Instance = this;
			// Made once before the first scene, and kept across scenes.
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// True when the current profile holds the artefact; false with no profile manager.
		/// </summary>
		public bool isEnableArtefact(string _name)
		{
			return CProfileManager.Instance && CProfileManager.Instance.current_profile.getProperty(_name) > 0;
		}
	}
}
