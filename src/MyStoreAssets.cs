	/*
	 * Defines a Soomla store catalogue of six single-use goods, each bought through the platform
	 * market, with no currencies, currency packs or categories. The store library reads the
	 * catalogue through these IStoreAssets getters, and GetGoods returns the static goods declared
	 * at the bottom.
	 */
	using UnityEngine;
using Soomla.Store;
public class MyStoreAssets : IStoreAssets {
	
	public int GetVersion() {
		return 2;
	}
	
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{};
	}
	
	public VirtualGood[] GetGoods() {
		// Only goods listed in this array reach the store, so a new static good must also be added
		// here.
		return new VirtualGood[] {JADEN_CAPTIN_SHIELD, JADEN_SHIELD,STAR_CLAWMACHINE,JADEN_EXP,JADEN_IQ,CHALLENGEDEFENSE};
	}
	
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[]{};
	}
	
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{};
	}
	
	/// <summary>
	/// These strings are the market product IDs passed to PurchaseWithMarket, separate from the
	/// item IDs "100" to "500".
	/// </summary>
	public const string JADEN_CAPTIN_SHIELD_ID = "jaden_captin_shield"; 
	public const string JADEN_SHIELD_ID = "jaden_shield"; 
	public const string STAR_CLAWMACHINE_ID = "star_clawmachine"; 
	public const string JADEN_EXP_ID = "jaden_exp_01";
	public const string JADEN_IQ_ID = "jaden_iq_01";
	public const string CHALLENGEDEFENSE_ID = "challengedefense";

	/// <summary>
	/// Arguments are name, description, item ID and purchase; the price here is 1.99, against 0.99
	/// for JADEN_SHIELD.
	/// </summary>
	public static VirtualGood JADEN_CAPTIN_SHIELD = new SingleUseVG("Jaden captin shield","test","100",new PurchaseWithMarket(JADEN_CAPTIN_SHIELD_ID, 1.99));
	public static VirtualGood JADEN_SHIELD = new SingleUseVG("Jaden shield","test","101",new PurchaseWithMarket(JADEN_SHIELD_ID, 0.99));
	public static VirtualGood STAR_CLAWMACHINE = new SingleUseVG("star_clawmachine","test","200",new PurchaseWithMarket(STAR_CLAWMACHINE_ID, 0.99));
	public static VirtualGood JADEN_EXP = new SingleUseVG("jaden_exp_01","test","300",new PurchaseWithMarket(JADEN_EXP_ID, 1.99));
	public static VirtualGood JADEN_IQ = new SingleUseVG("jaden_iq_01","test","400",new PurchaseWithMarket(JADEN_IQ_ID, 1.99));
	public static VirtualGood CHALLENGEDEFENSE = new SingleUseVG("challengedefense","test","500",new PurchaseWithMarket(CHALLENGEDEFENSE_ID, 0.99));

}
