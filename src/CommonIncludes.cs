using UnityEngine;

namespace game
{
	/// <summary>
	/// Helpers shared by the game's scripts.
	/// </summary>
	public static class CommonIncludes
	{
		/// <summary>
		/// Finds a descendant of parent by exact name at any depth, inactive ones included, depth
		/// first in child order. A path "a/b" finds a, then b under a. Null when nothing matches
		/// or parent is null.
		/// </summary>
		public static GameObject getChildGameObject(GameObject parent, string name)
		{
			if (parent == null)
				return null;

			Transform current = parent.transform;
			foreach (string part in name.Split('/'))
			{
				current = findDescendant(current, part);
				if (current == null)
					return null;
			}
			return current.gameObject;
		}

		private static Transform findDescendant(Transform node, string name)
		{
			for (int i = 0; i < node.childCount; i++)
			{
				Transform child = node.GetChild(i);
				if (child.name == name)
					return child;
				Transform found = findDescendant(child, name);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Color from 0-255 channels: (255, 255, 255, 0) is transparent white.
		/// </summary>
		public static Color ConvertColor(int r, int g, int b, int a)
		{
			return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
		}

		/// <summary>
		/// Sets Renderer.enabled on node's own renderer and every renderer under it, inactive ones
		/// included. A null node does nothing.
		/// </summary>
		public static void setAllChildVisible(GameObject node, bool b)
		{
			if (node == null)
				return;

			foreach (Renderer rend in node.GetComponentsInChildren<Renderer>(true))
				rend.enabled = b;
		}

		/// <summary>
		/// The weather's asset and award name: "sun", "rain", "wind", "rainbow" (E_SUPER_SUN),
		/// "wave" and "moon"; any other state gives its name without "E_" in lower case, such as
		/// "gold_wind".
		/// </summary>
		public static string weatherAsString(E_WEATHER_STATES weather)
		{
			switch (weather)
			{
				case E_WEATHER_STATES.E_SUN: return "sun";
				case E_WEATHER_STATES.E_RAIN_CLOUD: return "rain";
				case E_WEATHER_STATES.E_WIND: return "wind";
				case E_WEATHER_STATES.E_SUPER_SUN: return "rainbow";
				case E_WEATHER_STATES.E_WAVE: return "wave";
				case E_WEATHER_STATES.E_MOON: return "moon";
			}
			return weather.ToString().Substring(2).ToLowerInvariant();
		}
	}
}
