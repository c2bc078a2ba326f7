/*
 * Loads the item catalogue from a bundled JSON resource into a static dictionary keyed by item
 * key. When the server reply to a store-item request has flag "0", it instantiates the store
 * prefab and fills its first panel with that item's text and sprites in the device language. The
 * price and star buttons open a second, confirmation panel. OK then either hands the item to
 * StoreInventory or posts a star purchase, and star replies and the request sent by BuyItemByInApp
 * are both handled by CallBackBuyItemByInApp. The static itemIndex carries the shown item key
 * across all these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Xml.Serialization;
using Soomla.Store;

public class StoreBox : SingleTon<StoreBox> {
    /// <summary>
    /// Each entry holds the per-language strings from every JSON row sharing that key. It is null
    /// until Init runs, so Show and GetItemIcon depend on Init having been called first.
    /// </summary>
    public static Dictionary<int, StoreItem> listStoreItem;

    /// <summary>
    /// 팝업된 상점의 ItemKey
    /// </summary>
    private static int itemIndex = 0;
    /// <summary>
    /// Key of the item last passed to PopupItemBox. Because it is static, every StoreBox instance
    /// sends this same value in its purchase requests.
    /// </summary>
    public static int ItemIndex {
        get {
            return itemIndex;
        }
    }

    /// <summary>
    /// Set true in Show and false in Close; opening or closing the second panel does not change it.
    /// </summary>
    public static bool isEnable = false;

    /********** 1번째 창  **********/
    private Transform boxPanel;

    /// <summary>
    /// First-panel controls; InitUI looks them up by child path every time Show runs.
    /// </summary>
    private Image Icon;
    private Text textItemName;
    private Text textItemDesc;

    private Text textDesc;
    private Text textPeriod;
    private Text textUseposition;

    private Text textPrice;
    private Text textStar;

    private Text textExtrafeat1;
    private Text textExtrafeat2;
    private Text textExtrafeat3;
    private Text textExtrafeat4;

    private GameObject buttonPrice;
    private GameObject buttonStar;

    /// <summary>
    /// 이펙트 아이콘
    /// </summary>
    private Image textExtrafeatIcon1;
    private Image textExtrafeatIcon2;
    private Image textExtrafeatIcon3;
    private Image textExtrafeatIcon4;

    /********** 2번째 창  **********/
    private Transform boxPanel2;

    /// <summary>
    /// Second-panel copies of the icon, name and description; Show fills them with the same values
    /// as the first panel.
    /// </summary>
    private Image Icon2;
    private Text textItemName2;
    private Text textItemDesc2;

    private enum BuyType
    {
        PRICE = 0,
        STAR,
    }
    /// <summary>
    /// Set by OnClickPrice or OnClickStar before the second panel opens, and read by OnClickOK to
    /// choose the purchase path; it defaults to PRICE.
    /// </summary>
    private BuyType buyType;

    static bool inited = false;

    /// <summary>
    /// Loads the catalogue once; every later call returns at once because inited stays true.
    /// </summary>
    internal static void Init() {
        if (inited) {
			return;
		}
        inited = true;

		LoadJson();
    }

    private static void LoadJson() // ItemList.json 불러옮
    {
        listStoreItem = new Dictionary<int, StoreItem>();

        // If the asset is missing, Resources.Load returns null and asset.text throws, so the file
        // must exist at this path under a Resources folder.
        TextAsset asset = Resources.Load<TextAsset>("Common/Json/ItemList");

        JsonData data = JsonMapper.ToObject(asset.text);
        // The root is read as an array in which each element is one item in one language, so
        // several elements can share a Key.
        for (int i = 0; i < data.Count; i++) 
        {
            // A missing required field makes the indexer below throw, and the exception leaves
            // LoadJson with only the rows read so far in the dictionary; int.Parse also throws on
            // a non-numeric Key.
            JsonData item = JsonMapper.ToObject(data[i].ToJson());

            int Key = int.Parse(item["Key"].ToString());
            string Language = item["Language"].ToString();
            string IconName = item["IconName"].ToString();
            string ItemName = item["ItemName"].ToString();
            string ItemDesc = item["ItemDesc"].ToString();
            string Desc = item["Desc"].ToString();
            string period = item["period"].ToString();
            string useposition = item["useposition"].ToString();
            string price = item["price"].ToString();
            string cash = string.Empty;
            // cash is optional. An absent field becomes an empty string, which StoreItem treats as
            // keeping its current value.
            try
            {
                cash = item["cash"].ToString();
            }
            catch(System.Exception)
            {
                cash = string.Empty;
            }
            string Star = item["Star"].ToString();
            // The extra-feature fields are optional as well; GetExtra turns an absent one into an
            // empty string.
            string ExtrafeatIcon1 = GetExtra(item, "ExtrafeatIcon1");
            string Extrafeat1 = GetExtra(item, "Extrafeat1");
            string ExtrafeatIcon2 = GetExtra(item, "ExtrafeatIcon2");
            string Extrafeat2 = GetExtra(item, "Extrafeat2");
            string ExtrafeatIcon3 = GetExtra(item, "ExtrafeatIcon3");
            string Extrafeat3 = GetExtra(item, "Extrafeat3");
            string ExtrafeatIcon4 = GetExtra(item, "ExtrafeatIcon4");
            string Extrafeat4 = GetExtra(item, "Extrafeat4");

            // The first row for a key creates the item, and later rows fill other language slots
            // of it. Example: rows {Key 5, "KR"} then {Key 5, "US"} give one entry with indexes 0
            // and 1 set.
            if (listStoreItem.ContainsKey(Key)) {
                StoreItem store = listStoreItem[Key];
                store.Set(Key, Language, IconName, ItemName, ItemDesc, Desc, period, useposition, price, Star, ExtrafeatIcon1, Extrafeat1, ExtrafeatIcon2, Extrafeat2, ExtrafeatIcon3, Extrafeat3, ExtrafeatIcon4, Extrafeat4, cash);
            }
            else {
                StoreItem store = new StoreItem(Key, Language, IconName, ItemName, ItemDesc, Desc, period, useposition, price, Star, ExtrafeatIcon1, Extrafeat1, ExtrafeatIcon2, Extrafeat2, ExtrafeatIcon3, Extrafeat3, ExtrafeatIcon4, Extrafeat4, cash);
                listStoreItem.Add(Key, store);
            }
        }
    }

    /// <summary>
    /// Returns the field as a string, or an empty string when the lookup throws, for example
    /// because the key is absent.
    /// </summary>
    private static string GetExtra(JsonData item, string key)
    {
        try
        {
            return item[key].ToString();
        }
        catch(System.Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Loads the catalogue if needed, then asks the server whether to show a store popup.
    /// </summary>
    internal static void CheckStorePopup() {
        Init();

        SingleTon<NetworkManager>.instance.PostRequestStoreItem(
            delegate(JsonData jsonData) {
                if(jsonData["flag"].ToString().Equals("0")){//flag값이 0:상점화면을 보여줄지 정임 , 1:상점화면 보여주지 않는다.
                    // int.Parse throws on a non-numeric ItemKey; a key of 0 is ignored by
                    // PopupItemBox.
                    int ItemKey = int.Parse(jsonData["ItemKey"].ToString());
                    PopupItemBox(ItemKey);
                }
            }
        );
    }

    /// <summary>
    /// Key 0 means there is nothing to show. Otherwise the key is stored before the prefab is
    /// created, because the purchase handlers read itemIndex rather than a per-instance value.
    /// </summary>
    private static void PopupItemBox(int ItemKey) {

        if(ItemKey == 0) {
            return;
        }
        itemIndex = ItemKey;

        // Each call creates a new copy of the prefab and drives it through that copy's own
        // StoreBox component; the copy is not stored here.
        GameObject obj = Instantiate(Resources.Load<GameObject> ("Prefabs/Common/StoreBox"));
        StoreBox storeBox = obj.GetComponent<StoreBox>();
        storeBox.Show(ItemKey);

        SingleTon<AnalyticsManager>.instance.SetSrceen();
    }

    /// <summary>
    /// InitUI has to run first, since every control field is null until it does. A key missing from
    /// the catalogue only logs an error: no text is set, no sound plays and no animation starts.
    /// </summary>
    void Show(int ItemKey) {
        isEnable = true;

        InitUI();

        if(listStoreItem.ContainsKey(ItemKey))
        {
            // The Language value is the index into every per-language array. For example, a
            // Japanese device gives 3 and reads itemname[3]; a slot no JSON row filled holds null.
            int i = (int)StoreItem.GetLang();
            StoreItem item = listStoreItem[ItemKey];
            textItemName.text = item.itemname[i];
            textItemName2.text = textItemName.text;

            // icon is a single name per item rather than per language, so both panels show the
            // same sprite.
            SetSprite(Icon, item.icon);
            SetSprite(Icon2, item.icon);

            textItemDesc.text = item.itemDesc[i];
            textItemDesc2.text = textItemDesc.text;


            textDesc.text = item.desc[i];

            textPeriod.text = item.period[i];
            textUseposition.text = item.useposition[i];

            textPrice.text = item.price[i];
            textStar.text = item.star[i];

            // A price of "0" or empty hides that purchase button, so an item with only a star
            // price shows just the star button; the star check below works the same way.
            if(textPrice.text.Equals("0") || textPrice.text.Equals(string.Empty))
            {
                buttonPrice.SetActive(false);
            }
            else
            {
                buttonPrice.SetActive(true);
            }
            if(textStar.text.Equals("0") || textStar.text.Equals(string.Empty))
            {
                buttonStar.SetActive(false);
            }
            else
            {
                buttonStar.SetActive(true);
            }
            
            textExtrafeat1.text = item.extrafeat1[i];
            textExtrafeat2.text = item.extrafeat2[i];
            textExtrafeat3.text = item.extrafeat3[i];
            textExtrafeat4.text = item.extrafeat4[i];

            SetSprite(textExtrafeatIcon1, item.extrafeatIcon1[i]);
            SetSprite(textExtrafeatIcon2, item.extrafeatIcon2[i]);
            SetSprite(textExtrafeatIcon3, item.extrafeatIcon3[i]);
            SetSprite(textExtrafeatIcon4, item.extrafeatIcon4[i]);

            SoundManager.PlaySound(SoundManager.SOUND_TYPE.PopUp);
            StartCoroutine(StartAnimation());
        }
        else {
            GD.E_Log("맞는 키가 없음");
        }
    }

    /// <summary>
    /// Loads by name from the store image folder under Resources. A name with no matching asset
    /// makes Resources.Load return null, which clears the Image's sprite.
    /// </summary>
    private void SetSprite(Image img, string iconName) {
        Sprite sprite = Resources.Load<Sprite>("Common/Image/Store/" + iconName);
        img.sprite = sprite;
    }

    /// <summary>
    /// Starts the panel at zero scale, waits one frame, then tweens it to full size over 0.5
    /// seconds.
    /// </summary>
    private IEnumerator StartAnimation() {
        boxPanel.localScale = new Vector3(0, 0, 0);
        
        yield return null;

        iTween2.ScaleTo(boxPanel.gameObject, new Vector3(1f, 1f, 1f), 0.5f);
    }

    /// <summary>
    /// Resolves every control by a fixed child path under the prefab. If any child on a path is
    /// renamed or moved, FindChild returns null and the chained call throws.
    /// </summary>
    void InitUI() {

        boxPanel = transform.FindChild("Panel_BG").FindChild("Panel_OutBox");

        Icon = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Panel_Icon").FindChild("Image").GetComponent<Image>();
        textItemName = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Panel_Icon").FindChild("Panel_Text").FindChild("Text_Name").GetComponent<Text>();
        textItemDesc = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Panel_Icon").FindChild("Panel_Text").FindChild("Text_ItemDesc").GetComponent<Text>();

        textDesc = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Text_Desc").GetComponent<Text>();

        textPeriod = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Panel_Period").FindChild("Text_Period").GetComponent<Text>();
        textUseposition = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Panel_Useposition").FindChild("Text_Useposition").GetComponent<Text>();
        
        textPrice = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Layout_Button").FindChild("Button1").FindChild("Text").GetComponent<Text>();
        textStar = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Layout_Button").FindChild("Button2").FindChild("Text").GetComponent<Text>();

        buttonPrice = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Layout_Button").FindChild("Button1").gameObject;
        buttonStar = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Layout_Button").FindChild("Button2").gameObject;

        textExtrafeat1 = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Panel_Extrafeat").FindChild("Text1").GetComponent<Text>();
        textExtrafeatIcon1 = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Panel_Extrafeat").FindChild("Image1").GetComponent<Image>();

        textExtrafeat2 = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Panel_Extrafeat").FindChild("Text2").GetComponent<Text>();
        textExtrafeatIcon2 = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Panel_Extrafeat").FindChild("Image2").GetComponent<Image>();

        textExtrafeat3 = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Panel_Extrafeat").FindChild("Text3").GetComponent<Text>();
        textExtrafeatIcon3 = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Panel_Extrafeat").FindChild("Image3").GetComponent<Image>();

        textExtrafeat4 = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Panel_Extrafeat").FindChild("Text4").GetComponent<Text>();
        textExtrafeatIcon4 = transform.FindChild("Panel_BG").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Panel_Extrafeat").FindChild("Image4").GetComponent<Image>();

        // boxPanel2's parent is the Panel_2 object itself, which ShowBox2 and Close2 switch on and
        // off.
        boxPanel2 = transform.FindChild("Panel_2").FindChild("Panel_OutBox");
        Icon2 = transform.FindChild("Panel_2").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Panel_Icon").FindChild("Image").GetComponent<Image>();
        textItemName2 = transform.FindChild("Panel_2").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Panel_Icon").FindChild("Panel_Text").FindChild("Text_Name").GetComponent<Text>();
        textItemDesc2 = transform.FindChild("Panel_2").FindChild("Panel_OutBox").FindChild("Panel_InBox").FindChild("Panel_Icon").FindChild("Panel_Text").FindChild("Text_ItemDesc").GetComponent<Text>();

    }

    /// <summary>
    /// 닫기 버튼
    /// </summary>
    public void OnClickExit() {
        GD.Log("OnClickExit : ");

        Close();
    }

    /// <summary>
    /// Clears isEnable at once, then shrinks the first panel over 0.2 seconds with Destroy on this
    /// object as the completion callback.
    /// </summary>
    private void Close() {
        isEnable = false;
        iTween2.ScaleTo(boxPanel.gameObject, iTween2.Hash("scale", new Vector3(0, 0, 1), "time", 0.2f, "oncompletetarget", gameObject, "oncomplete", "Destroy"));
    }

    /// <summary>
    /// Completion target of Close's tween: reports the screen to analytics and destroys the popup's
    /// GameObject.
    /// </summary>
    public void Destroy() {
        SingleTon<AnalyticsManager>.instance.SetSrceen();
        Destroy(gameObject);
    }

    /// <summary>
    /// 가격으로 구매 버튼을 눌렀을 때
    /// </summary>
    public void OnClickPrice() {
        GD.Log("OnClickPrice : ");

        // Records the chosen path before the second panel opens, so that OnClickOK knows which
        // purchase to start.
        buyType = BuyType.PRICE;
        StartCoroutine(ShowBox2());
    }

    /// <summary>
    /// 별로 구매 버튼을 눌렀을 때
    /// </summary>
    public void OnClickStar() {
        GD.Log("OnClickStar : ");

        buyType = BuyType.STAR;
        StartCoroutine(ShowBox2());
    }


    /// <summary>
    /// Activates the Panel_2 parent, then grows the inner panel from zero over 0.5 seconds, in the
    /// same way StartAnimation does for the first panel.
    /// </summary>
    private IEnumerator ShowBox2() {
        boxPanel2.parent.gameObject.SetActive(true);

		boxPanel2.localScale = new Vector3(0, 0, 0);

		yield return null;

		iTween2.ScaleTo(boxPanel2.gameObject, new Vector3(1f, 1f, 1f), 0.5f);
    }

    /// <summary>
    /// 닫기 버튼
    /// </summary>
    public void OnClickExit2() {
        GD.Log("OnClickExit2 : ");
        // Shrinks only the second panel over 0.2 seconds, then calls Close2 to deactivate its
        // parent; the first panel stays open.
        iTween2.ScaleTo(boxPanel2.gameObject, iTween2.Hash("scale", new Vector3(0, 0, 1), "time", 0.2f, "oncompletetarget", gameObject, "oncomplete", "Close2"));
    }

    private void Close2() {
        boxPanel2.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// For stars, closes the confirmation panel, shows the loading box and posts the purchase. For
    /// price, it only passes the key to StoreInventory and leaves the panel open; BuyItemByInApp is
    /// the method that closes it and posts the order.
    /// </summary>
    public void OnClickOK() {
        GD.Log("OnClickOK : ");

        if(buyType == BuyType.STAR) {
            iTween2.ScaleTo(boxPanel2.gameObject, iTween2.Hash("scale", new Vector3(0, 0, 1), "time", 0.2f, "oncompletetarget", gameObject, "oncomplete", "Close2"));

			LoadingBox.Show();
            SingleTon<NetworkManager>.instance.PostRequestBuyItemByStar(itemIndex, CallBackBuyItemByStar);
        }else if(buyType == BuyType.PRICE) {
            // The product id is the item key as a string; for example, key 1001 becomes "1001".
            StoreInventory.BuyItem(itemIndex.ToString());
        }
    }

    /// <summary>
    /// Star replies reuse the in-app reply handling, so both paths show the same success and error
    /// results.
    /// </summary>
    private void CallBackBuyItemByStar(JsonData jsonData) {
        CallBackBuyItemByInApp(jsonData);
    }

    /// <summary>
    /// Every branch closes the confirmation panel first and leaves the first panel open. Code 101
    /// only logs, while 110 and every other code show a localized message.
    /// </summary>
    internal void ItemBuyErrCheck(int code) {
        switch (code)
        {
            case 110: //별갯수 부족.
                OnClickExit2();
                MessageBox.ShowMessage(LocalizeString.Get("별이 부족하여, 아이템 구입에 실패 하였습니다.", true));
                break;
            
            case 101:
                OnClickExit2();
                GD.E_Log("보안키가 맞지않음");
                break;

            default:
                // res.ReturnValue == 102(등록되지 않는 제품)
                // res.ReturnValue == 103(DB Error)
                OnClickExit2();
                MessageBox.ShowMessage(LocalizeString.Get("아이템 구입에 실패 하였습니다.", true));
                break;
        }
    }

    #region StoreController
    /// <summary>
    /// Item Key에 맞는 아이콘 이미지를 리턴합니다.
    /// </summary>
    /// <param name="itemCode">Item code.</param>
    internal static Sprite GetItemIcon(int itemCode) {
        // Returns null for a key not in the catalogue. Resources.Load also returns null when the
        // named sprite is missing, so callers must handle a null result.
        if(listStoreItem.ContainsKey(itemCode)) {
            return Resources.Load<Sprite>("Common/Image/Store/" + listStoreItem[itemCode].icon);
        }

        return null;
    }
    #endregion

    #region StoreCallback
    /// <summary>
    /// Takes the order and product ids, closes the confirmation panel and posts them with
    /// itemIndex; the reply goes to CallBackBuyItemByInApp.
    /// </summary>
    internal void BuyItemByInApp(string orderId, string productId) {
        //2번째 팝업 창 닫기
        iTween2.ScaleTo(boxPanel2.gameObject, iTween2.Hash("scale", new Vector3(0, 0, 1), "time", 0.2f, "oncompletetarget", gameObject, "oncomplete", "Close2"));

        //Item구입 패킷 보내기
        LoadingBox.Show();
        SingleTon<NetworkManager>.instance.PostRequestBuyItemByInapp(itemIndex, orderId, productId, CallBackBuyItemByInApp);
    }

    /// <summary>
    /// Hides the loading box first, so it clears on every reply. An array reply is judged by its
    /// first element: flag "0" updates the inventory from the whole array, closes the popup, shows
    /// a message and requests player info, while any other flag passes ReturnValue to
    /// ItemBuyErrCheck. A non-array reply is only checked for a non-zero flag.
    /// </summary>
    private void CallBackBuyItemByInApp(JsonData jsonData) {
        LoadingBox.Hide();
        if(jsonData.IsArray) {
            JsonData data = JsonMapper.ToObject(jsonData[0].ToJson());
            if(data["flag"].ToString().Equals("0")) {
                ItemInventory.SetItem(jsonData);
                Close();
                MessageBox.ShowMessage(LocalizeString.Get("아이템을 구입 하였습니다.", true));
                GD.RequestPlayInfo();
            }
            else {
                ItemBuyErrCheck((int.Parse(data["ReturnValue"].ToString())));
            }
        }
        else {
            if(!jsonData["flag"].ToString().Equals("0"))
                ItemBuyErrCheck((int.Parse(jsonData["ReturnValue"].ToString())));
        }
    }
    #endregion

    /// <summary>
    /// Checks the second panel before the first, so when both test active only OnClickExit2 runs on
    /// that press; with neither active, nothing happens.
    /// </summary>
    internal static void OnBackKey() {
        if(SingleTon<StoreBox>.instance.boxPanel2.gameObject.active) {
            SingleTon<StoreBox>.instance.OnClickExit2();
        }
        else if(SingleTon<StoreBox>.instance.boxPanel.gameObject.active) {
            SingleTon<StoreBox>.instance.OnClickExit();
        }
    }
}
