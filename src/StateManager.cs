/*
 * Drives the game's screen flow as a two-level state machine: a major state picks which of the
 * canvases is enabled, and inside MAIN a minor state picks which tab panel is shown. The current
 * and previous states are static, so every instance shares them and they keep their values across
 * scene loads. Start makes sure the shared manager prefabs exist and then InitUI restores the
 * screen. Major changes go through SetState(MAJOR_STATE) as a Close/Open pair. Minor changes
 * animate a horizontal slide between panels, and OnCompleteSlider unlocks further changes and
 * replays any request made during the slide.
 */
using UnityEngine;

public class StateManager : SingleTon<StateManager>
{
    /// <summary>
    /// Before anything is assigned, this holds the enum's default value 0, which is LOGIN, not
    /// NONE.
    /// </summary>
    private static StateManager.MAJOR_STATE nowMajorState;
    /// <summary>
    /// Before anything is assigned, this defaults to 0 (LOBBY). Only the two "old" fields start at
    /// NONE.
    /// </summary>
    private static StateManager.MINOR_STATE nowMinorState;
    private static StateManager.MAJOR_STATE oldMajorState = StateManager.MAJOR_STATE.NONE;
    private static StateManager.MINOR_STATE oldMinorState = StateManager.MINOR_STATE.NONE;

    /// <summary>
    /// True from the start of a slide until OnCompleteSlider. While it is set, minor state requests
    /// are only queued.
    /// </summary>
    private bool isSliding;
    /// <summary>
    /// Indexed by the MAJOR_STATE value, so its four entries map to LOGIN, LOADING, SET_NICK and
    /// MAIN in that order.
    /// </summary>
    public Canvas[] majorCanvas = new Canvas[4];
    /// <summary>
    /// Indexed by the MINOR_STATE value, so its seven entries map to LOBBY through PRACTICE.
    /// </summary>
    public GameObject[] minorPanel = new GameObject[7];
    /// <summary>
    /// Holds the last minor state asked for while a slide runs. A later request overwrites an
    /// earlier one, so only the newest is replayed.
    /// </summary>
    private StateManager.MINOR_STATE waitState = StateManager.MINOR_STATE.NONE;

    public void Awake()
    {
    }

    public void Start()
    {
        // This runs before InitUI because InitUI can call NetworkManager and LoginManager through
        // their singletons.
        CheckDefaultObject();
        InitUI();
    }

    private void CheckDefaultObject()
    {
        // When no NetworkManager instance exists, the common prefab is loaded from Resources and
        // instantiated, and the clone is renamed so it has no "(Clone)" suffix.
        if (!SingleTon<NetworkManager>.haveInstance())
        {
            Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Common/DontDestroyOnLoad")).name = "DontDestroyOnLoad";
        }
        if (!SingleTon<SNSManager>.haveInstance())
        {
            Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Common/SNSManager")).name = "SNSManager";
        }
    }

