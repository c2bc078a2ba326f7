/*
 * Manages Android push and local notifications, and only runs outside the editor. Awake reuses or
 * adds a SimpleCellHttp on the same object and sets up the Android bridge with the sound and
 * vibration settings. Start makes the first instance the shared one and registers when no user ID
 * is stored. The private On handlers record a registration ID with the server or queue incoming
 * push payloads, which GetNotificationMsg drains. Local messages are scheduled as a delay in
 * seconds from now, while server messages go out as escaped query arguments.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class NotificationMgr : MonoBehaviour {
	public static NotificationMgr inst = null;
	public static SimpleCellHttp mHttp;
	
	private Notif.NotifcationAndroid mAndroid = null;
	
	public string GDC_PROJECT_NUMBER = "YOUR_GCM_PROJECT_NUMBER";
	public bool IsSound = false;
	public bool IsVibrate = false;
	public string SoundPath = string.Empty;
	
	[HideInInspector]
	public string MsgLog = string.Empty;
	[HideInInspector]
	public string MsgServerLog = string.Empty;
	
	List<string> ReceiveMsg = new List<string>();
	
	void Awake(){
		// Disabling here skips Start in the editor, since mAndroid is never created there.
		if(Application.isEditor){
			enabled = false;
			return;
		}

		if(gameObject.GetComponent<SimpleCellHttp>() == null){
			mHttp = SimpleCellHttp.create(gameObject);
		}
		else{
			mHttp = gameObject.GetComponent<SimpleCellHttp>();
		}

		mAndroid = new Notif.NotifcationAndroid();
		mAndroid.SetListener(gameObject);
		//先設定好要不要聲音以及震動
		mAndroid.NotificationSetting(IsSound, IsVibrate, SoundPath);
	}

	void Start () {
		// Only the first instance to start becomes inst and may register from Start.
		if(inst == null){
			inst = this;
			if(mAndroid.Get_GCM_USER_ID == string.Empty){
				Register();
			}
		}
	}
	
	void Update () {
		if(!Application.isEditor){
			
			
		}
	}
	
	public static NotificationMgr create(GameObject parent = null){
		if(null == parent){
			// FindObjectOfType returns whichever active GameObject it finds first, not a chosen
			// one.
			parent = (GameObject)GameObject.FindObjectOfType(typeof(GameObject));
		}
		inst = parent.AddComponent<NotificationMgr>();
		return inst;
	}
	
	/// <summary>
	/// Copies the queue before clearing it, so each payload is handed out once, in arrival order.
	/// </summary>
	public List<string> GetNotificationMsg(){
		List<string> tempMsg = new List<string>();
		tempMsg.AddRange(ReceiveMsg);
		ReceiveMsg.Clear();
		return tempMsg;
	}
	
	public void CleanNotification(){
		ReceiveMsg.Clear();
		mAndroid.CleanNotification();
	}
	
	public void SendMsgLocation(string title, string Msg, string stringTime){
		// Text made only of digits, dots or minus signs counts as a delay in seconds. For example,
		// "30" schedules thirty seconds ahead, and "-5" gives a past time that the DateTime
		// overload rejects.
		var nonNumeric = new Regex(@"[^0-9.-]");
		if(!nonNumeric.IsMatch(stringTime)){ // Is Int
			if(stringTime == string.Empty)	{
				SendMsgLocation(title, Msg, System.DateTime.Now);
			}
			else{
				SendMsgLocation(title, Msg, System.DateTime.Now.AddSeconds(System.Convert.ToInt32(stringTime)));
			}
		}
		else{ // Is String
			System.DateTime time = System.Convert.ToDateTime(stringTime);
			SendMsgLocation(title, Msg, time);
		}
	}
	
	public void SendMsgLocation(string title, string Msg, System.DateTime time){
		// Past times are refused rather than sent at once.
		if(time.Ticks >= System.DateTime.Now.Ticks){ //Only Future
			long nTicks = time.Ticks - System.DateTime.Now.Ticks;
			System.TimeSpan ts = new System.TimeSpan(nTicks);
			// The delay is rounded to whole seconds, so 90.6 s ahead gives 91.
			int nTime = System.Convert.ToInt32(ts.TotalSeconds);
			MsgLog = "title: " + title + " , Msg: " + Msg + " , ntime: " + nTime;
			
			Debug.Log("title: " + title + " , Msg: " + Msg + " , ntime: " + nTime);
			mAndroid.NotificationMessage(title, Msg, nTime);
		}
		else{
			MsgLog = "SendMsgLocation Time < Time.Now, Can't Send Msg";
			Debug.LogWarning("SendMsgLocation Time < Time.Now, Can't Send Msg");
		}
	}
	
	public void SendMsgServer(string Msg){
		SendMsgServer("11", Msg);
	}
	
	public void SendMsgServer(string title, string Msg){
		string strArg = string.Empty;
		
		// Escaping keeps an & or = inside the text from splitting the query; "a&b" is sent as
		// "a%26b".
		strArg = strArg + "&Msg=" + System.Uri.EscapeDataString(Msg);
		strArg = strArg + "&title=" + System.Uri.EscapeDataString(title);
		mHttp.SendServer("SEND",strArg);
	}
	
	public void Register(){
		mAndroid.Register(gameObject);
	}
	
	/// <summary>
	/// On success the ID is sent as gcm_id; a failure below is only logged, and nothing here
	/// retries it.
	/// </summary>
	private void OnRegisterPushSucceeded(string str) {
		MsgLog = "OnRegisterPushSucceeded ID: " + str;
		Debug.Log("OnRegisterPushSucceeded ID: " + str);
		
		string strArg = string.Empty;
		strArg = strArg + "gcm_id=" + str;
		
		GD.gcmId = str;

		mHttp.SendServer("REGISTER",strArg);
	}
	
	private void OnRegisterPushFailed(string str) {
		MsgLog = "OnRegisterPushFailed: " + str;
    	Debug.LogWarning("OnRegisterPushFailed: " + str);
	}

	private void OnPushNotificationsReceived(string str) {
		MsgLog = "OnPushNotificationsReceived: " + str;
		Debug.Log("push_message = " + str);
		// Payloads pile up until GetNotificationMsg or CleanNotification clears them.
		ReceiveMsg.Add(str);
	}
}
