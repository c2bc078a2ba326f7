/*
 * Handles the lobby screen. Navigation buttons switch the minor state, and three pop-out buttons
 * slide with iTween2 between a closed and an open anchor, then slide back after a timed coroutine.
 * Each pop-out keeps an open flag and a stored coroutine handle, so a second tap, the timer or a
 * slide start can cancel the pending close and return the button to its closed anchor. Finishing a
 * slide-in resends game data and checks Tapjoy currency.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class LobbyUIManager : SingleTon<LobbyUIManager>  , ISlideHandler{


	private GameObject buttonFacebook;
	private GameObject buttonGoogle;
	private GameObject buttonAddition;
	
	/// <summary>
	/// True from the moment a pop-out starts moving open until it starts moving closed.
	/// </summary>
	private bool isOpenedFacebook;
	private bool isOpenedGooglePlus;
	private bool isOpenedAddition;

	/// <summary>
	/// Handles of the pending auto-close coroutines, kept so StopCoroutine can cancel that exact
	/// instance.
	/// </summary>
	private IEnumerator closeFacebook;
	private IEnumerator closeGoogle;
	private IEnumerator closeAddition;

	/// <summary>
	/// The Locate1 children are the closed anchors and the Locate2 children the open ones; the
	/// Addition button also has a coupon open anchor.
	/// </summary>
	private Transform positionFacebookClose;
	private Transform positionFacebookOpen;
	private Transform positionGoogleClose;
	private Transform positionGoogleOpen;
	private Transform positionAdditionClose;
	private Transform positionAdditionOpen;
	private Transform positionAdditionOpen_coupon;
	private GameObject buttonCoupon;

	void Awake () {

		buttonFacebook = transform.FindChild("Panel_Like").FindChild("Button_FaceBook").gameObject;
		buttonGoogle = transform.FindChild("Panel_Like").FindChild("Button_Google").gameObject;
		buttonAddition = transform.FindChild("Panel_Like").FindChild("Button_Addition").gameObject;
		
		positionFacebookClose = transform.FindChild("Panel_Like").FindChild("Button_FaceBook_Locate1"); 
		positionFacebookOpen = transform.FindChild("Panel_Like").FindChild("Button_FaceBook_Locate2"); 
		positionGoogleClose = transform.FindChild("Panel_Like").FindChild("Button_Google_Locate1");
		positionGoogleOpen = transform.FindChild("Panel_Like").FindChild("Button_Google_Locate2");
		positionAdditionClose = transform.FindChild("Panel_Like").FindChild("Button_Additon_Locate1");
		positionAdditionOpen = transform.FindChild("Panel_Like").FindChild("Button_Additon_Locate2");
		positionAdditionOpen_coupon = transform.FindChild("Panel_Like").FindChild("Button_Additon_Locate2_coupon");
		buttonCoupon = transform.FindChild("Panel_Like").FindChild("Button_Addition").FindChild("Button_Coupon").gameObject;
	}
	
	public void SlidingFinish(bool slideIn){
		if( slideIn ){
			GameDataManager.instance.ReSendData();
			ADManager.CheckTapjoyMoney();
		}
	}

	public GameObject GetSlidingObject(){
		return gameObject;
	}
	
	public int GetTopType(){
		return 1;
	}
	
	/// <summary>
	/// Cancels pending closes and tweens and snaps every pop-out to its closed anchor at once, so
	/// no button is left open or mid-move while the screen slides.
	/// </summary>
	public void SlidingStart(bool slideIn){
		if(closeFacebook != null) StopCoroutine(closeFacebook);
		if(closeGoogle != null)StopCoroutine(closeGoogle);
		if(closeAddition != null)StopCoroutine(closeAddition);
		
		iTween2.Stop(buttonFacebook);
		iTween2.Stop(buttonGoogle);
		iTween2.Stop(buttonAddition);
		
		buttonFacebook.transform.position = positionFacebookClose.position;
		buttonGoogle.transform.position = positionGoogleClose.position;
		buttonAddition.transform.position = positionAdditionClose.position;
		
		isOpenedFacebook = false;
		isOpenedGooglePlus = false;
		isOpenedAddition = false;
	}

	public void OnClickTraining(){
		StateManager.instance.SetState( StateManager.MINOR_STATE.TRAINNING );
	}
	public void OnClickRecord(){
		StateManager.instance.SetState( StateManager.MINOR_STATE.RECORD );
	}
	
	public void OnClickMatch(){
		StateManager.instance.SetState( StateManager.MINOR_STATE.MATCH );
	}
	
	public void OnClickRank(){
		StateManager.instance.SetState( StateManager.MINOR_STATE.RANK );
	}
	public void OnClickFriend(){
		StateManager.instance.SetState( StateManager.MINOR_STATE.FRIEND );
	}
	public void OnClickHelp(){
		StateManager.instance.SetState( StateManager.MINOR_STATE.PRACTICE );
	}

	/// <summary>
	/// Only logs the parsed values; a flag other than "0" logs a fixed error text instead.
	/// </summary>
	public void CallBack(JsonData returnData){
		GD.Log("GameCallBack");
		if(returnData["flag"].ToString().Equals("0") ){
			int iq = int.Parse( returnData["IQ"].ToString() );
			int ps = int.Parse( returnData["PS"].ToString() );
			int pm = int.Parse( returnData["PM"].ToString() );
			int pj = int.Parse( returnData["PJ"].ToString() );
			int po = int.Parse( returnData["PO"].ToString() );
			int pc = int.Parse( returnData["PC"].ToString() );
			GD.Log( "iq : " + iq + " ps : " + ps + " pm : " + pm + " pj : " + pj + " po : " + po + " pc : " + pc );
		}else{
			GD.Log("에러");
		}
	}

	public void OnClickFaceBook(){
		// The first tap slides the button open and schedules a close in 3 seconds; a tap while it
		// is open triggers the Facebook like instead of closing it.
		if(isOpenedFacebook){
			SNSManager.instance.LikeFaceBook();
		}else{
			Rect rtManager = ((RectTransform)this.transform).rect;
			
			iTween2.MoveTo(buttonFacebook, positionFacebookOpen.position, 0.5f);
			
			isOpenedFacebook = true;
			closeFacebook = CloseFacebookButton();
			StartCoroutine(closeFacebook);	
		}
	}
	
	private IEnumerator CloseFacebookButton(){	
		// Closes after the wait without checking the open flag, unlike the Google and Addition
		// closers, which check theirs.
		yield return new WaitForSeconds(3f);
		
		Rect rtManager = ((RectTransform)this.transform).rect;
		
		iTween2.MoveTo(buttonFacebook, positionFacebookClose.position, 0.5f);
		
		isOpenedFacebook = false;
		closeFacebook =null;
	}
	
	public void OnClickGoogle(){
		// Ignored outside the lobby minor state. A tap while open cancels the timer and closes at
		// once; otherwise it opens the button and schedules a close after 3 seconds.
		if(StateManager.instance.GetMinorState() != StateManager.MINOR_STATE.LOBBY )return;
		if(isOpenedGooglePlus){
			if(isOpenedGooglePlus){
				StopCoroutine(closeGoogle);
				
				Rect rtManager = ((RectTransform)this.transform).rect;
				
				iTween2.MoveTo(buttonGoogle, positionGoogleClose.position, 0.5f);
				
				isOpenedGooglePlus = false;
				closeGoogle =null;
			}
		}else{
			Rect rtManager = ((RectTransform)this.transform).rect;
			
			iTween2.MoveTo(buttonGoogle, positionGoogleOpen.position, 0.5f);
			
			isOpenedGooglePlus = true;
			closeGoogle = CloseGoogleButton(3);
			StartCoroutine(closeGoogle);
		}
	}
	
	public void OnClickAdditon(){
		if(StateManager.instance.GetMinorState() != StateManager.MINOR_STATE.LOBBY )return;
		Transform openPosition = null;
		// Country code KR, in either case, picks the coupon open anchor and shows the coupon
		// button; other countries use the plain open anchor with that button hidden.
		if(GD.GetCountryCode().Equals ("KR") || GD.GetCountryCode().Equals ("kr")) {
			openPosition = positionAdditionOpen_coupon;
			buttonCoupon.SetActive (true);
		} else {
			openPosition = positionAdditionOpen;
			buttonCoupon.SetActive (false);
		}
		if(isOpenedAddition){
			// closeAddition is non-null here, because opening always stores it and each close path
			// clears it together with the flag.
			StopCoroutine(closeAddition);
			
			Rect rtManager = ((RectTransform)this.transform).rect;
			
			iTween2.MoveTo(buttonAddition, positionAdditionClose.position, 0.5f);
			
			isOpenedAddition = false;
			closeAddition =null;
		}else{
			Rect rtManager = ((RectTransform)this.transform).rect;
			
			iTween2.MoveTo(buttonAddition, openPosition.position, 0.5f);
			
			isOpenedAddition = true;
			closeAddition = CloseAdditionButton(3);
			StartCoroutine(closeAddition);
		}
	}
	
	public void OnClickGooglePlus(){
			SNSManager.instance.LikeGooglePlus();
	}

	public void OnClickGoogleAchievements(){
		Social.ShowAchievementsUI();
	}
	
	public void OnClickGoogleRank(){
		Social.ShowLeaderboardUI();
	}

	
	private IEnumerator CloseAdditionButton(float time){	
		
		yield return new WaitForSeconds(time);
		
		// The flag check skips the move if the button was already closed in the meantime.
		if(isOpenedAddition){
			Rect rtManager = ((RectTransform)this.transform).rect;
			iTween2.MoveTo(buttonAddition, positionAdditionClose.position, 0.5f);
			
			isOpenedAddition = false;
			closeAddition = null;
		}
	}
	
	
	
	private IEnumerator CloseGoogleButton(float time){
		
		yield return new WaitForSeconds(time);
		
		if(isOpenedGooglePlus){
			
			
			Rect rtManager = ((RectTransform)this.transform).rect;
			
			iTween2.MoveTo(buttonGoogle, positionGoogleClose.position, 0.5f);
			
			isOpenedGooglePlus = false;
			closeGoogle = null;
		}
	}
	//BOX ICON
	public void OnClickBoxIcon(){
		// The URL comes from a localization key, so each language can point to a different
		// address.
		Application.OpenURL(LocalizeString.Get("Lobby박스URL_AOS", true));
	}
	//MOVIE ICON
	public void OnClickMovieIcon(){
			ADManager.ShowAD(ADManager.AdType.LobbyBtn);
	}

	public void OnClickSetting(){
		SettingUIManager.instance.Show();
	}

	public void OnClickItemInventory(){
		ItemInventory.Open();
	}
	public void OnClickItemInputCoupon(){
		ItemInventory.OpenInputCoupon ();
	}
}
