/*
 * Drives the app's login and main-screen flow through Host by booting, tapping, typing and
 * waiting, then checks StateManager's states, the data kept in GD and the shown text against
 * answers the tests fetch from the server with Post. Boot, SetNick and NewPlayerOnMain build on
 * each other, so most tests start from a fresh player on the lobby. The fixed waits give the app's
 * asynchronous steps time to finish before anything is asserted. Some tests set static fields on
 * SoomlaProfile, AndroidJavaObject or CultureInfo before acting, and the culture is put back
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using Player;
using Soomla.Profile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class LoginTests : EngineTest
	{
		/// <summary>
		/// Major and Minor read the state again on each use, so each assertion sees the state at
		/// that moment.
		/// </summary>
		static StateManager.MAJOR_STATE Major { get { return StateManager.instance.GetMajorState(); } }
		static StateManager.MINOR_STATE Minor { get { return StateManager.instance.GetMinorState(); } }
		static string TextAt(string path) { return Host.Resolve(path).GetComponent<Text>().text; }
		/// <summary>
		/// Active is true whenever Host.Resolve finds an object at the path.
		/// </summary>
		static bool Active(string path) { return Host.Resolve(path) != null; }

		static void Boot()
		{
			Host.Boot();
			Host.Wait(1f);
		}

		/// <summary>
		/// The confirm tap's result is not asserted, so refused nicks can go through here too;
		/// callers read the state after the three-second wait.
		/// </summary>
		static void SetNick(string nick)
		{
			Host.Type("Canvas_SetNick/Panel/InputField", nick);
			Host.Tap("Canvas_SetNick/Panel/Button_Confirm");
			Host.Wait(3f);
		}

		/// <summary>
		/// "N" plus the first seven hex digits of a new GUID gives an eight-character nick that
		/// differs on each call.
		/// </summary>
		static string NewNick() { return "N" + Guid.NewGuid().ToString("N").Substring(0, 7); }

		/// <summary>A new player logs in with the button and sets a nick: the main screen, on the lobby.</summary>
		static void NewPlayerOnMain(string loginButton = "Button_Guest")
		{
			Boot();
			Host.Tap("Panel_Login/" + loginButton);
			Host.Wait(1f);
			SetNick(NewNick());
			Assert.Equal(StateManager.MAJOR_STATE.MAIN, Major);
		}

		[Fact]
		public void GuestLoginGetsItsKeysAndReachesTheMainScreenWithTheServersInfo()
		{
			string nick = NewNick();
			Boot();
			// Fetching t001 and t002 for the device's id before the tap means the app's own login
			// must get the same IK and Seq, and because that id already has a nick the flow goes
			// to LOADING instead of SET_NICK.
			JsonData login = Post("ptx", "t001", "Android_ID", SystemInfo.deviceUniqueIdentifier);
			Post("ptx", "t002", "Android_ID", SystemInfo.deviceUniqueIdentifier, "usernick", nick);
			Host.Tap("Panel_Login/Button_Guest");
			Host.Wait(0.2f);
			Assert.Equal(login["IK"].ToString(), GD.LoginData.IK);
			Assert.Equal(int.Parse(login["Seq"].ToString()), GD.LoginData.Seq);
			Assert.Equal(StateManager.MAJOR_STATE.LOADING, Major);
			Assert.True(Host.Resolve("Slider_Loading").GetComponent<Slider>().value > 0);
			Host.Wait(3f);
			// t003, asked by the Seq the app stored, gives the IQ and Star the main screen should
			// show.
			JsonData info = Post("ptx", "t003", "Seq", GD.LoginData.Seq.ToString());
			Assert.Equal(StateManager.MAJOR_STATE.MAIN, Major);
			Assert.Equal(int.Parse(info["IQ"].ToString()), GD.PlayerInfoData.IQ);
			Assert.Equal(int.Parse(info["Star"].ToString()), GD.PlayerInfoData.Star);
			Assert.Equal(nick, GD.PlayerInfoData.UserNick);
			Assert.Equal(info["IQ"].ToString(), TextAt("Panel_IQ/Panel_Content/Text_IQ"));
			Assert.Equal(info["Star"].ToString(), TextAt("Panel_Star/Text_StarCount"));
			Assert.True(Active("Panel_Main/Panel_Lobby"));
			Assert.False(Active("Panel_Main/Panel_Trainning"));
		}

		[Fact]
		public void ThePushIdReachesThePushRegistrationAndTheLogin()
		{
			NewPlayerOnMain();
			Assert.NotEqual(string.Empty, GD.gcmId);
			Assert.Equal(GD.gcmId, Server.PushIdOf(SystemInfo.deviceUniqueIdentifier));
		}

		[Fact]
		public void ANewPlayersNickIsCheckedThenTakesThePlayerToTheMainScreen()
		{
			string other = "other-" + Guid.NewGuid().ToString("N"), taken = NewNick();
			Boot();
			Post("ptx", "t001", "Android_ID", other);
			// The other id takes the nick first, so the last refused entry is rejected as already
			// used; every refused nick leaves the state on SET_NICK.
			Post("ptx", "t002", "Android_ID", other, "usernick", taken);
			Host.Tap("Panel_Login/Button_Guest");
			Host.Wait(1f);
			foreach (string refused in new[] { "", "a b", "123456789", taken })
			{
				SetNick(refused);
				Assert.Equal(StateManager.MAJOR_STATE.SET_NICK, Major);
			}
			string nick = NewNick();
			SetNick(nick);
			Assert.Equal(StateManager.MAJOR_STATE.MAIN, Major);
			Assert.Equal(nick, TextAt("Panel_Photo/Text_Nick"));
		}

		[Fact]
		public void TheMainScreenAsksForThePlayersInfoEveryTenSeconds()
		{
			NewPlayerOnMain();
			int stars = GD.PlayerInfoData.Star;
			Post("ptx", "t055", "Seq", GD.LoginData.Seq.ToString(), "giftcode", "TEN");
			// At 5 s the stored Star is unchanged and by 11 s it has grown by the gift's 10, so
			// the refresh falls between the two waits.
			Host.Wait(5f);
			Assert.Equal(stars, GD.PlayerInfoData.Star);
			Host.Wait(6f);
			Assert.Equal(stars + 10, GD.PlayerInfoData.Star);
		}

		[Fact]
		public void TabsSlideInAndARequestDuringTheSlideIsKept()
		{
			NewPlayerOnMain();
			Host.Tap("Panel_Lobby/Button_Training");
			Host.Wait(1f);
			Assert.Equal(StateManager.MINOR_STATE.TRAINNING, Minor);
			Assert.False(Active("Panel_Main/Panel_Lobby"));

			Host.Tap("Panel_Menu/Toggle_Record");
			Host.Wait(0.2f);
			// Rank is tapped 0.2 s after Record, while Record is still sliding: the state stays
			// RECORD at first, then becomes RANK once the slide ends, with Panel_Rank at
			// Panel_Empty's position.
			Host.Tap("Panel_Menu/Toggle_Rank");
			Assert.Equal(StateManager.MINOR_STATE.RECORD, Minor);
			Host.Wait(1.5f);
			Assert.Equal(StateManager.MINOR_STATE.RANK, Minor);
			Assert.True(Host.Resolve("Panel_Menu/Toggle_Rank").GetComponent<Toggle>().isOn);
			Assert.False(Active("Panel_Main/Panel_Record"));
			Assert.Equal(Host.Resolve("Panel_Main/Panel_Empty").transform.position, Host.Resolve("Panel_Main/Panel_Rank").transform.position);

			// A drag 200 to the left on the rank panel moves to the FRIEND tab.
			Host.Drag("Panel_Main/Panel_Rank", -200, 0);
			Host.Wait(1f);
			Assert.Equal(StateManager.MINOR_STATE.FRIEND, Minor);
			Host.Tap("Panel_Bottom/Button_Home");
			Host.Wait(1f);
			Assert.Equal(StateManager.MINOR_STATE.LOBBY, Minor);
			Assert.True(Active("Panel_Main/Panel_Lobby"));
			Assert.False(Active("Panel_Main/Panel_Friend"));
		}

		[Fact]
		public void AFacebookLoginLogsInTheSignedInProfile()
		{
			Boot();
			// A new profile id makes the Facebook login a new account, so it stops on SET_NICK,
			// and t001 with that id returns the same Seq.
			SoomlaProfile.LocalProfileId = "fb-" + Guid.NewGuid().ToString("N");
			Host.Tap("Panel_Login/Button_Facebook");
			Host.Wait(1f);
			Assert.Equal(StateManager.MAJOR_STATE.SET_NICK, Major);
			Assert.Equal(GD.LOGIN_TYPE.FACEBOOK, GD.SnsData.LoginType);
			JsonData login = Post("ptx", "t001", "Android_ID", SoomlaProfile.LocalProfileId);
			Assert.Equal(int.Parse(login["Seq"].ToString()), GD.LoginData.Seq);
		}

		[Fact]
		public void NaverLoginOnAKoreanDeviceReachesTheMainScreen()
		{
			// The Naver button is used with the device country set to KR.
			AndroidJavaObject.DeviceCountry = "KR";
			SoomlaProfile.LocalProfileId = "nv-" + Guid.NewGuid().ToString("N");
			NewPlayerOnMain("Button_Naver");
			Assert.Equal(GD.LOGIN_TYPE.NAVER, GD.SnsData.LoginType);
			Assert.Equal(SoomlaProfile.LocalProfileId, GD.SnsData.ID);
		}

		[Fact]
		public void TheLobbysLikeButtonsLikeThePages()
		{
			NewPlayerOnMain();
			// After a single Facebook tap nothing is liked; the likes then follow in order,
			// Facebook first, and Google needs the second tap on Button_GooglePlus.
			Host.Tap("Panel_Like/Button_FaceBook");
			Assert.Empty(SoomlaProfile.Likes);
			Host.Tap("Panel_Like/Button_FaceBook");
			Host.Tap("Panel_Like/Button_Google");
			Host.Tap("Button_Google/Button_GooglePlus");
			Assert.Equal(new[] { Provider.FACEBOOK, Provider.GOOGLE }, SoomlaProfile.Likes.ConvertAll(l => l.Provider));
			Assert.Equal(GD.communityFacebook.Trim(), SoomlaProfile.Likes[0].PageId);
		}

		[Fact]
		public void LogoutReturnsToTheLoginScreenWithTheLoginDataReset()
		{
			SoomlaProfile.LocalProfileId = "fb-" + Guid.NewGuid().ToString("N");
			NewPlayerOnMain("Button_Facebook");
			// Seq is kept so the guest login after logout can be shown to get a different account.
			int fbSeq = GD.LoginData.Seq;
			Host.Tap("Panel_Top/Button_Setting");
			Host.Wait(1f);
			Host.Tap("Penel_Info/Button_LogOut");
			Host.Wait(1f);
			Assert.Equal(StateManager.MAJOR_STATE.LOGIN, Major);
			Assert.True(GameObject.Find("Canvas_Login").GetComponent<Canvas>().enabled);
			Assert.False(GameObject.Find("Canvas_Main").GetComponent<Canvas>().enabled);
			Assert.False(GD.LoginData.isLogined);
			Assert.Equal(0, GD.LoginData.Seq);
			Assert.Equal(GD.LOGIN_TYPE.GUEST, GD.SnsData.LoginType);
			Assert.Equal(0, GD.PlayerInfoData.Star);
			Assert.False(SoomlaProfile.IsLoggedIn(Provider.FACEBOOK));

			Host.Tap("Panel_Login/Button_Guest");
			Host.Wait(1f);
			Assert.Equal(StateManager.MAJOR_STATE.SET_NICK, Major);
			Assert.NotEqual(fbSeq, GD.LoginData.Seq);
		}

		[Fact]
		public void TheLoginsDottedEppReadsTheSameOnACommaDecimalDevice()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// de-DE writes decimals with a comma, yet the dotted "1.5" must still read as 1.5;
			// finally restores the culture for later tests.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				GD.LoginData.SetData(JsonMapper.ToObject("{\"IK\":\"k\",\"Seq\":\"7\",\"UserNick\":\"Ann\",\"EPP\":\"1.5\",\"SView\":\"1\"}"));
				Assert.Equal(1.5f, GD.LoginData.EPP);
			}
			finally { CultureInfo.CurrentCulture = culture; }
		}
	}
}
