using UnityEngine;
using Soomla.Profile;

public class SNSManager : SingleTon<SNSManager>
{
	public void SnsLogin(Provider provider, string tag)
	{
	}

	public void GoogleSingin()
	{
	}

	public void Logout()
	{
	}

	public void LogoutGPS()
	{
	}

	public static string GetFriendList()
	{
		return string.Empty;
	}

	public void MakeInviteFriendList(bool isNew)
	{
	}

	public void InviteFriend(string[] ids)
	{
	}

	public void LikeFaceBook()
	{
	}

	public void LikeGooglePlus()
	{
	}

	public void UpLoadImage(Texture2D image, bool isResult, string msg)
	{
	}

	public void AddAchievePoint(GD.GoogleAchieveDatas.AchieveType type, int point)
	{
	}

	public void AddMyPointToLeaderBoard(GD.GoogleAchieveDatas.LeaderBoardType type, int point)
	{
	}
}
