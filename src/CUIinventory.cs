/*
 * Shows the player's inventory as a fixed set of UI slots built from the children of
 * inventory_panel, each holding an item name, a count, an icon and a flash effect.
 * addInventoryObject stacks onto the slot with the same name or claims the first free one.
 * removeInventoryObject frees a slot when its count drops to zero. The panel's x position follows
 * the camera aspect ratio, checked again on every OnGUI call.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace game {
public class CUIinventory : MonoBehaviour {

	// Filled once by Start, so the slots outlive the component being disabled and enabled again.
	private List<CInventoryUIObject> inventoryUI_list = new List<CInventoryUIObject>();

	public GameObject inventory_panel;

	/// <summary>
	/// Set in OnEnable, so the most recently enabled instance is the one other code reaches.
	/// </summary>
	public static CUIinventory Instance {get; private set;}

	private float current_aspect;
	
	void OnEnable () {
		Instance = this;
	}

	void Start () {
	 	current_aspect = Camera.main.aspect;
	 	updatePanelPosition();
		// Each panel child must have children named icon, text and flash, and every slot starts
		// hidden.
		for(var i = 0 ; i < inventory_panel.transform.childCount; i++) {
			var cur_child = inventory_panel.transform.GetChild(i);
			var newobj = new CInventoryUIObject();
			newobj.base_image = cur_child.gameObject.GetComponent<Image>();
			newobj.icon_image = CommonIncludes.getChildGameObject(cur_child.gameObject, "icon").GetComponent<Image>();
			newobj.count_text = CommonIncludes.getChildGameObject(cur_child.gameObject, "text").GetComponent<Text>();
			newobj.flash = CommonIncludes.getChildGameObject(cur_child.gameObject, "flash").GetComponent<ParticleSystem>();
			inventoryUI_list.Add(newobj);
		}
		foreach(var invobj in inventoryUI_list) {
			if(invobj.icon_image) invobj.base_image.gameObject.SetActive(false);
		}
	}

	void OnGUI() {
		if(current_aspect != Camera.main.aspect) 
		{
			current_aspect = Camera.main.aspect;
			updatePanelPosition();
		}
	}

	public void addInventoryObject(string _name, int _count) {
		foreach(var invobj in inventoryUI_list) {
			if(invobj.name == _name) {
				invobj.count += _count;
				invobj.count_text.text = invobj.count.ToString();
				invobj.showFlash();
				return;
			}
		}
		// A new item needs a sprite of the same name under Resources and a free slot, meaning a
		// name equal to string.Empty. If either is missing, the item is not shown.
		var sprite = Resources.Load<Sprite>(_name);
		if(sprite != null) {
			foreach(var invobj in inventoryUI_list) {
				if(invobj.name == string.Empty) {
					invobj.name = _name;
					invobj.count = _count;
					invobj.icon_image.sprite = sprite;
					invobj.count_text.text = invobj.count.ToString();
					invobj.base_image.gameObject.SetActive(true);
					invobj.showFlash();
					return;
				}
			}
		}
	}

	public void removeInventoryObject(string _name, int _count) {
		foreach(var invobj in inventoryUI_list) {
			if(invobj.name == _name) {
				invobj.count -= _count;
				// For example, a count of 2 minus 3 gives -1, which is clamped to 0 and frees the
				// slot. An unknown name is ignored.
				if(invobj.count <= 0) {
					invobj.count = 0;
					invobj.name = string.Empty;
					invobj.base_image.gameObject.SetActive(false);
				} else {
					invobj.count_text.text = invobj.count.ToString();
				}
				return;
			}
		}
	}

	private void updatePanelPosition() 
	{
		// Only the x of the anchored position changes, chosen by aspect band. 16:9 (about 1.78)
		// uses the first band, 16:10 (1.6) the second, 3:2 (1.5) the third and 4:3 (about 1.33)
		// the fourth.
		if(current_aspect > 1.7) {
			inventory_panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(908.25f, inventory_panel.GetComponent<RectTransform>().anchoredPosition.y);
		} else if(current_aspect >= 1.59f) {
			inventory_panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(810f, inventory_panel.GetComponent<RectTransform>().anchoredPosition.y);
		} else if(current_aspect >= 1.49f) {
			inventory_panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(757f, inventory_panel.GetComponent<RectTransform>().anchoredPosition.y);
		} else if(current_aspect >= 1.3) {
			inventory_panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(669f, inventory_panel.GetComponent<RectTransform>().anchoredPosition.y);
		} else {
			inventory_panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(623.2f, inventory_panel.GetComponent<RectTransform>().anchoredPosition.y);
		}
	}
}
}
