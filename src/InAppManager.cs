/*
 * Connects the store purchase flow to the game: on the first Start it subscribes to store events
 * and initializes SoomlaStore with MyStoreAssets. When a market purchase completes, it pulls the
 * order id and product id from the event data and passes both to StoreBox.BuyItemByInApp.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;
using LitJson;
using UnityEngine;

public class InAppManager : MonoBehaviour {

    /// <summary>
    /// Static, so the subscriptions and store initialization happen once per run even if several
    /// InAppManager objects call Start.
    /// </summary>
    private static bool inited = false;

    void Start()
    {
        if (!inited)
        {
            inited = true;
            // Handlers are attached before Initialize, so any event raised during initialization
            // already reaches them.
            EventHandler();
            SoomlaStore.Initialize(new MyStoreAssets());
        }
	}//Start()

    public void EventHandler()
    {
        StoreEvents.OnMarketPurchase += onMarketPurchase;
        StoreEvents.OnIabServiceStarted += onIabServiceStarted;
        StoreEvents.OnIabServiceStopped += onIabServiceStopped;
    }

    public void onIabServiceStarted()
    {
        print("onIabServiceStarted");
    }

    public void onIabServiceStopped()
    {
        print("onIabServiceStopped");
    }

    public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        print("onMarketPurchase");
        string orderId = string.Empty;
        // TryGetValue leaves orderId null when the key is absent.
        extra.TryGetValue("orderId", out orderId);

        string productId = string.Empty;
        string originalJson = string.Empty;
        extra.TryGetValue("originalJson", out originalJson);
        // productId is read from the "productId" field of the JSON string stored under
        // "originalJson".
        JsonData jdata = JsonMapper.ToObject(originalJson);
        productId = jdata["productId"].ToString();

        SingleTon<StoreBox>.instance.BuyItemByInApp(orderId, productId);
    }
}
