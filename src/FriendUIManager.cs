/*
 * Shows a friend ranking list rebuilt on every slide-in. Sliding in or out empties the list, and
 * sliding in also shows the invite button for Facebook logins and the Facebook panel otherwise.
 * After a slide-in under a Facebook login, the friend list is posted to the server. The reply goes
 * through Callback to the MakeList coroutine, which fills the scroll content with prefab rows and
 * hides the loading box.
 */
using UnityEngine.UI;
using System.Collections;
using LitJson;
using UnityEngine;
using System;

public class FriendUIManager : SingleTon<FriendUIManager>, ISlideHandler {


	private Transform content;

	/// <summary>
	/// Set by SlidingStart and cleared by SlidingFinish; MakeList reads it to delay building while
	/// a slide runs.
	/// </summary>
	private bool isSliding;
	private GameObject objInvite;
	private GameObject objFaceBook;
	private static MessageBox.MessageBoxCallBack om;

	// Use this for initialization
	void Awake () {
		content = transform.FindChild("Panel_ScrollRect").FindChild("Content");
		objInvite = transform.FindChild("Panel_Button").FindChild("Button_Invite").gameObject;
		objFaceBook = transform.FindChild("Panel_Button").FindChild("Panel_Facebook").gameObject;
	}

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	public GameObject GetSlidingObject(){
		return gameObject;
	}

	public int GetTopType(){
		return 1;
	}

	public void SlidingStart(bool slideIn){
		isSliding = true;

		if( slideIn ){
			//슬라이딩 인 했다면.
			ClearItems();
			if(GD.SnsData.LoginType == GD.LOGIN_TYPE.FACEBOOK){
				objInvite.SetActive(true);
				objFaceBook.SetActive(false);
			}else{
				objInvite.SetActive(false);
				objFaceBook.SetActive(true);
			}
		}else{
			//슬라이딩 아웃 했다면,
			ClearItems();
		}
	}
	/// <summary>
	/// Applies the same button toggle as a slide-in, then calls SlidingFinish(true), so a Facebook
	/// login refetches the ranking without a full slide.
	/// </summary>
	public void ResumeMainScene(){
		
		if(GD.SnsData.LoginType == GD.LOGIN_TYPE.FACEBOOK){
			objInvite.SetActive(true);
			objFaceBook.SetActive(false);
		}else{
			objInvite.SetActive(false);
			objFaceBook.SetActive(true);
		}
		SlidingFinish(true);
	}
	public void SlidingFinish(bool slideIn){
		isSliding = false;

		if( slideIn && GD.SnsData.LoginType == GD.LOGIN_TYPE.FACEBOOK ){
		
				NetworkManager.instance.PostRequestFriendRank(SNSManager.GetFriendList(), Callback);
				LoadingBox.Show();
		}
	}

	private void Callback(JsonData returnData){
			StartCoroutine(MakeList (returnData));
	}


	private IEnumerator MakeList(JsonData returnData){
		// A reply that arrives during a slide waits one more frame, and a further frame always
		// passes before the list is cleared and rebuilt.
		if (isSliding) {
			yield return null;
		}

		yield return null;

		ClearItems ();
		try {
			if (returnData.IsArray) {
				// Caps the list at 20 rows; for example, a 35-entry reply builds rows only for
				// entries 0 to 19, minus any whose flag is not "0".
				int min = Mathf.Min (20, returnData.Count);

				for (int i=0; i<min; i++) {
					JsonData jdTemp = JsonMapper.ToObject (returnData [i].ToJson ());
					if (jdTemp ["flag"].ToString ().Equals ("0")) {
						int RankNo=0;
						string country = string.Empty;
						int RankPoint=0;
		
						RankNo = int.Parse(jdTemp["RankNO"].ToString());
						int seq = int.Parse(jdTemp["SEQ"].ToString());
						country=jdTemp["uCountry"].ToString();
						string picUrl=jdTemp["PicURL"].ToString();
						string nick=jdTemp["UserNick"].ToString();
						int iq=int.Parse(jdTemp["IQ"].ToString());
						string Grade=jdTemp["grade"].ToString();
						string LvText=jdTemp["LVText"].ToString();
						RankPoint=int.Parse(jdTemp["RankPoint"].ToString());
						
						AddFrandItem(RankNo,seq,country,picUrl,nick,iq,Grade,LvText,RankPoint);
					}

				}

				Canvas.ForceUpdateCanvases ();
				content.parent.GetComponent<ScrollRect> ().verticalNormalizedPosition = 1;
				Canvas.ForceUpdateCanvases ();
			}
		} catch (Exception e) {
			GD.E_Log (e.Message);
		}
		// Reached on success or after a caught error, so the loading box opened with the request
		// is closed either way.
		yield return null;
		LoadingBox.Hide ();
	}

	private void ClearItems(){
		// Walks children from last to first; Destroy takes effect at the end of the frame, so
		// cleared rows still count as children until then.
		for(int i=content.GetChildCount()-1;i>=0;i--){
			Transform child = content.GetChild(i);
			Destroy( child.gameObject );
		}

	}

	private void AddFrandItem(int RankNo, int seq, string country, string picUrl, string nick, int iq
	                     , string Grade, string LvText, int RankPoint){


		GameObject frand=Instantiate(Resources.Load<GameObject>("Prefabs/Main/FriandItem"));
		frand.transform.SetParent(content);
		frand.transform.localScale=new Vector3(1f,1f,1f);

		// Init receives true only for the row whose SEQ equals the logged-in user's Seq.
		frand.GetComponent<FriendItem>().Init((seq == GD.LoginData.Seq));
		frand.GetComponent<FriendItem>().Set(RankNo,
		                                                   seq,
		                                                   country,
		                                                   picUrl,
		                                                   nick,
		                                                   iq,
		                                                   Grade,
		                                                   LvText,
		                                                   RankPoint);
	}
	
	//BUTTON EVENT
	public void OnClickInvite(){
		FriendInviteManager.ShowList ();
	}
	public void OnClickFacebook(){
			// Only button index 1 reloads the main scene in its Login mode; any other index does
			// nothing.
			MessageBox.ShowExitMessage(LocalizeString.Get("로그아웃후 페이스북으로 다시 로그인 하시겠습니까?", true),new string[]{LocalizeString.Get("확인", true), LocalizeString.Get("취소", true)},MessageBox.ShowAnimationType.SCAILING, (_idx) => {
				// Index 1 is the first button (확인); 0 is Escape or the exit button.
				if( _idx == 1 ){
					GD.LoadMainScene(GD.E_MainType.Login);
				}
			});
	}
}
