/*
 * Shows one player row of the ranking list and runs a two-request challenge flow from it. Init
 * picks the own-player or other-player layout and caches its components; Set then fills them and
 * decides whether the challenge button appears. A challenge first asks the server to match the
 * shown user and keeps the returned group number. It then requests match data with that number,
 * and on success hands opponent and game data to the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class RankItem : MonoBehaviour {

    // 데이타
    int seq;        // 번호
    string country; // 국가
    string picUrl;  // 사진
    string nick;    // 닉네임
    int iq;         // 아이큐
    string Group_NO;     // 그룹 넘버



    // UI
    Image imageProfile;     // 프로필 이미지
    Image imageContry;      // 국가

    Text textName;          // 이름
    Text textIq;            // 아이큐
    Text textRank;          // 순위
    Text textGrade;         // 레벨

    Text textPoint;         // 포인트

    Button button;          // 대전 버튼

    private bool isMy;
    /// <summary>
    /// Must run before Set. The button is looked up only for other players' rows, so Set touches it
    /// only when isMy is false.
    /// </summary>
    internal void Init(bool isMy )
    {
        this.isMy = isMy;
        transform.FindChild("Panel_Other").gameObject.SetActive(!isMy);
        transform.FindChild("Panel_My").gameObject.SetActive(isMy);
        if( isMy)
        {
            textName = transform.FindChild("Panel_My").FindChild("Panel_Info").FindChild("Text_Name").GetComponent<Text>();
            textGrade = transform.FindChild("Panel_My").FindChild("Panel_Info").FindChild("Text_Grade").GetComponent<Text>();
            textIq = transform.FindChild("Panel_My").FindChild("Panel_Point").FindChild("Panel_IQ").FindChild("Panel_Right").FindChild("Text_IQ").GetComponent<Text>();
            textPoint = transform.FindChild("Panel_My").FindChild("Panel_Point").FindChild("Panel_Point").FindChild("Panel_Right").FindChild("Text_Point").GetComponent<Text>();
        }
        else
        {
            textName = transform.FindChild("Panel_Other").FindChild("Panel_Info").FindChild("Text_Name").GetComponent<Text>();
            textGrade = transform.FindChild("Panel_Other").FindChild("Panel_Info").FindChild("Text_Grade").GetComponent<Text>();
            textIq = transform.FindChild("Panel_Other").FindChild("Panel_Info").FindChild("Panel_Point").FindChild("Panel_IQ").FindChild("Panel_Right").FindChild("Text_IQ").GetComponent<Text>();
            textPoint = transform.FindChild("Panel_Other").FindChild("Panel_Info").FindChild("Panel_Point").FindChild("Panel_Point").FindChild("Panel_Right").FindChild("Text_Point").GetComponent<Text>();

            button = transform.FindChild("Panel_Other").FindChild("Button").GetComponent<Button>();

        }

        imageProfile = transform.FindChild("Panel_Profile").FindChild("Image_Mask").FindChild("Image_Photo").GetComponent<Image>();

        textRank = transform.FindChild("Text_Rank").GetComponent<Text>();
        imageContry = transform.FindChild("Image_Contry").GetComponent<Image>();
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    internal void Set(int RankNo, int seq, string country, string picUrl, string nick, int iq, string grade, string LvText, int RankPoint, bool isNoBtn = false)
    {
        this.seq = seq;
        this.country = country;
        this.nick = nick;
        this.iq = iq;

        textRank.text = RankNo.ToString();
        // The picture loads in a coroutine, so the profile image may still hold the prefab's
        // sprite when CallbackMatch reads it.
        StartCoroutine(GD.LoadPicture(picUrl, delegate (Sprite sprite)
        {
            imageProfile.sprite = sprite;
        }));

        textName.text = nick;
        textIq.text = GD.Numberic(iq);
        textPoint.text = GD.Numberic(RankPoint);
        // E.g. grade 5 with a localized level text L gives "L(Lv:5)".
        textGrade.text = string.Format("{0}(Lv:{1})", LocalizeString.Get( LvText), grade);


        imageContry.sprite = GD.GetCountrySprite(country);

        if (!isMy)
        {
            // Hidden for players with fewer rank points than the local player, or when isNoBtn is
            // set; e.g. with a local RankPoint of 1200, a row of 1000 hides it while 1200 or 1500
            // shows it.
            if(RankPoint < GD.PlayerInfoData.RankPoint || isNoBtn)
            {
                button.interactable = false;
                button.gameObject.SetActive(false);
            }
            else
            {
                button.interactable = true;
                button.gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// 대전 버튼 클릭 이벤트
    /// </summary>
    public void OnClickChallenge()
    {
        // Players under grade 3 get a message and no request is sent.
        if (GD.PlayerInfoData.Grade < 3)
        {
            MessageBox.ShowMessage(LocalizeString.Get("3레벨 미만 불가"), new string[] { "확인" }, MessageBox.ShowAnimationType.SCAILING, null);
        }
        else
        {
            LoadingBox.Show();
            SingleTon<NetworkManager>.instance.PostRankMatchUser(
                seq,
                CallbackChallenge);
        }

    }

    /// <summary>
    /// First step of the challenge. The reply must pass GD.CheckReturnData and carry Group_NO,
    /// which is stored in the field because CallbackMatch passes it on to the game scene. Any
    /// failure hides the loading box, shows a message and ends the flow.
    /// </summary>
    public void CallbackChallenge(JsonData jsonData)
    {
        if (GD.CheckReturnData(jsonData))
        {
            try
            {
                Group_NO = jsonData["Group_NO"].ToString();
                Debug.Log(jsonData.ToJson().ToString());
            }
            catch (System.Exception e)
            {
                GD.E_Log(e.ToString());
                GD.Log("데이터 전송 실패");
                LoadingBox.Hide();
                MessageBox.ShowMessage(LocalizeString.Get("대전 데이타 받는데 실패하였습니다."), new string[] { LocalizeString.Get("확인") }, MessageBox.ShowAnimationType.SCAILING, null);
                return;
            }

            // Second request, sent only after Group_NO was read successfully.
            SingleTon<NetworkManager>.instance.PostRequestMachData(
                seq,
                Group_NO,
                CallbackMatch);  //랭킹도전하기
        }
        else
        {
            GD.Log("데이터 전송 실패");
            LoadingBox.Hide();
            MessageBox.ShowMessage(LocalizeString.Get("대전 데이타 받는데 실패하였습니다."), new string[] { LocalizeString.Get("확인") }, MessageBox.ShowAnimationType.SCAILING, null);
        }
    }
    /// <summary>
    /// Fills the shared scene hand-off data with the opponent's country, name, IQ, current profile
    /// sprite, ids and the raw match reply, then loads the game scene; the loading box is hidden
    /// only on the failure path.
    /// </summary>
    public void CallbackMatch(JsonData jsonData)
    {
        if (GD.CheckReturnData(jsonData))
        {
            GD.DeliveryToGameSceneData.mode = GD.DeliveryToGameSceneData.MODE.MATCH;
            GD.DeliveryToGameSceneData.uCounrty = country;
            GD.DeliveryToGameSceneData.userName = nick;
            GD.DeliveryToGameSceneData.iQ = iq;
            GD.DeliveryToGameSceneData.pic = imageProfile.sprite;
            GD.DeliveryToGameSceneData.seq = seq;
            GD.DeliveryToGameSceneData.groupNO = Group_NO;
            GD.DeliveryToGameSceneData.gameData = jsonData;
            GD.LoadGameScene();
        }
        else
        {
            print("데이터 전송 실패");
            LoadingBox.Hide();
            MessageBox.ShowMessage(LocalizeString.Get("대전 데이타 받는데 실패하였습니다."), new string[] { "확인" }, MessageBox.ShowAnimationType.SCAILING, null);
        }
    }
}
