/*
 * Runs the match panel as a sliding panel. Sliding in clears the panel and starts the signal
 * animation. Once the slide finishes, a player below grade 3 sees a refusal; anyone else triggers
 * an opponent search. The opponent reply is stored in fields, their picture is loaded, and a
 * mosaic coroutine reveals it from coarse to full resolution, after which match data is requested.
 * Only when that data has filled GD.DeliveryToGameSceneData does the button become usable to start
 * the game scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;

public class MatchUIManager : SingleTon<MatchUIManager>, ISlideHandler
{

    Image imageMojaic;//이미지 픽셀 처리하기 위한 이미지
    Sprite sprite;//픽셀 처리할때 스프라이트 이미지를 텍스처로 바꾸기 위해
    /// <summary>
    /// The one running picture-load or mosaic coroutine, kept so that sliding out can stop it.
    /// </summary>
    IEnumerator coroutine;

    Text textName;//이름
    Text texRank;//순위
    Text texIQ;//IQ

    /// <summary>
    /// Opponent texts held back until the mosaic starts, so they appear together with the picture.
    /// </summary>
    string strName;
    string strRank;
    string strIq;

    GameObject Panel_Message;//사용자 고르고 있는 메시지 보여주기 위한 패널
    Text textMessage;
    Button button;//이미지 픽셀 처리가 끝나면 활성화 됨

    Transform tansformSignal;//신호보내는 UI이미지

    //Callback 패킷
    int seq;
    string country;
    string picUrl;
    string nick;
    int iq;
    int mathcIq;
    string group_NO;
    string regdate;


    void Awake()
    {
        imageMojaic = transform.FindChild("Panel").FindChild("Panel_MatchUser").FindChild("Panel_Profile").FindChild("Image_Mask").FindChild("Image_Profile").GetComponent<Image>();
        textName = transform.FindChild("Panel").FindChild("Panel_MatchUser").FindChild("Text_Name").GetComponent<Text>();
        texRank = transform.FindChild("Panel").FindChild("Panel_MatchUser").FindChild("Panel_Info").FindChild("Text_Rank2").GetComponent<Text>();
        texIQ = transform.FindChild("Panel").FindChild("Panel_MatchUser").FindChild("Panel_Info").FindChild("Text_IQ2").GetComponent<Text>();

        Panel_Message = transform.FindChild("Panel").FindChild("Panel_Message").gameObject;
        textMessage = Panel_Message.transform.FindChild("Text").GetComponent<Text>();
        button = transform.FindChild("Panel").FindChild("Panel_MatchUser").FindChild("Button").GetComponent<Button>();

        tansformSignal = transform.FindChild("Panel").FindChild("Image_Map");
    }

    public GameObject GetSlidingObject()
    {
        return gameObject;
    }

    public int GetTopType()
    {
        // Returns the constant 2 to the sliding system.
        return 2;
    }

    public void SlidingStart(bool slideIn)
    {
        if (slideIn)
        {
            // Reset on every slide-in so a previous opponent's picture, texts and enabled button
            // never carry over.
            sprite = Resources.Load<Sprite>("Common/Image/empty");
            imageMojaic.sprite = sprite;
            textName.text= string.Empty;
            texRank.text= string.Empty;
            texIQ.text = string.Empty;
            Panel_Message.SetActive(false);
            button.interactable= false;
            PlaySignal();
        }
        else
        {
            // Sliding out stops a picture load or mosaic still in progress.
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
        }
    }

    public void SlidingFinish(bool slideIn)
    {
        if (slideIn)
        {
            //3레벨 미만 대전 불가
            if (GD.PlayerInfoData.Grade < 3)
            {
                textMessage.text = LocalizeString.Get("3레벨 미만 불가", true);
                Panel_Message.SetActive(true);
                return;
            }

            textMessage.text = LocalizeString.Get("대전을 구성중입니다.", true);
            Panel_Message.SetActive(true);
            SingleTon<NetworkManager>.instance.PostFindMatchUser(Callback);
        }
    }
    /// <summary>
    /// Same steps as a slide-in followed by a finished slide, run in one call.
    /// </summary>
    internal void ResumeMainScene()
    {
        sprite = Resources.Load<Sprite>("Common/Image/empty");
        imageMojaic.sprite = sprite;
        textName.text = string.Empty;
        texRank.text = string.Empty;
        texIQ.text = string.Empty;
        Panel_Message.SetActive(false);
        button.interactable = false;
        PlaySignal();
        //3레벨 미만 대전 불가
        if (GD.PlayerInfoData.Grade < 3)
        {
            textMessage.text = LocalizeString.Get("3레벨 미만 불가", true);
            Panel_Message.SetActive(true);
            return;
        }

        textMessage.text = LocalizeString.Get("대전을 구성중입니다.", true);
        Panel_Message.SetActive(true);
        SingleTon<NetworkManager>.instance.PostFindMatchUser(Callback);
    }

    internal void PlaySignal()
    {
        foreach (Transform item in tansformSignal)
        {
            // Each child of the map image must have a SignalImage component.
            item.GetComponent<SignalImage>().Play();
         }
            
    }
    public void Callback(JsonData item)
    {
        // Drops a reply that arrives after the player has left the match tab.
        if (SingleTon<StateManager>.instance.GetMinorState() != StateManager.MINOR_STATE.MATCH)
        {
            return;
        }
        // Flag "0" means an opponent was found; any other flag leaves the searching message in
        // place.
        if (item["flag"].ToString().Equals("0"))//정상
        {
            seq = int.Parse(item["Seq"].ToString());
        country = item["uCountry"].ToString();
            picUrl = item["PicURL"].ToString();
            nick = item["UserNIck"].ToString();
            iq = int.Parse(item["IQ"].ToString());
            mathcIq = int.Parse(item["MatchIQ"].ToString());
            group_NO = item["Group_NO"].ToString();
            regdate = item["Regdate"].ToString();
            strRank = item["Rank"].ToString();
            //문자열 셋팅
            coroutine = GD.LoadPicture(picUrl, Callback);
            StartCoroutine(coroutine);

            strName = nick;
            strIq = GD.Numberic(iq);
        }
    }

    public void Callback(Sprite sprite)
    {
        this.sprite = sprite;
        //로딩이 완성됐어! 몇몇 글자들 셋팅하고 모자이크 시작
        coroutine=mojaic();
        StartCoroutine(coroutine);

    }
    IEnumerator mojaic() //모자이크
    {
        Texture2D texture = sprite.texture;
        yield return new WaitForSeconds(0.5f);
        Panel_Message.SetActive(false);
        textName.text = strName;//이름
        texRank.text = strRank;//순위
        texIQ.text = strIq;//IQ
        // The mosaic side grows by 1 plus a tenth of itself: 1, 2, …, 10, 12, 14, 16, 18, 20, 23,
        // … until it reaches the texture width, one step every 0.1 seconds.
        for (int i = 1; i < sprite.texture.width; i = i + 1 + (int)(i * 0.1f))
        {
            yield return new WaitForSeconds(0.1f);
            Texture2D t2d = new Texture2D(i, i);
            // Point filtering keeps the enlarged cells sharp-edged instead of blurred.
            t2d.filterMode = FilterMode.Point;
            for (int j = 0; j < i; j++)
                for (int k = 0; k < i; k++)
                {
                    // Samples the centre of each cell. For example, width 100, i 4 and j 1 give 25
                    // + 12 = 37.
                    int x = (texture.width * j) / i + texture.width / (i * 2);
                    int y = (texture.height * k) / i + texture.height / (i * 2);
                    t2d.SetPixel(j, k, texture.GetPixel(x, y));
                }
            t2d.Apply();
            this.imageMojaic.sprite= Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0, 0),100.0f);
        }
        yield return new WaitForSeconds(0.1f);
        Texture2D newTexture = Instantiate(texture);
        // After the last coarse step the full picture is shown.
        this.imageMojaic.sprite = Sprite.Create(texture, new Rect(0, 0, sprite.texture.width, sprite.texture.height), new Vector2(0, 0), 100.0f);
        yield return new WaitForSeconds(0.2f);
        // Match data is requested only after the reveal, so the start button stays disabled until
        // then.
        SingleTon<NetworkManager>.instance.PostRequestMachData(seq,group_NO,CallbackMach);
        coroutine = null;
    }

    public void CallbackMach(JsonData jsonData)
    {
        if (GD.CheckReturnData(jsonData))//게임데이터를 받아왔어
        {
            // Everything the game scene needs for a match is stored in GD.DeliveryToGameSceneData
            // before the button is enabled.
            GD.DeliveryToGameSceneData.mode = GD.DeliveryToGameSceneData.MODE.MATCH;

            GD.DeliveryToGameSceneData.uCounrty = country;
            GD.DeliveryToGameSceneData.userName = nick;
            GD.DeliveryToGameSceneData.iQ = iq;
            GD.DeliveryToGameSceneData.pic = sprite;
            GD.DeliveryToGameSceneData.seq = seq;
            GD.DeliveryToGameSceneData.groupNO = group_NO;
            GD.DeliveryToGameSceneData.gameData = jsonData;
            button.interactable = true;
        }
        else
        {
            // On failure the button stays disabled, so this match cannot be started.
            print("데이터 전송 실패");
            LoadingBox.Hide();
            MessageBox.ShowMessage(LocalizeString.Get("대전 데이타 받는데 실패하였습니다.", true), new string[] { LocalizeString.Get("확인", true) }, MessageBox.ShowAnimationType.SCAILING, null);
            return;
        }
        // 이미지 모자이크 끝나면 버튼 누를 수 있음.
    }

    public void OnClickButton()
    {
        // Reachable only after CallbackMach has enabled the button and filled the delivery data.
        GD.LoadGameScene();
        //버튼 누르면 게임 씬으로 넘어가도록.
    }
}
