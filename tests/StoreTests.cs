using System;
using System.Collections.Generic;
using System.Linq;
using Player;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class StoreTests : EngineTest
	{
		/// <summary>
		/// Hierarchy paths of the store offer box, its confirmation panel and the inventory list's
		/// row container; the tests append child paths to them.
		/// </summary>
		const string Offer = "StoreBox(Clone)/Panel_BG/Panel_OutBox/", Confirm = "StoreBox(Clone)/Panel_2/Panel_OutBox/Layout_Button/";
		const string Rows = "Canvas_ItemInventory/Panel_bg/Panel/Panel_List/Content/";

		/// <summary>A new guest with a nickname: on entering the main screen the store offers its first item (Shield, 100 stars).</summary>
		static void Login()
		{
			// The one-second wait lets the login canvas come up before the guest button is tapped,
			// and the three-second waits cover sign-in and the nickname confirmation.
			Host.Boot();
			Host.Wait(1f);
			Host.Tap("Panel_Login/Button_Guest");
			Host.Wait(3f);
			Host.Resolve("Canvas_SetNick/Panel/InputField").GetComponent<InputField>().text = "S" + Guid.NewGuid().ToString("N").Substring(0, 7);
			Host.Tap("Canvas_SetNick/Panel/Button_Confirm");
			Host.Wait(3f);
		}

		/// <summary>The player's stars as the server counts them (a rank reward at login may have added some).</summary>
		static int Stars()
		{
			GD.RequestPlayInfo();
			Host.Wait(0.2f);
			return GD.PlayerInfoData.Star;
		}

		static void OpenInventory()
		{
			Host.Tap("Panel_Lobby/Panel_Like/Button_Addition");
			Host.Tap("Panel_Lobby/Panel_Like/Button_Addition/Button_Inventory");
			Host.Wait(0.5f);
		}

		static List<int> HeldItems()
		{
			// Requests the list and waits for the reply to refill itemList before the item codes
			// are read.
			ItemInventory.GetItemList();
			Host.Wait(0.2f);
			return ItemInventory.itemList.Select(i => i.ItemCode).ToList();
		}

		[Fact]
		public void BuyingWithEnoughStarsTakesThemAndListsTheItem()
		{
			Login();
			int stars = Stars();
			Assert.Equal("Shield", Text(Offer + "Panel_InBox/Panel_Icon/Panel_Text/Text_Name"));
			Assert.Equal("100", Text(Offer + "Layout_Button/Button2/Text"));

			Host.Tap(Offer + "Layout_Button/Button2");
			Host.Wait(0.5f);
			Host.Tap(Confirm + "Button_OK");
			Host.Wait(1f);

			// A successful star purchase closes the store box and shows the localized purchase
			// message, which has to be dismissed before further taps.
			Assert.Null(Host.Resolve("StoreBox(Clone)"));
			Assert.Equal(LocalizeString.Get("아이템을 구입 하였습니다.", true), Text("MessageBox(Clone)/Panel_BG/Panel_OutBox/LayoutBox/Panel_InBox/Text_Message"));
			Host.Tap("MessageBox(Clone)/Panel_BG/Panel_OutBox/Layout_Button/Button_1");
			// The server's count drops by exactly the 100-star price: for example, 130 before
			// gives 30 after.
			Assert.Equal(stars - 100, Stars());
			OpenInventory();
			Assert.Equal("Shield", Text(Rows + "InventoryItem(Clone)/Panel_Text/Text1"));
			// The first line of the row's info text is the expiry date, one year from today.
			Assert.Equal(DateTime.Now.AddDays(365).ToString("yyyy-MM-dd"), Text(Rows + "InventoryItem(Clone)/Panel_Info/Text").Split('\n')[0]);
		}

		[Fact]
		public void WithoutEnoughStarsTheRefusalShowsAndNothingChanges()
		{
			Login();
			// The offer comes once a day: the stars go first on other purchases (100 stars each).
			while (Stars() >= 100)
			{
				NetworkManager.instance.PostRequestBuyItemByStar(500, d => { });
				Host.Wait(0.1f);
			}
			// Recorded after the loop, so it is below 100 (for example 40), and the refused
			// purchase must leave it at 40.
			int stars = Stars();

			Host.Tap(Offer + "Layout_Button/Button2");
			Host.Wait(0.5f);
			Host.Tap(Confirm + "Button_OK");
			Host.Wait(1f);

			Assert.Equal(LocalizeString.Get("별이 부족하여, 아이템 구입에 실패 하였습니다.", true), Text("MessageBox(Clone)/Panel_BG/Panel_OutBox/LayoutBox/Panel_InBox/Text_Message"));
			// The offer box stays open after a refusal, and the shield (item code 101) never
			// reaches the server's inventory.
			Assert.NotNull(Host.Resolve("StoreBox(Clone)/Panel_BG/Panel_OutBox"));
			Assert.Equal(stars, Stars());
			Assert.DoesNotContain(101, HeldItems());
		}

		[Fact]
		public void AMoneyPurchaseEndsUnpaidUntilItsReportAndThenT053GrantsIt()
		{
			Login();
			int stars = Stars();

			Host.Tap(Offer + "Layout_Button/Button1");
			Host.Wait(0.5f);
			Host.Tap(Confirm + "Button_OK");
			Host.Wait(1f);

			// A money purchase only records a store buy request for id 101. Until a report
			// arrives, the box stays open, nothing is granted and the stars are untouched.
			Assert.Equal("101", StoreInventory.BuyRequests.Last());
			Assert.NotNull(Host.Resolve("StoreBox(Clone)"));
			Assert.DoesNotContain(101, HeldItems());
			Assert.Equal(stars, Stars());

			// Simulates the store's purchase report with an order id and receipt JSON. Only after
			// this is the item granted, both locally and on the server, and the box closed, still
			// without spending stars.
			StoreInventory.ReportPurchaseForTest("101", new Dictionary<string, string> { { "orderId", "GPA.0000-1" }, { "originalJson", "{\"productId\":\"jaden_shield\"}" } });
			Host.Wait(1f);

			Assert.Null(Host.Resolve("StoreBox(Clone)"));
			Assert.Contains(101, ItemInventory.itemList.Select(i => i.ItemCode));
			Assert.Contains(101, HeldItems());
			Assert.Equal(stars, Stars());
		}

		[Fact]
		public void AChineseDeviceReadsTheStoresChineseColumnAndLogsInAsChinese()
		{
			foreach (SystemLanguage l in new[] { SystemLanguage.ChineseSimplified, SystemLanguage.ChineseTraditional })
			{
				// Both Chinese variants must map to the store's CN column and to the login
				// language ZH.
				Application.systemLanguage = l;
				Assert.Equal(StoreItem.Language.CN, StoreItem.GetLang());
				Assert.Equal("ZH", GD.GetLanguage());
			}
		}

		/// <summary>The lobby shows the coupon button only in Korea; its handler opens the input.</summary>
		static void EnterGiftCode(string code)
		{
			LobbyUIManager.instance.OnClickItemInputCoupon();
			Host.Wait(0.2f);
			Host.Resolve("Panel_InputCoupon/LayoutBox/Panel_InBox/InputField").GetComponent<InputField>().text = code;
			Host.Tap("Panel_InputCoupon/LayoutBox/Layout_Button/Button_OK");
			Host.Wait(0.5f);
		}

		[Fact]
		public void AGiftCodePaysItsStarsOnceAndAnUnknownOneIsRefused()
		{
			Login();
			int stars = Stars();

			EnterGiftCode("WELCOME");
			Assert.Equal(stars + 25, GD.PlayerInfoData.Star);
			Assert.Equal(stars + 25, Stars());

			// Each pair is a code and the localized refusal it should bring: a second use of
			// WELCOME, then a code the server does not know.
			foreach (var c in new[] { new[] { "WELCOME", "해당 쿠폰은 계정당 1회 만 사용가능합니다." }, new[] { "NOSUCH", "없는 쿠폰 번호 입니다." } })
			{
				EnterGiftCode(c[0]);
				Assert.Equal(LocalizeString.Get(c[1]), Text("MessageBox(Clone)/Panel_BG/Panel_OutBox/LayoutBox/Panel_InBox/Text_Message"));
				Host.Tap("MessageBox(Clone)/Panel_BG/Panel_OutBox/Layout_Button/Button_1");
			}
			// Neither refusal pays, so the total stays at the single 25-star gain.
			Assert.Equal(stars + 25, Stars());
		}

		[Fact]
		public void TheStarBoxAddsStars()
		{
			Login();
			// A star box (3 openings) bought elsewhere: the offer comes once a day.
			NetworkManager.instance.PostRequestBuyItemByStar(200, ItemInventory.SetItem);
			Host.Wait(0.2f);
			int stars = Stars();
			OpenInventory();
			Assert.Equal("Star Claw Machine", Text(Rows + "InventoryItem(Clone)/Panel_Text/Text1"));
			Assert.Equal("3 left", Text(Rows + "InventoryItem(Clone)/Panel_Info/Text"));

			// Opening the box once adds 50 stars and lowers its remaining count from 3 to 2.
			Host.Tap(Rows + "InventoryItem(Clone)/Panel_Info/Button");
			Host.Wait(0.5f);

			Assert.Equal(stars + 50, GD.PlayerInfoData.Star);
			Assert.Equal(stars + 50, Stars());
			Assert.Equal(2, ItemInventory.itemList.Single(i => i.ItemCode == 200).Count);
		}

		[Fact]
		public void DeletingACouponRemovesItFromTheList()
		{
			Login();
			// An item's row comes before the coupon's: the deletion looks for the coupon among all the rows.
			NetworkManager.instance.PostRequestBuyItemByStar(200, ItemInventory.SetItem);
			Host.Wait(0.2f);
			OpenInventory();
			Host.Tap(Rows + "InventoryCouponItem(Clone)/Button");
			Host.Wait(0.5f);
			// The barcode image's sprite is named after the coupon's web address, which is checked
			// by its prefix.
			Assert.StartsWith("http://www.zenravan.example/psbrain/coupon/", Host.Resolve("Panel_Coupon/Panel/Image_BarCode").GetComponent<Image>().sprite.name);

			Host.Tap("Panel_Coupon/Panel/Button_Delete");
			Host.Wait(0.5f);
			// Confirms the deletion prompt, and the wait covers the removal.
			Host.Tap("MessageBox(Clone)/Panel_BG/Panel_OutBox/Layout_Button/Button_1");
			Host.Wait(1f);

			Assert.Null(Host.Resolve(Rows + "InventoryCouponItem(Clone)"));
			Assert.Null(Host.Resolve("Panel_Coupon"));
			Assert.Empty(ItemInventory.couponList);
			// Only the coupon row goes; the item row bought before it remains.
			Assert.NotNull(Host.Resolve(Rows + "InventoryItem(Clone)"));
		}
	}
}
