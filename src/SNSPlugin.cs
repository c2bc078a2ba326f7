using UnityEngine;

public class SNSPlugin : SingleTon<SNSPlugin>
{
	public void Login_Naver()
	{
	}

	public void SendMsg_AndroidShare(string title, string msg)
	{
	}

	public void Tweet_Twitter(string tag, string msg, string url, string via)
	{
	}

	public void SendMsg_KakaoLink(string msg)
	{
	}

	public void SendMsg_LineLink(string msg)
	{
	}
}
