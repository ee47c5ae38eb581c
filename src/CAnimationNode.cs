using System;

namespace game
{
	/// <summary>
	/// One animation step of a stage: the child named node ("this" is the object itself) gets
	/// state, which is "visible", "invisible" or an Animator state name.
	/// </summary>
	[Serializable]
	public class CAnimationNode
	{
		public string node = string.Empty;
		public string state = string.Empty;
	}
}
