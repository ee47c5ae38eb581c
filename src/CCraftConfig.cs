/*
 * Describes one craftable recipe. Only craft_object_type is set from outside; config() derives the
 * rest from it: the button category (craft_type), the resources spent (need_res), the inventory
 * items spent (need_object), the key of the produced item (income_object_name) and a localized
 * display name. CCraftController calls config() on each recipe in Start. It then groups recipes by
 * craft_type, checks need_res and need_object against the level's stock, and matches
 * income_object_name against sprite names to decide what to grant.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace game
{
	/// <summary>
	/// Serializable lets craft_object_type be edited inside a recipe list in the Inspector. Unity
	/// does not serialize the private-set properties, so their values come only from config().
	/// </summary>
	[System.Serializable]
	public class CCraftConfig
	{
		public E_CRAFT_OBJECT_TYPE craft_object_type;

		public E_CRAFT_TYPE craft_type{ get; private set; }

		public CResource need_res{ get; private set;}

		public List<CObjectCount> need_object{ get; private set;}

		public string income_object_name{ get; private set;}

		public string name{ get; private set;}

		/// <summary>
		/// Both containers exist before config() so each case can write into them. A kind that no
		/// case handles keeps an empty list and a fresh CResource, and name and income_object_name
		/// stay null.
		/// </summary>
		public CCraftConfig()
		{
			need_object = new List<CObjectCount> ();
			need_res = new CResource ();
		}

		/// <summary>
		/// Run once per instance: need_object entries are appended, so a second call lists each
		/// item twice and the controller would remove it twice. Each case sets at most three costs
		/// (nonzero resources plus items), which is all the icon slots fillCraftList can show.
		/// </summary>
		public void config()
		{
			switch(craft_object_type)
			{
				// Example: dress spends 50 food and 3 rag, so the row shows food in slot 1, rag in
				// slot 2, and slot 3 is hidden.
				case E_CRAFT_OBJECT_TYPE.E_CRAFT_OBJECT_DRESS :
					craft_type = E_CRAFT_TYPE.E_CRAFT_RAG;
					need_res.food = 50;
					need_object.Add (new CObjectCount("rag", 3));
					income_object_name = "dress";
                    // name is display text looked up by key. income_object_name is the raw key
                    // that the controller loads as a sprite and compares with the clicked sprite's
                    // name, so the two can differ, as decor and "decoration" do.
                    name = TextReplaceController.instance.getTextByKey("dress");
                    break;

				case E_CRAFT_OBJECT_TYPE.E_CRAFT_OBJECT_DECOR :
					craft_type = E_CRAFT_TYPE.E_CRAFT_COLUMN;
					need_res.wood = 30;
					need_res.gold = 10;
					income_object_name = "decor";
                    name = TextReplaceController.instance.getTextByKey("decoration");
                    break;

				// Each weather recipe consumes its matching craft_* item, and
				// pressCreateObjectButton starts a weather effect for these income names.
				case E_CRAFT_OBJECT_TYPE.E_CRAFT_SUPER_WIND :
					craft_type = E_CRAFT_TYPE.E_CRAFT_WEATHER;
					need_res.food = 50;
					need_res.gold = 80;
					need_object.Add (new CObjectCount("craft_wind", 1));
					income_object_name = "super_wind";
                    name = TextReplaceController.instance.getTextByKey("super_wind");
                    break;

				case E_CRAFT_OBJECT_TYPE.E_CRAFT_OBJECT_FURNITURE :
					craft_type = E_CRAFT_TYPE.E_CRAFT_RAG;
					need_res.wood = 40;
					need_object.Add (new CObjectCount("rag", 2));
					income_object_name = "furniture";
                    name = TextReplaceController.instance.getTextByKey("furniture");
                    break;

				case E_CRAFT_OBJECT_TYPE.E_CRAFT_SUPER_WAVE :
					craft_type = E_CRAFT_TYPE.E_CRAFT_WEATHER;
					need_res.food = 90;
					need_object.Add (new CObjectCount("crystals", 5));
					need_object.Add (new CObjectCount("craft_wave", 1));
					income_object_name = "super_wave";
                    name = TextReplaceController.instance.getTextByKey("super_wave");
                    break;

				case E_CRAFT_OBJECT_TYPE.E_CRAFT_SUPER_RAINBOW :
					craft_type = E_CRAFT_TYPE.E_CRAFT_WEATHER;
					need_res.food = 160;
					need_object.Add (new CObjectCount("crystals", 6));
					need_object.Add (new CObjectCount("craft_rainbow", 1));
					income_object_name = "super_rainbow";
                    name = TextReplaceController.instance.getTextByKey("super_rainbow");
                    break;

				case E_CRAFT_OBJECT_TYPE.E_CRAFT_SUPER_RAIN :
					craft_type = E_CRAFT_TYPE.E_CRAFT_WEATHER;
					need_res.food = 100;
					need_res.gold = 60;
					need_object.Add (new CObjectCount("craft_rain", 1));
					income_object_name = "super_rain";
                    name = TextReplaceController.instance.getTextByKey("super_rain");
                    break;

				case E_CRAFT_OBJECT_TYPE.E_CRAFT_SUPER_SUN :
					craft_type = E_CRAFT_TYPE.E_CRAFT_WEATHER;
					need_res.gold = 90;
					need_object.Add (new CObjectCount("crystals", 8));
					need_object.Add (new CObjectCount("craft_sun", 1));
					income_object_name = "super_sun";
                    name = TextReplaceController.instance.getTextByKey("super_sun");
                    break;

				case E_CRAFT_OBJECT_TYPE.E_CRAFT_SUPER_MOON :
					craft_type = E_CRAFT_TYPE.E_CRAFT_WEATHER;
					need_res.gold = 100;
					need_object.Add (new CObjectCount("crystals", 6));
					need_object.Add (new CObjectCount("craft_moon", 1));
					income_object_name = "super_moon";
                    name = TextReplaceController.instance.getTextByKey("super_moon");
                    break;

				case E_CRAFT_OBJECT_TYPE.E_CRAFT_LAMP :
					craft_type = E_CRAFT_TYPE.E_CRAFT_CRYSTAL;
					need_res.wood = 40;
					need_object.Add (new CObjectCount("crystals", 2));
					income_object_name = "lamp";
                    name = TextReplaceController.instance.getTextByKey("lamp");
                    break;

				case E_CRAFT_OBJECT_TYPE.E_CRAFT_BALLOON :
					craft_type = E_CRAFT_TYPE.E_CRAFT_RAG;
					need_res.gold = 40;
					need_object.Add (new CObjectCount("rag", 2));
					income_object_name = "balloon";
                    name = TextReplaceController.instance.getTextByKey("balloon");
                    break;

				// Altar uses all three slots: wood in slot 1, gold in slot 2, cement in slot 3.
				case E_CRAFT_OBJECT_TYPE.E_CRAFT_ALTAR :
					craft_type = E_CRAFT_TYPE.E_CRAFT_COLUMN;
					need_res.wood = 60;
					need_res.gold = 60;
					need_object.Add (new CObjectCount("cement", 1));
					income_object_name = "altar";
                    name = TextReplaceController.instance.getTextByKey("altar");
                    break;

				case E_CRAFT_OBJECT_TYPE.E_CRAFT_GOLD :
					craft_type = E_CRAFT_TYPE.E_CRAFT_CRYSTAL;
					need_res.food = 30;
					need_object.Add (new CObjectCount("crystals", 3));
					// The controller checks for "gold80" by name and grants a resource instead of
					// an item, so this string must match that check.
					income_object_name = "gold80";
                    name = TextReplaceController.instance.getTextByKey("Gold");
                    break;

				case E_CRAFT_OBJECT_TYPE.E_CRAFT_DEMON_RAG :
					craft_type = E_CRAFT_TYPE.E_CRAFT_RAG;
					need_res.gold = 30;
					need_object.Add (new CObjectCount("rag", 2));
					income_object_name = "star_cloth";
                    name = TextReplaceController.instance.getTextByKey("star_cloth");
                    break;

				case E_CRAFT_OBJECT_TYPE.E_CRAFT_CAKE :
					craft_type = E_CRAFT_TYPE.E_CRAFT_RAG;
					need_object.Add (new CObjectCount("rag", 2));
					need_object.Add (new CObjectCount("shroom", 1));
					income_object_name = "cake";
                    name = TextReplaceController.instance.getTextByKey("cake");
                    break;

			}
		}
	}
}
