using UnityEngine;

namespace game
{
	/// <summary>
	/// The artefact panel of a level. It sits under the level controller's object, starts
	/// inactive and is shown when the opening dialog ends; while it is active the level counts a
	/// UI panel as open. The first letter of the name is the Cyrillic С, as at every use.
	/// </summary>
	public class СUseArtefactsController : MonoBehaviour
	{
	}
}
