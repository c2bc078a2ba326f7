using UnityEngine;

/// <summary>
/// SNS 플러그인
/// Naver sign-in and the device's share plugin.
/// </summary>
public class SNSPlugin : SingleTon<SNSPlugin>
{
	const string PluginClass = "com.brain.plugin.SNSPlugin";

	/// <summary>
	/// Asks the Naver plugin to sign in; it answers with the OnLoginNaver message to this object, and with no
	/// answer the login screen stays.
	/// </summary>
	public void Login_Naver()
	{
		CallPlugin("Login_Naver", gameObject.name, "OnLoginNaver");
	}

	/// <summary>
	/// The Naver plugin's answer (a Unity message): the signed-in id, handed to LoginManager.
	/// </summary>
	void OnLoginNaver(string id)
	{
		SingleTon<LoginManager>.instance.OnLoginNaver(id, string.Empty);
	}

	public void SendMsg_AndroidShare(string title, string msg)
	{
		CallPlugin("SendMsg_AndroidShare", title, msg);
	}

	public void Tweet_Twitter(string tag, string msg, string url, string via)
	{
		CallPlugin("Tweet_Twitter", tag, msg, url, via);
	}

	public void SendMsg_KakaoLink(string msg)
	{
		CallPlugin("SendMsg_KakaoLink", msg);
	}

	public void SendMsg_LineLink(string msg)
	{
		CallPlugin("SendMsg_LineLink", msg);
	}

	void CallPlugin(string method, params object[] args)
	{
		GD.Log("SNSPlugin." + method);
		using (AndroidJavaClass plugin = new AndroidJavaClass(PluginClass))
		{
			plugin.CallStatic(method, args);
		}
	}
}
