/*
 * Shows one coupon row: Set stores the gift key and picks both sprites by item code, and the open
 * button passes that key to the inventory's barcode view.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryCouponItem : MonoBehaviour {



	private Image image;
	private Image imageButton;
	public Sprite[] spriteImage;
	public Sprite[] spriteButton;
	
	private string key;
	public string Key{ get{ return key;} private set{key = value;}}

	void Awake(){
		image = GetComponent<Image>();
		imageButton = transform.FindChild("Button" ).gameObject.GetComponent<Image>();
	}


	internal bool Set (CouponItem item) {
		Key	= item.GiftKey;
		// itemCode indexes both sprite arrays directly.
		image.sprite = spriteImage[item.itemCode];
		imageButton.sprite = spriteButton [item.itemCode];
		return true;
	}

	public void OnClickOpenButton(){
		ItemInventory.instance.OpenBarCode (key);
	}
}
