using System;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>The group 3 mini-games, each played alone in practice mode through its host prefab.</summary>
	public class GamesG3Tests : EngineTest
	{
		// ---- G3_1 find the matching pair ----

		static int[] Pair(G3_1_GC gc, bool same)
		{
			var idx = gc.buttonPanel.targetIdx;
			for (int a = 0; a < idx.Count; a++)
				for (int b = a + 1; b < idx.Count; b++)
					if ((idx[a] == idx[b]) == same) return new[] { a, b };
			return null;
		}

		static void TapPair(int[] pair)
		{
			Assert.True(Host.Tap("ButtonPanel/Lv1/Button" + pair[0]));
			Assert.True(Host.Tap("ButtonPanel/Lv1/Button" + pair[1]));
		}

		[Fact]
		public void G3_1_TheMatchingPairScoresAndAnUnequalPairTakesThePenalty()
		{
			G3_1_GC gc = Play<G3_1_GC>("G3_1");
			int[] pair = Pair(gc, true);
			Sprite symbol = gc.buttonPanel.buttons[pair[0]].transform.GetChild(0).GetComponent<Image>().sprite;
			Assert.Same(symbol, gc.buttonPanel.buttons[pair[1]].transform.GetChild(0).GetComponent<Image>().sprite);
			RightThenWrong(() => TapPair(pair), () => TapPair(Pair(gc, false)));

			// Time-up ends the game (the same InGame guard for every game): a right answer in the time-up window no longer counts, then play stops.
			WaitFor(() => SingleTon<G_SubCommand>.instance.timeDatas.timeUp, 20f);
			TapPair(Pair(gc, true));
			AssertCounts(1, 1, Define.G3_1Define.questionPoint + Define.GameData.wrongPoint);
			WaitFor(() => State != G_Command.CommandState.isPlayGameSchedule, 2f);
		}

		// ---- G3_2 the card whose colour differs from its word ----

		static readonly string[] Colours = { "White", "Black", "Red", "Green", "Blue", "Yellow" };

		static int OddCard(G3_2_GC gc, bool odd)
		{
			var b = gc.buttonPanel.buttons;
			for (int i = 0; i < b.Count; i++)
			{
				int word = Array.IndexOf(Colours, b[i].GetComponentInChildren<Text>().text);
				if ((b[i].GetComponent<Image>().sprite != gc.buttonPanel.cardBG[word]) == odd) return i;
			}
			return -1;
		}

		[Fact]
		public void G3_2_TheMismatchedCardScoresAndAMatchingOneTakesThePenalty()
		{
			G3_2_GC gc = Play<G3_2_GC>("G3_2");
			RightThenWrong(() => Assert.True(Host.Tap("ButtonPanel/Lv1/Card" + OddCard(gc, true))), () => Assert.True(Host.Tap("ButtonPanel/Lv1/Card" + OddCard(gc, false))));
		}

		// ---- G3_3 falling balls ----

		/// <summary>Sets each line's circle to the colour of its next arriving ball (or to the other colour).</summary>
		static void Steer(G3_3_GC gc, bool match)
		{
			for (int i = 0; i < gc.gamePanel.line.Count; i++)
			{
				Transform items = gc.gamePanel.levelPanel.transform.Find("Line" + (i + 1) + "/Items");
				if (items.childCount == 0) continue;
				bool blue = items.GetChild(0).name == "Blue";
				bool isBlue = gc.gamePanel.line[i].colorType == G3_3_GC.GamePanel.Line.ColorType.isBlue;
				if ((blue == isBlue) != match) Assert.True(Host.Tap("Lv1/Line" + (i + 1) + "/Button"));
			}
		}

		static void Steer(G3_3_GC gc, bool match, Func<bool> until)
		{
			WaitFor(() => { Steer(gc, match); return until(); });
		}

		[Fact]
		public void G3_3_ABallMeetingItsColourScoresAndOneMeetingTheOtherTakesThePenalty()
		{
			G3_3_GC gc = Play<G3_3_GC>("G3_3");
			Steer(gc, true, () => Data.correctQuestions >= 3);
			int right = Data.correctQuestions;
			AssertCounts(right, 0, right * Define.G3_3Define.questionPoint);

			Steer(gc, false, () => Data.wrongQuestions >= 1);
			int wrong = Data.wrongQuestions;
			AssertCounts(right, wrong, right * Define.G3_3Define.questionPoint + wrong * Define.GameData.wrongPoint);
		}

		// ---- G3_4 the bus's number ----

		static int BusButton(G3_4_GC gc, bool right)
		{
			string number = gc.gamePanel.Bus1.transform.Find("Text").GetComponent<Text>().text;
			return Enumerable.Range(1, 3).First(k => (Host.Resolve("ButtonPanel/Button" + k).transform.GetChild(0).GetComponent<Text>().text == number) == right);
		}

		[Fact]
		public void G3_4_TheBusNumberScoresThenTheNextBusComesAndAnotherNumberTakesThePenalty()
		{
			G3_4_GC gc = Play<G3_4_GC>("G3_4");
			Assert.True(Host.Tap("ButtonPanel/Button" + BusButton(gc, true)));
			// questionPoint and the first time band's bonus of 1.
			AssertCounts(1, 0, Define.G3_4Define.questionPoint + 1);
			Assert.Null(Host.Resolve("ButtonPanel/Button1"));

			// The next question comes once the finish animation's Remind fires.
			WaitFor(() => Host.Resolve("ButtonPanel/Button1") != null, 1f);
			Assert.Equal(0f, gc.gamePanel.workingBus.transform.Find("OImage").GetComponent<Image>().fillAmount);

			Assert.True(Host.Tap("ButtonPanel/Button" + BusButton(gc, false)));
			AssertCounts(1, 1, Define.G3_4Define.questionPoint + 1 + Define.GameData.wrongPoint);
		}

		// ---- G3_5 shell game ----

		static int Cup(G3_5_GC gc, bool right)
		{
			G3_5_GC.GamePanel p = gc.gamePanel;
			GameObject[] cups = { p.cup1, p.cup2, p.cup3 };
			GameObject coinCup = p.cupOrderList[p.coinPositionNum];
			return Enumerable.Range(0, 3).First(i => (cups[i] == coinCup) == right) + 1;
		}

		[Fact]
		public void G3_5_TheCupOverTheCoinScoresAndAnotherCupTakesThePenalty()
		{
			G3_5_GC gc = Play<G3_5_GC>("G3_5");
			WaitFor(() => gc.gamePanel.gameState == G3_5_GC.GamePanel.state.isShake);
			// A pick while the cups move is not judged.
			Assert.True(Host.Tap("CupPanel/Cup" + Cup(gc, true)));
			AssertCounts(0, 0, 0);

			WaitFor(() => gc.gamePanel.gameState == G3_5_GC.GamePanel.state.isSelect);
			Assert.True(Host.Tap("CupPanel/Cup" + Cup(gc, true)));
			// questionPoint and the first time band's bonus of 2.
			AssertCounts(1, 0, Define.G3_5Define.questionPoint + 2);

			// The cups lift, drop and shuffle again before the next pick.
			WaitFor(() => gc.gamePanel.gameState == G3_5_GC.GamePanel.state.isSelect);
			Assert.True(Host.Tap("CupPanel/Cup" + Cup(gc, false)));
			AssertCounts(1, 1, Define.G3_5Define.questionPoint + 2 + Define.GameData.wrongPoint);
		}
	}
}
