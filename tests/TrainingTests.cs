using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;
using Player;
using Soomla.Profile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Training mode from the training tab: five games in a row (one per group), the results screen and its
	/// buttons, and the way back to the menu, against the server stand-in.
	/// </summary>
	public class TrainingTests : EngineTest
	{
		const string Res = "Game/Main/Result/Training/";
		const string Offer = "StoreBox(Clone)/Panel_BG/Panel_OutBox/", Confirm = "StoreBox(Clone)/Panel_2/Panel_OutBox/Layout_Button/";
		const string Boast = "MessageBox(Clone)/Panel_BG/Panel_BoastFacebook/Panel_BoastFacebook/";
		const string Message = "MessageBox(Clone)/Panel_BG/Panel_OutBox/";

		static bool Shown(string path) { return Host.Resolve(path) != null; }

		/// <summary>Signs in (a guest, or through the sign-in stand-in's profile), names the new player and reaches the lobby.</summary>
		static void Login(string button = "Button_Guest")
		{
			Host.Boot();
			Host.Wait(1f);
			Host.Tap("Panel_Login/" + button);
			Host.Wait(3f);
			Host.Resolve("Canvas_SetNick/Panel/InputField").GetComponent<InputField>().text = "T" + Guid.NewGuid().ToString("N").Substring(0, 7);
			Host.Tap("Canvas_SetNick/Panel/Button_Confirm");
			Host.Wait(3f);
		}

		/// <summary>
		/// Starts a run from the training tab. The engine's generator is seeded so that SetGameList's first pick
		/// among the five group-1 games (a new player has played none) is the fourth: the run opens with G1_4,
		/// whose answer the test can read; group 2's pick is the given index when one is given.
		/// </summary>
		static G1_4_GC StartTraining(int group2 = -1)
		{
			Host.Tap("Panel_Lobby/Button_Training");
			Host.Wait(1f);
			UnityEngine.Random.InitState(Enumerable.Range(0, 1000).First(s => { var r = new System.Random(s); return r.Next(0, 5) == 3 && (group2 < 0 || r.Next(0, 5) == group2); }));
			Host.Tap("Panel_Trainning/Button_Start");
			WaitFor(() => SingleTon<G_Command>.haveInstance() && State == G_Command.CommandState.isPlayGameSchedule);
			Assert.Equal("Prefabs/Game/G1_4_Prefabs", Data.gamePrefabName);
			return UnityEngine.Object.FindObjectOfType<G1_4_GC>();
		}

		static void Answer(G1_4_GC game, bool right)
		{
			Host.Tap(game.qPanel.isSame == right ? "G1_4_Prefabs/Play/Button_Same" : "G1_4_Prefabs/Play/Button_Different");
		}

		/// <summary>The answers the server holds for the run (t021 reads a play back), without its closing summary.</summary>
		static List<JsonData> Posted(string groupNo)
		{
			JsonData rows = Post("ptx", "t021", "IK", GD.LoginData.IK, "Seq", GD.LoginData.Seq.ToString(), "Group_no", groupNo);
			return Enumerable.Range(0, rows.Count - 1).Select(i => rows[i]).ToList();
		}

		/// <summary>
		/// The results screen. A new player's first run levels up: the menu's player-info refresh (t003, every 10 s)
		/// brings the level-up box over the results, and the player closes it once it has opened.
		/// </summary>
		static void WaitForResults()
		{
			WaitFor(() => State == G_Command.CommandState.isResultSchedule, 130f);
			for (float t = 0f; t < 10.5f && !Shown("Panel_LevelBox/Button_Exit"); t += Host.FrameTime) Host.Wait(Host.FrameTime);
			if (!Shown("Panel_LevelBox/Button_Exit")) return;
			Host.Wait(0.6f);
			Host.Tap("Panel_LevelBox/Button_Exit");
			Host.Wait(0.5f);
		}

		static string GroupNo() { return GD.LoginData.Seq + Data.startTime.ToString("yyyy-MM-dd HH:mm:ss.ff"); }

		[Fact]
		public void ARunOfFiveGamesPostsEveryAnswerShowsTheServersIQAndGoesBackToTheMenu()
		{
			Login();
			G1_4_GC game = StartTraining();
			Answer(game, true);
			int points = (int)Data.myIQ;
			Assert.True(points > 0);
			string groupNo = GroupNo();

			WaitForResults();
			G_DAO.GamePlayData data = Data;
			Assert.Equal(5, data.currentPlayCount);
			List<JsonData> posted = Posted(groupNo);
			Assert.Equal(data.connectCount, posted.Count);
			Assert.Equal(new[] { "G1", "G2", "G3", "G4", "G5" }, posted.Select(r => r["GameType"].ToString().Substring(0, 2)).Distinct());
			JsonData right = Assert.Single(posted, r => r["Result"].ToString() == "1");
			Assert.Equal("G1_4", right["GameType"].ToString());
			Assert.Equal(points.ToString(), right["IQ"].ToString());

			// The training view: the IQ that t014 returned, the run's own IQ counted up beside it, the group bars.
			Assert.True(Shown(Res + "IQPanel") && !Shown("Result/Matching") && !Shown("Result/Single"));
			Host.Wait(3.5f);
			int iq = (int)data.myIQ;
			Assert.Equal(iq.ToString(), Text(Res + "IQPanel/IQBar/Score"));
			Assert.Equal("+" + points, Text(Res + "IQPanel/IQBar/Sliding Area/Handle/Text"));
			Assert.Equal("1", Text(Res + "AnswerPanel/Correct"));
			Assert.Equal(points.ToString(), Text(Res + "GraphPanel/Game1/Bar/Score"));
			Assert.True(Shown(Res + "GraphPanel/Game1/MarkImg"));
			Assert.Contains(Host.Resolve(Res + "GraphPanel/Game1/MarkImg").GetComponent<Image>().sprite.name, new[] { "best_world1", "best_my1" });
			Assert.False(Shown(Res + "GraphPanel/Game2/MarkImg"));
			// A guest sees no friends' ranks; the invite asks for a Facebook login, and declined, the results stay.
			Assert.Equal(LocalizeString.Get("친구의 순위를 확인해 보세요!", true), Text(Res + "FacebookRank/MessageBox/Message"));
			Host.Tap(Res + "FacebookRank/MessageBox/Button_Invite");
			Host.Wait(0.5f);
			Assert.Equal(LocalizeString.Get("로그아웃후 페이스북으로 다시 로그인 하시겠습니까?", true), Text("Panel_BannerBox/LayoutBox/Panel_InBox/Text_Message"));
			Host.Tap("Panel_BannerBox/Layout_Button/Button_2");
			Host.Wait(0.5f);
			Assert.True(Shown(Res + "IQPanel"));

			// Exit: the game goes, the menu comes back on the training tab with the player refreshed.
			Host.Tap(Res + "Button_Exit");
			Host.Wait(1.5f);
			Assert.Null(GameObject.Find("Game"));
			Assert.False(SingleTon<G_Command>.haveInstance());
			Assert.True(GameObject.Find("Canvas_Main").GetComponent<Canvas>().enabled);
			Assert.Equal(StateManager.MINOR_STATE.TRAINNING, StateManager.instance.GetMinorState());
			Assert.Equal(iq.ToString(), Text("Panel_IQ/Panel_Content/Text_IQ"));
			Assert.Equal(iq.ToString(), Text("Panel_Trainning/Layout_Fentagon/Panel_Fentagon/Panel_Iq/Text_Iq"));
			Assert.Equal(points.ToString(), Text("Panel_Trainning/Layout_Best/Panel_Best1/Text_IQ"));
		}

		[Fact]
		public void AnAnswerFromAThaiDeviceIsPostedUnderTheGregorianGroupNo()
		{
			Login();
			DateTime start = DateTime.Now;
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("th-TH");
			try
			{
				SingleTon<GameDataManager>.instance.AddTrainningGameData(start, "G1_4", 1200, 10, 1, start);
				Host.Wait(0.5f);
			}
			finally { CultureInfo.CurrentCulture = culture; }
			Assert.Single(Posted(GD.LoginData.Seq + start.ToString("yyyy-MM-dd HH:mm:ss.ff", CultureInfo.InvariantCulture)));
		}

		[Fact]
		public void AResetWhileKeptResultsAreResentEndsTheResend()
		{
			Login();
			string post = GD.cPost;
			GD.cPost = "https" + post.Substring(4);   // the stand-in takes no https: the post fails and the result is kept
			SingleTon<GameDataManager>.instance.AddTrainningResultData(DateTime.Now, 10, 10, 0, 0, 0, 0, 1, DateTime.Now);
			GD.cPost = post;
			Host.Wait(0.5f);
			SingleTon<GameDataManager>.instance.ReSendData();
			SingleTon<GameDataManager>.instance.ReSetGameData();
			Engine.ThrowErrors = true;
			Host.Wait(0.5f);
		}

		[Fact]
		public void AFacebookPlayersResultsRankFriendsShareAndBoastAndOpenTheRankTab()
		{
			SoomlaProfile.LocalProfileId = "fb-trainer";
			Login("Button_Facebook");
			StartTraining();
			WaitForResults();
			// Signed in to Google Play at the menu: the run's IQ goes to the leader board.
			Assert.Contains(Social.ReportedScores, s => s.Key == GD.GoogleAchieveDatas.GetLeaderBoardID(GD.GoogleAchieveDatas.LeaderBoardType.TrainingAndMatch));
			// The friends' ranks (t041): the player's own row at least.
			Assert.False(Shown(Res + "FacebookRank/MessageBox"));
			Assert.Equal(GD.PlayerInfoData.UserNick, Text(Res + "FacebookRank/FriendRank/Item/MyNickName"));

			foreach (string b in new[] { "Button_Share", "Button_Twitter", "Button_Kakao", "Button_Line" })
				Host.Tap(Res + "SharePanel/Android/" + b);
			Assert.Equal(new[] { "SendMsg_AndroidShare", "Tweet_Twitter", "SendMsg_KakaoLink", "SendMsg_LineLink" },
				AndroidJavaObject.Calls.Where(c => c.ClassName == "com.brain.plugin.SNSPlugin").Select(c => c.Method));

			// Boast: the shutter, the screenshot in the boast box, the upload and a star for it (t006).
			int stars = GD.PlayerInfoData.Star;
			Host.Tap(Res + "Button_Boast");
			Assert.True(Shown("CommonView/Result/CameraShutter"));
			Host.Wait(0.5f);
			Assert.False(Shown("CommonView/Result/CameraShutter"));
			Assert.True(Shown(Boast + "ImagePanel/Image"));
			Host.Tap(Boast + "Layout_Button/Button_1");
			Host.Wait(0.5f);
			Assert.Equal(Provider.FACEBOOK, Assert.Single(SoomlaProfile.Uploads).Provider);
			Assert.Equal(LocalizeString.Get("스크린샷을 업로드 하는데 성공하였습니다.", true), Text(Message + "LayoutBox/Panel_InBox/Text_Message"));
			Host.Tap(Message + "Layout_Button/Button_1");
			Host.Wait(0.5f);
			Assert.Equal(stars + 10, GD.PlayerInfoData.Star);

			Host.Tap(Res + "Button_Rank");
			Host.Wait(1.5f);
			Assert.Null(GameObject.Find("Game"));
			Assert.Equal(StateManager.MINOR_STATE.RANK, StateManager.instance.GetMinorState());
		}

		[Fact]
		public void ASignedInPlayerSharesTheTrainingTabsScreenshotForAStar()
		{
			SoomlaProfile.LocalProfileId = "fb-sharer";
			Login("Button_Facebook");
			Host.Tap("Panel_Lobby/Button_Training");
			Host.Wait(1f);
			int stars = GD.PlayerInfoData.Star;
			Host.Tap("Panel_Fentagon/Button_ScreenShot");
			Assert.True(Shown("Canvas_Main/CameraShutter"));
			Host.Wait(0.5f);
			Host.Tap(Boast + "Layout_Button/Button_1");
			Host.Wait(0.5f);
			Assert.Equal(Provider.FACEBOOK, Assert.Single(SoomlaProfile.Uploads).Provider);
			Assert.Equal(LocalizeString.Get("스크린샷을 업로드 하는데 성공하였습니다.", true), Text(Message + "LayoutBox/Panel_InBox/Text_Message"));
			Assert.Equal(stars + 10, GD.PlayerInfoData.Star);
		}

		[Fact]
		public void AShieldTakesTheFirstWrongAnswersPenaltyAndItsChargeIsSpent()
		{
			Login();
			// The store's offer on entering the menu: a shield for 100 stars.
			Host.Tap(Offer + "Layout_Button/Button2");
			Host.Wait(0.5f);
			Host.Tap(Confirm + "Button_OK");
			Host.Wait(1f);
			Host.Tap(Message + "Layout_Button/Button_1");

			G1_4_GC game = StartTraining();
			Assert.Equal(1, Data.gameItemAbility.shield);
			Answer(game, true);
			int points = (int)Data.myIQ;
			Answer(game, false);
			Assert.Equal(points, Data.myIQ);
			Assert.Equal(0, Data.gameItemAbility.shield);
			Assert.Equal("0", Text("CommonView/Game/Shield/NumBg/Text"));
			Answer(game, false);
			Assert.Equal(Math.Max(0, points + Define.GameData.wrongPoint), Data.myIQ);
			Assert.Equal(2, Data.wrongQuestions);
			Host.Wait(0.2f);
			Assert.Equal(new[] { points.ToString(), "0", Define.GameData.wrongPoint.ToString() }, Posted(GroupNo()).Select(r => r["IQ"].ToString()));
			// After the run the inventory (t052) no longer holds the shield: its one charge is spent.
			WaitForResults();
			ItemInventory.GetItemList();
			Host.Wait(0.2f);
			Assert.DoesNotContain(ItemInventory.itemList, i => i.ItemCode == 101);
		}

		[Fact]
		public void APenaltyThatZeroesAGameTakesOnlyThatGamesIQFromTheRun()
		{
			Login();
			Answer(StartTraining(1), true);
			float points = Data.myIQ;
			WaitFor(() => Data.currentPlayCount == 2 && State == G_Command.CommandState.isPlayGameSchedule, 60f);
			G2_2_GC.QuestionPanel q = UnityEngine.Object.FindObjectOfType<G2_2_GC>().questionsPanel;
			Host.Wait(0.5f);
			Host.Tap("G2_2_Prefabs/Play/Buttons/Button" + (Array.FindIndex(q.handList, h => !h.name.Equals(q.handDatas.answerHand)) + 1));
			Assert.Equal(1, Data.wrongQuestions);
			Assert.Equal(0f, Data.myDataOfEachGame[1].iq);
			Assert.Equal(points, Data.myIQ);
		}

		[Fact]
		public void AnOfflineRunStillEndsOnTheResultsScreen()
		{
			Login();
			StartTraining();
			SingleTon<G_Command>.instance.isServer = false;
			WaitFor(() => State == G_Command.CommandState.isResultSchedule, 130f);
			Assert.True(Shown(Res + "IQPanel"));
		}

		[Fact]
		public void TheBackKeyLeavesARunForTheMenuOnceConfirmed()
		{
			Login();
			StartTraining();
			Host.Key("escape");
			Host.Wait(0.6f);
			Assert.Equal(LocalizeString.Get("메인 화면으로 이동 하겠습니까?"), Text(Message + "LayoutBox/Panel_InBox/Text_Message"));
			Host.Tap(Message + "Layout_Button/Button_1");
			Host.Wait(1f);
			Assert.Null(GameObject.Find("Game"));
			Assert.False(SingleTon<G_Command>.haveInstance());
			Assert.True(StateManager.instance.gameObject.activeSelf);
			Assert.Equal(StateManager.MINOR_STATE.TRAINNING, StateManager.instance.GetMinorState());
		}
	}
}
