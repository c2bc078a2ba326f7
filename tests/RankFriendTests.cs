using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LitJson;
using Player;
using Soomla.Profile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class RankFriendTests : EngineTest
	{
		/// <summary>
		/// Path prefix of the invite dialog's panel, under which the invite test finds the friend
		/// rows and the CheckAll and Invite buttons.
		/// </summary>
		const string Invite = "Canvas_InviteFriand(Clone)/Panel_bg/Panel/";

		static string NewNick() { return "R" + Guid.NewGuid().ToString("N").Substring(0, 7); }
		/// <summary>
		/// A kind prefix plus a fresh GUID, used for device ids, Facebook ids and group numbers, so
		/// each run's records stay apart from earlier ones on the server.
		/// </summary>
		static string NewId(string kind) { return kind + "-" + Guid.NewGuid().ToString("N"); }

		/// <summary>A player on the server with a nick and one finished play of the given IQ; returns its Seq.</summary>
		static string Player(string androidId, string nick, int iq, string country = "US")
		{
			// t001 returns the new player's Seq; t002 names it by the same device id, and t014
			// records a single play under a new group number with the given IQ.
			string seq = Post("ptx", "t001", "Android_ID", androidId, "uCountry", country)["Seq"].ToString();
			Post("ptx", "t002", "Android_ID", androidId, "usernick", nick);
			Post("ptx", "t014", "Seq", seq, "Group_no", NewId(seq), "iq", iq.ToString());
			return seq;
		}

		/// <summary>The best IQ on the server now (seq: any player), so that a test's players can be put on top of the ranking.</summary>
		static int TopIQ(string seq)
		{
			JsonData all = Post("ptx", "t030", "Seq", seq, "pType", "RankALL", "pCountry", "");
			// An empty ranking gives 0; otherwise the first row's IQ is taken as the best, which
			// counts on t030 returning the best row first.
			return all.Count == 0 ? 0 : int.Parse(all[0]["IQ"].ToString());
		}

		static void Boot()
		{
			Host.Boot();
			Host.Wait(1f);
		}

		/// <summary>A first login with the button, through the nickname screen to the main screen.</summary>
		static void LogIn(string button, string nick)
		{
			Host.Tap("Panel_Login/" + button);
			Host.Wait(1f);
			Host.Type("Canvas_SetNick/Panel/InputField", nick);
			Host.Tap("Canvas_SetNick/Panel/Button_Confirm");
			Host.Wait(3f);
		}

		static void OpenTab(string lobbyButton)
		{
			Host.Tap("Panel_Lobby/" + lobbyButton);
			Host.Wait(2f);
		}

		/// <summary>
		/// The content's direct children in sibling order, which is the order the list shows them
		/// in.
		/// </summary>
		static List<Transform> Rows(string content) { return Host.Resolve(content).transform.Cast<Transform>().ToList(); }
		static string TextOf(Transform row, string path) { return row.Find(path).GetComponent<Text>().text; }
		/// <summary>
		/// activeInHierarchy, so a part counts as hidden when it or any parent is inactive.
		/// </summary>
		static bool Shown(Transform row, string path) { return row.Find(path).gameObject.activeInHierarchy; }

		[Fact]
		public void TheAllRankingListsThePlayersInRankOrderWithThePlayersRowMarked()
		{
			Boot();
			string first = NewNick(), me = NewNick(), third = NewNick();
			// Player a first gets IQ 0 only to obtain a Seq for TopIQ, then a second play at
			// top+300; the player at top+200 and the third at top+100 follow, so the first three
			// rows are first, me, third.
			string a = Player(NewId("rank"), first, 0);
			int top = TopIQ(a);
			Post("ptx", "t014", "Seq", a, "Group_no", NewId(a), "iq", (top + 300).ToString());
			// The seeded player uses this device's id, so the guest login below signs in as that
			// player and no nickname screen appears.
			Player(SystemInfo.deviceUniqueIdentifier, me, top + 200);
			Player(NewId("rank"), third, top + 100);
			Host.Tap("Panel_Login/Button_Guest");
			Host.Wait(3f);
			OpenTab("Button_Rank");
			// The local ranking is the tab that opens first; the test then switches to the
			// all-ranking.
			Assert.True(Host.Resolve("Panel_Tab/Toggle_LocalRank").GetComponent<Toggle>().isOn);
			Host.Tap("Panel_Tab/Toggle_AllRank");
			Host.Wait(1f);

			List<Transform> rows = Rows("Panel_Rank/Panel_List/Panel_ScrollRect/Content");
			// Ranks run 1, 2, 3 and on without gaps, in row order.
			Assert.Equal(Enumerable.Range(1, rows.Count).Select(i => i.ToString()), rows.Select(r => TextOf(r, "Text_Rank")));
			Assert.Equal(first, TextOf(rows[0], "Panel_Other/Panel_Info/Text_Name"));
			Assert.Equal(me, TextOf(rows[1], "Panel_My/Panel_Info/Text_Name"));
			Assert.Equal(third, TextOf(rows[2], "Panel_Other/Panel_Info/Text_Name"));
			Assert.False(Shown(rows[1], "Panel_Other"));
			Assert.True(rows.Where((r, i) => i != 1).All(r => Shown(r, "Panel_Other") && !Shown(r, "Panel_My")));
			// Only players with at least the player's own rank points can be challenged.
			Assert.True(Shown(rows[0], "Panel_Other/Button"));
			// The third player's top+100 is below the player's top+200, so its row has no
			// challenge button.
			Assert.False(Shown(rows[2], "Panel_Other/Button"));
		}

		[Fact]
		public void ACountryRowOpensThatCountrysList()
		{
			Boot();
			string best = NewNick(), next = NewNick();
			Player(NewId("nz"), next, 10, "NZ");
			// Two NZ players of 10 and 20, so the NZ country row's points are expected as
			// 20+10=30.
			Player(NewId("nz"), best, 20, "NZ");
			LogIn("Button_Guest", NewNick());
			OpenTab("Button_Rank");

			string content = "Panel_Rank/Panel_List/Panel_ScrollRect/Content";
			List<Transform> countries = Rows(content);
			// Country rows are told apart by the flag sprite's name; Single fails if no NZ row or
			// more than one is listed.
			Transform nz = countries.Single(r => r.Find("Panel_Country/Image_Country").GetComponent<Image>().sprite.name == "NZ");
			Assert.Equal("30", TextOf(nz, "Panel_Point/Text"));
			Host.Tap(content + "/RankCountryItem(Clone)[" + countries.IndexOf(nz) + "]");
			Host.Wait(1f);

			// After the tap the same content holds that country's players instead of the
			// countries, best first.
			List<Transform> rows = Rows(content);
			Assert.Equal(new[] { best, next }, rows.Select(r => TextOf(r, "Panel_Other/Panel_Info/Text_Name")));
			Assert.Equal(new[] { "1", "2" }, rows.Select(r => TextOf(r, "Text_Rank")));
			Assert.All(rows, r => Assert.Equal("NZ", r.Find("Image_Contry").GetComponent<Image>().sprite.name));
		}

		[Fact]
		public void AFacebookPlayersFriendTabListsTheFriendsTheServerRanks()
		{
			Boot();
			string top = NewId("fb"), low = NewId("fb"), topNick = NewNick(), lowNick = NewNick(), me = NewNick();
			// low at 5, top 100 above the current best, and one more Facebook player at 50 who is
			// not in the friend list; the third friend id has no server record.
			string seq = Player(low, lowNick, 5);
			Player(top, topNick, TopIQ(seq) + 100);
			Player(NewId("fb"), NewNick(), 50);
			SoomlaProfile.LocalProfileId = NewId("fb");
			SoomlaProfile.LocalFriends = new List<string> { low, top, NewId("fb") };
			// Today's day number under LastDay keeps this login from counting as the day's first,
			// which in the invite test opens the invite list over the lobby.
			PlayerPrefs.SetInt("LastDay", (int)(DateTime.Today.Ticks / TimeSpan.TicksPerDay));
			LogIn("Button_Facebook", me);
			OpenTab("Button_Friend");

			Assert.NotNull(Host.Resolve("Panel_Friend/Panel_Button/Button_Invite"));
			Assert.Null(Host.Resolve("Panel_Friend/Panel_Button/Panel_Facebook"));
			List<Transform> rows = Rows("Panel_Friend/Panel_ScrollRect/Content");
			// Only the two registered friends and the player appear, top first; the player has no
			// play yet and comes last.
			Assert.Equal(new[] { topNick, lowNick, me }, rows.Select(r => TextOf(r, "Text_Name")));
			Assert.Equal("1", TextOf(rows[0], "Text_Rank"));
			Assert.Equal(GD.PlayerInfoData.rank.ToString(), TextOf(rows[2], "Text_Rank"));
			Assert.Equal("friendrank_1", rows[0].Find("Panel_Profile").GetComponent<Image>().sprite.name);
			// Friends ranked above the player can be challenged; the player's own row has its border instead.
			Assert.True(Shown(rows[0], "Button") && Shown(rows[1], "Button") && !Shown(rows[2], "Button"));
			Assert.True(rows[2].Find("Image_Border").GetComponent<Image>().enabled);
			Assert.False(rows[0].Find("Image_Border").GetComponent<Image>().enabled);
		}

		[Fact]
		public void AGuestsFriendTabOffersTheFacebookLogin()
		{
			Boot();
			LogIn("Button_Guest", NewNick());
			OpenTab("Button_Friend");
			Assert.Null(Host.Resolve("Panel_Friend/Panel_Button/Button_Invite"));
			Assert.Empty(Rows("Panel_Friend/Panel_ScrollRect/Content"));

			Host.Tap("Panel_Friend/Panel_Button/Panel_Facebook");
			Host.Wait(1f);
			// The box's first button takes the guest back to the login screen, where the Facebook
			// button is offered.
			Host.Tap("MessageBox(Clone)/Panel_BG/Panel_BannerBox/Layout_Button/Button_1");
			Host.Wait(1f);
			Assert.Equal(StateManager.MAJOR_STATE.LOGIN, StateManager.instance.GetMajorState());
			Assert.NotNull(Host.Resolve("Panel_Login/Button_Facebook"));
		}

		[Fact]
		public void InvitingTwoSelectedFriendsPostsTheRewardOnceAndRefreshesTheStars()
		{
			Boot();
			SoomlaProfile.LocalProfileId = NewId("fb");
			SoomlaProfile.LocalFriends = new List<string> { "fb-f1", "fb-f2", "fb-f3" };
			LogIn("Button_Facebook", NewNick());
			int stars = GD.PlayerInfoData.Star;

			// The first login of the day opens the invite list with every friend selected.
			Assert.True(FriendInviteManager.IsEnable());
			List<Transform> rows = Rows(Invite + "Panel_List/Content");
			Assert.Equal(new[] { "fb-f1", "fb-f2", "fb-f3" }, rows.Select(r => TextOf(r, "Text_Name")));
			Assert.All(rows, r => Assert.True(r.GetComponent<Toggle>().isOn));
			// With every friend selected, CheckAll clears them all; rows 0 and 2 are then selected
			// again by tapping.
			Host.Tap(Invite + "Layout_Button/CheckAll");
			Assert.All(rows, r => Assert.False(r.GetComponent<Toggle>().isOn));
			Host.Tap(Invite + "Panel_List/Content/FriendInviteItem(Clone)[0]");
			Host.Tap(Invite + "Panel_List/Content/FriendInviteItem(Clone)[2]");

			// The console is captured and logging switched on only around the tap, so the request
			// lines can be counted; finally restores the console and quiet logging even if the tap
			// throws.
			StringWriter log = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(log);
			Debug.quiet = false;
			GD.isShowLog = true;
			try
			{
				Host.Tap(Invite + "Layout_Button/Button_Invite");
				Host.Wait(4f);
			}
			finally
			{
				Console.SetOut(console);
				Debug.quiet = true;
				GD.isShowLog = false;
			}

			Assert.False(FriendInviteManager.IsEnable());
			Assert.Equal(new[] { "fb-f1", "fb-f3" }, Assert.Single(SoomlaProfile.Invites).Ids);
			// Exactly one t007 line in the log: the two invites are rewarded by a single request.
			Assert.Single(Regex.Matches(log.ToString(), "AddField ptx : t007"));
			// The single reward adds 10 stars, read back into PlayerInfoData and shown on the star
			// counter.
			Assert.Equal(stars + 10, GD.PlayerInfoData.Star);
			Assert.Equal((stars + 10).ToString(), Host.Resolve("Panel_Star/Text_StarCount").GetComponent<Text>().text);
		}
	}
}
