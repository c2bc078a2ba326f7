// Stand-in for Google Play Games sign-in and Unity's Social API: the local user authenticates when a local profile is set (SIGNIN_PROFILE); reports are recorded, nothing reaches a network.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
		readonly LocalUser user = new LocalUser();

		public static PlayGamesPlatform Instance { get { return instance; } }
		public ILocalUser localUser { get { return user; } }

		/// <summary>Makes Play Games the platform behind UnityEngine.Social (it always is here).</summary>
		public static PlayGamesPlatform Activate() { return instance; }

		public void SignOut() { user.signedIn = null; }

		/// <summary>Signs in Soomla.Profile.SoomlaProfile.LocalProfileId, or fails when it is not set.</summary>
		class LocalUser : ILocalUser
		{
			internal string signedIn;
			public bool authenticated { get { return signedIn != null; } }
			public void Authenticate(Action<bool> callback)
			{
				string profile = Soomla.Profile.SoomlaProfile.LocalProfileId;
				signedIn = string.IsNullOrEmpty(profile) ? null : profile;
				if (callback != null) callback(authenticated);
			}
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>What was reported, in order: (achievement id, progress) and (leaderboard id, score).</summary>
		public static readonly List<KeyValuePair<string, double>> ReportedProgress = new List<KeyValuePair<string, double>>();
		public static readonly List<KeyValuePair<string, double>> ReportedScores = new List<KeyValuePair<string, double>>();

		public static ILocalUser localUser { get { return GooglePlayGames.PlayGamesPlatform.Instance.localUser; } }

		public static void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI"); }
		public static void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI"); }

		/// <summary>Recorded (only when the local user is authenticated); the callback gets whether it was.</summary>
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Record(ReportedProgress, achievementID, progress, callback);
		}

		/// <summary>Recorded (only when the local user is authenticated); the callback gets whether it was.</summary>
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Record(ReportedScores, board, score, callback);
		}

		internal static void Record(List<KeyValuePair<string, double>> list, string id, double value, Action<bool> callback)
		{
			bool ok = localUser.authenticated;
			if (ok) list.Add(new KeyValuePair<string, double>(id, value));
			if (callback != null) callback(ok);
		}
	}
}
