/*
 * Shows one friend-ranking row and runs a two-step challenge request from it. Set fills the row
 * and decides whether the challenge button is available. OnClickChallenge first asks the server
 * for a group number for this friend's seq. CallbackChallenge then requests the match data with
 * that seq and group. CallbackMatch copies the row's data into the static DeliveryToGameSceneData
 * and loads the game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendItem : MonoBehaviour
{
    int seq;
    string country;
    string picUrl;
    string nick;
    int iq;
    Image imageProfile;
    Image imageContry;
    Image imageRank;
    Text textName;
    Text textIq;
    Text textRank;
    Text textGrade;
    Text textPoint;
    Button button;
    Image imageBorder;

    bool isMy;

    string Group_NO;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// isMy is stored here, so it must be set before Set reads it to choose the button state.
    /// </summary>
    internal void Init(bool isMy)
    {
        this.isMy = isMy;
        textName = transform.FindChild("Text_Name").GetComponent<Text>();
        textIq = transform.FindChild("Panel_IQ").FindChild("Text_IQ").GetComponent<Text>();
        imageProfile = transform.FindChild("Panel_Profile").FindChild("Image_Mask").FindChild("Image_Photo").GetComponent<Image>();
        textRank = transform.FindChild("Text_Rank").GetComponent<Text>();
        imageContry = transform.FindChild("Image_Contry").GetComponent<Image>();
        imageRank = transform.FindChild("Panel_Profile").GetComponent<Image>();
        button = transform.FindChild("Button").GetComponent<Button>();
        imageBorder = transform.FindChild("Image_Border").GetComponent<Image>();
    }

    /// <summary>
    /// RankNo is shown as text and picks the medal sprite. seq, country, nick and iq are kept for
    /// the match hand-off.
    /// </summary>
    internal void Set(int RankNo, int seq, string country, string picUrl, string nick, int iq, string grade, string LvText, int RankPoint)
    {
        this.seq = seq;
        this.country = country;
        this.nick = nick;
        this.iq = iq;
        textRank.text = RankNo.ToString();
        StartCoroutine(GD.LoadPicture(picUrl, (sprite) => imageProfile.sprite = sprite));
        textName.text = nick;
        textIq.text = "IQ. " + GD.Numberic(iq);
        imageContry.sprite = GD.GetCountrySprite(country);
        // The player's own row never offers a challenge and shows its border instead.
        if (isMy)
        {
            button.gameObject.SetActive(false);
            button.interactable = false;
            imageBorder.enabled = true;
        }
        else if (RankNo > GD.PlayerInfoData.rank)
        {
            button.gameObject.SetActive(false);
            button.interactable = false;
        }
        else
        {
            button.gameObject.SetActive(true);
            button.interactable = true;
        }

        // Only ranks 1 to 3 replace the profile frame sprite. Other ranks keep whatever sprite the
        // prefab already has.
        if (RankNo == 1)
        {
            imageRank.sprite = Resources.Load<Sprite>("Main/Image/Friend/friendrank_1");
        }
        else if (RankNo == 2)
        {
            imageRank.sprite = Resources.Load<Sprite>("Main/Image/Friend/friendrank_2");
        }
        else if (RankNo == 3)
        {
            imageRank.sprite = Resources.Load<Sprite>("Main/Image/Friend/friendrank_3");
        }
    }

    public void OnClickChallenge()
    {
        // Grades below 3 get a message box and no request is sent.
        if (GD.PlayerInfoData.Grade < 3)
        {
            MessageBox.ShowMessage(LocalizeString.Get("3레벨 미만 불가", true), new string[] { "확인" }, MessageBox.ShowAnimationType.SCAILING, null);
            return;
        }
        LoadingBox.Show();
        SingleTon<NetworkManager>.instance.PostRankMatchUser(seq, CallbackChallenge);
    }

    /// <summary>
    /// The first step needs Group_NO from the reply. If reading it throws, the loading box closes,
    /// an error is shown, and the second request is never sent.
    /// </summary>
    public void CallbackChallenge(LitJson.JsonData jsonData)
    {
        if (GD.CheckReturnData(jsonData))
        {
            try
            {
                Group_NO = jsonData["Group_NO"].ToString();
            }
            catch (System.Exception ex)
            {
                GD.E_Log(ex.ToString());
                GD.Log("데이터 전송 실패");
                LoadingBox.Hide();
                MessageBox.ShowMessage(LocalizeString.Get("대전 데이타 받는데 실패하였습니다.", true), new string[] { LocalizeString.Get("확인", true) }, MessageBox.ShowAnimationType.SCAILING, null);
                return;
            }
            // The group number read above is sent together with seq, and CallbackMatch reuses it.
            SingleTon<NetworkManager>.instance.PostRequestMachData(seq, Group_NO, CallbackMatch);
        }
        else
        {
            GD.Log("데이터 전송 실패");
            LoadingBox.Hide();
            MessageBox.ShowMessage(LocalizeString.Get("대전 데이타 받는데 실패하였습니다.", true), new string[] { LocalizeString.Get("확인", true) }, MessageBox.ShowAnimationType.SCAILING, null);
        }
    }

    public void CallbackMatch(LitJson.JsonData jsonData)
    {
        if (GD.CheckReturnData(jsonData))
        {
            GD.DeliveryToGameSceneData.mode = GD.DeliveryToGameSceneData.MODE.MATCH;
            GD.DeliveryToGameSceneData.uCounrty = country;
            GD.DeliveryToGameSceneData.userName = nick;
            GD.DeliveryToGameSceneData.iQ = iq;
            // This passes whatever sprite the photo image holds right now. If the download in Set
            // has not finished, that is not the friend's photo.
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
            MessageBox.ShowMessage(LocalizeString.Get("대전 데이타 받는데 실패하였습니다.", true), new string[] { "확인" }, MessageBox.ShowAnimationType.SCAILING, null);
        }
    }
}
