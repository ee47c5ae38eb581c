using UnityEngine;
using UnityEngine.UI;

namespace game
{
	/// <summary>
	/// One slot of the inventory bar; an empty name marks a free slot.
	/// </summary>
	public class CInventoryUIObject
	{
		public Image base_image;
		public Image icon_image;
		public Text count_text;
		public ParticleSystem flash;
		public string name = string.Empty;
		public int count;

		/// <summary>
		/// Restarts the slot's flash particles.
		/// </summary>
		public void showFlash()
		{
			if (flash)
			{
				flash.Clear();
				flash.Play();
			}
		}
	}
}