    public void Update()
    {
        // The back key is handled in a fixed priority order. Only the first open overlay in the
        // chain reacts, so a message box closes before the store, inventory or settings. Moving a
        // branch changes which popup the key dismisses.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GD.Log("esc키 다운");
            SoundManager.PlaySound(SoundManager.SOUND_TYPE.MenuButton);
            if (TnkAd.Plugin.Instance.isInterstitialAdVisible())
            {
                TnkAd.Plugin.Instance.onBackPressed();
            }
            else if (MessageBox.IsEnable)
            {
                GD.Log("메세지 박스가 떠 있을경우");
                MessageBox.CloseBox();
            }
            else if (StoreBox.isEnable)
            {
                GD.Log("스토어박스가  떠 있을경우");
                StoreBox.OnBackKey();
            }
            else if (ItemInventory.isEnable)
            {
                GD.Log("인벤토리가  떠 있을경우");
                ItemInventory.OnBackKey();
            }
            else if (FriendInviteManager.IsEnable())
            {
                GD.Log("친구 초대 박스 떠 있을경우");
                SingleTon<FriendInviteManager>.instance.Hide();
            }
            else if (GradeListUIManager.IsEnable())
            {
                GD.Log("등급표가 떠있을경우");
                SingleTon<GradeListUIManager>.instance.Hide();
            }
            else if (MyTnkHandler.exitPopup)
            {
                GD.Log("광고 팝업 준비중일때,");
            }
            else if (SingleTon<SettingUIManager>.instance.isEnable())
            {
                GD.Log("세팅창이 떠 있을경우");
                SingleTon<SettingUIManager>.instance.Hide(false);
            }
            else if (nowMajorState == StateManager.MAJOR_STATE.MAIN && nowMinorState != StateManager.MINOR_STATE.LOBBY)
            {
                SetState(StateManager.MINOR_STATE.LOBBY);
            }
            else
            {
                ADManager.ShowAD(ADManager.AdType.ExitAD);
            }
        }
    }

    private void CallbackExit(int index)
    {
        // Only button index 1 quits the application. Any other index does nothing.
        if (index == 1)
        {
            Application.Quit();
        }
    }

    public void InitUI()
    {
        GD.Log("InitUI");
        // Every canvas is hidden first, so after this only the canvas reopened by OpenMajorState
        // is visible.
        foreach (Canvas canvas in majorCanvas)
        {
            canvas.enabled = false;
        }
        // Coming from login picks the starting tab from SView, then resets the login data. A value
        // of 2 opens training, and every other value opens the lobby.
        if (GD.mainType == GD.E_MainType.Login)
        {
            switch (GD.LoginData.SView)
            {
                case 2:
                    nowMinorState = StateManager.MINOR_STATE.TRAINNING;
                    break;
                case 1:
                case 3:
                case 4:
                default:
                    nowMinorState = StateManager.MINOR_STATE.LOBBY;
                    break;
            }
            GD.ResetLoginData();
            // If the major state already equals LOGIN, including its initial default, SetState
            // makes no change. The Close/Open pair below still reopens the current canvas.
            SetState(StateManager.MAJOR_STATE.LOGIN, false);
        }
        CloseMajorState();
        OpenMajorState();
        // Returning to MAIN after a scene load re-requests server data and shows the loading box,
        // the same as in ResumeMain.
        if (nowMajorState == StateManager.MAJOR_STATE.MAIN)
        {
            SingleTon<NetworkManager>.instance.PostRequestFenta(new NetworkManager.NetworkCallBack(SingleTon<LoginManager>.instance.CallbackFenta));
            GD.RequestPlayInfo();
            LoadingBox.Show();
        }
    }

    internal void SetState(StateManager.MAJOR_STATE state, bool first = false)
    {
        // Requests for the current major state skip the transition, but the first-entry block
        // below can still run.
        if (nowMajorState != state)
        {
            GD.Log("SetState - " + state.ToString());
            CloseMajorState();
            oldMajorState = nowMajorState;
            nowMajorState = state;
            OpenMajorState();
            SingleTon<AnalyticsManager>.instance.SetSrceen();
        }
        // This runs only when first is true and the target is MAIN. The delayed calls fire
        // FriendInviteShow after 0.5 s and GPSLogin after 1 s. Invoke finds them by name string,
        // so renaming either method silently stops the call.
        if (state == StateManager.MAJOR_STATE.MAIN && first)
        {
            ItemInventory.GetItemList();
            StoreBox.CheckStorePopup();
            ADManager.ShowAD(ADManager.AdType.Login);
            Invoke("GPSLogin", 1f);
            Invoke("FriendInviteShow", 0.5f);
        }
    }

    private void FriendInviteShow()
    {
        FriendInviteManager.TodayFirstShow();
    }

    private void GPSLogin()
    {
        SingleTon<SNSManager>.instance.GoogleSingin();
    }

    private void CloseMajorState()
    {
        // The NONE check keeps the cast from indexing past the end of majorCanvas.
        if (nowMajorState != StateManager.MAJOR_STATE.NONE)
        {
            majorCanvas[(int)nowMajorState].enabled = false;
        }
        // Leaving LOADING stops the loading animation that OpenMajorState started.
        if (nowMajorState == StateManager.MAJOR_STATE.LOADING)
        {
            SingleTon<LoadingUIManager>.instance.StopLoading();
        }
    }

    private void OpenMajorState()
    {
        majorCanvas[(int)nowMajorState].enabled = true;
        switch (nowMajorState)
        {
            case StateManager.MAJOR_STATE.LOADING:
                SingleTon<LoadingUIManager>.instance.StartLoading();
                break;
            case StateManager.MAJOR_STATE.MAIN:
                StartMinerState();
                SingleTon<MainUIManager>.instance.StartMain();
                SingleTon<BGMManager>.instance.StopBGM();
                SingleTon<BGMManager>.instance.PlayBGM();
                SingleTon<AnalyticsManager>.instance.SetSrceen();
                break;
            case StateManager.MAJOR_STATE.LOGIN:
                // Entering LOGIN hides the panel of whatever minor state is current.
                minorPanel[(int)nowMinorState].SetActive(false);
                SingleTon<BGMManager>.instance.StopBGM();
                SingleTon<BGMManager>.instance.PlayBGM();
                SingleTon<AnalyticsManager>.instance.SetSrceen();
                SingleTon<LoadingUIManager>.instance.Reset();
                break;
        }
    }

    private void StartMinerState()
    {
        // Unlike OpenMinorState, this places the current panel at the centre without sliding. It
        // then lets the tab's manager finish or resume its view.
        SetCenterPosition(minorPanel[(int)nowMinorState]);
        SingleTon<MainUIManager>.instance.setToggle(nowMinorState);
        switch (nowMinorState)
        {
            case StateManager.MINOR_STATE.TRAINNING:
                SingleTon<TrainningUIManager>.instance.SlidingFinish(true);
                break;
            case StateManager.MINOR_STATE.MATCH:
                SingleTon<MatchUIManager>.instance.ResumeMainScene();
                break;
            case StateManager.MINOR_STATE.RECORD:
                SingleTon<RecordUIManager>.instance.SlidingFinish(true);
                break;
            case StateManager.MINOR_STATE.RANK:
                SingleTon<RankUIManager>.instance.SlidingFinish(true);
                break;
            case StateManager.MINOR_STATE.FRIEND:
                SingleTon<FriendUIManager>.instance.ResumeMainScene();
                break;
        }
    }

    internal void ResumeMain()
    {
        // None keeps the current minor state. Each other type maps to one tab, and Home maps to
        // LOBBY.
        if (GD.mainType != GD.E_MainType.None)
        {
            switch (GD.mainType)
            {
                case GD.E_MainType.Home:
                    nowMinorState = StateManager.MINOR_STATE.LOBBY;
                    break;
                case GD.E_MainType.Training:
                    nowMinorState = StateManager.MINOR_STATE.TRAINNING;
                    break;
                case GD.E_MainType.Match:
                    nowMinorState = StateManager.MINOR_STATE.MATCH;
                    break;
                case GD.E_MainType.Record:
                    nowMinorState = StateManager.MINOR_STATE.RECORD;
                    break;
                case GD.E_MainType.Rank:
                    nowMinorState = StateManager.MINOR_STATE.RANK;
                    break;
                case GD.E_MainType.Friend:
                    nowMinorState = StateManager.MINOR_STATE.FRIEND;
                    break;
                case GD.E_MainType.Help:
                    nowMinorState = StateManager.MINOR_STATE.PRACTICE;
                    break;
                case GD.E_MainType.Login:
                    SetState(StateManager.MAJOR_STATE.LOGIN, false);
                    // Login switches the major state and returns before any panel or network work
                    // below.
                    return;
            }
        }
        // All panels are deactivated so that only the one reactivated by StartMinerState stays
        // visible.
        foreach (GameObject panel in minorPanel)
        {
            panel.SetActive(false);
        }
        StartMinerState();
        SingleTon<BGMManager>.instance.StopBGM();
        SingleTon<BGMManager>.instance.PlayBGM();
        SingleTon<NetworkManager>.instance.PostRequestFenta(new NetworkManager.NetworkCallBack(SingleTon<LoginManager>.instance.CallbackFenta));
        GD.RequestPlayInfo();
        LoadingBox.Show();
    }

    internal void SetState(StateManager.MINOR_STATE state)
    {
        // A request during a slide is queued rather than dropped, and it runs when
        // OnCompleteSlider fires.
        if (isSliding)
        {
            waitState = state;
            return;
        }
        if (nowMinorState != state)
        {
            GD.Log("SetState - " + state.ToString());
            CloseMinorState();
            oldMinorState = nowMinorState;
            nowMinorState = state;
            OpenMinorState();
            SingleTon<MainUIManager>.instance.setToggle(state);
        }
        // This reports the screen even when the state did not change.
        SingleTon<AnalyticsManager>.instance.SetSrceen();
    }

    /// <summary>
    /// This sets the minor state and the toggle without closing the old panel, sliding, or updating
    /// oldMinorState. The next real transition therefore treats the previous old state as the panel
    /// to slide out.
    /// </summary>
    internal void PreSetState(StateManager.MINOR_STATE state)
    {
        nowMinorState = state;
        SingleTon<MainUIManager>.instance.setToggle(state);
    }

    private void CloseMinorState()
    {
        // Leaving the lobby hides the bottom ad.
        if (nowMinorState == StateManager.MINOR_STATE.LOBBY)
        {
            ADManager.HideAD(ADManager.AdType.Bottom);
        }
    }

    private void OpenMinorState()
    {
        minorPanel[(int)nowMinorState].SetActive(true);
        SetCenterPosition(minorPanel[(int)nowMinorState]);
        // This overrides the centre position set on the line before with MainUIManager's own
        // position. SlidePannel then moves the panel to its start point anyway.
        minorPanel[(int)nowMinorState].transform.position = SingleTon<MainUIManager>.instance.transform.position;
        // The direction comes from enum order. For example, LOBBY(0) to MATCH(2) gives toLeft =
        // true, so the new panel comes in from the right and the old one leaves to the left.
        SlidePannel(minorPanel[(int)nowMinorState].GetComponent<ISlideHandler>(), minorPanel[(int)oldMinorState].GetComponent<ISlideHandler>(), nowMinorState > oldMinorState);
        if (nowMinorState == StateManager.MINOR_STATE.LOBBY)
        {
            SingleTon<MainUIManager>.instance.setToggle(nowMinorState);
        }
    }

    private void SetCenterPosition(GameObject obj)
    {
        obj.SetActive(true);
        obj.transform.position = SingleTon<MainUIManager>.instance.TransformCenter.position;
    }

    private void SlidePannel(ISlideHandler inCanvas, ISlideHandler outCanvas, bool toLeft = true)
    {
        // This stays set until OnCompleteSlider, which only the incoming tween triggers.
        isSliding = true;
        GameObject inObject = inCanvas.GetSlidingObject();
        GameObject outObject = outCanvas.GetSlidingObject();
        // Any running tween on either panel is stopped so that an earlier slide cannot keep adding
        // movement.
        iTween2.Stop(inObject);
        iTween2.Stop(outObject);
        inCanvas.SlidingStart(true);
        outCanvas.SlidingStart(false);
        Transform mainTransform = SingleTon<MainUIManager>.instance.transform;
        // The rect width is multiplied by the x scale to turn it into a world distance, since the
        // tweens move world positions.
        float width = mainTransform.GetComponent<RectTransform>().rect.width * mainTransform.localScale.x;
        float offset = toLeft ? -width : width;
        Vector3 startPosition = SingleTon<MainUIManager>.instance.TransformCenter.position;
        // Worked example: with a width of 1080 and toLeft true, the offset is -1080, so the
        // incoming panel starts at centre.x + 1080. Both panels then move by -1080 over 0.5 s. The
        // new one ends at the centre, and the old one ends one width to the left.
        startPosition.x -= offset;
        inObject.transform.position = startPosition;
        iTween2.MoveAdd(outObject, iTween2.Hash("x", offset, "time", 0.5f));
        // Only this tween has a completion callback, and it names OnCompleteSlider as a string, so
        // that method must stay public and keep its name.
        iTween2.MoveAdd(inObject, iTween2.Hash("x", offset, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "OnCompleteSlider"));
    }

    public void OnCompleteSlider()
    {
        isSliding = false;
        // The new panel gets SlidingFinish(true) and the old one gets SlidingFinish(false). The
        // old panel is then deactivated so that only the current tab stays active.
        minorPanel[(int)nowMinorState].GetComponent<ISlideHandler>().SlidingFinish(true);
        minorPanel[(int)oldMinorState].GetComponent<ISlideHandler>().SlidingFinish(false);
        minorPanel[(int)oldMinorState].SetActive(false);
        // A queued request is replayed now that isSliding is false. It may start a new slide at
        // once.
        if (waitState != StateManager.MINOR_STATE.NONE)
        {
            SetState(waitState);
            waitState = StateManager.MINOR_STATE.NONE;
        }
    }

    internal void SetStateNext(bool right)
    {
        // While settings are open, swipes only go to the settings view. A swipe with right false
        // hides it with true, and a swipe with right true is ignored.
        if (SingleTon<SettingUIManager>.instance.isEnable())
        {
            if (!right)
            {
                SingleTon<SettingUIManager>.instance.Hide(true);
            }
            return;
        }
        // Right steps to the lower tab index and stops at LOBBY. Left steps higher. For example,
        // from RANK(4) a left swipe goes to FRIEND(5), and from PRACTICE(6) the next value is
        // NONE(7), so nothing happens.
        if (right)
        {
            if (nowMinorState != StateManager.MINOR_STATE.LOBBY)
            {
                SetState(nowMinorState - 1);
            }
        }
        else if (nowMinorState + 1 != StateManager.MINOR_STATE.NONE)
        {
            SetState(nowMinorState + 1);
        }
    }

    internal StateManager.MINOR_STATE GetMinorState()
    {
        return nowMinorState;
    }

    internal string GetStateString()
    {
        // Inside MAIN this returns the tab name, for example "MATCH". Otherwise it returns the
        // major state name, for example "LOADING".
        if (nowMajorState == StateManager.MAJOR_STATE.MAIN)
        {
            return nowMinorState.ToString();
        }
        return nowMajorState.ToString();
    }

    internal StateManager.MAJOR_STATE GetMajorState()
    {
        return nowMajorState;
    }

    /// <summary>
    /// The numeric values double as majorCanvas indices. NONE(4) equals the array length and marks
    /// the absence of a state.
    /// </summary>
    public enum MAJOR_STATE
    {
        LOGIN = 0,
        LOADING = 1,
        SET_NICK = 2,
        MAIN = 3,
        NONE = 4,
    }

    /// <summary>
    /// The values index minorPanel and also set the slide direction and the SetStateNext order.
    /// NONE(7) equals the array length and bounds the stepping.
    /// </summary>
    public enum MINOR_STATE
    {
        LOBBY = 0,
        TRAINNING = 1,
        MATCH = 2,
        RECORD = 3,
        RANK = 4,
        FRIEND = 5,
        PRACTICE = 6,
        NONE = 7,
    }
}
