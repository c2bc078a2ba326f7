// Stand-in for the Soomla Profile social sign-in SDK: signs in the local profile that SIGNIN_PROFILE names, or refuses; never reaches a network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Profile
{
	/// <summary>A social network; ToString gives its lower-case name ("facebook", "google").</summary>
	public sealed class Provider
	{
		public static readonly Provider FACEBOOK = new Provider("facebook");
		public static readonly Provider GOOGLE = new Provider("google");

		readonly string id;
		Provider(string id) { this.id = id; }
		public override string ToString() { return id; }
	}

	public class UserProfile
	{
		public Provider Provider;
		public string ProfileId;
		public string Username;
		public string AvatarLink = string.Empty;
	}

	public static class SoomlaProfile
	{
		/// <summary>The profile id that a login signs in; empty or null refuses every login. From SIGNIN_PROFILE.</summary>
		public static string LocalProfileId = Environment.GetEnvironmentVariable("SIGNIN_PROFILE");

		/// <summary>The local profile's friend ids. From SIGNIN_FRIENDS (comma-separated).</summary>
		public static List<string> LocalFriends = ParseFriends(Environment.GetEnvironmentVariable("SIGNIN_FRIENDS"));

		public class UploadRecord { public Provider Provider; public string Message; public string FileName; }
		public class LikeRecord { public Provider Provider; public string PageId; }
		public class InviteRecord { public Provider Provider; public string[] Ids; }

		/// <summary>What was sent, in order; nothing leaves the process.</summary>
		public static readonly List<InviteRecord> Invites = new List<InviteRecord>();
		public static readonly List<UploadRecord> Uploads = new List<UploadRecord>();
		public static readonly List<LikeRecord> Likes = new List<LikeRecord>();

		static readonly HashSet<Provider> loggedIn = new HashSet<Provider>();

		static List<string> ParseFriends(string s)
		{
			List<string> ids = new List<string>();
			if (string.IsNullOrEmpty(s)) return ids;
			foreach (string id in s.Split(',')) if (id.Trim().Length > 0) ids.Add(id.Trim());
			return ids;
		}

		public static bool IsLoggedIn(Provider provider) { return loggedIn.Contains(provider); }

		/// <summary>Signs in LocalProfileId at once (onSuccess), or refuses (onFail) when it is not set.</summary>
		public static void Login(Provider provider, Action<UserProfile> onSuccess, Action<string> onFail)
		{
			if (string.IsNullOrEmpty(LocalProfileId))
			{
				Debug.Log("SoomlaProfile.Login(" + provider + "): refused, no local profile (SIGNIN_PROFILE)");
				if (onFail != null) onFail("no local profile to sign in");
				return;
			}
			loggedIn.Add(provider);
			if (onSuccess != null) onSuccess(GetStoredUserProfile(provider));
		}

		public static void Logout(Provider provider) { loggedIn.Remove(provider); }

		/// <summary>The signed-in local profile, or null when not logged in with that provider.</summary>
		public static UserProfile GetStoredUserProfile(Provider provider)
		{
			if (!IsLoggedIn(provider)) return null;
			return new UserProfile { Provider = provider, ProfileId = LocalProfileId, Username = LocalProfileId };
		}

		/// <summary>The local friends, or none when not logged in with that provider.</summary>
		public static List<UserProfile> GetFriends(Provider provider)
		{
			List<UserProfile> friends = new List<UserProfile>();
			if (!IsLoggedIn(provider)) return friends;
			foreach (string id in LocalFriends)
				friends.Add(new UserProfile { Provider = provider, ProfileId = id, Username = id });
			return friends;
		}

		/// <summary>Records the invite; false (nothing recorded) when not logged in with that provider.</summary>
		public static bool Invite(Provider provider, string[] ids)
		{
			if (!IsLoggedIn(provider)) return false;
			Invites.Add(new InviteRecord { Provider = provider, Ids = ids });
			return true;
		}

		/// <summary>Records the upload; false (nothing recorded) when not logged in with that provider.</summary>
		public static bool UploadImage(Provider provider, string message, string fileName, Texture2D image)
		{
			if (!IsLoggedIn(provider)) return false;
			Uploads.Add(new UploadRecord { Provider = provider, Message = message, FileName = fileName });
			return true;
		}

		/// <summary>Records the like of a page.</summary>
		public static void Like(Provider provider, string pageId)
		{
			Likes.Add(new LikeRecord { Provider = provider, PageId = pageId });
		}

		/// <summary>Test hook: logs every provider out.</summary>
		public static void ResetForTest()
		{
			loggedIn.Clear();
		}
	}
}
