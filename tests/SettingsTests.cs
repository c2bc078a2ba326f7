using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SettingsTests : EngineTest
	{
		/// <summary>A new guest with a nickname, on the lobby with the store's offer closed.</summary>
		static void EnterLobby()
		{
			Host.Boot();
			Host.Wait(1f);
			Host.Tap("Button_Guest");
			Host.Wait(3f);
			Host.Type("Panel/InputField", "s" + System.Guid.NewGuid().ToString("N").Substring(0, 7));
			Host.Tap("Panel/Button_Confirm");
			Host.Wait(5f);
			Host.Tap("StoreBox(Clone)/Panel_BG/Panel_OutBox/Button_Close");
			Host.Wait(1f);
		}

		[Fact]
		public void BgmOffConfirmedIsSavedAndMutesTheMusicWhileCancelKeepsIt()
		{
			EnterLobby();
			AudioSource music = GameObject.Find("Managers").GetComponent<AudioSource>();
			Assert.True(music.isPlaying);
			Assert.False(music.mute);

			Host.Tap("Panel_Top/Button_Setting");
			Host.Wait(1f);
			// The scene dump shows each toggle's state in brackets after its name.
			Assert.Contains("Toggle_Bgm [on]", Host.Show());
			Host.Tap("Panel_Set/Toggle_Bgm");
			Host.Tap("Panel_Buttom/Button_Confirm");
			Host.Wait(1f);
			// Confirm saves BGM as 0 (a missing key reads as 1, on) and mutes the music rather
			// than stopping it; the settings panel closes.
			Assert.Equal(0, PlayerPrefs.GetInt("BGM", 1));
			Assert.True(music.mute);
			Assert.DoesNotContain("Panel_bg", Host.Show());

			Host.Tap("Panel_Top/Button_Setting");
			Host.Wait(1f);
			Assert.Contains("Toggle_Bgm [off]", Host.Show());
			Host.Tap("Panel_Set/Toggle_Bgm");
			// Cancel drops the flipped toggle: the pref stays 0, GD.Setting.BGM stays false and
			// the music stays muted.
			Host.Tap("Panel_Buttom/Button_Cancel");
			Host.Wait(1f);
			Assert.Equal(0, PlayerPrefs.GetInt("BGM", 1));
			Assert.False(GD.Setting.BGM);
			Assert.True(music.mute);
		}

		[Fact]
		public void MusicTurnedOnByAPlayerWhoStartedWithItOffPlaysTheScenesTrack()
		{
			// With BGM off from the start the music never began, so turning it on must start
			// playback, not only unmute, with the lobby's mainBGM.
			PlayerPrefs.SetInt("BGM", 0);
			EnterLobby();
			AudioSource music = GameObject.Find("Managers").GetComponent<AudioSource>();
			Assert.False(music.isPlaying);
			Host.Tap("Panel_Top/Button_Setting");
			Host.Wait(1f);
			Host.Tap("Panel_Set/Toggle_Bgm");
			Host.Tap("Panel_Buttom/Button_Confirm");
			Host.Wait(1f);
			Assert.True(music.isPlaying && !music.mute);
			Assert.Equal("mainBGM", music.clip.name);
		}

		[Fact]
		public void AMenuTapPlaysTheMenuClickUnlessSoundEffectsAreOff()
		{
			EnterLobby();
			Host.Tap("Toggle_Training");
			Assert.Contains("MenuButton", GameObject.Find("SoundPlayer(Clone)").GetComponent<AudioSource>().played);
			Host.Tap("Panel_Top/Button_Setting");
			Host.Wait(1f);
			Host.Tap("Panel_Set/Toggle_SE");
			Host.Tap("Panel_Buttom/Button_Confirm");
			Host.Wait(3f);
			Host.Tap("Toggle_Match");
			// After SE is turned off and the wait, no sound player exists, so the match tab's tap
			// played nothing.
			Assert.Null(GameObject.Find("SoundPlayer(Clone)"));
		}

		[Fact]
		public void MessageBoxCallsBackWithThePressedButtonAndEscapeGivesZero()
		{
			Host.Boot();
			Host.Wait(1f);
			List<int> got = new List<int>();
			// Buttons are numbered from 1 and the callback gets the pressed one's number; the dump
			// shows the second label localized.
			MessageBox.ShowMessage("질문", new[] { "확인", "취소" }, i => got.Add(i));
			Host.Wait(1f);
			Assert.Contains("Button_2\n          Text \"Cancel\"", Host.Show());
			Assert.DoesNotContain("Button_3", Host.Show());
			Host.Tap("Panel_OutBox/Layout_Button/Button_2");
			Host.Wait(1f);
			Assert.Equal(new[] { 2 }, got);
			Assert.False(MessageBox.IsEnable);
			Assert.Null(Host.Resolve("Panel_OutBox"));

			MessageBox.ShowMessage("질문", new[] { "확인", "취소" }, i => got.Add(i));
			Host.Wait(1f);
			// Escape closes the box and calls back with 0.
			Host.Key("escape");
			Host.Wait(1f);
			Assert.Equal(new[] { 2, 0 }, got);
			Assert.False(MessageBox.IsEnable);
		}

		[Fact]
		public void ACouponBoxClosesOnEscapeAndTheNextOneShowsAgain()
		{
			Host.Boot();
			Host.Wait(1f);
			for (int coupon = 1; coupon <= 2; coupon++)
			{
				MessageBox.ShowCoupon(coupon);
				Host.Wait(1f);
				// Each coupon box shows at full scale; the second one opening proves the first,
				// closed by escape, left nothing in the way.
				Assert.Equal(Vector3.one, Host.Resolve("Panel_BG/Panel_Noodle").transform.localScale);
				Host.Key("escape");
				Host.Wait(1f);
				Assert.False(MessageBox.IsEnable);
				Assert.Null(Host.Resolve("Panel_BG/Panel_Noodle"));
			}
		}

		[Theory]
		[InlineData("KR", true)]
		[InlineData("US", false)]
		public void OnlyAKoreanCountryDeviceSeesTheCouponEntry(string country, bool shown)
		{
			AndroidJavaObject.DeviceCountry = country;
			EnterLobby();
			Host.Tap("Panel_Like/Button_Addition");
			Host.Wait(1f);
			Assert.Equal(shown, Host.Resolve("Panel_Like/Button_Addition/Button_Coupon") != null);
		}

		[Fact]
		public void BackKeyOnTheLobbyAsksToExitAndOkQuits()
		{
			EnterLobby();
			Host.Key("escape");
			Host.Wait(1f);
			Assert.Contains("Text_Message \"Quit the game?\"", Host.Show());
			// The back key's last TnkAd request is exit_popup, while exitPopup stays false and the
			// game's own quit box is shown.
			Assert.Equal("exit_popup", TnkAd.Plugin.Instance.requests[TnkAd.Plugin.Instance.requests.Count - 1]);
			Assert.False(MyTnkHandler.exitPopup);
			Host.Tap("Panel_BannerBox/Layout_Button/Button_1");
			Host.Wait(1f);
			Assert.True(Engine.quitRequested);
		}

		[Fact]
		public void KoreanAndEnglishDevicesReadTheirOwnColumn()
		{
			// The language is set before boot; the second box, after switching to English without
			// a new boot, reads the English text.
			Application.systemLanguage = SystemLanguage.Korean;
			Host.Boot();
			Host.Wait(1f);
			MessageBox.ShowLevupBox(3, true);
			Host.Wait(1f);
			Assert.Contains("Text_Message \"레벨업! Lv.3\"", Host.Show());
			Host.Key("escape");
			Host.Wait(1f);

			Application.systemLanguage = SystemLanguage.English;
			MessageBox.ShowLevupBox(4, true);
			Host.Wait(1f);
			Assert.Contains("Text_Message \"Level up! You reached level 4.\"", Host.Show());
		}

		[Fact]
		public void AJapaneseDeviceShowsTheServersGradeNameInJapanese()
		{
			Application.systemLanguage = SystemLanguage.Japanese;
			EnterLobby();
			Assert.Equal("初心者(Lv:1)", Text("Panel_Grade/Text_Name"));
		}

		[Fact]
		public void ChangingTheTabLogsItsScreenOnce()
		{
			EnterLobby();
			List<string> screens = GameObject.Find("Managers").GetComponent<GoogleAnalyticsV4>().loggedScreens;
			int before = screens.Count;
			Host.Tap("Panel_Menu/Toggle_Match");
			Host.Wait(1f);
			// One tab change logs exactly one screen, MATCH.
			Assert.Equal(new[] { "MATCH" }, screens.GetRange(before, screens.Count - before));
		}
	}
}
