// Stand-in for the game's Main scene file: the item inventory and how the inspector wired it.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		static void Inventory(GameObject inventory)
		{
			ItemInventory inv = inventory.GetComponent<ItemInventory>();
			inventory.GetComponent<Canvas>().enabled = false;

			// The list: rows go into Content; the pools keep the spare rows, with the template at child 0 (a real
			// object: the code tells item rows from coupon rows by their scripts).
			const string list = "Panel_bg/Panel/Panel_List";
			Add<ScrollRect>(inventory, list);
			At(inventory, list + "/Content");
			Add<Image>(inventory, list + "/Image_Empty");
			Btn(inventory, "Panel_bg/Panel/Button_Close", inv, "Close");

			GameObject row = Go("InventoryItem", At(inventory, list + "/Pool").transform);
			row.AddComponent<InventoryItem>();
			Add<Image>(row, "Image_Icon");
			Add<Text>(row, "Panel_Text/Text1");
			Add<Text>(row, "Panel_Text/Text2");
			Add<Text>(row, "Panel_Info/Text");
			Btn(row, "Panel_Info/Button", inv, "OnClickStarboxButton");
			At(inventory, list + "/Pool").SetActive(false);

			GameObject coupon = Go("InventoryCouponItem", At(inventory, list + "/PoolCoupon").transform);
			Add<Image>(coupon, null);
			InventoryCouponItem ci = coupon.AddComponent<InventoryCouponItem>();
			ci.spriteImage = new Sprite[6];  // by gifttype (1..5)
			ci.spriteButton = new Sprite[6];
			Btn(coupon, "Button", ci, "OnClickOpenButton");
			At(inventory, list + "/PoolCoupon").SetActive(false);

			// The coupon code input.
			const string input = "Panel_bg/Panel_InputCoupon";
			Add<InputField>(inventory, input + "/LayoutBox/Panel_InBox/InputField").textComponent = Add<Text>(inventory, input + "/LayoutBox/Panel_InBox/InputField/Text");
			Btn(inventory, input + "/LayoutBox/Layout_Button/Button_OK", inv, "OnClickInputCouponOk");
			Btn(inventory, input + "/LayoutBox/Button_Close", inv, "Close");
			At(inventory, input).SetActive(false);

			// The stars' animation after a code or a star box.
			Add<Animator>(inventory, "Panel_bg/Panel_Animation").gameObject.SetActive(false);

			// A coupon's barcode, and its help.
			Add<Image>(inventory, "Panel_bg/Panel_Coupon/Panel/Image_BarCode");
			Btn(inventory, "Panel_bg/Panel_Coupon/Panel/Button_Delete", inv, "OnClickCouponDelete");
			Btn(inventory, "Panel_bg/Panel_Coupon/Panel/Button_Help", inv, "OnClickCouponHelp");
			Btn(inventory, "Panel_bg/Panel_Coupon/Panel/Button_Close", inv, "OnClickCouponClose");
			At(inventory, "Panel_bg/Panel_Coupon").SetActive(false);
			Btn(inventory, "Panel_bg/Panel_CouponHelp/Button_Close", inv, "OnClickHelpClose");
			At(inventory, "Panel_bg/Panel_CouponHelp").SetActive(false);
		}
	}
}
