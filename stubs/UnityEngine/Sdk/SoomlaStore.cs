// Stand-in for the Soomla Store billing SDK: initializes and fires the IAB service event; a purchase is never paid, only a test may report one.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class PurchaseType { }

	public class PurchaseWithMarket : PurchaseType
	{
		public readonly string ProductId;
		public readonly double Price;
		public PurchaseWithMarket(string productId, double price) { ProductId = productId; Price = price; }
	}

	public class PurchasableVirtualItem
	{
		public readonly string Name;
		public readonly string Description;
		public readonly string ItemId;
		public readonly PurchaseType PurchaseType;
		public PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
		{
			Name = name; Description = description; ItemId = itemId; PurchaseType = purchaseType;
		}
	}

	public class VirtualGood : PurchasableVirtualItem
	{
		public VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public VirtualCurrencyPack(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCurrency { }

	public class VirtualCategory { }

	public static class StoreEvents
	{
		/// <summary>A paid market purchase: the item, the payload and the extra data (orderId, originalJson, ...).</summary>
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action OnIabServiceStarted;
		public static Action OnIabServiceStopped;
	}

	public static class SoomlaStore
	{
		/// <summary>The assets given to Initialize, or null before it.</summary>
		public static IStoreAssets Assets { get; private set; }

		public static void Initialize(IStoreAssets assets)
		{
			Assets = assets;
			Debug.Log("SoomlaStore initialized (billing stand-in, version " + assets.GetVersion() + ")");
			if (StoreEvents.OnIabServiceStarted != null) StoreEvents.OnIabServiceStarted();
		}
	}

	public static class StoreInventory
	{
		/// <summary>The item ids BuyItem was asked for, in order.</summary>
		public static readonly List<string> BuyRequests = new List<string>();

		/// <summary>Billing is unpaid: the request is logged and nothing is reported.</summary>
		public static void BuyItem(string itemId)
		{
			BuyRequests.Add(itemId);
			Debug.Log("StoreInventory.BuyItem(" + itemId + "): billing stand-in, no purchase is made");
		}

		/// <summary>
		/// Test hook: raises StoreEvents.OnMarketPurchase for the item with this id among the
		/// initialized assets' goods and currency packs, with an empty payload and the given extra.
		/// </summary>
		public static void ReportPurchaseForTest(string itemId, Dictionary<string, string> extra)
		{
			if (SoomlaStore.Assets == null) throw new InvalidOperationException("SoomlaStore.Initialize has not been called");
			PurchasableVirtualItem item = null;
			foreach (VirtualGood g in SoomlaStore.Assets.GetGoods()) if (g.ItemId == itemId) item = g;
			foreach (VirtualCurrencyPack p in SoomlaStore.Assets.GetCurrencyPacks()) if (p.ItemId == itemId) item = p;
			if (item == null) throw new ArgumentException("no store item with id " + itemId);
			if (StoreEvents.OnMarketPurchase != null)
				StoreEvents.OnMarketPurchase(item, string.Empty, extra ?? new Dictionary<string, string>());
		}
	}
}
