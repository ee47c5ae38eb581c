/*
 * Activates its own object and fills the child "artef" image and "artef_name" text with the sprite
 * and the "_name" text for the given key.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game{
/// <summary>
/// Показать найденный Артефакт союзниками на время уровня 
/// </summary>
public class CInGameArtef : MonoBehaviour
{
    public void show(string name)
	{
		gameObject.SetActive(true);
		CommonIncludes.getChildGameObject(gameObject,"artef").GetComponent<Image>().sprite=Resources.Load<Sprite>(name);
		CommonIncludes.getChildGameObject(gameObject,"artef_name").GetComponent<Text>().text=TextReplaceController.instance.getTextByKey(name+"_name");	
	}
}
}
