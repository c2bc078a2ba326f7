using UnityEngine;

public static class ADManager
{
	public enum AdType
	{
		LobbyBtn,
		Bottom,
		Video,
		ExitAD,
		Login,
		GameResult
	}

	public static bool ShowAD(AdType type)
	{
		return false;
	}

	public static void HideAD(AdType type)
	{
	}

	public static void CheckTapjoyMoney()
	{
	}
}
