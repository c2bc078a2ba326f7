using System;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>The group 4 and 5 mini-games, each played alone in practice mode through its host prefab.</summary>
	public class GamesG4G5Tests : EngineTest
	{

		static string TextOf(GameObject go) { return go.GetComponentInChildren<Text>().text; }
		static string SpriteOf(GameObject go) { return go.GetComponent<Image>().sprite.name; }

		// ---- G4_1 pick the operator ----

		static readonly string[] Operators = { "Plus", "Minus", "Multiply", "Divide" };

		/// <summary>The operator button that makes "first ? second = result" true (or one that does not).</summary>
		static string Operator(bool right)
		{
			int a = int.Parse(TextOf(Host.Resolve("Question/First"))), b = int.Parse(TextOf(Host.Resolve("Question/Second")));
			int fit = Array.IndexOf(new[] { a + b, a - b, a * b, a / b }, int.Parse(TextOf(Host.Resolve("Question/Result"))));
			return "Buttons/" + Operators[right ? fit : (fit + 1) % 4];
		}

		[Fact]
		public void G4_1_TheFittingOperatorScoresAndAnotherTakesThePenaltyAndPenaltyTime()
		{
			Play<G4_1_GC>("G4_1");
			RightThenWrong(() => Assert.True(Host.Tap(Operator(true))), () => Assert.True(Host.Tap(Operator(false))));
			Assert.Equal(Define.G4_1Define.penaltiPoint, SingleTon<G_SubCommand>.instance.timeDatas.penaltiTime);
		}

		[Fact]
		public void G4_1_QuestionsGoOnPastEveryDistinctEquation()
		{
			Play<G4_1_GC>("G4_1");
			for (int i = 0; i < 400; i++)
				Assert.True(Host.Tap(Operator(true)));
			Assert.Equal(400, Data.correctQuestions);
		}

		// ---- G4_2 cards that make ten ----

		/// <summary>The front row's cards to tap: a set making 10 exactly, or a set whose last card takes the sum past 10; null if the row has none.</summary>
		static string[] Cards(G4_2_GC gc, bool ten)
		{
			G4_2_GC.QuestionPanel q = gc.questionsPanel;
			GameObject row = q.questionRow[(q.numCount + 1) % 7];
			int[] c = Enumerable.Range(1, 4).Where(i => row.transform.Find("Panel/Card" + i).gameObject.activeSelf).ToArray();
			int[] v = c.Select(i => int.Parse(TextOf(row.transform.Find("Panel/Card" + i).gameObject))).ToArray();
			for (int m = 1; m < 1 << c.Length; m++)
			{
				int[] set = Enumerable.Range(0, c.Length).Where(i => (m >> i & 1) == 1).ToArray();
				int sum = set.Sum(i => v[i]);
				int last = set.FirstOrDefault(i => sum - v[i] < 10, -1);
				int[] order = ten ? set : set.Where(i => i != last).Append(last).ToArray();
				if (ten ? sum == 10 : sum > 10 && last >= 0)
					return order.Select(i => row.name + "/Panel/Card" + c[i] + "/White").ToArray();
			}
			return null;
		}

		/// <summary>Taps the cards once the rows have stopped moving (taps on a moving row are ignored).</summary>
		static void TapCards(G4_2_GC gc, string[] cards)
		{
			WaitFor(() => gc.GetComponentsInChildren<iTween2>().Length == 0 && gc.GetComponentInParent<iTween2>() == null, 2f);
			foreach (string card in cards) Assert.True(Host.Tap(card));
		}

		[Fact]
		public void G4_2_CardsMakingTenScoreAndTheNextRowComesAndOvershootingTakesThePenalty()
		{
			G4_2_GC gc = Play<G4_2_GC>("G4_2");
			int row = gc.questionsPanel.numCount;
			TapCards(gc, Cards(gc, true));
			AssertCounts(1, 0, Define.G4_2Define.questionPoint);

			// The next row comes once the flip's Parallel reminds; a row that cannot overshoot is made ten again.
			int right = 1;
			for (; ; right++)
			{
				WaitFor(() => gc.questionsPanel.numCount == row + right, 1f);
				if (Cards(gc, false) != null) break;
				TapCards(gc, Cards(gc, true));
			}
			TapCards(gc, Cards(gc, false));
			AssertCounts(right, 1, right * Define.G4_2Define.questionPoint + Define.GameData.wrongPoint);
		}

		[Fact]
		public void G4_2_ARowLeftAtTheTimeLimitTakesNoMoreTaps()
		{
			G4_2_GC gc = Play<G4_2_GC>("G4_2");
			GameObject row = gc.questionsPanel.questionRow[(gc.questionsPanel.numCount + 1) % 7];
			Host.Wait(Define.G4_2Define.questionLimitTime + 0.5f);
			Assert.True(Host.Tap(row.name + "/Panel/Card1/White"));
			Assert.Equal(0, gc.questionsPanel.sumNum);
		}

		// ---- G4_3 reach the target sum ----

		static void TapSum(G4_3_GC gc, bool right)
		{
			int target = gc.questionsPanel.NowQuestionNum();
			int[] buttons = right ? (target <= 9 ? new[] { target } : new[] { 9, target - 9 }) : (target < 9 ? new[] { 9 } : new[] { 8, 9 });
			foreach (int b in buttons) Assert.True(Host.Tap("Buttons/Button" + b));
		}

		[Fact]
		public void G4_3_ReachingTheTargetScoresAndOvershootingTakesThePenalty()
		{
			G4_3_GC gc = Play<G4_3_GC>("G4_3");
			RightThenWrong(() => TapSum(gc, true), () => TapSum(gc, false));
		}

		// ---- G4_4 sum of one colour ----

		/// <summary>The answer button showing the sum of the numbers in the asked colour (or another sum).</summary>
		static string ColourSum(G4_4_GC gc, bool right)
		{
			G4_4_GC.QuestionPanel q = gc.questionsPanel;
			Color asked = q.numberColor[Array.IndexOf(q.imageList, Host.Resolve("QuestionPanel").GetComponent<Image>().sprite) + 1];
			int sum = q.randomPanel.GetComponentsInChildren<Text>().Where(t => t.name == "QuestionNumber" && t.color == asked).Sum(t => int.Parse(t.text));
			GameObject row = q.rowPanel[q.difficultly.row];
			Transform button = row.transform.Cast<Transform>().First(b => (TextOf(b.gameObject) == sum.ToString()) == right);
			return row.name + "/" + button.name;
		}

		[Fact]
		public void G4_4_TheSumOfTheAskedColourScoresAndAnotherSumTakesThePenalty()
		{
			G4_4_GC gc = Play<G4_4_GC>("G4_4");
			Assert.True(Host.Tap(ColourSum(gc, true)));
			AssertCounts(1, 0, Define.G4_4Define.questionPoint);

			// The last question's numbers go at the end of the frame.
			Host.Wait(Host.FrameTime);
			Assert.True(Host.Tap(ColourSum(gc, false)));
			AssertCounts(1, 1, Define.G4_4Define.questionPoint + Define.GameData.wrongPoint);
		}

		[Fact]
		public void G4_4_FourColoursOfUpToThreeNumbersAllFindANumberAtTierThree()
		{
			G4_4_GC gc = Play<G4_4_GC>("G4_4");
			gc.questionsPanel.difficult = 3;
			gc.questionsPanel.correctAnswer = 12;
			for (int i = 1; i <= 20; i++)
			{
				Assert.True(Host.Tap(ColourSum(gc, true)));
				Host.Wait(Host.FrameTime);
			}
			Assert.Equal(20, Data.correctQuestions);
		}

		// ---- G4_5 clock arithmetic ----

		/// <summary>Reads the clock (the hour hand in half-degrees is the minutes past twelve), applies "+/- HH : MM", presses Memorized and gives that time's button (or another).</summary>
		static string ClockAnswer(G4_5_GC gc, bool right)
		{
			G4_5_GC.QuestionPanel q = gc.qPanel;
			int now = Mathf.RoundToInt((720 - q.hour.transform.eulerAngles.z * 2) % 720);
			string[] span = q.qTxt.GetComponent<Text>().text.Split(" : ");
			int t = now + (q.operater.GetComponent<Text>().text == "+" ? 1 : -1) * (int.Parse(span[0]) * 60 + int.Parse(span[1]));
			t = (t % 720 + 720) % 720;
			string time = (t / 60 == 0 ? 12 : t / 60).ToString("00") + " : " + (t % 60).ToString("00");
			Assert.True(Host.Tap("Question/Memorized"));
			return "Answer/Buttons/" + q.answerBtn.First(b => (TextOf(b) == time) == right).name;
		}

		[Fact]
		public void G4_5_TheClocksTimePlusTheSpanScoresAndAnotherTimeTakesThePenalty()
		{
			G4_5_GC gc = Play<G4_5_GC>("G4_5");
			Host.Wait(0.6f); // the hands turn for 0.5 s
			Assert.True(Host.Tap(ClockAnswer(gc, true)));
			AssertCounts(1, 0, Define.G4_5Define.questionPoint);

			Host.Wait(0.6f);
			Assert.True(Host.Tap(ClockAnswer(gc, false)));
			AssertCounts(1, 1, Define.G4_5Define.questionPoint + Define.GameData.wrongPoint);
		}

		// ---- G5_1 colour order memory ----

		/// <summary>Notes the answer tiles' colours, shows the order, then presses the tiles in that order (or a tile of another colour first).</summary>
		static void TapColours(G5_1_GC gc, bool right)
		{
			G5_1_GC.ButtonDatas d = gc.buttonDatas;
			string[] tiles = d.clickButtons.Select(b => SpriteOf(b).Replace("Click_", "")).ToArray();
			Assert.True(Host.Tap("Memorize"));
			string[] order = d.noticeButtons.Select(b => SpriteOf(b).Replace("Notice_", "")).ToArray();
			var used = new System.Collections.Generic.List<int>();
			foreach (string colour in right ? order : order.Take(1))
			{
				int i = Enumerable.Range(0, tiles.Length).First(k => !used.Contains(k) && (tiles[k] == colour) == right);
				used.Add(i);
				d.clickButtons[i].GetComponent<Button>().Press(); // the tiles share one name, so no path tells them apart
			}
		}

		[Fact]
		public void G5_1_TheShownColourOrderScoresAndAnotherColourTakesThePenalty()
		{
			G5_1_GC gc = Play<G5_1_GC>("G5_1");
			RightThenWrong(() => TapColours(gc, true), () => TapColours(gc, false));
		}

		// ---- G5_2 signed card sum ----

		/// <summary>Once the cards have turned, adds the blue ones and takes away the red ones, presses Memorized and gives that total's button (or another).</summary>
		static string CardSum(G5_2_GC gc, bool right)
		{
			G5_2_GC.Datas d = gc.datas;
			WaitFor(() => d.questionCard.All(c => SpriteOf(c) != "Card_Back"), 2f);
			int sum = d.questionCard.Sum(c => (SpriteOf(c) == "Card_Blue" ? 1 : -1) * int.Parse(TextOf(c)));
			Assert.True(Host.Tap("Question/Memorized"));
			return "Answer/Buttons" + d.targetAPanel + "/" + d.answerBtn.First(b => (TextOf(b) == sum.ToString()) == right).name;
		}

		[Fact]
		public void G5_2_TheSignedSumOfTheCardsScoresAndAnotherTotalTakesThePenalty()
		{
			G5_2_GC gc = Play<G5_2_GC>("G5_2");
			RightThenWrong(() => Assert.True(Host.Tap(CardSum(gc, true))), () => Assert.True(Host.Tap(CardSum(gc, false))));
		}

		[Fact]
		public void G5_2_MemorizedWaitsUntilTheCardsHaveTurned()
		{
			G5_2_GC gc = Play<G5_2_GC>("G5_2");
			Assert.True(Host.Tap("Question/Memorized"));
			Assert.False(gc.datas.answerPanel.activeSelf);
			Assert.True(Host.Tap(CardSum(gc, true)));
			Assert.Equal(1, Data.correctQuestions);
		}

		// ---- G5_3 higher or lower ----

		static bool Higher(G5_3_GC gc)
		{
			G5_3_GC.QuestionPanel q = gc.questionsPanel;
			return q.numberDB[q.numCount - 1].number > q.numberDB[q.numCount - 2].number;
		}

		/// <summary>Swipes up if the new number is higher than the last one, down if lower (or the other way).</summary>
		static void Swipe(G5_3_GC gc, bool right)
		{
			Host.Wait(0.3f); // the cards move, then swipes are taken
			Assert.True(Host.Drag("G5_3_Prefabs/Play", 0, Higher(gc) == right ? 100 : -100));
		}

		[Fact]
		public void G5_3_SwipingTheWayTheNumberWentScoresAndTheOtherWayTakesThePenalty()
		{
			G5_3_GC gc = Play<G5_3_GC>("G5_3");
			Host.Wait(0.6f); // the fixed 0 card, then the first number to judge
			RightThenWrong(() => Swipe(gc, true), () => Swipe(gc, false));

			// A swipe pressed while the cards still move or blink is judged, once they stop, by its own way: down for a lower number.
			while (Higher(gc)) Swipe(gc, true);
			int right = Data.correctQuestions;
			Input.mousePosition = new Vector2(0, 500);
			gc.OnPointerDown(new PointerEventData());
			Host.Wait(0.3f);
			Input.mousePosition = new Vector2(0, 400);
			gc.OnPointerUp(new PointerEventData());
			Assert.Equal(right + 1, Data.correctQuestions);
			Assert.Equal(1, Data.wrongQuestions);
		}

		// ---- G5_4 which house got more ----

		/// <summary>Once every runner is in and the buttons show, picks the house with more runners or the tie (or another answer).</summary>
		static string House(G5_4_GC gc, bool right)
		{
			G5_4_GC.QuestionPanel q = gc.questionsPanel;
			WaitFor(() => GameObject.Find("QuestionMan") == null && Host.Resolve("ButtonPanel/Same") != null, 3f);
			int red = q.redHouse.enterNumber, blue = q.blueHouse.enterNumber;
			int answer = red > blue ? 0 : red == blue ? 1 : 2;
			return "ButtonPanel/" + new[] { "RedMore", "Same", "BlueMore" }[right ? answer : (answer + 1) % 3];
		}

		[Fact]
		public void G5_4_TheHouseWithMoreRunnersScoresAndAnotherAnswerTakesThePenalty()
		{
			G5_4_GC gc = Play<G5_4_GC>("G5_4");
			G5_4_GC.QuestionPanel q = gc.questionsPanel;
			string answer = House(gc, true);
			// Until the fourth right answer every runner goes in; each is counted by its run's Remind.
			Assert.Equal(q.redList.Count, q.redHouse.enterNumber);
			Assert.Equal(q.blueList.Count, q.blueHouse.enterNumber);
			RightThenWrong(() => Assert.True(Host.Tap(answer)), () => Assert.True(Host.Tap(House(gc, false))));
		}

		// ---- G5_5 most frequent shape ----

		/// <summary>Once the buttons show, picks the shape that slid past most often (or another).</summary>
		static string Shape(G5_5_GC gc, bool right)
		{
			G5_5_GC.QuestionPanel q = gc.questionsPanel;
			string row = "ButtonPanel/Row" + (q.level.row + 3);
			WaitFor(() => Host.Resolve(row) != null, 3f);
			string most = Host.Resolve("QuestionList/Panel").GetComponentsInChildren<Image>().GroupBy(i => i.sprite.name).OrderByDescending(g => g.Count()).First().Key;
			return row + "/" + Host.Resolve(row).transform.Cast<Transform>().First(b => (SpriteOf(b.Find("Panel").gameObject) == most) == right).name;
		}

		[Fact]
		public void G5_5_TheMostFrequentShapeScoresAndAnotherTakesThePenalty()
		{
			G5_5_GC gc = Play<G5_5_GC>("G5_5");
			RightThenWrong(() => Assert.True(Host.Tap(Shape(gc, true))), () => Assert.True(Host.Tap(Shape(gc, false))));
		}

		[Fact]
		public void G5_5_PastFifteenRightAtDifficultyThreeTheQuestionsKeepToTheFourButtonRowAndNineShapes()
		{
			G5_5_GC gc = Play<G5_5_GC>("G5_5");
			gc.questionsPanel.difficult = 3;
			gc.questionsPanel.correctAnswer = 15;
			for (int i = 1; i <= 6; i++)
				Assert.True(Host.Tap(Shape(gc, true)));
			Assert.Equal(6, Data.correctQuestions);
		}
	}
}
