/*
 * Runs the login screen. On start it fetches a version and settings record from a gate service. If
 * the server is newer, it sends the player to the store; otherwise it reveals the login buttons.
 * Guest login, OnLoginSNS and OnLoginNaver all end the same way: they fill GD.SnsData, post a
 * login with OnLoginFinished as callback and switch to LOADING. A successful login stores account
 * data, picks the nickname or loading screen, and requests pentagon scores, which DrawFendagon
 * turns into a sprite over several frames. Any parse failure in these replies shows a network
 * error whose only choice exits.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using System.IO;

/// <summary>
/// 로그인 매니져
/// Manager of login
/// </summary>
public class LoginManager : SingleTon<LoginManager>
{
    /// <summary>
    /// Found once in Awake; InitButtonCoroutine activates them only after the version check lets
    /// the player in.
    /// </summary>
    GameObject  buttonFacebook;
    GameObject  buttonGoogle;
    GameObject buttonNaver;
    GameObject buttonGuest;

    /// <summary>
    /// Becomes true only when the server version is not newer than the client; InitButtonCoroutine
    /// polls it every frame.
    /// </summary>
    bool inited=false;

    /// <summary>
    /// Guards Start so that a repeated call does not send a second gate request.
    /// </summary>
    bool started = false;

    void Awake()
    {
        // Each lookup walks Panel_Login by name, so renaming a child in the scene breaks Awake.
        buttonFacebook = transform.FindChild("Panel_Login").FindChild("Button_Facebook").gameObject;
        buttonGoogle = transform.FindChild("Panel_Login").FindChild("Button_GooglePlus").gameObject;
        buttonNaver = transform.FindChild("Panel_Login").FindChild("Button_Naver").gameObject;
        buttonGuest = transform.FindChild("Panel_Login").FindChild("Button_Guest").gameObject;
    }

    void Start()
    {
        if (started == true)
        {
            return;
        }
        started = true;


        // The gate request is a coroutine, so Start returns at once and the rest happens when the
        // download completes.
        StartCoroutine(LoadGate());
    }

    IEnumerator LoadGate() // 서버버전을 받는다.
    {
        WWW www = new WWW("http://www.zenravan.example/PSBrain/Gate_A.asp");
        yield return www;
        GD.Log("www text : " + www.text);
        // A missing key or a non-numeric version below throws into the catch, which shows the
        // network error.
        try
        {
            JsonData jsonVersion = JsonMapper.ToObject(www.text);
            // cPost is kept in GD for later use by other code.
            GD.cPost = jsonVersion["cPost"].ToString();
            GD.serverVersion = int.Parse(jsonVersion["ver"].ToString());
            // For example, server 5 and client 4 shows the update prompt and the buttons never
            // appear; server 4 and client 4 goes on to login.
            if (GD.serverVersion > GD.clientVersion)
            {
                MessageBox.ShowMessage(LocalizeString.Get("ERR_VERSION", true), new string[] { LocalizeString.Get("확인", true) }, MessageBox.ShowAnimationType.SCAILING, CallbackNewVer);
            }
            else
            {
                // InitButton starts a coroutine that runs up to its first wait at once; inited is
                // still false then, so the buttons appear on the next frame, after the next line
                // has set the flag.
                SingleTon<LoginManager>.instance.InitButton();
                inited = true;
            }
            // The event banner is independent of the version result and needs both the event flag
            // "1" and a Korean country code in either case.
            if (jsonVersion["event"].ToString().Equals("1"))
            {
                if (GD.GetCountryCode().Equals("kr") || GD.GetCountryCode().Equals("KR"))
                {

                    DateTime nowTime = DateTime.Now;

                    int lastPopupDay = PlayerPrefs.GetInt("LastPopupDay", 0);
                    // Whole days since the start of year 1 in local time, so each calendar day has
                    // its own number and the banner shows at most once per day.
                    int today = (int)(nowTime.Ticks / TimeSpan.TicksPerDay);
                    // The day counted from year 1 is stored, so the banner shows once per calendar
                    // day, and again on the same day of a later month.
                    if (lastPopupDay != today)
                    {
                        string imgurl = "";
                        imgurl = jsonVersion["imgurl"].ToString();
                        MessageBox.ShowEventBanner(imgurl);
                        // Saving today's number after showing suppresses further banners until the
                        // day number changes.
                        PlayerPrefs.SetInt("LastPopupDay", today);
                    }
                }
            }

        }
        catch (Exception e)
        {
            GD.E_Log(e.ToString());
            // GD.CallbackExit is passed as the dialog callback, so confirming the error leaves the
            // game.
            MessageBox.ShowMessage(LocalizeString.Get("EXIT_ERR_NETWORK", true), new string[] { LocalizeString.Get("확인", true) }, MessageBox.ShowAnimationType.SCAILING, GD.CallbackExit);
        }

    }

    public static void CallbackNewVer(int i) //0확인
    {
        // The button index is ignored: confirming opens the store page and quits.
        Application.OpenURL("market://details?id=com.ralvanex.brainmaker");
        Application.Quit();
    }
	// Update is called once per frame
	void Update () 
    {
	    
	}

    public void OnClickNaverButton()
    {
        SingleTon<SNSPlugin>.instance.Login_Naver();
    }
    public void OnClickFacebookButton()
    {
        SingleTon<SNSManager>.instance.SnsLogin(Soomla.Profile.Provider.FACEBOOK, string.Empty);
    }
    public void OnClickGoogleplusButton()
    {
        SingleTon<SNSManager>.instance.SnsLogin(Soomla.Profile.Provider.GOOGLE, string.Empty);
    }
    /// <summary>
    /// Only logs the index it receives.
    /// </summary>
    public void Callback(int index) //0:취소, 1:facebook, 2:네이버, 3:googlePlus
    {
        GD.Log("call back OK : " + index);
    }

    public void OnClickGuestButton()
    {
        // Guest login needs no provider id; only the login type is set before posting.
        GD.SnsData.LoginType = GD.LOGIN_TYPE.GUEST;
        SingleTon<NetworkManager>.instance.PostLogin(OnLoginFinished);
        // LOADING is entered right after the request is sent, before the reply arrives.
        SingleTon<StateManager>.instance.SetState(StateManager.MAJOR_STATE.LOADING);
    }

    #region 서버통신
    public void OnLoginFinished(JsonData returnData)
    {
        GD.Log("LoginFinished");
        try
        {
            GD.Log(returnData["flag"].ToString());
            // Flag "0" means success; anything else, or a missing flag, ends in the exit dialog.
            if (returnData["flag"].ToString().Equals("0"))
            {
                GD.LoginData.SetData(returnData);
                GD.Log(GD.LoginData.GetLog());
                // An empty nickname sends the player to the nickname screen instead of finishing
                // the loading screen.
                if (GD.LoginData.UserNick.Equals(string.Empty))
                {
                    //닉변경창으로 이동
                    SingleTon<StateManager>.instance.SetState(StateManager.MAJOR_STATE.SET_NICK);
                }
                else
                {
                    SingleTon<LoadingUIManager>.instance.LoginOk();
                }
                // Pentagon data is requested on every successful login, whichever screen was
                // chosen above.
                SingleTon<NetworkManager>.instance.PostRequestFenta(CallbackFenta);
            }
            else 
            {
                // Reading ReturnValue throws if it is absent, which reaches the catch and shows
                // the same dialog.
                GD.E_Log("로그인 실패 return code : " + returnData["ReturnValue"].ToString());
                MessageBox.ShowMessage(LocalizeString.Get("EXIT_ERR_NETWORK", true), new string[] { LocalizeString.Get("확인", true) }, MessageBox.ShowAnimationType.SCAILING, GD.CallbackExit);
            }
        }
        catch (Exception e)
        {
            GD.E_Log(e.ToString());
            MessageBox.ShowMessage(LocalizeString.Get("EXIT_ERR_NETWORK", true), new string[] { LocalizeString.Get("확인", true) }, MessageBox.ShowAnimationType.SCAILING, GD.CallbackExit);
        }
    }
    public void CallbackGameList(JsonData returnData) //2.	JSON LIST_NEW 게임 좀 보자(게임정보)
    {
    }
    public void CallbackFenta(JsonData returnData) //4.	JSON DNA_RATING (펜타곤 데이터)
    {
        try
        {
            // All six scores must parse as integers; one bad value skips the drawing and goes to
            // the catch.
            int ps = int.Parse(returnData["PS"].ToString());
            int pm = int.Parse(returnData["PM"].ToString());
            int pj = int.Parse(returnData["PJ"].ToString());
            int po = int.Parse(returnData["PO"].ToString());
            int pc = int.Parse(returnData["PC"].ToString());
            int IQ = int.Parse(returnData["IQ"].ToString());

            // DrawFendagon first waits a frame, so TrainningUIManager.SetData on the next line
            // always runs before any drawing.
            StartCoroutine(DrawFendagon(ps, pm, pj, po, pc));
            //펜타곤에 데이터 삽입
            TrainningUIManager.SetData(IQ, ps, pm, pj, po, pc);
        }
        catch (Exception e)
        {
            GD.E_Log(e.ToString());
            // On failure the pentagon is still reported done and the loading box hidden, so the
            // loading flow does not hang.
            SingleTon<LoadingUIManager>.instance.FentagonOk();
            if (GD.currentScene == GD.E_Scene.Game && SingleTon<StateManager>.instance.GetMajorState() == StateManager.MAJOR_STATE.MAIN && SingleTon<StateManager>.instance.GetMinorState() == StateManager.MINOR_STATE.TRAINNING)
            {
                TrainningUIManager.PingPong();
            }
            LoadingBox.Hide();
        }
    }

    /// <summary>
    /// Draws the score pentagon into a 700 by 700 texture as five triangles fanned out from the
    /// centre point, then hands the sprite to the training UI.
    /// </summary>
    IEnumerator DrawFendagon(int ps, int pm, int pj, int po, int pc)
    {
        yield return null;
        int textureW = 700;
        int textureH = 700;
        // Offset that moves the pentagon's points, which are relative to the middle, into texture
        // coordinates: (350, 350).
        Vector2 v2 = new Vector2(textureW / 2, textureH / 2);
        float backgroundTransparency = 0.0f;
        float foregroundTransparency = 1.0f;
        Color col = Color.red;
        col.a = foregroundTransparency;
        Color backCol = Color.white;
        backCol.a = backgroundTransparency;
        // ARGB32 keeps the alpha channel, so pixels outside the shape stay transparent.
        Texture2D t2d = new Texture2D(textureW, textureH, TextureFormat.ARGB32, true);


        Vector2[] point;
        point = TrainningUIManager.GetFentaPoint();
        Vector2 p0 = point[0] + v2;
        // Each vertex sits at score percent of the way from the centre to the full vertex. For
        // example, centre (0,0), full vertex (0,300) and ps 50 give (0,150), then (350,500) after
        // the offset.
        Vector2 p1 = (point[1] - point[0]) * ps / 100 + v2 + point[0];
        Vector2 p2 = (point[2] - point[0]) * pc / 100 + v2 + point[0];
        Vector2 p3 = (point[3] - point[0]) * po / 100 + v2 + point[0];
        Vector2 p4 = (point[4] - point[0]) * pj / 100 + v2 + point[0];
        Vector2 p5 = (point[5] - point[0]) * pm / 100 + v2 + point[0];


        // Each pixel is painted red if it falls in any of the five triangles, otherwise
        // transparent.
        for (int i = 0; i < textureW; i += 1)
        {
            for (int j = 0; j < textureH; j += 1)
            {
                if (CheckPixelInTri(p0, p1, p2, new Vector2(i, j)))
                    t2d.SetPixel(i, j, col);
                else if (CheckPixelInTri(p0, p2, p3, new Vector2(i, j)))
                    t2d.SetPixel(i, j, col);
                else if (CheckPixelInTri(p0, p3, p4, new Vector2(i, j)))
                    t2d.SetPixel(i, j, col);
                else if (CheckPixelInTri(p0, p4, p5, new Vector2(i, j)))
                    t2d.SetPixel(i, j, col);
                else if (CheckPixelInTri(p0, p5, p1, new Vector2(i, j)))
                    t2d.SetPixel(i, j, col);
                else
                    t2d.SetPixel(i, j, backCol);
            }
            // Yields after columns 0, 50, …, 650, fourteen times, so the 490,000 pixel tests are
            // spread across frames.
            if (i % 50 == 0)
                yield return null;
        }
        yield return null;
        // Apply uploads the pixels set above; without it the sprite would show the texture's
        // initial contents.
        t2d.Apply();
        // Pivot at the bottom-left corner, 100 pixels per unit.
        Sprite sp = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0, 0), 100.0f);
        TrainningUIManager.SetFentagon(sp);
        SingleTon<LoadingUIManager>.instance.FentagonOk();
        LoadingBox.Hide();
    }

    /// <summary>
    /// Point-in-triangle test: each value is a cross product of the vectors from p to two corners,
    /// and p is inside or on an edge when all three share a sign.
    /// </summary>
    bool CheckPixelInTri(Vector2 a, Vector2 b, Vector2 c, Vector2 p)
    {
        float ab = (a.x - p.x) * (c.y - p.y) - (c.x - p.x) * (a.y - p.y);
        float bc = (c.x - p.x) * (b.y - p.y) - (b.x - p.x) * (c.y - p.y);
        float ca = (b.x - p.x) * (a.y - p.y) - (a.x - p.x) * (b.y - p.y);

        // All three are zero only when the pixel and the corners lie on one line, for example when
        // two zero scores collapse a triangle; such pixels stay background.
        if ((ab == 0) && (bc == 0) && (ca == 0))	// 점이 전혀 없을 때(문제 상황), 무조건 false처리하기!
			return false;
        if ((ab >= 0 && bc >= 0 && ca >= 0) || (ab <= 0 && bc <= 0 && ca <= 0))
			return true;
		return false;
    }
    #endregion

    #region 소셜퍼블리싱

    /// <summary>
    /// Maps the profile's provider name to a login type: "facebook" and "google" set their type and
    /// picture address, any other provider becomes a guest login.
    /// </summary>
    internal void OnLoginSNS(Soomla.Profile.UserProfile userProfileJson) //userProfileJson정보에서 필요한 정보만 추려서 하나의 페이로드로 만든 것
    {
        GD.SnsData.ID = userProfileJson.ProfileId;
        if (userProfileJson.Provider.ToString().Equals("facebook"))
        {
            GD.SnsData.LoginType = GD.LOGIN_TYPE.FACEBOOK;
            // The Facebook picture address is built from the profile id rather than taken from the
            // profile.
            GD.SnsData.PicUrl = String.Format("https://graph.facebook.com/{0}/picture?type=large",GD.SnsData.ID);
            print(GD.SnsData.PicUrl);
		}
        else if (userProfileJson.Provider.ToString().Equals("google"))
        {
            GD.SnsData.LoginType = GD.LOGIN_TYPE.GOOLGEPLUE;
            GD.SnsData.PicUrl = userProfileJson.AvatarLink;
        }
        else
        {
            GD.SnsData.LoginType = GD.LOGIN_TYPE.GUEST;
        }

        SingleTon<NetworkManager>.instance.PostLogin(OnLoginFinished);
        SingleTon<StateManager>.instance.SetState(StateManager.MAJOR_STATE.LOADING);
    }

    /// <summary>
    /// Naver supplies the id and picture address directly; the rest matches the other login paths.
    /// </summary>
    internal void OnLoginNaver(string id, string picUrl)
    {
        GD.SnsData.ID = id;
        GD.SnsData.LoginType = GD.LOGIN_TYPE.NAVER;
        GD.SnsData.PicUrl = picUrl;
        SingleTon<NetworkManager>.instance.PostLogin(OnLoginFinished);
        SingleTon<StateManager>.instance.SetState(StateManager.MAJOR_STATE.LOADING);
    }
    #endregion

    internal void InitButton()
    {
        StartCoroutine(InitButtonCoroutine());
    }

    /// <summary>
    /// Waits frame by frame until the version check sets inited, so InitButton can be called before
    /// the flag is set.
    /// </summary>
    IEnumerator InitButtonCoroutine()
    {
        while (!inited)
        {
            yield return null;
        }
        buttonFacebook.SetActive(true);
        buttonGuest.SetActive(true);
        // The Naver button is shown only for the Korean country code, in either case.
        if (GD.countryCode.Equals("kr") || GD.countryCode.Equals("KR"))
        {
            buttonNaver.SetActive(true);
        }
    }
}
