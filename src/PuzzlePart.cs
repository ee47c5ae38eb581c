/*
 * A collectible puzzle piece for the current level. When enabled, it hides itself unless collector
 * mode is on and the profile's puzzle_part{level} property is still 0. A click shows the level's
 * new_puzzle_panel for four seconds and records the piece as collected by setting that property to
 * 1 and saving the profile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace game
{
		public class PuzzlePart:MonoBehaviour
		{

				public PuzzlePart ()
				{
				}

				void OnEnable ()
				{
			

						// When either singleton is missing, the check is skipped and the piece
						// stays visible.
						if (CGameController.Instance && CProfileManager.Instance) {
								int lvl = CGameController.Instance.current_level;
								if (!CGameController.Instance.COLLECTOR_MODE || CProfileManager.Instance.current_profile.getProperty ("puzzle_part" + lvl) != 0) {
										this.gameObject.SetActive (false);
								}
					
						}
				}
	
				// Update is called once per frame
				void Update ()
				{
	
				}

				public static IEnumerator showPanel (GameObject panel)
				{
						panel.SetActive (true);
						yield return new WaitForSeconds (4f);
						panel.SetActive (false);
				}

				public void OnMouseUp ()
				{
						StartCoroutine (showPanel (CommonIncludes.getChildGameObject (CLevelController.Instance.gameObject, "new_puzzle_panel")));
						int lvl = CGameController.Instance.current_level;
						CProfileManager.Instance.current_profile.setProperty ("puzzle_part" + lvl, 1);
						CProfileManager.Instance.saveProfile ();
				}
		}
}
