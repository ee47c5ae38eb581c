/*
 * Fills in and shows the end-of-level results panel. It saves award results, lays out award icons
 * in some modes, and writes the level title, time, resources and buildings counts, and the medal.
 * It then records the best medal for this level in the profile and marks the next level.
 * CLevelController calls show when the level ends; showAwardTip and hideTip work the tooltip found
 * in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
	public class CLevelResult : MonoBehaviour
	{
		private Tip tip;
	
		// Use this for initialization
		void Awake ()
		{
			// Passing true finds the Tip even while it is inactive; the first one found is used.
			tip = gameObject.GetComponentsInChildren<Tip> (true) [0];
		}
	
		public void show()
        {
            gameObject.SetActive(true);

		    CInGameAwards.Instance.saveResults ();
			// Award icons appear only when there is no game controller or when collector mode is
			// on.
			if (!CGameController.Instance || CGameController.Instance.COLLECTOR_MODE)
				showAwards (); //award description
	        TextReplaceController replacer = TextReplaceController.instance;
    		if (CGameController.Instance)
			{
				string title = string.Empty;
				int tmp_level = 0;
				if (CGameController.Instance)
					tmp_level = CGameController.Instance.current_level;

				// Example: 105 gives "5 (A)" and 1003 gives "3 (B)".
				string level_str = (tmp_level % 100).ToString();
				if (tmp_level > 100)
					level_str += (tmp_level < 1000) ? " (A)" : " (B)";
				title = TextReplaceController.instance.getTextWithParameter<string>("Level", level_str);
                CommonIncludes.getChildGameObject(gameObject, "title").GetComponent<Text>().text = title;
            }
		
            // game_main_timer is split into minutes and zero-padded seconds, so 125.7 gives
            // "2:05".
            string time_taken = string.Format("{0}:{1:00}", (int)CLevelTiming.Instance.game_main_timer / 60, (int)CLevelTiming.Instance.game_main_timer % 60);
		    CommonIncludes.getChildGameObject(gameObject, "time_text").GetComponent<Text>().text = replacer.getTextWithParameter<string>("Time", time_taken);
            CommonIncludes.getChildGameObject(gameObject, "resource_text").GetComponent<Text>().text = replacer.getTextWithParameter<int>("Resources_Collected", CLevelController.Instance.resource_collected);
		    CommonIncludes.getChildGameObject(gameObject, "buildings_text").GetComponent<Text>().text = replacer.getTextWithParameter<int>("Buildings_Constructed", CLevelController.Instance.buildings_built);

			// Medals 3, 2 and 1 pick gold, silver and bronze; any other value leaves the medal
			// image and text as they were.
			switch (CLevelTiming.Instance.medal)
			{
			case 3:
				CommonIncludes.getChildGameObject(gameObject, "medal").GetComponent<Image>().sprite = Resources.Load<Sprite>("level_flag_gold");
				CommonIncludes.getChildGameObject(gameObject, "congrats_text").GetComponent<Text>().text = replacer.getTextByKey("Congrats_gold");
				break;
			case 2:
				CommonIncludes.getChildGameObject(gameObject, "medal").GetComponent<Image>().sprite = Resources.Load<Sprite>("level_flag_silver");
				CommonIncludes.getChildGameObject(gameObject, "congrats_text").GetComponent<Text>().text = replacer.getTextByKey("Congrats_silver");
				break;
			case 1:
				CommonIncludes.getChildGameObject(gameObject, "medal").GetComponent<Image>().sprite = Resources.Load<Sprite>("level_flag_bronze");
				CommonIncludes.getChildGameObject(gameObject, "congrats_text").GetComponent<Text>().text = replacer.getTextByKey("Congrats_bronze");
				break;
			}
			
			if (CGameController.Instance)
			{
				// The stored medal only rises: a replay that earns a lower medal keeps the saved
				// one.
				int last_medal = CProfileManager.Instance.current_profile.getProperty("level" + CGameController.Instance.current_level + "_medal");
				if (CLevelTiming.Instance.medal > last_medal)
				{
					CProfileManager.Instance.current_profile.setProperty("level" + CGameController.Instance.current_level + "_medal", CLevelTiming.Instance.medal);
				}
				
				//next level opens
				int next_level_medal = CProfileManager.Instance.current_profile.getProperty("level" + (CGameController.Instance.current_level+1) + "_medal");
				// A next level still at 0 is set to -1, while a level that already holds a value
				// keeps it. The profile is saved once, after both writes.
				if (next_level_medal == 0)
					CProfileManager.Instance.current_profile.setProperty("level" + (CGameController.Instance.current_level+1) + "_medal", -1);
				
				CProfileManager.Instance.saveProfile();
			}
		}

		void Update()
		{

		}


		/// <summary>
		/// Slots whose image is disabled are ignored. A sprite name containing a medal suffix loses
		/// everything from its last underscore, so "x_gold" becomes "x", and the keys "x_name" and
		/// "x_text" fill the tip.
		/// </summary>
		public void showAwardTip(GameObject _award)
		{
			if (!_award.GetComponent<Image>().enabled)
				return;

			string spriteName = _award.GetComponent<Image>().sprite.name;
			if (spriteName.Contains("_gold") || spriteName.Contains("_silver") || spriteName.Contains("_bronze"))
			{
				spriteName = spriteName.Substring(0, spriteName.LastIndexOf('_'));
			}
			Debug.Log("name: " + spriteName);
			tip.setText(new string[]{TextReplaceController.instance.getTextByKey(spriteName + "_name"), TextReplaceController.instance.getTextByKey(spriteName + "_text"), string.Empty});
			tip.gameObject.transform.position = _award.transform.position;
			tip.gameObject.SetActive(true);
		}

		public void hideTip()
		{
			tip.gameObject.SetActive(false);
		}

		/// <summary>
		/// Fills slots award1, award2 and so on from award_medal_image, and stops once every child
		/// slot is used. i ends one past the number of slots filled.
		/// </summary>
		private void showAwards()
		{
			GameObject _award_container = CommonIncludes.getChildGameObject (gameObject, "awards");
			int i = 1;
			foreach (string _award in CInGameAwards.Instance.award_medal_image)
			{
				//add awards
				CommonIncludes.getChildGameObject (_award_container, "award" + i).GetComponent<Image>().sprite = Resources.Load<Sprite>(_award);
				CommonIncludes.getChildGameObject (_award_container, "award" + i).GetComponent<Image>().enabled = true;
				i++;

				if (i > _award_container.transform.childCount)
					break;
			}

			//fix container x anchored pos
			Vector3 anchored_pos = _award_container.GetComponent<RectTransform>().anchoredPosition;
			// The container shifts left as more awards show: one award puts x at 271 and five put
			// it at 0. Any other count keeps its x.
			switch (i-1)
			{
			case 1:
				anchored_pos.x = 271;
				break;
			case 2:
				anchored_pos.x = 205;
				break;
			case 3:
				anchored_pos.x = 133;
				break;
			case 4:
				anchored_pos.x = 68;
				break;
			case 5:
				anchored_pos.x = 0;
				break;
			}
			_award_container.GetComponent<RectTransform>().anchoredPosition = anchored_pos;
		}
	}


}
