/*
 * Shows one modal popup at a time from a prefab that holds several panels: plain messages, an exit
 * prompt with a banner ad fetched from a server, level up and level down notices, a share box with
 * an editable caption and an image, an event banner and a coupon image. Each static entry point
 * checks and sets the static isEnable lock, takes the shared instance or instantiates the prefab,
 * and calls Init to switch on one panel. It then fills in the content and buttons and calls Show
 * or Show2. Closing goes through Close, whose tween calls Destroy when it finishes; Destroy clears
 * the lock, hides the box and passes the chosen index to the stored callback. Escape and exit
 * report index 0, and a clicked button reports its position plus one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using System.IO;
using System;
using System.Net.NetworkInformation;
using UnityEngine.SceneManagement;
using System.Net.Sockets;

/// <summary>
/// The instance field and the haveInstance method used below come from the SingleTon base.
/// </summary>
public class MessageBox : SingleTon<MessageBox> {


    //광고
    const string exitAdUrl = "http://www.zenravan.example/psbrain/ExitAd.asp";
    /// <summary>
    /// This is static, so the ad is fetched once for every copy of the prefab. It is set only after
    /// the image arrives, so a failed fetch lets a later Awake try again.
    /// </summary>
    static bool inited = false;
    string adUrl;
    string adImg;
    /// <summary>
    /// The banner image inside Panel_BannerBox, which is the panel that ExitMessage shows.
    /// </summary>
    Image adImage;

    //누들 쿠폰
    Image noodleImage;

    //스크린샷 버튼
    GameObject screenShotBtn;

    //스프라이트
    public Sprite[] noodles;

    Text message;

    /// <summary>
    /// Init clears both callbacks. Each entry point then sets at most one of them, and Destroy
    /// calls callback first.
    /// </summary>
    MessageBoxCallBack callback;
    MessageBoxCallBackMsg callbackMsg;
    /// <summary>
    /// Sized to the labels passed in. A clicked button's index in this array, plus one, becomes
    /// returnIndex.
    /// </summary>
    Button[] buttons;
    Button sampleButton;
    Transform layout_Button;

    Transform boxPanel;

    InputField inputField;

    ShowAnimationType type;
    BoxType boxType;
    int returnIndex = -1;
    /// <summary>
    /// The last screenshot. It outlives the coupon box so that Callback can upload it, and it is
    /// destroyed before the next capture.
    /// </summary>
    Texture2D t2d;

    public  delegate void MessageBoxCallBack(int buttonIndex);
    public delegate void MessageBoxCallBackMsg(int buttonIndex, string msg);
    public enum BoxType
    {
        Message,
        ExitMessage,
        LevelUp,
        LevelDown,
        BoastMessage,
        Noodle,
        Event
    }


    public enum ShowAnimationType
    {
        NONE,
        SCAILING,
        FADE
    }

    /// <summary>
    /// DontDestroyOnLoad keeps the box through scene loads. The child paths must match the prefab's
    /// layout, or these lookups throw.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
        adImage = transform.FindChild("Panel_BG").FindChild("Panel_BannerBox").FindChild("Image").GetComponent<Image>();
        noodleImage = transform.FindChild("Panel_BG").FindChild("Panel_Noodle").FindChild("Image").GetComponent<Image>();
        screenShotBtn = transform.FindChild("Panel_BG").FindChild("Panel_Noodle").FindChild("Button_ScreenShot").gameObject;

        InitExitAd();
    }

    void InitExitAd()
    {
        if (inited)
            return;
        StartCoroutine(LoadAdInfo());
    }

    /// <summary>
    /// Runs as a coroutine so the two downloads do not block frames.
    /// </summary>
    IEnumerator LoadAdInfo()
    {
        // 광고이미지와 주소를 서버에서 받아옵니다
        WWW www = new WWW(exitAdUrl);
        yield return www;
        GD.Log("www text : " + www.text);
        try
        {
            JsonData json = JsonMapper.ToObject(www.text);
            // The reply may be a single object or an array; for an array only the first element is
            // read. For example, [{"URL":a,"img":b}] is parsed again as {"URL":a,"img":b}.
            if (json.IsArray)
            {
                json = JsonMapper.ToObject(json[0].ToJson());
            }
            adUrl = json["URL"].ToString();
            adImg = json["img"].ToString();
            print("adUrl : " + adUrl + "  adImg : " + adImg);
        }
        catch (Exception e)
        {
			// A parse error or a missing key ends the coroutine here, so inited stays false and no
			// image is requested.
			GD.E_Log(e.ToString());
			yield break;
        }

        // 이미지를 받아옵니다
        WWW wwwimg = new WWW(adImg);
        yield return wwwimg;
        // The sprite covers the whole downloaded texture, with its pivot at the bottom-left
        // corner.
        adImage.sprite = Sprite.Create(wwwimg.texture, new Rect(0, 0, wwwimg.texture.width, wwwimg.texture.height), new Vector2());
        inited = true;
    }

    public void OnClickAD()
    {
        print("OnClickAD : " + adUrl);
        Application.OpenURL(adUrl);
    }

    /// <summary>
    /// Clears only the lock, which lets a new box open even while one is on screen.
    /// </summary>
    internal static void ReSet()
    {
        isEnable = false;
    }

    /// <summary>
    /// A lock shared by every copy. It is set by each Show entry point and cleared in Destroy.
    /// </summary>
    static bool isEnable = false;
    public static bool IsEnable { get { return isEnable; } }

    /// <summary>
    /// Noodle and Event return early, so message and layout_Button are not looked up for them and
    /// they get no MakeButton buttons. Every other type falls through to the shared lookups below,
    /// and the final else covers LevelDown.
    /// </summary>
    void Init(BoxType type)
    {
        callback = null;
        callbackMsg = null;
        boxType = type;
        if (boxType == BoxType.Message)
        {
            boxPanel = transform.FindChild("Panel_BG").FindChild("Panel_OutBox");
        }
        else if (boxType == BoxType.ExitMessage)
        {
            boxPanel = transform.FindChild("Panel_BG").FindChild("Panel_BannerBox");
        }
        else if (boxType == BoxType.LevelUp)
        {
            boxPanel = transform.FindChild("Panel_BG").FindChild("Panel_LevelBox");
        }
        else if (boxType == BoxType.BoastMessage)
        {
            boxPanel = transform.FindChild("Panel_BG").FindChild("Panel_BoastFacebook");
        }
        else if (boxType == BoxType.Noodle)
        {
            boxPanel = transform.FindChild("Panel_BG").FindChild("Panel_Noodle");
            if (GD.SnsData.LoginType == GD.LOGIN_TYPE.FACEBOOK)
            {
                screenShotBtn.SetActive(true);
            }
            else
            {
                screenShotBtn.SetActive(false);
            }
            boxPanel.gameObject.SetActive(true);
            return;
        }
        else if (boxType == BoxType.Event)
        {
            boxPanel = transform.FindChild("Panel_BG").FindChild("Panel_EventBanner");
            boxPanel.gameObject.SetActive(true);
            return;
        }
        else
        {
            boxPanel = transform.FindChild("Panel_BG").FindChild("Panel_LevelDownBox");
        }
        boxPanel.gameObject.SetActive(true);
        if (boxType == BoxType.BoastMessage)
        {
            // The Boast panel holds a child that is also named Panel_BoastFacebook, and its
            // buttons and caption field sit inside that child.
            layout_Button = boxPanel.FindChild("Panel_BoastFacebook").FindChild("Layout_Button");
            inputField = boxPanel.FindChild("Panel_BoastFacebook").FindChild("LayoutBox").FindChild("Panel_InBox").FindChild("EditText").GetComponent<InputField>();
        }
        else
        {
            message = boxPanel.FindChild("LayoutBox").FindChild("Panel_InBox").FindChild("Text_Message").GetComponent<Text>();
            layout_Button = boxPanel.FindChild("Layout_Button");
        }
    }


    void Update()
    {
        // Escape closes whatever box is open with index 0.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            returnIndex = 0;
            Close();
        }
    }


    #region ImageLoader


    #endregion

    /// <summary>
    /// A single default label, so clicking it reports index 1.
    /// </summary>
    internal static void ShowMessage(string strMsg)
    {
        ShowMessage(strMsg, new string[] { "확인" });
    }

    internal static void ShowMessage(string strMsg, string[] strButtons, MessageBoxCallBack callback = null)
    {
        ShowMessage(strMsg, strButtons, ShowAnimationType.SCAILING, callback);
    }

    /// <summary>
    /// The same flow as the main ShowMessage, but it uses the ExitMessage panel, which shows the ad
    /// banner.
    /// </summary>
    internal static void ShowExitMessage(string strMsg, string[] strButtons, ShowAnimationType type, MessageBoxCallBack callback = null)
    {
        // A request made while a box is open is dropped, not queued, so its callback never runs.
        if (isEnable)
        {
            GD.Log("이미 메세지 박스가 열여 있습니다");
            return;
        }
        isEnable = true;

        MessageBox messageBox;
        if (haveInstance())
        {
            messageBox = instance;
        }
        else
        {
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Common/MessageBox"));
            messageBox = obj.GetComponent<MessageBox>();
        }
        messageBox.Init(BoxType.ExitMessage);
        messageBox.callback = callback;
        // message was looked up by Init, so Init has to run before the text and buttons are set.
        messageBox.message.text = strMsg;
        messageBox.MakeButton(strButtons);
        messageBox.type = type;
        messageBox.Show();
    }

    internal static void ShowMessage(string strMsg, string[] strButtons, ShowAnimationType type, MessageBoxCallBack callback = null)
    {
        if (isEnable)
        {
            GD.Log("이미 메세지 박스가 열여 있습니다");
            return;
        }
        isEnable = true;

        MessageBox messageBox;
        if (haveInstance())
        {
            messageBox = instance;
        }
        else
        {
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Common/MessageBox"));
            messageBox = obj.GetComponent<MessageBox>();
        }
        messageBox.Init(BoxType.Message);
        messageBox.callback = callback;
        messageBox.message.text = strMsg;
        messageBox.MakeButton(strButtons);
        messageBox.type = type;
        messageBox.Show();
    }

    //레벨업 창 띄우기
    internal static void ShowLevupBox(int lev, bool levelUp)
    {
        //LevelUp
        if (isEnable)
        {
            return;
        }
        isEnable = true;
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Common/MessageBox"));
        MessageBox messageBox = obj.GetComponent<MessageBox>();
        if (levelUp)
        {
            messageBox.Init(BoxType.LevelUp);
            // The level number fills the {0} slot of the localized template.
            messageBox.message.text = string.Format(LocalizeString.Get("레벨업메세지", true), lev);
            SoundManager.PlaySound(SoundManager.SOUND_TYPE.LevelUp);
        }
        else
        {
            messageBox.Init(BoxType.LevelDown);
            messageBox.message.text = LocalizeString.Get("레벨다운메세지", true);
        }
        messageBox.type = MessageBox.ShowAnimationType.SCAILING;
        messageBox.Show();
    }

    /// <summary>
    /// Uses a new prefab copy. The caption goes into an editable field, and at close callbackMsg
    /// receives the edited text along with the button index.
    /// </summary>
    internal static void ShowBoastMessage(string strMsg, string[] strButtons, ShowAnimationType type, Sprite img, MessageBoxCallBackMsg callback = null)
    {

        if (isEnable)
        {
            GD.Log("이미 메세지 박스가 열여 있습니다");
            return;
        }
        isEnable = true;

        GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Common/MessageBox"));
        MessageBox messageBox = obj.GetComponent<MessageBox>();
        GameObject boastObj = obj.transform.FindChild("Panel_BG").FindChild("Panel_BoastFacebook").FindChild("Panel_BoastFacebook").gameObject;
        messageBox.Init(BoxType.BoastMessage);
        messageBox.callbackMsg = callback;

        boastObj.transform.FindChild("LayoutBox").FindChild("Panel_InBox").FindChild("EditText").GetComponent<InputField>().text = strMsg;
        boastObj.transform.FindChild("ImagePanel").FindChild("Image").GetComponent<Image>().sprite = img;
        messageBox.MakeButton(strButtons);
        messageBox.type = type;
        messageBox.Show();
    }


    /// <summary>
    /// Turns the canvas on first, then starts the opening animation.
    /// </summary>
    void Show()
    {
        GetComponent<Canvas>().enabled = true;
        SoundManager.PlaySound(SoundManager.SOUND_TYPE.PopUp);
        StartCoroutine(StartAnimation());
    }

    void Show2()
    {
        // No open animation: the box shows at full size, and closes by scaling down.
        type = ShowAnimationType.SCAILING;
        boxPanel.localScale = new Vector3(1, 1, 1);
        GetComponent<Canvas>().enabled = true;
        SoundManager.PlaySound(SoundManager.SOUND_TYPE.PopUp);
    }

    /// <summary>
    /// SCAILING sets the scale to 0, waits one frame, then tweens the scale to 1 over 0.5 s. FADE
    /// sets every alpha to 0, then tweens the alpha to 1. NONE leaves the panel as it is.
    /// </summary>
    IEnumerator StartAnimation()
    {

        switch (type)
        {
            case ShowAnimationType.SCAILING:
                boxPanel.localScale = new Vector3(0, 0, 0);
                yield return null;
                iTween2.ScaleTo(boxPanel.gameObject, new Vector3(1, 1, 1), 0.5f);
                break;
            case ShowAnimationType.FADE:
                SetAlpa(boxPanel.gameObject, 0);
                yield return null;
                iTween2.ColorTo(boxPanel.gameObject, iTween2.Hash("a", 1f, "time", 0.5f));
                break;
        }
    }

    /// <summary>
    /// Walks the children depth first, then sets the alpha of this object's Image, or its Text if
    /// it has no Image, while keeping the RGB. Objects with neither are left alone.
    /// </summary>
    void SetAlpa(GameObject target, float a)
    {
        foreach (Transform obj in target.transform)
        {
            SetAlpa(obj.gameObject, a);
        }
        Color col = new Color();
        if (target.GetComponent<Image>())
        {
            col = target.GetComponent<Image>().color;
        }
        else if (target.GetComponent<Text>())
        {
            col = target.GetComponent<Text>().color;
        }
        col.a = a;
        if (target.GetComponent<Image>())
        {
            target.GetComponent<Image>().color = col;
        }
        else if (target.GetComponent<Text>())
        {
            target.GetComponent<Text>().color = col;
        }
    }

    /// <summary>
    /// The layout holds three button children. Child i shows label i if there is one and is hidden
    /// otherwise. For example, {"확인","취소"} shows children 0 and 1 and hides child 2, and buttons
    /// has a length of 2.
    /// </summary>
    void MakeButton(string[] strButtons)
    {
        buttons = new Button[strButtons.Length];
        Button btn;
        for (int i = 0; i < 3; i++)
        {
            btn = layout_Button.GetChild(i).GetComponent<Button>();
            if (i < strButtons.Length)
            {
                btn.transform.GetChild(0).GetComponent<Text>().text = LocalizeString.Get(strButtons[i], false);
                btn.gameObject.SetActive(true);
                buttons[i] = btn;
            }
            else
            {
                btn.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The box appears at once through Show2, and the sprite is filled in whenever the download
    /// calls back. Because the box has no buttons array, any click simply closes it.
    /// </summary>
    internal static void ShowEventBanner(string imgurl)
    {
        if (isEnable)
        {
            GD.Log("이미 메세지 박스가 열여 있습니다");
            return;
        }
        isEnable = true;

        MessageBox messageBox;
        if (haveInstance())
        {
            messageBox = instance;
        }
        else
        {
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Common/MessageBox"));
            messageBox = obj.GetComponent<MessageBox>();
        }
        messageBox.Init(BoxType.Event);
        messageBox.StartCoroutine(GD.LoadPicture(imgurl, delegate (Sprite sprite) {
            messageBox.transform.FindChild("Panel_BG").FindChild("Panel_EventBanner").GetComponent<Image>().sprite = sprite;
        }));
        messageBox.Show2();
    }

    /// <summary>
    /// Unlike the other entry points, a coupon request made while a box is open is not dropped.
    /// CoroutineCoupon waits for the lock to clear and then shows the coupon.
    /// </summary>
    internal static void ShowCoupon(int couponIndex)
    {
        if (isEnable)
        {
            GD.Log("이미 메세지 박스가 열여 있습니다");
            instance.StartCoroutine(CoroutineCoupon(couponIndex));
            return;
        }
        SoundManager.PlaySound(SoundManager.SOUND_TYPE.JackPotWin);
        isEnable = true;
        MessageBox messageBox;
        if (haveInstance())
        {
            messageBox = instance;
        }
        else
        {
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Common/MessageBox"));
            messageBox = obj.GetComponent<MessageBox>();
        }
        messageBox.Init(BoxType.Noodle);

        // couponIndex selects an entry from the noodles sprite array.
        messageBox.noodleImage.sprite = messageBox.noodles[couponIndex];
        messageBox.Show2();
    }


    /// <summary>
    /// Checks the lock every 0.1 s and then opens the coupon box exactly as ShowCoupon does. If
    /// several are waiting, the first to wake up after the lock clears opens its box and sets the
    /// lock again.
    /// </summary>
    static IEnumerator CoroutineCoupon(int couponIndex)
    {
        while (isEnable)
        {
            yield return new WaitForSeconds(0.1f);
        }
        SoundManager.PlaySound(SoundManager.SOUND_TYPE.JackPotWin);
        isEnable = true;
        MessageBox messageBox;
        if (haveInstance())
        {
            messageBox = instance;
        }
        else
        {
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Common/MessageBox"));
            messageBox = obj.GetComponent<MessageBox>();
        }
        messageBox.Init(BoxType.Noodle);
        messageBox.noodleImage.sprite = messageBox.noodles[couponIndex];
        messageBox.Show2();
    }

    #region ClickButton

    public void OnClickExit()
    {
        GD.Log("OnClickExit : " );
        returnIndex = 0;
        Close();
    }


    /// <summary>
    /// Skips the closing tween and calls Destroy directly.
    /// </summary>
    public void OnClickExitNoodle()
    {
        print("OnClickExitNoodle : ");
        returnIndex = 0;
        Destroy();
    }

    /// <summary>
    /// For box types built with MakeButton, this finds which entry of buttons was clicked. The
    /// result is offset by one so that 0 stays free for escape and exit; for example, the second
    /// button gives i = 1 and a returnIndex of 2.
    /// </summary>
    public void OnClickButton(GameObject obj)
    {
        GD.Log("OnClick : " + obj.name);
        if (boxType == BoxType.Message || boxType == BoxType.ExitMessage || boxType == BoxType.BoastMessage)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i].Equals(obj.GetComponent<Button>()))
                {
                    GD.Log("OnClick : " + i);
                    returnIndex = i + 1;
                    Close();
                    return;
                }
            }
            GD.E_Log("버튼 인덱스를 못찿아서 에러");
        }
        else
        {
            Close();
        }
    }


    #endregion


    /// <summary>
    /// The tween calls Destroy by name on this object when it finishes. SCAILING shrinks the panel
    /// to zero in 0.2 s, and FADE fades the alpha out over 0.5 s.
    /// </summary>
    void Close()
    {
        switch (type)
        {
            case ShowAnimationType.SCAILING:
                iTween2.ScaleTo(boxPanel.gameObject, iTween2.Hash("scale", new Vector3(0, 0, 1f), "time", 0.2f, "oncompletetarget", gameObject, "oncomplete", "Destroy"));
                break;
            case ShowAnimationType.FADE:
                iTween2.ColorTo(boxPanel.gameObject, iTween2.Hash("a", 0f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "Destroy"));
                break;
            default:
                break;
        }
    }

    public void Destroy()
    {
        // The lock is cleared and the box hidden before the callback runs, so the callback can open
        // the next box right away.
        isEnable = false;
        boxPanel.gameObject.SetActive(false);
        GetComponent<Canvas>().enabled = false;
        if (callback != null)
            callback(returnIndex);
        else if (callbackMsg != null)
        {
            // inputField is set only by Init for BoastMessage, which is the only type that stores
            // callbackMsg.
            callbackMsg(returnIndex, inputField.text);
        }
        // A level or Boast box's own copy goes; the shared instance stays for the next box.
        if (this != instance)
            Destroy(gameObject);
    }

    /// <summary>
    /// Closes the first MessageBox that FindObjectOfType returns.
    /// </summary>
    internal static void CloseBox()
    {
        FindObjectOfType<MessageBox>().Close();
    }

    public void OnClickScreenShot()
    {
        SoundManager.PlaySound(SoundManager.SOUND_TYPE.Shutter);
        StartCoroutine(TakeScreenshot());
    }

    /// <summary>
    /// Hides the screenshot button after one frame ends and waits for the next, so the capture does
    /// not show the button. The whole screen is read into an RGB24 texture with mipmaps.
    /// </summary>
    IEnumerator TakeScreenshot()
    {
        yield return new WaitForEndOfFrame();
        screenShotBtn.SetActive(false);
        yield return new WaitForEndOfFrame();

        GD.Log("Screen Shot!!!");
        Destroy(t2d);
        t2d = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        t2d.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
        t2d.Apply();

        Sprite screenShotImg = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0, 0), 100);
        yield return null;
        // Destroy closes the coupon box and clears the lock first, so the Boast box opened a frame
        // later is not dropped.
        Destroy();
        yield return null;
        ShowBoastMessage(string.Empty, new string[]{ "확인", "취소"}, ShowAnimationType.SCAILING, screenShotImg, Callback);
    }

    /// <summary>
    /// Index 1 is the first button ("확인"). It uploads the captured texture with the typed caption
    /// and shows the loading box; any other index does nothing.
    /// </summary>
    public void Callback(int index, string msg)
    {
        if (index == 1)
        {
            SingleTon<SNSManager>.instance.UpLoadImage(t2d, false, msg);
            LoadingBox.Show();
        }
        else
        {
        }
    }

}
