using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

/// <summary>
/// Ads of the game. A rewarded video reaches PracticeUIManager.AdResult only when the ad SDK
/// reports it finished; nothing here grants a reward by itself.
/// </summary>
public static class ADManager
{
	public enum AdType
	{
		LobbyBtn,	// 로비 동영상 아이콘
		Bottom,		// 하단 배너
		Video,		// 연습게임 언락 동영상
		ExitAD,		// 종료 광고
		Login,		// 로그인 직후 전면광고
		GameResult	// 게임 결과 전면광고
	}

	/// <summary>
	/// Video: true when a video is ready and will be shown; false tells the caller there is none
	/// now. ExitAD: true, the exit ad is requested (MyTnkHandler answers). Others: banners and
	/// interstitials, which the ad SDK has none of here; false.
	/// </summary>
	public static bool ShowAD(AdType type)
	{
		switch (type)
		{
			case AdType.Video:
				if (!Advertisement.IsReady() || !SingleTon<PracticeUIManager>.haveInstance())
				{
					GD.Log("ShowAD Video : not ready");
					return false;
				}
				// The caller remembers the practice to unlock after this returns, so the video is
				// shown from the next frame on.
				SingleTon<PracticeUIManager>.instance.StartCoroutine(ShowVideo());
				return true;

			case AdType.ExitAD:
				// While set the back key is swallowed; MyTnkHandler clears it on close or failure,
				// and on failure shows the game's own exit box.
				MyTnkHandler.exitPopup = true;
				TnkAd.Plugin.Instance.showInterstitialAd("exit_popup");
				return true;

			default:
				GD.Log("ShowAD " + type.ToString() + " : no ad");
				return false;
		}
	}

	static IEnumerator ShowVideo()
	{
		yield return null;
		ShowOptions options = new ShowOptions();
		options.resultCallback = (ShowResult result) => {
			GD.Log("ShowAD Video result : " + result.ToString());
			if (result == ShowResult.Finished && SingleTon<PracticeUIManager>.haveInstance())
			{
				SingleTon<PracticeUIManager>.instance.AdResult(true);
			}
		};
		Advertisement.Show(null, options);
	}

	public static void HideAD(AdType type)
	{
		// No banner was shown, so there is none to hide.
	}

	public static void CheckTapjoyMoney()
	{
		// No offerwall, so there is nothing to collect.
	}
}
