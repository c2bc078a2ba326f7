using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using Soomla.Profile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Match mode against the server stand-in: the match tab finds another player's recorded training play,
	/// the match replays it beside the player's own games, the results show who won, and the records tab
	/// lists the match and offers a rematch of a lost one; a ranked player can be challenged too.
	/// </summary>
	public class MatchTests : EngineTest
	{
		const string Tab = "Panel_Match/Panel/", Res = "Game/Main/Result/Matching/", Row = "Panel_Record/Panel_List/Content/RecordItem(Clone)/";

		/// <summary>Another phone: a new start of the program on a new device, as each test starts.</summary>
		sealed class Phone : EngineTest { }

		static string Sprite(string path) { return Host.Resolve(path).GetComponent<Image>().sprite.name; }

		/// <summary>A new player logs in with the button, names the player and reaches the lobby.</summary>
		static string Login(string button = "Button_Guest")
		{
			string nick = "M" + Guid.NewGuid().ToString("N").Substring(0, 7);
			Host.Boot();
			Host.Wait(1f);
			Host.Tap("Panel_Login/" + button);
			Host.Wait(3f);
			Host.Type("Canvas_SetNick/Panel/InputField", nick);
			Host.Tap("Canvas_SetNick/Panel/Button_Confirm");
			Host.Wait(3f);
			return nick;
		}

		/// <summary>
		/// A training run from the training tab, back to the tab after the results. With answers, the engine's
		/// generator is seeded so that the run opens with G1_4, whose first questions are answered right a second apart.
		/// </summary>
		static void Train(int answers)
		{
			if (StateManager.instance.GetMinorState() != StateManager.MINOR_STATE.TRAINNING)
			{
				Host.Tap("Panel_Lobby/Button_Training");
				Host.Wait(1f);
			}
			if (answers > 0)
			{
				// SetGameList picks group 1's game among those but the last one played.
				List<int> games = Enumerable.Range(1, 5).Where(g => g != PlayerPrefs.GetInt("LatestPlayedGameNumber_1", 0)).ToList();
				UnityEngine.Random.InitState(Enumerable.Range(0, 100).First(s => new System.Random(s).Next(0, games.Count) == games.IndexOf(4)));
			}
			Host.Tap("Panel_Trainning/Button_Start");
			WaitFor(() => SingleTon<G_Command>.haveInstance() && State == G_Command.CommandState.isPlayGameSchedule);
			AnswerRight(answers, 1f);
			WaitFor(() => State == G_Command.CommandState.isResultSchedule, 130f);
			Host.Tap("Game/Main/Result/Training/Button_Exit");
			Host.Wait(1.5f);
		}

		static void AnswerRight(int answers, float gap)
		{
			for (int i = 0; i < answers; i++)
			{
				if (i > 0) Host.Wait(gap);
				G1_4_GC game = UnityEngine.Object.FindObjectOfType<G1_4_GC>();
				Host.Tap(game.qPanel.isSame ? "G1_4_Prefabs/Play/Button_Same" : "G1_4_Prefabs/Play/Button_Different");
			}
		}

		/// <summary>
		/// The opponent plays one training run (the first answers of its first game right), then this player, on a
		/// new phone, reaches grade 3 with two runs of the same IQ, so that the opponent is the one nearest in IQ.
		/// Returns the opponent's nick.
		/// </summary>
		string Players(int answers)
		{
			string opponent = Login();
			Train(answers);
			string prefs = PlayerPrefs.filePath;
			new Phone();
			File.Delete(prefs);
			Login();
			Train(answers);
			Train(0);
			Assert.Equal(3, GD.PlayerInfoData.Grade);
			return opponent;
		}

		/// <summary>The match tab: t022's opponent revealed, t021's game data ready, then the button starts the match.</summary>
		void StartMatch(string opponent)
		{
			Host.Tap("Panel_Bottom/Button_Home");
			Host.Wait(1f);
			Host.Tap("Panel_Lobby/Button_Match");
			Host.Wait(1f);
			Assert.Equal(LocalizeString.Get("대전을 구성중입니다.", true), Text(Tab + "Panel_Message/Text"));
			Assert.False(Host.Resolve(Tab + "Panel_MatchUser/Button").GetComponent<Button>().interactable);
			Host.Wait(3f);
			Assert.Null(Host.Resolve(Tab + "Panel_Message"));
			Assert.Equal(opponent, Text(Tab + "Panel_MatchUser/Text_Name"));
			Assert.True(Host.Resolve(Tab + "Panel_MatchUser/Button").GetComponent<Button>().interactable);
			Host.Tap(Tab + "Panel_MatchUser/Button");
			WaitFor(() => SingleTon<G_Command>.haveInstance() && State == G_Command.CommandState.isPlayGameSchedule);
		}

		/// <summary>Plays the match out; returns the games played.</summary>
		static List<string> PlayMatch()
		{
			List<string> played = new List<string>();
			WaitFor(() =>
			{
				if (!played.Contains(Data.gamePrefabName)) played.Add(Data.gamePrefabName);
				return State == G_Command.CommandState.isResultSchedule;
			}, 130f);
			return played;
		}

		[Fact]
		public void APlayerBelowGrade3IsRefusedAMatch()
		{
			Login();
			Assert.True(GD.PlayerInfoData.Grade < 3);
			Host.Tap("Panel_Lobby/Button_Match");
			Host.Wait(4f);
			Assert.Equal(LocalizeString.Get("3레벨 미만 불가", true), Text(Tab + "Panel_Message/Text"));
			Assert.Equal("", Text(Tab + "Panel_MatchUser/Text_Name"));
			Assert.False(Host.Resolve(Tab + "Panel_MatchUser/Button").GetComponent<Button>().interactable);
		}

		[Fact]
		public void ARandomMatchReplaysTheOpponentsPlayInEveryGameShowsTheWinnerAndIsListedInTheRecords()
		{
			string opponent = Players(2);
			StartMatch(opponent);

			// The opponent's recorded run, group by group (t021): the match plays the same five games.
			List<string> games = Enumerable.Range(0, 5).Select(i => "Prefabs/Game/" + Data.gameJsonData[i][0]["GameType"] + "_Prefabs").ToList();
			Assert.Equal(5, Data.matchGameCount);
			Assert.Equal("Prefabs/Game/G1_4_Prefabs", games[0]);
			Assert.Equal(opponent, Text("OtherProfile/NickName"));
			// The opponent's two right answers come up on its side as they were played, a second apart.
			int theirs = int.Parse(Data.OtherGameData["PS"].ToString());
			Assert.True(theirs > 0);
			AnswerRight(3, 0f);
			Host.Wait(0.5f);
			Assert.Equal(Data.gameJsonData[0][0]["IQ"].ToString(), Text("OtherProfile/IQ"));
			Host.Wait(1f);
			Assert.Equal(theirs.ToString(), Text("OtherProfile/IQ"));
			List<string> played = PlayMatch();
			Assert.Equal(games, played);
			Assert.Equal(5, Data.currentPlayCount);

			// Both sides' group scores; the totals count up after 3.5 s and decide the winner.
			float mine = Data.myDataOfEachGame.Sum(g => (int)g.iq), other = Data.otherDataOfEachGame.Sum(g => (int)g.iq);
			Assert.Equal(theirs, (int)Data.otherDataOfEachGame[0].iq);
			Assert.True(mine > other);
			Assert.Equal(((int)Data.myDataOfEachGame[0].iq).ToString(), Text(Res + "GraphPanel/Game1/MyBar/Score"));
			Assert.Equal(theirs.ToString(), Text(Res + "GraphPanel/Game1/OtherBar/Score"));
			Assert.Null(Host.Resolve(Res + "ScorePanel/MyWinOrLoseImg"));
			Host.Wait(6f);
			Assert.Equal(((int)mine).ToString(), Text(Res + "ScorePanel/MyBox/MyIQ"));
			Assert.Equal(((int)other).ToString(), Text(Res + "ScorePanel/OtherBox/OtherIQ"));
			Assert.Equal("+" + (int)(mine - other), Text(Res + "ScorePanel/MyBonus"));
			Assert.Equal("win_1", Sprite(Res + "ScorePanel/MyWinOrLoseImg"));
			Assert.Equal("lose_1", Sprite(Res + "ScorePanel/OtherWinOrLoseImg"));
			Assert.Equal(1, SingleTon<G_DAO>.instance.gameDBDatas.GetMatchWinCount());

			// Back to the match tab, then the records (t020): the match, won, by the margin, with no rematch.
			Host.Tap(Res + "Button_Exit");
			Host.Wait(1.5f);
			Assert.Null(GameObject.Find("Game"));
			Assert.Equal(StateManager.MINOR_STATE.MATCH, StateManager.instance.GetMinorState());
			Host.Tap("Toggle_Record");
			Host.Wait(2f);
			Assert.Null(Host.Resolve("Panel_Record/Panel_Info"));
			Assert.Equal(opponent, Text(Row + "Panel_Bottom/Text_Name"));
			Assert.Equal("record_03", Sprite(Row + "Panel_Bottom/Panel_WL"));
			Assert.Equal(((int)(mine - other)).ToString(), Text(Row + "Panel_Bottom/Panel_WL/Text_WL"));
			Assert.Null(Host.Resolve(Row + "Panel_Bottom/Button"));
		}

		[Fact]
		public void AMatchLostToARankedPlayerIsListedInTheRecordsWithARematchOfTheSamePlay()
		{
			string opponent = Players(3);
			// The players around this one (of the same IQ here): the opponent's row offers a challenge (t023, then t021).
			Host.Tap("Toggle_Rank");
			Host.Wait(2f);
			Host.Tap("Toggle_MyRank");
			Host.Wait(2f);
			List<GameObject> buttons = Enumerable.Range(0, 21).Select(n => Host.Resolve("RankItem(Clone)/Panel_Other/Button[" + n + "]")).TakeWhile(b => b != null).ToList();
			int row = buttons.FindIndex(b => b.transform.parent.GetComponentsInChildren<Text>().Any(t => t.text == opponent));
			Host.Tap("RankItem(Clone)/Panel_Other/Button[" + row + "]");
			WaitFor(() => SingleTon<G_Command>.haveInstance() && State == G_Command.CommandState.isPlayGameSchedule);
			Assert.Equal(opponent, Text("OtherProfile/NickName"));
			int seq = GD.DeliveryToGameSceneData.seq;
			string group = GD.DeliveryToGameSceneData.groupNO, theirs = Data.OtherGameData["IQ"].ToString();
			PlayMatch();
			Host.Wait(6f);
			Assert.Equal("lose_1", Sprite(Res + "ScorePanel/MyWinOrLoseImg"));
			Assert.Equal(0, SingleTon<G_DAO>.instance.gameDBDatas.GetMatchWinCount());
			Host.Tap(Res + "Button_Exit");
			Host.Wait(1.5f);

			// Lost by the opponent's whole score: the lost mark and a rematch against the same play (t021).
			Host.Tap("Toggle_Record");
			Host.Wait(2f);
			Assert.Equal(opponent, Text(Row + "Panel_Bottom/Text_Name"));
			Assert.Equal("record_02", Sprite(Row + "Panel_Bottom/Panel_WL"));
			Assert.Equal("-" + theirs, Text(Row + "Panel_Bottom/Panel_WL/Text_WL"));
			Host.Tap(Row + "Panel_Bottom/Button");
			WaitFor(() => SingleTon<G_Command>.haveInstance() && State == G_Command.CommandState.isPlayGameSchedule);
			Assert.Equal(GD.DeliveryToGameSceneData.MODE.MATCH, GD.DeliveryToGameSceneData.mode);
			Assert.Equal(seq, GD.DeliveryToGameSceneData.seq);
			Assert.Equal(group, GD.DeliveryToGameSceneData.groupNO);
			Assert.Equal(opponent, Text("OtherProfile/NickName"));
			Assert.Equal("Prefabs/Game/G1_4_Prefabs", Data.gamePrefabName);
		}

		[Fact]
		public void AMatchResultThatFailedToSendIsResentAsAMatchWhenTheLobbySlidesIn()
		{
			Login();
			int opponent = GD.LoginData.Seq;
			string prefs = PlayerPrefs.filePath, post = GD.cPost;
			new Phone();
			File.Delete(prefs);
			Login();
			GD.cPost = "https" + post.Substring(4);   // the stand-in takes no https: the post fails and the result is kept
			SingleTon<GameDataManager>.instance.AddMatchResultData(DateTime.Now, 10, 10, 0, 0, 0, 0, 1, DateTime.Now, opponent, opponent + "G");
			GD.cPost = post;
			Host.Wait(0.5f);
			Host.Tap("Panel_Lobby/Button_Training");
			Host.Wait(1f);
			Host.Tap("Panel_Bottom/Button_Home");
			Host.Wait(1f);
			Assert.Equal(1, Post("ptx", "t020", "IK", GD.LoginData.IK, "Seq", GD.LoginData.Seq.ToString()).Count);
		}

		[Fact]
		public void AMatchStartedFromAFriendsRowIsPlayedToItsResult()
		{
			// A Facebook friend, better in IQ, with one recorded run; then this player, on a new phone, reaches grade 3.
			string friendId = "fb-" + Guid.NewGuid().ToString("N");
			SoomlaProfile.LocalProfileId = friendId;
			string friend = Login("Button_Facebook");
			Train(3);
			string prefs = PlayerPrefs.filePath;
			new Phone();
			File.Delete(prefs);
			SoomlaProfile.LocalProfileId = "fb-" + Guid.NewGuid().ToString("N");
			SoomlaProfile.LocalFriends = new List<string> { friendId };
			Login("Button_Facebook");
			Train(1);
			Train(0);
			Assert.Equal(3, GD.PlayerInfoData.Grade);

			// The friend's row challenges (t023, then t021), and the match is played out to its result.
			Host.Tap("Panel_Bottom/Button_Home");
			Host.Wait(1f);
			Host.Tap("Panel_Lobby/Button_Friend");
			Host.Wait(2f);
			Host.Tap("Panel_Friend/Panel_ScrollRect/Content/FriandItem(Clone)/Button");
			WaitFor(() => SingleTon<G_Command>.haveInstance() && State == G_Command.CommandState.isPlayGameSchedule);
			Assert.Equal(GD.DeliveryToGameSceneData.MODE.MATCH, GD.DeliveryToGameSceneData.mode);
			Assert.Equal(friend, Text("OtherProfile/NickName"));
			Assert.Equal("Prefabs/Game/G1_4_Prefabs", Data.gamePrefabName);
			Assert.Equal(5, PlayMatch().Count);
			Host.Wait(6f);
			Assert.Equal("lose_1", Sprite(Res + "ScorePanel/MyWinOrLoseImg"));
			Assert.Equal("win_1", Sprite(Res + "ScorePanel/OtherWinOrLoseImg"));
		}
	}
}
