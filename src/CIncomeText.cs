/*
 * Shows a floating "+count" label with a resource icon at a given UI position, grows it from zero
 * scale, lifts it, then destroys its own object. show is a coroutine, so the caller must run it
 * with StartCoroutine. Resource types other than the four handled keep the prefab's icon sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


namespace game
{
	public class CIncomeText : MonoBehaviour
	{
		public IEnumerator show(int count, RESOURCE_TYPE res, Vector3 pos)
		{
			gameObject.SetActive(true);
			
			this.gameObject.GetComponent<RectTransform>().localScale = new Vector3(0,0,1);
			gameObject.GetComponent<Text>().text = "+" + count;
			switch (res)
			{
			case RESOURCE_TYPE.E_FOOD:
				CommonIncludes.getChildGameObject(this.gameObject, "icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("food");
				break;
			case RESOURCE_TYPE.E_WOOD:
				CommonIncludes.getChildGameObject(this.gameObject, "icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("wood");
				break;
			case RESOURCE_TYPE.E_GOLD:
				CommonIncludes.getChildGameObject(this.gameObject, "icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("gold");
				break;
			case RESOURCE_TYPE.E_REPUTE:
				CommonIncludes.getChildGameObject(this.gameObject, "icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("repute");
				break;
			}
			
			gameObject.GetComponent<RectTransform>().anchoredPosition = pos;
			// Scale grows by a fixed 0.05 per frame, not per second. The pop-in therefore takes
			// about 21 frames at any frame rate, and it still runs while Time.timeScale is 0.
			float _scale = 0;
			while (_scale <= 1)
			{
				this.gameObject.GetComponent<RectTransform>().localScale = new Vector3(_scale,_scale,1);
				yield return null;
				_scale += 0.05f;
			}
			
			float y_start_pos = gameObject.GetComponent<RectTransform>().anchoredPosition.y;
			float y_pos = y_start_pos;
			while (y_pos <= y_start_pos + 70)
			{
				Vector3 obj_pos = gameObject.GetComponent<RectTransform>().anchoredPosition;
				obj_pos.y = y_pos;
				gameObject.GetComponent<RectTransform>().anchoredPosition = obj_pos;
				yield return null;
				// The label rises 250 units per second of scaled time, so the 70-unit climb takes
				// about 0.28 s. With Time.timeScale at 0, deltaTime is 0 and the label stalls
				// here.
				y_pos += 250 * Time.deltaTime;
			}
			Destroy(gameObject);
			yield break;
		}
		
		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
		}
	}
}
