/*
 * Shows one inventory row filled from a GameItem, with its name and description looked up in the
 * store list for the current language. Init must run before Set, because the child lookups happen
 * there and not in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryItem : MonoBehaviour {

	private Image imageIcon;
	private Text textName;
	private Text textDesc;
	private Text textInfo;
	private GameObject objButton;
	
	// Use this for initialization
	internal void Init () {
		imageIcon = transform.FindChild("Image_Icon").GetComponent<Image>();
		textName = transform.FindChild("Panel_Text").FindChild("Text1").GetComponent<Text>();
		textDesc = transform.FindChild("Panel_Text").FindChild("Text2").GetComponent<Text>();
		textInfo = transform.FindChild("Panel_Info").FindChild("Text").GetComponent<Text>();	
		objButton = transform.FindChild("Panel_Info").FindChild("Button").gameObject;
	}

	internal bool Set(GameItem item){
		imageIcon.sprite = item.ItemIcon;
		
		StoreItem si = null;
		// Returns false without touching the texts when the item code has no store entry.
		if(StoreBox.listStoreItem.TryGetValue(item.ItemCode,out si) ){
			int lang = (int)StoreItem.GetLang();
			textName.text = si.itemname[lang];
			textDesc.text = si.desc[lang];
			textInfo.text = string.Empty;
			// Code 200 shows the action button and a remaining-count text; any other code hides
			// the button and shows the item's date.
			if( item.ItemCode == 200 ){
					objButton.SetActive(true);
				textInfo.text = string.Format(LocalizeString.Get("회 남음", true), item.Count);
			}else{
					objButton.SetActive(false);
				textInfo.text = item.DateTime.ToString("yyyy-MM-dd\nHH:mm");
			}
		}else{
			return false;
		}
		
		
		return true;
	}

	public void OnClickOpenButton(){
	}
}
