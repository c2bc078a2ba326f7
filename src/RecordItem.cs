/*
 * Shows one past-match record with the opponent's name, IQ, country, picture, date and IQ change,
 * and starts a rematch from it. Awake caches the UI parts, Set stores the record and fills them,
 * and SetIQ picks the result-box sprite and whether the challenge button appears. Unlike RankItem,
 * a challenge sends a single match-data request with the stored group number. A good reply hands
 * opponent and game data to the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class RecordItem : MonoBehaviour
{

    int seq;        // 번호
    string group_NO;// 그룹 넘버

    string country; // 국가
    string picUrl;  // 사진
    string nick;    // 닉네임
    int iq;         // 아이큐
    int ListType;   // 리스트 타입

    Image imageProfile;     // 프로필 이미지
    Image imageContry;      // 국가

    Text textName;          // 이름
    Text textIq;            // 아이큐
    Text textWL;            // 승패
    Text textDate;          // 날짜

    Image imageWLBox;       // 팀 배경색

    Button button;          // 대전 버튼버튼

    #region IBox
    void Awake()
    {
        imageProfile = transform.FindChild("Panel_Bottom").FindChild("Panel_Profile").FindChild("Image_Mask").FindChild("Image_Photo").GetComponent<Image>();

        imageContry = transform.FindChild("Panel_Bottom").FindChild("Image_Country").GetComponent<Image>();

        textName = transform.FindChild("Panel_Bottom").FindChild("Text_Name").GetComponent<Text>();
        textIq = transform.FindChild("Panel_Bottom").FindChild("Panel_IQ").FindChild("Text_IQ").GetComponent<Text>();
        textWL = transform.FindChild("Panel_Bottom").FindChild("Panel_WL").FindChild("Text_WL").GetComponent<Text>();

        imageWLBox = transform.FindChild("Panel_Bottom").FindChild("Panel_WL").GetComponent<Image>();

        textDate = transform.FindChild("Panel_Top").GetComponent<Text>();
        button = transform.FindChild("Panel_Bottom").FindChild("Button").GetComponent<Button>();
    }

    /// <param name="ListType">타입</param>
    /// <param name="seq">번호</param>
    /// <param name="country">국가</param>
    /// <param name="picUrl">사진</param>
    /// <param name="nick">닉네임</param>
    /// <param name="iq">아이큐</param>
    /// <param name="mathcIq">딴 아이큐</param>
    /// <param name="group_NO">그룹 번호</param>
    /// <param name="regdate">날짜</param>
    internal void Set(int ListType, int seq, string country, string picUrl, string nick, int iq, int mathcIq, string group_NO, string regdate)
    {
        // Set relies on Awake having run, since it writes to the components cached there; mathcIq
        // is shown as plain text by SetIQ and also decides the button.
        this.ListType = ListType;

        this.seq = seq;
        this.group_NO = group_NO;

        this.country = country;
        this.picUrl = picUrl;
        this.nick = nick;
        this.iq = iq;
        textName.text = nick;
        textIq.text = "IQ : " + GD.Numberic(iq);

        // regdate is shown exactly as received, with no formatting.
        textDate.text = regdate;

        SetIQ(mathcIq);
        imageContry.sprite = GD.GetCountrySprite(country);

        // The picture loads in a coroutine, so the image updates on a later frame.
        StartCoroutine(GD.LoadPicture(picUrl, delegate (Sprite sprite)
        {
            imageProfile.sprite = sprite;
        }));
    }

    /// <summary>
    /// ListType 1 uses record_03 and always hides the button. ListType 2 uses record_01 and any
    /// other value uses record_02; in both cases the button shows only when mathcIq is 0 or less,
    /// e.g. 0 or -5 shows it and 12 hides it.
    /// </summary>
    private void SetIQ(int mathcIq)
    {
        textWL.text = mathcIq.ToString();
        if (ListType == 1)                  // 승리한 목록
        {
            imageWLBox.sprite = Resources.Load<Sprite>("Main/Image/Record/record_03");
            button.gameObject.SetActive(false);
            button.interactable = false;
        }
        else if (ListType == 2)             // 자신의 정보
        {
            imageWLBox.sprite = Resources.Load<Sprite>("Main/Image/Record/record_01");
            if(mathcIq > 0)
            {
                button.gameObject.SetActive(false);
                button.interactable = false;
            }
            else
            {
                button.gameObject.SetActive(true);
                button.interactable = true;
            }
        }
        else                                        // 패배한 경우
        {
            imageWLBox.sprite = Resources.Load<Sprite>("Main/Image/Record/record_02");
            if (mathcIq > 0)
            {
                button.gameObject.SetActive(false);
                button.interactable = false;
            }
            else
            {
                button.gameObject.SetActive(true);
                button.interactable = true;
            }
        }
    }

    /// <summary>
    /// 대전 버튼 클릭 이벤트
    /// </summary>
    public void OnClickChallenge()
    {
        // Players under grade 3 only get a message.
        if (GD.PlayerInfoData.Grade < 3)
        {
            MessageBox.ShowMessage(LocalizeString.Get("3레벨 미만 불가"), new string[] { "확인" }, MessageBox.ShowAnimationType.SCAILING, null);
        } else
        {
            LoadingBox.Show();
            // Uses the seq and group_NO saved by Set, so Set must have run first.
            SingleTon<NetworkManager>.instance.PostRequestMachData(
                seq,
                group_NO,
                Callback);  //랭킹도전하기
        }
    }

    /// <summary>
    /// On a reply that passes CheckReturnData, fills the shared scene hand-off data, including
    /// whatever profile sprite is loaded at this moment, and loads the game scene; otherwise hides
    /// the loading box and shows a message.
    /// </summary>
    public void Callback(JsonData jsonData)
    {
        if (CheckReturnData(jsonData))
        {
            GD.DeliveryToGameSceneData.mode = GD.DeliveryToGameSceneData.MODE.MATCH;
            GD.DeliveryToGameSceneData.uCounrty = country;
            GD.DeliveryToGameSceneData.userName = nick;
            GD.DeliveryToGameSceneData.iQ = iq;
            GD.DeliveryToGameSceneData.pic = imageProfile.sprite;
            GD.DeliveryToGameSceneData.seq = seq;
            GD.DeliveryToGameSceneData.groupNO = group_NO;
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

    /// <summary>
    /// Accepts a bare object or an array, reading only the first element of an array. Returns true
    /// only when flag is the string "0"; any exception, such as a missing flag key, is logged and
    /// counted as failure.
    /// </summary>
    private bool CheckReturnData(JsonData jsonData)
    {
        try
        {
            if (jsonData.IsArray)
            {
                jsonData = JsonMapper.ToObject(jsonData[0].ToJson());
            }
            if (jsonData["flag"].ToString().Equals("0"))
            {
                return true;
            }
            else
                return false;
        }
        catch (System.Exception e)
        {
            GD.E_Log(e.ToString());
            return false;
        }
    }
    #endregion
}
