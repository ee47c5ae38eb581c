using UnityEngine;

namespace game
{
	/// <summary>
	/// The main menu: one panel at a time is open over it, and Escape closes it.
	/// </summary>
	public class CMainMenuScene : MonoBehaviour
	{
		/// <summary>
		/// The open panel; set in the scene when one starts open, null when none is.
		/// </summary>
		public GameObject current_panel;
		/// <summary>
		/// While set, Escape leaves the current panel open, as when a first player must be
		/// created.
		/// </summary>
		public bool isIgnorEsc;

		void Update()
		{
			if (Input.GetKeyUp(KeyCode.Escape) && !isIgnorEsc)
				hideCurrentPanel();
		}

		/// <summary>
		/// Hides the current panel and shows this one in its place.
		/// </summary>
		public void showPanel(GameObject panel)
		{
			if (current_panel && current_panel != panel)
				current_panel.SetActive(false);
			current_panel = panel;
			current_panel.SetActive(true);
		}

		public void hideCurrentPanel()
		{
			if (current_panel)
				current_panel.SetActive(false);
			current_panel = null;
		}
	}
}
