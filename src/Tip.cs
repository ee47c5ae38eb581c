/*
 * Fills a hidden tip window's three child Text components, found by the names Name, Text and
 * Result in Awake; the object deactivates itself right after. setText expects at least three
 * strings and copies them in that order; a missing child leaves a null slot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
	public class Tip : MonoBehaviour 
	{
		private Text[] texts;


		void Awake()
		{
		    texts = new Text[3];
		    foreach(Text t in this.gameObject.GetComponentsInChildren<Text>(true))
		    {
		        if(t.name == "Name")        texts[0] = t;
		        if(t.name == "Text")        texts[1] = t;
		        if(t.name == "Result")      texts[2] = t;
		    }
		    this.gameObject.SetActive(false);
		}
		
		// Use this for initialization
		void Start () 
		{
		}
		
		internal void setText(string[] tipText)
		{
		    for(int i = 0; i < texts.Length; ++i)
		    {
                texts[i].text = tipText[i];
		    }
		}
	}
}
