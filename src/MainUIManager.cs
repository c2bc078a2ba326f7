/*
 * Drives the main screen's top bar and bottom menu. Awake caches every label, image and toggle by
 * its path in the hierarchy. The setters below fill them from outside. StartMain refreshes player
 * info at once and then every ten seconds while the major state is MAIN. The menu has two
 * directions: OnToggle turns a clicked toggle into a minor state on StateManager, and setToggle
 * turns a state back into toggle, cover and bottom-ad visibility.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using SimpleJSON;

/// <summary>
/// 메인매니져
/// Manager of main
/// 메인에보이는 UI제어
/// </summary>
public class MainUIManager : SingleTon<MainUIManager> {

    Text textIQ;// IQ 텍스트
    Text textRank;//랭크 텍스트
    Text textGrade;//레벨 텍스트
    Image imagePicture;//이미지
    Image imageCountry;//국가 이미지
    Text textNick;//닉네임
    Slider sliderGrade;//경험치 게이지 조정
    GameObject panelStar;//별개 옆에 플러스 생길때 오브젝트
    Text textStar;//몇개개
    Image gradePicture;

    ToggleGroup toggleGroup;
    Toggle toggleTrainig;
    Toggle toggleMatch;
    Toggle toggleRecord;
    Toggle toggleRank;
    Toggle toggleFriend;
    Toggle togglePractice;
    /// <summary>
    /// Cover over the bottom menu; hidden at Awake and shown only in the lobby state.
    /// </summary>
    GameObject hider;
    internal Transform TransformCenter;
    void Awake()
    {
        // All lookups depend on exact child names; a renamed child makes Awake throw.
        TransformCenter = transform.FindChild("Panel_Main").FindChild("Panel_Empty").transform;
        textIQ = transform.FindChild("Panel_Top").FindChild("Panel_IQ").FindChild("Panel_Content").FindChild("Text_IQ").GetComponent<Text>();
        textRank = transform.FindChild("Panel_Top").FindChild("Panel_IQ").FindChild("Panel_Content").FindChild("Text_Rank").GetComponent<Text>();
        textGrade = transform.FindChild("Panel_Top").FindChild("Panel_Grade").FindChild("Text_Name").GetComponent<Text>();
        sliderGrade = transform.FindChild("Panel_Top").FindChild("Panel_Grade").FindChild("Slider_Exp").GetComponent<Slider>();

        textStar = transform.FindChild("Panel_Top").FindChild("Panel_Photo").FindChild("Panel_Star").FindChild("Text_StarCount").GetComponent<Text>();
        panelStar = transform.FindChild("Panel_Top").FindChild("Panel_Photo").FindChild("Panel_Star").FindChild("Image_Star").gameObject;

        imagePicture = transform.FindChild("Panel_Top").FindChild("Panel_Photo").FindChild("Image_PhotoBG").FindChild("Image_Mask").FindChild("Image_Photo").GetComponent<Image>();
        imageCountry = transform.FindChild("Panel_Top").FindChild("Panel_Photo").FindChild("Image_PhotoBG").FindChild("Image_Country").GetComponent<Image>();
        textNick = transform.FindChild("Panel_Top").FindChild("Panel_Photo").FindChild("Text_Nick").GetComponent<Text>();

        toggleGroup = transform.FindChild("Panel_Bottom").FindChild("Panel_Menu").GetComponent<ToggleGroup>();

        toggleTrainig = toggleGroup.transform.FindChild("Toggle_Training").GetComponent<Toggle>();
        toggleMatch = toggleGroup.transform.FindChild("Toggle_Match").GetComponent<Toggle>();
        toggleRecord = toggleGroup.transform.FindChild("Toggle_Record").GetComponent<Toggle>();
        toggleRank = toggleGroup.transform.FindChild("Toggle_Rank").GetComponent<Toggle>();
        toggleFriend = toggleGroup.transform.FindChild("Toggle_Friend").GetComponent<Toggle>();
        togglePractice = toggleGroup.transform.FindChild("Toggle_Practice").GetComponent<Toggle>();

        gradePicture = transform.FindChild("Panel_Top").FindChild("Panel_Grade").FindChild("Image_Grade").GetComponent<Image>();

        hider = transform.FindChild("Panel_Bottom").FindChild("Image_Hide").gameObject;
        hider.SetActive(false);
    }

	// Use this for initialization
	void Start () {
        // Loads the grade icon from the current GD.PlayerInfoData level at start; call SetGradePic
        // again when the level changes.
        SetGradePic();
	}

    #region 텍스트 처리


    internal void SetIQ(int value)
    {
        // GD.Numberic formats the IQ, unlike the rank, which is shown as a plain number.
        textIQ.text = GD.Numberic(value);
    }
    internal void SetRank(int value)
    {
        textRank.text = value.ToString();
    }

    internal void SetGrade(int grade,string lvText, int persent)
    {
        // Shows the localized grade name with the level, as in "name(Lv:7)" for grade 7.
        textGrade.text = string.Format("{0}(Lv:{1})",LocalizeString.Get(lvText, true),grade);
        // Dividing by 100f keeps the fraction: persent 75 sets the slider to 0.75, where integer
        // division would give 0.
        sliderGrade.value = persent / 100f;
    }

    internal void SetStar(int Star)
    {
        textStar.text = Star.ToString();
    }

    internal void SetName(string UserNick)
    {
        textNick.text = UserNick;
    }
    #endregion

    #region 무한정보로딩
    internal void StartMain()
    {
        GD.Log("StartMain");
        // One request right away, so the screen does not wait ten seconds for its first refresh.
        GD.RequestPlayInfo();
        StartCoroutine(InfoLoop());
        ADManager.CheckTapjoyMoney();
    }

    IEnumerator InfoLoop()
    {
        // The state is checked before each wait, so leaving MAIN during a wait still lets one more
        // request go out before the loop ends.
        while (SingleTon<StateManager>.instance.GetMajorState() == StateManager.MAJOR_STATE.MAIN)
        {
            yield return new WaitForSeconds(10f);
            GD.RequestPlayInfo();
        }
    }

    internal void StopInfoLoop()
    {
        // Stops every coroutine on this component; in this class that is only InfoLoop.
        StopAllCoroutines();
    }
    #endregion
    #region 버튼 이벤트
    public void OnClickHome()
    {
        // Only the state is changed here; the toggles follow when setToggle is called for LOBBY.
        SingleTon<StateManager>.instance.SetState(StateManager.MINOR_STATE.LOBBY);
    }
    public void OnClickSetting()
    {
        SingleTon<SettingUIManager>.instance.Show();
    }

    #endregion
    internal void SetPic(Sprite Picture)
    {
        imagePicture.sprite = Picture;
    }

    internal void SetCountry(Sprite Picture)
    {
        imageCountry.sprite = Picture;
    }

    public void OnToggle() //토글 누를때마다 실행
    {
        // The first toggle that is on wins, in this fixed order; with all toggles off, as in the
        // lobby, no state is set.
        if (toggleTrainig.isOn)
        {
            SingleTon<StateManager>.instance.SetState(StateManager.MINOR_STATE.TRAINNING);
        }
        else if (toggleMatch.isOn)
        {
            SingleTon<StateManager>.instance.SetState(StateManager.MINOR_STATE.MATCH);
        }
        else if (toggleRecord.isOn)
        {
            SingleTon<StateManager>.instance.SetState(StateManager.MINOR_STATE.RECORD);
        }
        else if (toggleRank.isOn)
        {
            SingleTon<StateManager>.instance.SetState(StateManager.MINOR_STATE.RANK);
        }
        else if (toggleFriend.isOn)
        {
            SingleTon<StateManager>.instance.SetState(StateManager.MINOR_STATE.FRIEND);
        }
        else if (togglePractice.isOn)
        {
            SingleTon<StateManager>.instance.SetState(StateManager.MINOR_STATE.PRACTICE);
        }
    }

    internal void setToggle(StateManager.MINOR_STATE state)
    {
        switch (state)
        {
            case StateManager.MINOR_STATE.LOBBY:
                // The lobby has no menu tab, so all toggles go off, the cover shows and the bottom
                // ad appears.
                toggleGroup.SetAllTogglesOff();
                hider.SetActive(true);
                ADManager.ShowAD(ADManager.AdType.Bottom);
                break;
            case StateManager.MINOR_STATE.TRAINNING:
                // Turning one toggle on inside the ToggleGroup switches the others off; every tab
                // state also hides the cover and the bottom ad.
                toggleTrainig.isOn = true;
                hider.SetActive(false);
                ADManager.HideAD(ADManager.AdType.Bottom);
                break;
            case StateManager.MINOR_STATE.MATCH:
                toggleMatch.isOn = true;
                hider.SetActive(false);
                ADManager.HideAD(ADManager.AdType.Bottom);
                break;
            case StateManager.MINOR_STATE.RECORD:
                toggleRecord.isOn = true;
                hider.SetActive(false);
                ADManager.HideAD(ADManager.AdType.Bottom);
                break;
            case StateManager.MINOR_STATE.RANK:
                toggleRank.isOn = true;
                hider.SetActive(false);
                ADManager.HideAD(ADManager.AdType.Bottom);
                break;
            case StateManager.MINOR_STATE.FRIEND:
                toggleFriend.isOn = true;
                hider.SetActive(false);
                ADManager.HideAD(ADManager.AdType.Bottom);
                break;
            case StateManager.MINOR_STATE.PRACTICE:
                togglePractice.isOn = true;
                hider.SetActive(false);
                ADManager.HideAD(ADManager.AdType.Bottom);
                break;
        }
    }

    internal void PlusStar(int count)
    {
        textStar.text = count.ToString();
        // Scales the star to double size over 0.05 seconds, then iTween2 calls PlusStar2 on this
        // object by name. Renaming that method breaks the pulse.
        iTween2.ScaleTo(panelStar, iTween2.Hash("scale", new Vector3(2f, 2f, 2f), "time", 0.05f, "oncompletetarget", this.gameObject, "oncomplete", "PlusStar2"));
    }

    public void PlusStar2()
    {
        // Returns the star to normal size over 0.05 seconds, so the whole pulse lasts about 0.1
        // seconds.
        iTween2.ScaleTo(panelStar, iTween2.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.05f));
	}

    internal void SetGradePic()
    {
        try
        {
            // The level index is padded to three digits, so Lvidx 7 loads "grade_007"; a missing
            // resource gives a null sprite rather than an exception.
            gradePicture.sprite = Resources.Load<Sprite>(string.Format("Common/Image/Grade/grade_{0:D3}",GD.PlayerInfoData.Lvidx));
        }
        catch (Exception e)
        {
            GD.E_Log(e.Message);
        }
    }
}
