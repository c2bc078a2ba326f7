using System;
using System.Linq;
using LitJson;
using Player;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Practice mode from the practice tab: the list of Practice.json, the unlock by a rewarded video (only the
	/// test's own call lets the ad stand-in finish one), and a single game played to its results.
	/// </summary>
	public class PracticeTests : EngineTest
	{
		const string Single = "Game/Main/Result/Single/";

		/// <summary>Starts the game, signs in as a guest (naming a new player) and opens the practice tab.</summary>
		static void OpenPractice()
		{
			Host.Boot();
			Host.Wait(1f);
			Host.Tap("Panel_Login/Button_Guest");
			Host.Wait(3f);
			if (Host.Resolve("Canvas_SetNick/Panel/InputField") != null)
			{
				Host.Type("Canvas_SetNick/Panel/InputField", "P" + Guid.NewGuid().ToString("N").Substring(0, 7));
				Host.Tap("Canvas_SetNick/Panel/Button_Confirm");
				Host.Wait(3f);
			}
			Host.Tap("Toggle_Practice");
			Host.Wait(1f);
		}

		static Transform Row(int n) { return Host.Resolve("Panel_Practice/Panel/Content").transform.GetChild(n); }
		static bool Locked(int n) { return Row(n).Find("Panel_Image/Panel_Lock").gameObject.activeSelf; }

		/// <summary>The unlock of row n: its button, the box's OK, and the video the ad stand-in was told to finish.</summary>
		static void Unlock(int n)
		{
			Advertisement.CompleteNextVideoForTest();
			Host.Tap("Button_UnLock[" + n + "]");
			Host.Wait(0.5f);
			Host.Tap("MessageBox(Clone)/Panel_BG/Panel_OutBox/Layout_Button/Button_1");
			Host.Wait(1f);
		}

		[Fact]
		public void TheTabListsEveryPracticeGameLocked()
		{
			OpenPractice();
			JsonData games = JsonMapper.ToObject(Resources.Load<TextAsset>("Common/Json/Practice").text);
			Transform content = Host.Resolve("Panel_Practice/Panel/Content").transform;
			Assert.Equal(games.Count, content.childCount);
			for (int i = 0; i < games.Count; i++)
			{
				Assert.Equal(LocalizeString.Get(games[i]["Name"].ToString()), Row(i).Find("Text_Name").GetComponent<Text>().text);
				Assert.Equal("Practice_" + games[i]["ID"], Row(i).Find("Panel_Image").GetComponent<Image>().sprite.name);
				Assert.True(Locked(i));
				Assert.Equal("", Row(i).Find("Text_Time").GetComponent<Text>().text);
			}
			// The lock panel takes the start button's tap: no game starts.
			Assert.False(Host.Tap("Button_Start[0]"));
			Host.Wait(1f);
			Assert.False(SingleTon<G_Command>.haveInstance());
			// Without a video the unlock ends at the code's own message, and the row stays locked.
			Host.Tap("Button_UnLock[0]");
			Host.Wait(0.5f);
			Host.Tap("MessageBox(Clone)/Panel_BG/Panel_OutBox/Layout_Button/Button_1");
			Host.Wait(1f);
			Assert.True(MessageBox.IsEnable);
			Assert.Equal(LocalizeString.Get("현재 동영상 광고가 없습니다. 잠시후에 다시 시도해 주십시오"), Host.Resolve("Panel_OutBox/LayoutBox/Panel_InBox/Text_Message").GetComponent<Text>().text);
			Assert.True(Locked(0));
		}

		[Fact]
		public void AFinishedVideoUnlocksTheGameForEightHoursAndPaysTheReward()
		{
			OpenPractice();
			Host.Wait(2f);
			int stars = GD.PlayerInfoData.Star;
			Unlock(2);
			Host.Wait(1f);
			Assert.False(Locked(2));
			Assert.True(Locked(1) && Locked(3));
			Assert.Equal("7:59", Row(2).Find("Text_Time").GetComponent<Text>().text);
			// t007 "exerVAD1" gave its five stars: the server's count, read back by t003.
			Assert.Equal(stars + 5, GD.PlayerInfoData.Star);

			// The next start of the game lists the row unlocked from PlayerPrefs, with the time left.
			OpenPractice();
			Assert.False(Locked(2));
			Assert.True(Locked(1));
			Assert.StartsWith("7:5", Row(2).Find("Text_Time").GetComponent<Text>().text);
		}

		[Fact]
		public void APracticeGamePlayedToTimeUpShowsItsScoreOnTheLastEightGraph()
		{
			OpenPractice();
			Unlock(3);
			// The last eight plays of G1_4 so far, newest first.
			for (int i = 0; i < 8; i++) PlayerPrefs.SetInt("G_SingleScoreKey_G1_4" + i, 10 * (i + 1));

			Host.Tap("Button_Start[3]");
			WaitFor(() => SingleTon<G_Command>.haveInstance() && State == G_Command.CommandState.isPlayGameSchedule);
			Assert.Equal("Prefabs/Game/G1_4_Prefabs", Data.gamePrefabName);
			G1_4_GC game = UnityEngine.Object.FindObjectOfType<G1_4_GC>();
			Host.Tap(game.qPanel.isSame ? "G1_4_Prefabs/Play/Button_Same" : "G1_4_Prefabs/Play/Button_Different");
			int score = (int)Mathf.Ceil(Data.myIQ);
			Assert.True(score > 0);

			WaitFor(() => State == G_Command.CommandState.isResultSchedule, 30f);
			Assert.Equal(1, Data.currentPlayCount);
			Assert.Equal(0, Data.connectCount);   // no answer went to the server
			Assert.Null(Host.Resolve("Result/Training"));
			Assert.Null(Host.Resolve("Result/Matching"));
			Host.Wait(8f);
			Assert.Equal(score.ToString(), Text(Single + "ScorePanel/ScoreBg/ScoreText"));
			// The new score comes first, the older ones move down one, the oldest (80) drops out.
			string[] graph = Enumerable.Range(1, 8).Select(i => Text(Single + "LatestGraphPanel/GraphBg/Graph" + i + "/Sliding Area/Handle/Text")).ToArray();
			Assert.Equal(new[] { score, 10, 20, 30, 40, 50, 60, 70 }.Select(s => s.ToString()), graph);
			Assert.Equal(score, PlayerPrefs.GetInt("G_SingleScoreKey_G1_40"));

			// Exit: back on the practice tab.
			Host.Tap(Single + "Button_Exit");
			Host.Wait(2f);
			Assert.Null(GameObject.Find("Game"));
			Assert.NotNull(Host.Resolve("Panel_Practice/Panel/Content"));
			Assert.False(Locked(3));
		}

		[Fact]
		public void AGamePlayedAgainInTheSameRunAsksItsOwnQuestions()
		{
			OpenPractice();
			Unlock(0);
			for (int play = 0; play < 2; play++)
			{
				Host.Tap("Button_Start[0]");
				WaitFor(() => SingleTon<G_Command>.haveInstance() && State == G_Command.CommandState.isPlayGameSchedule);
				G1_1_GC.QuestionPanel q = UnityEngine.Object.FindObjectOfType<G1_1_GC>().questionsPanel;
				Engine.ThrowErrors = true;
				Host.Tap(q.imageDB[q.numCount - 5].answerDir ? "G1_1_Prefabs/Play/Button_Left" : "G1_1_Prefabs/Play/Button_Right");
				Assert.Equal(1, Data.correctQuestions);
				WaitFor(() => State == G_Command.CommandState.isResultSchedule, 30f);
				Host.Wait(8f);
				Host.Tap(Single + "Button_Exit");
				Host.Wait(2f);
			}
		}
	}
}
