/*
 * Keeps static lists of game items and coupons and shows them in one scrolling inventory panel.
 * GetItemList asks NetworkManager for both lists, and its callbacks replace the lists through
 * SetItem and SetCoupon. Open then rebuilds the rows from two pools of reusable row objects, and
 * Close returns them. The panel also handles coupon code entry, the star box reward, the coupon
 * barcode popup and coupon deletion. Key carries the selected coupon from OpenBarCode to the
 * delete request. state records the visible panel so OnBackKey can decide between stopping the
 * animation and closing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ItemInventory : SingleTon<ItemInventory>
{
    /// <summary>
    /// Static so other classes can query items without an instance; Awake replaces both lists with
    /// empty ones.
    /// </summary>
    public static List<GameItem> itemList = null;
    public static List<CouponItem> couponList;

    private Transform content;

    /// <summary>
    /// Each pool keeps its child 0 as a template and parks spare rows after it (see AddItem and
    /// ClaerContent).
    /// </summary>
    private Transform pool;
    private Transform poolCoupon;
    private Transform panelAnimation;

    private Transform panelList;
    private Transform panelInputCoupon;

    private Image imageEmpty;

    private InputField inputField;

    /// <summary>
    /// Set by Open, OpenInputCoupon and the reward callbacks; only OnBackKey reads it.
    /// </summary>
    private State state;

    private enum State
    {
        List,
        Animation,
        InputCoupon
    }

    /// <summary>
    /// Gift key of the coupon whose barcode was last requested; delete requests use it.
    /// </summary>
    private string Key;
    private GameObject panelCoupon;
    private GameObject panelHelp;
    private Image imageBarCode;
    /// <summary>
    /// True while the inventory canvas is open, so late network callbacks can check whether to show
    /// UI.
    /// </summary>
    public static bool isEnable = false;

    void Awake()
    {
        itemList = new List<GameItem>();
        couponList = new List<CouponItem>();

        content = transform.FindChild("Panel_bg").FindChild("Panel").FindChild("Panel_List").FindChild("Content");
        pool = transform.FindChild("Panel_bg").FindChild("Panel").FindChild("Panel_List").FindChild("Pool");
        poolCoupon = transform.FindChild("Panel_bg").FindChild("Panel").FindChild("Panel_List").FindChild("PoolCoupon");
        panelList = transform.FindChild("Panel_bg").FindChild("Panel");
        panelInputCoupon = transform.FindChild("Panel_bg").FindChild("Panel_InputCoupon");
        inputField = transform.FindChild("Panel_bg").FindChild("Panel_InputCoupon").FindChild("LayoutBox").FindChild("Panel_InBox").FindChild("InputField").GetComponent<InputField>();
        panelAnimation = transform.FindChild("Panel_bg").FindChild("Panel_Animation");
        imageEmpty = transform.FindChild("Panel_bg").FindChild("Panel").FindChild("Panel_List").FindChild("Image_Empty").GetComponent<Image>();

        panelCoupon = transform.FindChild("Panel_bg").FindChild("Panel_Coupon").gameObject;
        panelHelp = transform.FindChild("Panel_bg").FindChild("Panel_CouponHelp").gameObject;
        imageBarCode = transform.FindChild("Panel_bg").FindChild("Panel_Coupon").FindChild("Panel").FindChild("Image_BarCode").GetComponent<Image>();
    }

    internal void OpenBarCode(string key)
    {
        print("internal void OpenBarCode" + key);
        // Stored before the request so CallBackDelete and DeleteCouponItem can use the same key
        // later.
        Key = key;
        SingleTon<NetworkManager>.instance.PostRequestBarcode(key, CallBackGetBarcode);
    }

    void CallBackGetBarcode(JsonData jsonData)
    {
        string imgUrl = jsonData["imgURL"].ToString();
        StartCoroutine(LoadBarCodeImg(imgUrl));
    }

    IEnumerator LoadBarCodeImg(string imgUrl)
    {
        // An empty URL ends the coroutine, so the coupon panel is not opened.
        if (imgUrl.Equals(string.Empty)) yield break;


        WWW www = new WWW(imgUrl);
        yield return www;

        // The sprite covers the whole downloaded texture with its pivot at (0,0).
        imageBarCode.sprite = Sprite.Create(www.texture, new Rect(0f, 0f, www.texture.width, www.texture.height), new Vector2());
        // The download can finish after Close; the popup opens only while the inventory is still
        // open.
        if (isEnable)
        {
            panelCoupon.SetActive(true);
        }
    }

    void CallBackDelete(JsonData jsonData)
    {
        try
        {
            // Deletion counts as done only when both "flag" and "ReturnValue" are "0"; a missing
            // field throws and is logged in the catch.
            string flag = jsonData["flag"].ToString();
            string resultCode = jsonData["ReturnValue"].ToString();
            if (flag.Equals("0") && resultCode.Equals("0"))
            {

                // Removing a row changes the content height. Saving the scroll position, forcing a
                // layout pass, restoring it and forcing another keeps the list from jumping.
                float pos = content.parent.GetComponent<ScrollRect>().verticalNormalizedPosition;
                DeleteCouponItem(Key);
                Canvas.ForceUpdateCanvases();
                content.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = pos;
                Canvas.ForceUpdateCanvases();
                panelCoupon.SetActive(false);
            }

        }
        catch (System.Exception err)
        {
            GD.E_Log(err.Message);

        }
    }

    private void DeleteCouponItem(string key)
    {
        foreach (Transform child in content)
        {
            InventoryCouponItem item = child.GetComponent<InventoryCouponItem>();
            // Compares against the Key field, and only the first matching row is moved before
            // returning.
            if (item != null && item.Key.Equals(Key))
            {
                // Moving the row into poolCoupon takes it off screen and leaves it free for reuse
                // by AddItem.
                child.parent = poolCoupon;
                // The coupon list is requested again so the static couponList catches up with the
                // deletion.
                SingleTon<NetworkManager>.instance.PostRequestCouponList(CallBackCouponList);

                return;
            }
        }
    }

    public void OnClickCouponDelete()
    {

        MessageBox.ShowMessage("삭제 하시겠습니까?", new string[] { "예", "아니오" }, delegate(int index)
        {
            // The delete request is sent only when the message box callback reports index 1.
            if (index == 1)
            {
                SingleTon<NetworkManager>.instance.PostRequestDelete(Key, CallBackDelete);
            }
        });

    }
    public void OnClickCouponClose()
    {
        panelCoupon.SetActive(false);
    }

    public void OnClickCouponHelp()
    {
        panelHelp.SetActive(true);
    }


    public void OnClickHelpClose()
    {
        panelHelp.SetActive(false);
    }

    /// <summary>
    /// Does nothing when no instance exists. Otherwise it shows the list panel, hides the other two
    /// panels and rebuilds the rows from the current static lists.
    /// </summary>
    public static void Open()
    {
        if (haveInstance())
        {
            isEnable = true;
            instance.state = State.List;
            instance.GetComponent<Canvas>().enabled = true;
            instance.panelList.gameObject.SetActive(true);
            instance.panelAnimation.gameObject.SetActive(false);
            instance.panelInputCoupon.gameObject.SetActive(false);
            instance.MakeContent();
        }
    }
    public static void OpenInputCoupon()
    {
        if (haveInstance())
        {
            isEnable = true;
            instance.state = State.InputCoupon;
            // The input field is cleared each time, so a code typed earlier is not shown again.
            instance.inputField.text = string.Empty;
            instance.GetComponent<Canvas>().enabled = true;
            instance.panelList.gameObject.SetActive(false);
            instance.panelInputCoupon.gameObject.SetActive(true);
            instance.panelAnimation.gameObject.SetActive(false);
        }
    }

    public void OnClickInputCouponOk()
    {
        string code = inputField.text;
        SingleTon<NetworkManager>.instance.PostRequestCouponCode(code, CallbackCouponCode);
        // The loading box stays up until CallbackCouponCode hides it.
        LoadingBox.Show();
    }

    public void CallbackCouponCode(JsonData returnData)
    {
        LoadingBox.Hide();
        // A "flag" of "0" means the coupon was accepted, and "Star" holds the number of stars
        // awarded.
        if (returnData["flag"].ToString().Equals("0"))
        {
            panelAnimation.gameObject.SetActive(true);
            int star = int.Parse(returnData["Star"].ToString());
            // Awarded stars are added to GD.PlayerInfoData.Star on the client when the response
            // arrives.
            GD.PlayerInfoData.Star += star;
            panelInputCoupon.gameObject.SetActive(false);
            panelAnimation.GetComponent<Animator>().Play(0);
            StarRain.PopupStar(star);

            // state switches to Animation so the back key stops the star popup instead of closing
            // the panel.
            state = State.Animation;
        }
        else
        {
            string returnValue = returnData["ReturnValue"].ToString();
            // The ReturnValue codes choose the message: "2" means already used, "3" means one use
            // per account, and "1" or any other code means the coupon number does not exist.
            switch (returnValue)
            {
                case "1":
                default:
                    MessageBox.ShowMessage(LocalizeString.Get("없는 쿠폰 번호 입니다."));
                    break;
                case "2":
                    MessageBox.ShowMessage(LocalizeString.Get("이미 사용한 쿠폰입니다."));
                    break;
                case "3":
                    MessageBox.ShowMessage(LocalizeString.Get("해당 쿠폰은 계정당 1회 만 사용가능합니다."));
                    break;
            }
        }


    }

    public void Close()
    {
        // Rows go back to their pools before the canvas is hidden, so the next Open starts with an
        // empty content.
        ClaerContent();
        isEnable = false;
        GetComponent<Canvas>().enabled = false;
    }

    private void MakeContent()
    {

        if (content.childCount > 0)
        {
            ClaerContent();
        }

        // The empty image is shown only when both lists are empty. Game items are added first and
        // coupons after them.
        if (itemList.Count == 0 && couponList.Count == 0)
        {
            imageEmpty.enabled = true;
        }
        else
        {
            imageEmpty.enabled = false;
        }

        foreach (GameItem item in itemList)
        {
            AddItem(item);
        }

        foreach (CouponItem item in couponList)
        {
            AddItem(item);
        }
    }

    private void ClaerContent()
    {
        // The loop runs backwards because each reparent removes the child from content and shifts
        // the indices that follow.
        for (int i = content.GetChildCount() - 1; i >= 0; i--)
        {
            Transform child = content.GetChild(i);
            // Rows with an InventoryItem go back to pool. All others are taken to be coupon rows
            // and go to poolCoupon.
            InventoryItem item = child.gameObject.GetComponent<InventoryItem>();
            if (item != null)
            {
                child.parent = pool;
            }
            else
            {
                child.parent = poolCoupon;
            }
        }
    }
    private void AddItem(GameItem item)
    {
        GameObject go = null;
        // With spare rows (childCount > 1) the one at index 1 is reused. With only the template, a
        // clone is made. Example: pool has the template plus 2 parked rows, so the parked row at
        // index 1 is taken and SetParent moves it out, leaving 2 children.
        if (pool.childCount > 0)
        {
            if (pool.childCount > 1)
            {
                go = pool.GetChild(1).gameObject;
            }
            else
            {
                go = GameObject.Instantiate(pool.GetChild(0).gameObject);

            }
        }

        go.transform.SetParent(content);
        // localScale is reset because reparenting under a UI layout can leave the row with a
        // changed scale.
        go.transform.localScale = new Vector3(1, 1, 1);

        go.GetComponent<InventoryItem>().Init();
        // Set returning false means the row could not show this item, so the object is destroyed
        // and not kept in content.
        if (!go.GetComponent<InventoryItem>().Set(item))
        {
            Destroy(go);
        }
    }

    /// <summary>
    /// Uses the same reuse rule as the GameItem overload, drawing from poolCoupon and keeping the
    /// row whatever Set does.
    /// </summary>
    private void AddItem(CouponItem item)
    {
        GameObject go = null;
        if (poolCoupon.childCount > 0)
        {
            if (poolCoupon.childCount > 1)
            {
                go = poolCoupon.GetChild(1).gameObject;
            }
            else
            {
                go = GameObject.Instantiate(poolCoupon.GetChild(0).gameObject);

            }
        }

        go.transform.SetParent(content);
        go.transform.localScale = new Vector3(1, 1, 1);

        go.GetComponent<InventoryCouponItem>().Set(item);

    }

    internal static void SetItem(JsonData jsonData)
    {
        // The list is cleared first, so each response replaces it instead of appending to it.
        itemList.Clear();

        for (int i = 0; i < jsonData.Count; i++)
        {
            // Each element is reparsed from its own JSON. Every numeric field must parse as an
            // int, or int.Parse throws and the remaining elements are left out.
            JsonData item = JsonMapper.ToObject(jsonData[i].ToJson());
            int itemCode = int.Parse(item["itemCode"].ToString());
            string date = item["FinishDate"].ToString();
            int cnt = int.Parse(item["nCnt"].ToString());

            int iq = int.Parse(item["IQ"].ToString());
            int exp = int.Parse(item["EXP"].ToString());
            int star = int.Parse(item["STAR"].ToString());

            // FinishDate is passed as text and parsed inside the GameItem constructor.
            itemList.Add(new GameItem(itemCode, date, cnt, iq, exp, star));
        }
    }

    internal static void SetCoupon(JsonData jsonData)
    {
        couponList.Clear();

        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData item = JsonMapper.ToObject(jsonData[i].ToJson());
            // The server field "gifttype" is stored as the coupon's itemCode.
            int itemCode = int.Parse(item["gifttype"].ToString());
            string key = item["GiftKey"].ToString();
            couponList.Add(new CouponItem(itemCode, key));
        }
    }

    /// <summary>
    /// Shield items are those with codes 100 to 199, and the one with the largest Count wins.
    /// Example: codes 105 (Count 2) and 120 (Count 5) return 120. On a tie the earlier item is kept
    /// because the comparison is strict.
    /// </summary>
    internal static GameItem GetShieldItem()
    {
        GameItem item = null;
        if (itemList == null) return null;

        foreach (GameItem i in itemList)
        {
            if (i.ItemCode >= 100 && i.ItemCode < 200)
            {
                if (item == null)
                {
                    item = i;
                }
                else
                {
                    if (i.Count > item.Count) item = i;
                }
            }
        }
        return item;

    }

    /// <summary>
    /// Each output is the maximum of its own field over all items, so the three values can come
    /// from different items. Example: items (iq 3, exp 0) and (iq 1, exp 5) give iq 3 and exp 5.
    /// All three stay 0 for an empty or null list.
    /// </summary>
    internal static void GetItemValue(out int iq, out int exp, out int star)
    {
        iq = 0;
        exp = 0;
        star = 0;
        if (itemList == null) return;

        foreach (GameItem i in itemList)
        {
            if (i.Iq > iq) iq = i.Iq;

            if (i.Exp > exp) exp = i.Exp;

            if (i.Star > star) star = i.Star;
        }
    }

    /// <summary>
    /// The two requests are independent, and each callback updates only its own list.
    /// </summary>
    static internal void GetItemList()
    {
        SingleTon<NetworkManager>.instance.PostRequestItemList(CallBackItemList);
        SingleTon<NetworkManager>.instance.PostRequestCouponList(CallBackCouponList);
    }

    private static void CallBackItemList(JsonData jsonData)
    {
        LoadingBox.Hide();

        // A response that is not an array leaves the previous list unchanged.
        if (jsonData.IsArray)
        {
            ItemInventory.SetItem(jsonData);
        }

    }

    private static void CallBackCouponList(JsonData jsonData)
    {
        LoadingBox.Hide();

        if (jsonData.IsArray)
        {
            ItemInventory.SetCoupon(jsonData);
        }
    }

    public void OnClickStarboxButton()
    {
        // The list is hidden while the request runs. CallbackStarBox shows it again on failure or
        // plays the animation on success.
        panelList.gameObject.SetActive(false);
        SingleTon<NetworkManager>.instance.PostRequestStarBox(CallbackStarBox);
        LoadingBox.Show();
    }

    public void CallbackStarBox(JsonData returnData)
    {
        LoadingBox.Hide();
        if (returnData["flag"].ToString().Equals("0"))
        {
            panelAnimation.gameObject.SetActive(true);
            int star = int.Parse(returnData["Star"].ToString());
            GD.PlayerInfoData.Star += star;
            panelAnimation.GetComponent<Animator>().Play(0);
            StarRain.PopupStar(star);
            state = State.Animation;
        }
        else
        {
            GD.Log("에러");
            panelList.gameObject.SetActive(true);
        }

        // Both lists are requested again after either result, so the inventory reflects what the
        // star box used up.
        GetItemList();
    }


    internal static void OnBackKey()
    {
        // During the reward animation the back key only stops the star popup and leaves the
        // inventory open.
        if (instance.state == State.Animation)
        {
            StarRain.StopStarPopup();
        }
        else
        {
            instance.Close();
        }
    }
}

/// <summary>
/// Holds one inventory entry as sent by the server, with its parsed expiry time and icon. The exp,
/// IQ and star icons are static and shared by all entries.
/// </summary>
public class GameItem
{
    private int itemCode;
    private string strTime;
    private int count;

    private int iq;
    private int exp;
    private int star;

    private DateTime dateTime;
    private Sprite itemIcon;
    private static Sprite expIcon = null;
    private static Sprite iqIcon;
    private static Sprite starIcon;

    public int ItemCode
    {
        get { return itemCode; }
    }


    public int Count
    {
        get { return count; }
    }

    public int Iq
    {
        get { return iq; }
    }

    public int Exp
    {
        get { return exp; }
    }

    public int Star
    {
        get { return star; }
    }

    public DateTime DateTime
    {
        get { return dateTime; }
    }

    public Sprite ItemIcon
    {
        get { return itemIcon; }
    }

    public static Sprite ExpIcon
    {
        get { return expIcon; }
    }

    public static Sprite IqIcon
    {
        get { return iqIcon; }
    }

    public static Sprite StarIcon
    {
        get { return starIcon; }
    }

    public GameItem(int itemCode, string time, int count, int iq, int exp, int star)
    {
        this.itemCode = itemCode;
        this.strTime = time;
        this.count = count;
        this.iq = iq;
        this.exp = exp;
        this.star = star;

        SetDateTime(time);
        SetIcon();
    }

    /// <summary>
    /// The item icon is looked up per item. The three shared icons are loaded from Resources only
    /// while they are still null, so later items reuse them.
    /// </summary>
    private void SetIcon()
    {
        itemIcon = StoreBox.GetItemIcon(itemCode);
        if (expIcon == null)
            expIcon = GetExpIcon();

        if (iqIcon == null)
            iqIcon = GetIqIcon();

        if (starIcon == null)
            starIcon = GetStarIcon();
    }

    internal static Sprite GetExpIcon()
    {
        return Resources.Load<Sprite>("Common/Image/Store/exp_1");
    }

    internal static Sprite GetIqIcon()
    {
        return Resources.Load<Sprite>("Common/Image/Store/iq_01");
    }

    internal static Sprite GetStarIcon()
    {
        return Resources.Load<Sprite>("Common/Image/Store/Star_1");
    }

    /// <summary>
    /// Expects the "yyyy-MM-dd HH:mm:ss" layout, splitting on '-', ' ' and ':' into six numbers.
    /// Fewer parts or a non-numeric part makes the constructor throw.
    /// </summary>
    private void SetDateTime(string time)
    {
        int year, month, day, hour, min, sec;
        string[] str = time.Split(new char[] { '-', ' ', ':' });
        year = int.Parse(str[0]);
        month = int.Parse(str[1]);
        day = int.Parse(str[2]);
        hour = int.Parse(str[3]);
        min = int.Parse(str[4]);
        sec = int.Parse(str[5]);

        dateTime = new DateTime(year, month, day, hour, min, sec);
    }
}
/// <summary>
/// Pairs a coupon's gift type with the gift key used for barcode and delete requests.
/// </summary>
public class CouponItem
{
    public String GiftKey;
    public int itemCode;

    public CouponItem(int gifttype, string GiftKey)
    {
        this.itemCode = gifttype;
        this.GiftKey = GiftKey;
    }

}
