/*
 * Drives a training screen. It shows an IQ score and five percentage labels beside a shape image,
 * lists up to three best results fetched from the server, starts a training game, and takes and
 * uploads screenshots. Scores and the shape sprite live in static fields, so SetData and
 * SetFentagon can run before the screen exists: Start copies them in, and later calls also update
 * the live instance. A screenshot passes through OnClickScreenShot, RunCameraShutter,
 * OpenBoastPopup, TakeScreenshot, Callback and then UpLoadImageCallback. Sliding callbacks hide
 * the shape when a slide starts and grow it back after a slide-in.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using HeuristicUtils;
using System;

public class TrainningUIManager : SingleTon<TrainningUIManager>, ISlideHandler{
 
	internal Image fentagonImg;

	/// <summary>
	/// Six fixed positions that GetFentaPoint returns as the same array reference, so a caller that
	/// writes into it changes it for every later caller.
	/// </summary>
	private static Vector2[] point = {
		   new Vector2(0.7f,0.1f),
		   new Vector2(0f,316.8f),
		   new Vector2(-297f,102.4f),
		   new Vector2(-182.4f,-245f),
		   new Vector2(181.2f,-242.6f),
		   new Vector2(295.8f,102.4f)
	};
	/// <summary>
	/// Labels for the three best-result rows, filled by SetUIBest by row index.
	/// </summary>
	Text[] textIQ = new Text[3];
    GameObject panelInfo;   
	Text textIq;
	Text textps;
	Text textpm;
	Text textpj;
	Text textpo;
	Text textpc;
	Image imageCamera;

	/// <summary>
	/// These are static so values passed to SetData survive until an instance exists and its Start
	/// shows them.
	/// </summary>
	static int iq;
	static int ps;
	static int Pm;
	static int pj;
	static int po;
	static int pc;

	static Sprite spriteFenta;

	Texture2D t2d;
	static NetworkManager.NetworkCallBack networkCallBack;

	/// <summary>
	/// Every label and image is found by a fixed child path. A renamed or moved child makes
	/// FindChild return null, and the chained call then throws here.
	/// </summary>
	void Awake (){
		fentagonImg = this.transform.FindChild ("Layout_Fentagon").FindChild ("Panel_Fentagon").FindChild ("Image_Fentagon").GetComponent<Image>();
		textIQ [0] = transform.FindChild ("Layout_Best").FindChild ("Panel_Best1").FindChild ("Text_IQ").GetComponent<Text>();
		textIQ [1] = transform.FindChild ("Layout_Best").FindChild ("Panel_Best23").FindChild ("Panel_Best2").FindChild ("Text_IQ").GetComponent<Text>();
		textIQ [2] = transform.FindChild ("Layout_Best").FindChild ("Panel_Best23").FindChild ("Panel_Best3").FindChild ("Text_IQ").GetComponent<Text>();
        panelInfo = transform.FindChild("Layout_Fentagon").FindChild("Panel_Info").gameObject;
        textIq = transform.FindChild("Layout_Fentagon").FindChild("Panel_Fentagon").FindChild("Panel_Iq").FindChild("Text_Iq").GetComponent<Text>();
		textps = transform.FindChild ("Layout_Fentagon").FindChild ("Panel_Fentagon").FindChild ("Labels").FindChild ("Text_ps").GetComponent<Text>();
		textpm = transform.FindChild ("Layout_Fentagon").FindChild ("Panel_Fentagon").FindChild ("Labels").FindChild ("Text_pm").GetComponent<Text>();
		textpj = transform.FindChild ("Layout_Fentagon").FindChild ("Panel_Fentagon").FindChild ("Labels").FindChild ("Text_pj").GetComponent<Text>();
		textpo = transform.FindChild ("Layout_Fentagon").FindChild ("Panel_Fentagon").FindChild ("Labels").FindChild ("Text_po").GetComponent<Text>();
		textpc = transform.FindChild ("Layout_Fentagon").FindChild ("Panel_Fentagon").FindChild ("Labels").FindChild ("Text_pc").GetComponent<Text>();
		imageCamera = transform.FindChild ("Layout_Fentagon").FindChild ("Panel_Fentagon").FindChild ("Button_ScreenShot").GetComponent<Image>();
	}

	/// <summary>
	/// Shows the last values given to SetData and SetFentagon. If neither has run, the scores show
	/// 0 and the sprite is null.
	/// </summary>
	public void Start () {
		instance.textIq.text = string.Format("{0}",iq);
		instance.textps.text = string.Format("({0}%)",ps);
		instance.textpm.text = string.Format("({0}%)",Pm);
		instance.textpj.text = string.Format("({0}%)",pj);
		instance.textpo.text = string.Format("({0}%)",po);
		instance.textpc.text = string.Format("({0}%)",pc);
		fentagonImg.sprite = spriteFenta;
	}

    /// <summary>
    /// The mode is set before the scene loads so the game scene starts in training mode.
    /// </summary>
    public void OnClickStart() {
        ShowInfoBox(false);
        GD.DeliveryToGameSceneData.mode = GD.DeliveryToGameSceneData.MODE.TRAINING;
        GD.LoadGameScene();
    }

	/// <summary>
	/// The GUEST and NAVER login types get a message and stop here. Every other login type goes on
	/// to the shutter effect.
	/// </summary>
	public void OnClickScreenShot() {
		if (GD.SnsData.LoginType == GD.LOGIN_TYPE.GUEST) {
			MessageBox.ShowMessage(LocalizeString.Get("게스트 로그인에서는 스크린샷을 올릴 수 없습니다.",true),new string[]{"확인"},null);
            return;
		}
		else if(GD.SnsData.LoginType == GD.LOGIN_TYPE.NAVER){
			MessageBox.ShowMessage(LocalizeString.Get("네이버 로그인에서는 스크린샷을 올릴 수 없습니다.",true),new string[]{"확인"},null);
			return;
		}	
		RunCameraShutter ();
	}

	/// <summary>
	/// Two alpha tweens on the shutter overlay run one after the other. Only when both finish does
	/// the overlay hide and the popup flow start, so the flash is not in the captured image.
	/// </summary>
	public void RunCameraShutter() {
		GameObject go = SingleTon<MainUIManager>.instance.transform.FindChild ("CameraShutter").gameObject;
		go.SetActive(true);
		FFani.Serial (
			FFani.Tween(go.GetComponent<Image>(), "color.a", 0.7f,0f,0.1f,0),
			FFani.Tween(go.GetComponent<Image>(), "color.a",0,null,0.2f,0)
		).Remind (
			()=>{go.SetActive (false);
				OpenBoastPopup ();}
		).Start();
	}

	void OpenBoastPopup() {
		SoundManager.PlaySound (SoundManager.SOUND_TYPE.Shutter);
		StartCoroutine(TakeScreenshot ());
	}
	
	/// <summary>
	/// Waiting for the end of the frame lets ReadPixels copy the fully rendered screen. The popup
	/// opens only after the copy, so it is not part of the image.
	/// </summary>
	IEnumerator TakeScreenshot(){
		yield return new WaitForEndOfFrame ();
		GD.Log ("Screen Shot!!!");
		// The texture stays in a field so Callback can upload the same image after the popup
		// closes. Each shot replaces it, and the one before is destroyed.
		Destroy (t2d);
		t2d = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, true);
		t2d.ReadPixels (new Rect (0f, 0f, Screen.width, Screen.height), 0, 0, true);
		t2d.Apply ();
		Sprite screenShotImg = Sprite.Create (t2d, new Rect (0.0f, 0.0f, t2d.width, t2d.height), new Vector2 (0.0f, 0.0f), 100.0f);
		MessageBox.ShowBoastMessage (string.Empty, new string[]{ "확인", "취소" }, MessageBox.ShowAnimationType.SCAILING, screenShotImg, Callback);
	}

	/// <summary>
	/// Index 1, the second popup button, uploads the stored texture with the entered message and
	/// shows a loading box until UpLoadImageCallback hides it. Any other index does nothing.
	/// </summary>
	public void Callback(int index, string msg) {
		if (index == 1) {
			SingleTon<SNSManager>.instance.UpLoadImage (t2d,false,msg);
			LoadingBox.Show ();
		} else {
		}
	}

	/// <summary>
	/// Hides the loading box shown in Callback. On success it also posts a star request for the
	/// screenshot, and when that reply's flag is "0" it refreshes the play info.
	/// </summary>
	public void UpLoadImageCallback(bool success) {
		LoadingBox.Hide ();
		if (success) {
			MessageBox.ShowMessage (LocalizeString.Get ("스크린샷을 업로드 하는데 성공하였습니다.", true), new string[]{ "확인" }, null);
			SingleTon<NetworkManager>.instance.PostRequestStar (NetworkManager.StarCode.ScreenShot,
				(JsonData jsondata) => {
					if(jsondata["flag"].ToString().Equals("0")){
						GD.RequestPlayInfo();
        }
			}
			);
		} else {
			MessageBox.ShowMessage (LocalizeString.Get ("스크린샷을 업로드 하는데 실패하였습니다.", true), new string[]{ "확인" }, null);
		}
	}

	/// <summary>
	/// Stops any running scale tween and shrinks the shape to zero so it stays hidden during the
	/// slide. A slide-in also closes the info box.
	/// </summary>
	public void SlidingStart(bool slideIn){
		iTween2.Stop(fentagonImg.gameObject);
		fentagonImg.transform.localScale = new Vector3(0,0,0);
		if(slideIn){			
            ShowInfoBox(false);
		}else{
		}	
	}

	/// <summary>
	/// Only the FACEBOOK login type gets a different camera button sprite. Every other type keeps
	/// the current one.
	/// </summary>
	void SetCameraButton() {
		if (GD.SnsData.LoginType == GD.LOGIN_TYPE.FACEBOOK) {
			imageCamera.sprite = Resources.Load<Sprite>("Main/Image/Trainnig/camera_facebook");
		}
	}
    
	/// <summary>
	/// After a slide-in it requests the best three results and grows the shape from zero to full
	/// size with an elastic ease over two seconds.
	/// </summary>
	public void SlidingFinish(bool slideIn){
		if(slideIn){
			SingleTon<NetworkManager>.instance.PostRequestBest3(Callbackbest3);
			fentagonImg.transform.localScale = new Vector3(0,0,0);
			iTween2.ScaleTo(fentagonImg.gameObject,iTween2.Hash("scale", new Vector3(1,1,1),"time",2f,"easetype",iTween2.EaseType.easeOutElastic));
		}
	}
	
	public GameObject GetSlidingObject(){
		return gameObject;
	}
	
	public int GetTopType(){
		return 1;
	}
	
	/// <summary>
	/// Each item is parsed on its own. An item whose flag is "0" fills the row with the same index,
	/// so a failed item leaves its row unchanged, and SetUIBest drops rows past the third. A reply
	/// that is not an array shows the info box instead.
	/// </summary>
	public void Callbackbest3 (JsonData returnData){
		if (returnData.IsArray) {
			for (int i = 0; i < returnData.Count; ++i) {
				JsonData item = JsonMapper.ToObject(returnData [i].ToJson ());
				if (item ["flag"].ToString ().Equals ("0")) {
		            string iq = item["IQ"].ToString();
		            int pickTime = int.Parse(item["PickTime"].ToString());
					SetUIBest (i,iq,pickTime);
				} 
			}
		} else {
            ShowInfoBox(true);
		}
	}

    private void ShowInfoBox(bool b) {
        panelInfo.SetActive(b);
    }

    /// <summary>
    /// The time is reduced from milliseconds to minutes and seconds. For example, 125000 becomes
    /// 125 seconds, then "2:05".
    /// </summary>
    private void SetUIBest(int i, string iq, int pickTime) {
		if (i >= textIQ.Length) {
			return;
		}
		textIQ [i].text = iq;
		pickTime /= 1000;
		string time = (pickTime/60).ToString() + ":" +  (pickTime%60).ToString("00");
	}
	
	/// <summary>
	/// Stores the sprite for the next Start and also applies it at once when an instance already
	/// exists.
	/// </summary>
	internal static void SetFentagon(Sprite sp){
		spriteFenta = sp;
		if (SingleTon<TrainningUIManager>.haveInstance()) {
			instance.fentagonImg.sprite = sp;
		}
	}
	
	/// <summary>
	/// Stores the values for the next Start and also updates the labels at once when an instance
	/// already exists.
	/// </summary>
	internal static void SetData (int iq,int ps,int Pm, int pj, int po, int pc){
		TrainningUIManager.iq= iq;
		TrainningUIManager.ps= ps;
		TrainningUIManager.Pm= Pm;
		TrainningUIManager.pj= pj;
		TrainningUIManager.po= po;
		TrainningUIManager.pc = pc;
		if(SingleTon<TrainningUIManager>.haveInstance())
		{
			instance.textIq.text = string.Format("{0}",iq);
			instance.textps.text = string.Format("({0}%)",ps);
			instance.textpm.text = string.Format("({0}%)",Pm);
			instance.textpj.text = string.Format("({0}%)",pj);
			instance.textpo.text = string.Format("({0}%)",po);
			instance.textpc.text = string.Format("({0}%)",pc);
		}
	}

	internal static Vector2[] GetFentaPoint(){
		return point;
	}

	/// <summary>
	/// Replays the shape's grow animation from zero. It reads the instance without checking that
	/// one exists.
	/// </summary>
	internal static void PingPong (){
		iTween2.Stop(SingleTon<TrainningUIManager>.instance.fentagonImg.gameObject);
		SingleTon<TrainningUIManager>.instance.fentagonImg.transform.localScale = new Vector3(0,0,0);
		iTween2.ScaleTo(SingleTon<TrainningUIManager>.instance.fentagonImg.gameObject,iTween2.Hash("scale", new Vector3(1,1,1),"time",2f,"easetype",iTween2.EaseType.easeOutElastic));
	}
}
