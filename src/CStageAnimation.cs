using System;
using System.Collections.Generic;

namespace game
{
	/// <summary>
	/// A stage's animations: common_anim_node names frame nodes played during work, start_anim
	/// runs when work starts and finish_anim when the stage ends.
	/// </summary>
	[Serializable]
	public class CStageAnimation
	{
		public List<string> common_anim_node = new List<string>();
		public List<CAnimationNode> start_anim = new List<CAnimationNode>();
		public List<CAnimationNode> finish_anim = new List<CAnimationNode>();
	}
}
