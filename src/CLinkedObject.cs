using System;
using System.Collections.Generic;

namespace game
{
	/// <summary>
	/// Objects finished together with a stage and then set to the stage go_to_stage; an empty
	/// go_to_stage leaves them alone.
	/// </summary>
	[Serializable]
	public class CLinkedObject
	{
		public List<CUniversalObject> objects = new List<CUniversalObject>();
		public string go_to_stage = string.Empty;
	}
}
