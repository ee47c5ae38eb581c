/*
 * Start reads this level's profile flag: an unfound piece is made fully transparent, and a found
 * one loses its collider so hovering it shows nothing. Start also finds the sibling "Tip" and
 * builds the level label, which OnMouseEnter writes into the tip before placing it over the piece,
 * and OnMouseExit hides.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class puzzle : MonoBehaviour
    {
        public int level = 1;
        private GameObject tip;
        private string level_text;

        public puzzle()
        {

        }

        // Use this for initialization
        void Start()
        {
            if (CProfileManager.Instance.current_profile.getProperty ("puzzle_part" + level) == 0)
            {
                    GetComponent<Image>().color = CommonIncludes.ConvertColor(255, 255, 255 ,0);
            }
            else
            {
                GetComponent<BoxCollider2D>().enabled = false;
            }

            tip = CommonIncludes.getChildGameObject(gameObject.transform.parent.gameObject, "Tip");

            level_text = level.ToString();
            // Levels from 1000 show the remainder with (B), and levels from 100 show it with (A):
            // 1005 gives "5(B)", 105 gives "5(A)", and 5 stays "5".
            if (level / 1000 > 0)
            {
                level_text = (level % 1000) + "(B)";
            } else if (level / 100 > 0)
            {
                level_text = (level % 100) + "(A)";
            }
        }

        private void OnMouseEnter()
        {
            tip.SetActive(true);
            CommonIncludes.getChildGameObject(tip, "Text").GetComponent<Text>().text
                = TextReplaceController.instance.getTextWithParameter("artef_hide_text1", level_text);
            tip.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
        }

        private void OnMouseExit()
        {
            tip.SetActive(false);
        }
    }
}
