/*
 * Drives a settings panel that slides in from the left and back out. Show is ignored while a slide
 * is running. It hides the bottom ad, sets up the logout buttons for the login type, enables the
 * canvas and fills the profile and toggles from GD data. It then tweens the panel from one
 * panel-width left of the root to the root, and OnCompleteSliderIn snaps it into place and clears
 * isSliding. Hide optionally saves the toggles and slides the panel back by the same width, and
 * OnCompleteSliderOut disables the canvas and object. The bottom ad is shown again only in the
 * lobby minor state.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class SettingUIManager : SingleTon<SettingUIManager> {
    GameObject panel;

    Image imageProfile, imageCountry;
    Text textNick;
    Toggle toggleBgm, toggleSe, toggleVib;

    Button buttonLogOut, buttonLogOutGoogle;



    void Awake() {
        panel = transform.FindChild("Panel_bg").gameObject;

        imageProfile = panel.transform.FindChild("Panel_Setting/Penel_Info/Panel_Profile/Image_Mask/Image_Profile").GetComponent<Image>();
        imageCountry = panel.transform.FindChild("Panel_Setting/Penel_Info/Panel_Profile/Image_Contry").GetComponent<Image>();
        textNick = panel.transform.FindChild("Panel_Setting/Penel_Info/Panel_Nick/Text").GetComponent<Text>();

        toggleBgm = panel.transform.FindChild("Panel_Setting/Panel_Buttom/Panel_Set/Toggle_Bgm").GetComponent<Toggle>();
        toggleSe = panel.transform.FindChild("Panel_Setting/Panel_Buttom/Panel_Set/Toggle_SE").GetComponent<Toggle>();
        toggleVib = panel.transform.FindChild("Panel_Setting/Panel_Buttom/Panel_Set/Toggle_Vib").GetComponent<Toggle>();

        buttonLogOut = panel.transform.FindChild("Panel_Setting/Penel_Info/Button_LogOut").GetComponent<Button>();
        buttonLogOutGoogle = panel.transform.FindChild("Panel_Setting/Penel_Info/Button_LogOutGoogle").GetComponent<Button>();


        // The canvas starts disabled, so isEnable reports false until Show runs.
        GetComponent<Canvas>().enabled = false;
    }

    internal void SetLogOutButton()
    {
        // Facebook and Naver set both sprites and show the button; the Google case swaps the
        // sprites but leaves the button's active state as it was; any other login type hides it.
        switch(GD.SnsData.LoginType)
        {
            case GD.LOGIN_TYPE.FACEBOOK :
                buttonLogOut.image.sprite = Resources.Load<Sprite>("Main/Image/Login/Button/logout_facebook_00");
                // SpriteState is a struct, so it is copied, edited and assigned back; editing the
                // property's value in place would not reach the button.
                SpriteState spriteState = buttonLogOut.spriteState;
                spriteState.pressedSprite = Resources.Load<Sprite>("Main/Image/Login/Button/logout_facebook_01");
                buttonLogOut.spriteState = spriteState;
                buttonLogOut.gameObject.SetActive(true);
                break;
            case GD.LOGIN_TYPE.GOOLGEPLUE :
                buttonLogOut.image.sprite = Resources.Load<Sprite>("Main/Image/Login/Button/logout_google_00");
                spriteState = buttonLogOut.spriteState;
                spriteState.pressedSprite = Resources.Load<Sprite>("Main/Image/Login/Button/logout_google_01");
                buttonLogOut.spriteState = spriteState;
                break;
            case GD.LOGIN_TYPE.NAVER:
                buttonLogOut.image.sprite = Resources.Load<Sprite>("Main/Image/Login/Button/logout_naver_00");
                spriteState = buttonLogOut.spriteState;
                spriteState.pressedSprite = Resources.Load<Sprite>("Main/Image/Login/Button/logout_naver_01");
                buttonLogOut.spriteState = spriteState;
                buttonLogOut.gameObject.SetActive(true);
                break;
            default :
                buttonLogOut.gameObject.SetActive(false);
                break;
        }

        // The separate Google Play Games logout button is shown only while that platform's local
        // user is authenticated.
        if (GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated)
        {
            buttonLogOutGoogle.gameObject.SetActive(true);
        }
        else
        {
            buttonLogOutGoogle.gameObject.SetActive(false);
        }
    }

    internal bool isEnable()
    {
        return GetComponent<Canvas>().enabled;
    }

    /// <summary>
    /// Set at the start of Show and Hide and cleared only in the tween completion callbacks, so any
    /// Show or Hide call during a slide is dropped.
    /// </summary>
    internal bool isSliding;


    // show, hide
    internal void Show() {
        if(isSliding) return;
        isSliding = true;

		ADManager.HideAD (ADManager.AdType.Bottom);

        SetLogOutButton();
        
        

        gameObject.SetActive(true);
        GetComponent<Canvas>().enabled = true;

        // Filled before the slide begins, so the panel already shows current data as it moves in.
        SetInfo();
        // animate

        iTween2.Stop(panel);

        // The slide distance in world units is the rect width times the main UI's x scale; for
        // example, 600 at scale 0.5 gives 300, so the panel starts 300 left of the root and moves
        // +300.
        float width = panel.GetComponent<RectTransform>().rect.width * SingleTon<MainUIManager>.instance.transform.localScale.x;
        Vector3 pos = panel.transform.position;
        pos.x = transform.position.x - width;
        panel.transform.position = pos;
        iTween2.MoveAdd(panel, iTween2.Hash("x", width, "time", 0.5f,
            "oncompletetarget", gameObject,
            "oncomplete", "OnCompleteSliderIn"
            )
        );
    }

    void SetInfo() {
        MonoBehaviour.print(GD.PlayerInfoData.spritePic);
        imageProfile.sprite = GD.PlayerInfoData.spritePic;
        imageCountry.sprite = GD.PlayerInfoData.spriteCountry;
        textNick.text = GD.PlayerInfoData.UserNick;

        toggleBgm.isOn = GD.Setting.BGM;
        toggleSe.isOn = GD.Setting.SE;
        toggleVib.isOn = GD.Setting.VIB;

        toggleBgm.GetComponent<ToggleHandle>().SetPosition();
        toggleSe.GetComponent<ToggleHandle>().SetPosition();
        toggleVib.GetComponent<ToggleHandle>().SetPosition();
    }

    /// <summary>
    /// Setting x to the root's x removes any offset left over from the relative move.
    /// </summary>
    public void OnCompleteSliderIn() {
        Vector3 pos = panel.transform.position;
        pos.x = transform.position.x;
        panel.transform.position = pos;
        isSliding = false;
    }

    public void OnClickClose() {
        Hide(true);
    }

    /// <summary>
    /// Confirm and Close both save; only Cancel drops the toggle changes.
    /// </summary>
    public void OnClickConfirm() {
        Hide(true);
    }

    public void OnClickCancle() {
        Hide(false);
    }

    internal void Hide(bool save) {
        if(isSliding) return;
        isSliding = true;

        if(save) {
            // Saves the current toggle states before the slide starts.
            GD.Setting.SaveData(toggleBgm.isOn, toggleSe.isOn, toggleVib.isOn);
        }

        // animate
        iTween2.Stop(panel);
        float width = panel.GetComponent<RectTransform>().rect.width * SingleTon<MainUIManager>.instance.transform.localScale.x;
        // No start position is set here; the panel moves -width from wherever it is now.
        iTween2.MoveAdd(panel, iTween2.Hash("x", -width, "time", 0.5f,
            "oncompletetarget", gameObject,
            "oncomplete", "OnCompleteSliderOut"
            )
        );
    }

    public void OnCompleteSliderOut() {
        isSliding = false;
        GetComponent<Canvas>().enabled = false;
        gameObject.SetActive(false);
		// After closing, the ad comes back only when the minor state is LOBBY.
		if (SingleTon<StateManager>.instance.GetMinorState () == StateManager.MINOR_STATE.LOBBY) {
			ADManager.ShowAD (ADManager.AdType.Bottom);
		}
    }

    public void OnClickFacebook() {
        GD.OpenFacebookCommunity();
    }
    public void OnClickCommunity() {
        GD.OpenCommunity();
    }
    public void OnClicHelp() {
        MessageBox.ShowMessage(LocalizeString.Get("서비스 준비중입니다"));
    }

    public void OnClickLogOut() {
        SingleTon<SNSManager>.instance.Logout();
    }

    public void OnClickLogOutGPS()
    {
        SingleTon<SNSManager>.instance.LogoutGPS();
    }

}
