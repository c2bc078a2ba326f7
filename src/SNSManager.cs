using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Soomla.Profile;
using GooglePlayGames;

/// <summary>
/// SNS 매니져
/// Facebook / Google sign-in, friends, invites, likes, screenshot upload, and the Google Play
/// Games achievements and leader boards.
/// </summary>
public class SNSManager : SingleTon<SNSManager>
{
	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
	}

	#region 로그인

	/// <summary>
	/// tag "Boast": a login from the game result's boast button, which opens the boast again
	/// instead of logging in to the server. A refused login leaves the player where they are.
	/// </summary>
	public void SnsLogin(Provider provider, string tag)
	{
		SoomlaProfile.Login(provider,
			(UserProfile profile) => {
				GD.Log("SnsLogin success : " + profile.ProfileId);
				if (tag.Equals("Boast"))
				{
					if (SingleTon<G_Result>.haveInstance())
					{
						SingleTon<G_Result>.instance.OpenBoastPopup();
					}
				}
				else
				{
					SingleTon<LoginManager>.instance.OnLoginSNS(profile);
				}
			},
			(string error) => {
				GD.Log("SnsLogin fail : " + error);
			});
	}

	/// <summary>
	/// Google Play Games sign-in, for the achievements and leader boards.
	/// </summary>
	public void GoogleSingin()
	{
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate((bool success) => {
			GD.Log("GoogleSingin : " + success);
		});
	}

	/// <summary>
	/// Signs out of Facebook and Google and returns to the login screen.
	/// </summary>
	public void Logout()
	{
		SoomlaProfile.Logout(Provider.FACEBOOK);
		SoomlaProfile.Logout(Provider.GOOGLE);
		GD.LoadMainScene(GD.E_MainType.Login);
	}

	/// <summary>
	/// Signs out of Google Play Games only; the game login stays.
	/// </summary>
	public void LogoutGPS()
	{
		PlayGamesPlatform.Instance.SignOut();
		if (SingleTon<SettingUIManager>.haveInstance())
		{
			SingleTon<SettingUIManager>.instance.SetLogOutButton();
		}
	}

	#endregion

	#region 친구

	/// <summary>
	/// The Facebook friends' profile ids, comma separated (t040 "ff").
	/// </summary>
	public static string GetFriendList()
	{
		List<string> ids = new List<string>();
		foreach (UserProfile friend in SoomlaProfile.GetFriends(Provider.FACEBOOK))
		{
			ids.Add(friend.ProfileId);
		}
		return string.Join(",", ids.ToArray());
	}

	/// <summary>
	/// Fills the invite list with the Facebook friends and shows it; isFirst starts a new list.
	/// </summary>
	public void MakeInviteFriendList(bool isFirst)
	{
		List<UserProfile> friends = SoomlaProfile.GetFriends(Provider.FACEBOOK);
		if (friends.Count == 0 || !SingleTon<FriendInviteManager>.haveInstance())
		{
			GD.Log("MakeInviteFriendList : no friends");
			return;
		}
		FriendInviteManager invite = SingleTon<FriendInviteManager>.instance;
		if (isFirst)
		{
			invite.Reset();
		}
		foreach (UserProfile friend in friends)
		{
			invite.Add(friend.ProfileId, friend.Username, string.Format(GD.SnsData.PicFormat, friend.ProfileId));
		}
		invite.Show(isFirst, true);
	}

	/// <summary>
	/// Sends the invites; only a sent invite asks the server for the invite reward.
	/// </summary>
	public void InviteFriend(string[] ids)
	{
		if (SoomlaProfile.Invite(Provider.FACEBOOK, ids))
		{
			SingleTon<FriendInviteManager>.instance.CallbackInviteFriend();
		}
		else
		{
			GD.Log("InviteFriend : not sent");
		}
	}

	#endregion

	#region 좋아요, 업로드

	public void LikeFaceBook()
	{
		SoomlaProfile.Like(Provider.FACEBOOK, GD.communityFacebook.Trim());
	}

	public void LikeGooglePlus()
	{
		SoomlaProfile.Like(Provider.GOOGLE, GD.community);
	}

	/// <summary>
	/// Uploads the screenshot. isGameResult true answers G_Result.UpLoadImageCallback, false
	/// TrainningUIManager.UpLoadImageCallback (also for MessageBox's shot). The answer comes a frame
	/// later, after the caller has shown its loading box.
	/// </summary>
	public void UpLoadImage(Texture2D image, bool isGameResult, string msg)
	{
		Provider provider = Provider.FACEBOOK;
		if (!isGameResult && GD.SnsData.LoginType == GD.LOGIN_TYPE.GOOLGEPLUE)
		{
			provider = Provider.GOOGLE;
		}
		bool success = SoomlaProfile.UploadImage(provider, msg, "screenshot.png", image);
		StartCoroutine(UpLoadImageCallback(success, isGameResult));
	}

	IEnumerator UpLoadImageCallback(bool success, bool isGameResult)
	{
		yield return null;
		if (isGameResult && SingleTon<G_Result>.haveInstance())
		{
			SingleTon<G_Result>.instance.UpLoadImageCallback(success);
		}
		else if (!isGameResult && SingleTon<TrainningUIManager>.haveInstance())
		{
			SingleTon<TrainningUIManager>.instance.UpLoadImageCallback(success);
		}
		else
		{
			LoadingBox.Hide();
		}
	}

	#endregion

	#region 업적, 리더보드

	/// <summary>
	/// Reports every achievement of the type whose value the point has reached.
	/// </summary>
	public void AddAchievePoint(GD.GoogleAchieveDatas.AchieveType type, int point)
	{
		if (!Social.localUser.authenticated)
		{
			return;
		}
		string[] ids = GD.GoogleAchieveDatas.GetIDs(type);
		string[] values = GD.GoogleAchieveDatas.GetValues(type);
		for (int i = 0; i < ids.Length; i++)
		{
			if (point >= int.Parse(values[i]))
			{
				Social.ReportProgress(ids[i], 100.0, (bool success) => {
					GD.Log("ReportProgress : " + success);
				});
			}
		}
	}

	public void AddMyPointToLeaderBoard(GD.GoogleAchieveDatas.LeaderBoardType type, int point)
	{
		if (!Social.localUser.authenticated)
		{
			return;
		}
		Social.ReportScore(point, GD.GoogleAchieveDatas.GetLeaderBoardID(type), (bool success) => {
			GD.Log("ReportScore : " + success);
		});
	}

	#endregion
}
