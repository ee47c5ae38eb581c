using System;

namespace game
{
	/// <summary>
	/// The price of a building's next upgrade and the resource income it brings.
	/// </summary>
	[Serializable]
	public class CStageUpgrade
	{
		public CStageNeed need = new CStageNeed();
		public CResource income = new CResource();
	}
}
