/*
 * Sends GET requests to a fixed server address and reports each outcome on NotificationMgr.inst.
 * SendServer appends the caller's query string to the base URL and starts a coroutine. The
 * coroutine polls the request every frame until it finishes, fails or runs past WWW_TIMEOUT
 * seconds, then writes a timeout, error or response text to MsgServerLog. NotificationMgr.inst
 * must be set before any request ends.
 */
using UnityEngine;
using System.Collections;

public class SimpleCellHttp : MonoBehaviour{
    const string str_http = "http://www.adserver.example/ads/ad.asp?";
	string HttpServerIP = "YourIP:YourPort";
	const string cellIos = "/HttpServerEasySimple/ios.php?parm=";
	const string cellAndroid = "/HttpServerEasySimple/android.php?parm=";
	
	public static int WWW_TIMEOUT = 3;
	
	public static SimpleCellHttp create(GameObject parent = null){
		if(null == parent){
			parent = (GameObject)GameObject.FindObjectOfType(typeof(GameObject));
		}

		return parent.AddComponent<SimpleCellHttp>();
	}
	
	public void SendServer(string parm,string args){
		string strHttp = string.Empty;
		
		strHttp = str_http + args;
		Debug.Log("request = " + strHttp);
		StartCoroutine(onResult(strHttp));
	}
	
	IEnumerator onResult(string strHttp){
		WWW www = new WWW(strHttp);
		
		float _timer = 0.0f;
		// The timer sums frame times, so at 60 fps the default of 3 seconds allows about 180
		// frames.
		while (!www.isDone && www.error == null && _timer < WWW_TIMEOUT) {
			_timer += Time.deltaTime;
			yield return 0;
	    }
        
		// Timeout is tested first, so a request that ends on the frame the limit is reached is
		// logged as a timeout.
		if (_timer >= WWW_TIMEOUT) {
			NotificationMgr.inst.MsgServerLog = "[Error] - Time out";	
			Debug.LogError("Time out");
		}
		else if (www.error != null) {
			NotificationMgr.inst.MsgServerLog = "[Error] - " + www.error;
			Debug.LogError(www.error);
		}
		else{
			NotificationMgr.inst.MsgServerLog = "Result: " + www.text;	
			Debug.Log(www.text);
		}
	}
}
