/*
 * Each test takes the game's controller from Play, reads the right answer from that controller's
 * panel fields, and gives RightThenWrong one action that makes the right input and one that makes
 * a wrong one. Inputs go through Host by hierarchy path: Tap presses a button or card, Drag
 * swipes, Wait and WaitFor let the game's own timing run.
 */
using System;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The group 1 and 2 mini-games, each played alone in practice mode through its host prefab: a right answer
	/// read from the game's own question data scores the game's question points, then a wrong one counts wrong and
	/// takes the penalty.
	/// </summary>
	public class GamesG1G2Tests : EngineTest
	{
		/// <summary>
		/// Cards, cells and moles are compared by the sprite their Image shows.
		/// </summary>
		static Sprite SpriteOf(GameObject go) { return go.GetComponent<Image>().sprite; }

		[Fact]
		public void G1_1_TheShipTakesTheSideTheCueAtTheShipCallsFor()
		{
			G1_1_GC.QuestionPanel q = Play<G1_1_GC>("G1_1").questionsPanel;
			Action<bool> tap = match =>
			{
				// The cue at imageDB[numCount - 5] decides the side. answerDir true means the left
				// button, so match false taps the other side.
				Host.Tap(q.imageDB[q.numCount - 5].answerDir == match ? "G1_1_Prefabs/Play/Button_Left" : "G1_1_Prefabs/Play/Button_Right");
				Host.Wait(0.5f);
			};
			RightThenWrong(() => tap(true), () => tap(false));
		}

		[Fact]
		public void G1_1_TheFifteenthRightAnswerAtDifficultyNineStillMakesTheNextCue()
		{
			G1_1_GC.QuestionPanel q = Play<G1_1_GC>("G1_1").questionsPanel;
			// Difficulty 9 with 14 successes makes the next right tap the fifteenth right answer.
			q.difficult = 9;
			q.successCount = 14;
			Host.Tap(q.imageDB[q.numCount - 5].answerDir ? "G1_1_Prefabs/Play/Button_Left" : "G1_1_Prefabs/Play/Button_Right");
			Assert.Equal(6, q.imageDB.Count);
			Assert.Equal(1, Data.correctQuestions);
		}

		[Fact]
		public void G1_2_TheOddCardIsTheAnswer()
		{
			G1_2_GC.QuestionPanel q = Play<G1_2_GC>("G1_2").qPanel;
			// Exactly one of the cardCount cards in play shows the answer card's sprite. The wrong
			// tap takes the next card, wrapping: with 4 cards and answerIdx 3 it taps Card0.
			Assert.Single(q.cards.Take(q.cardCount), c => SpriteOf(c) == SpriteOf(q.cards[q.answerIdx]));
			RightThenWrong(
				() => Host.Tap("G1_2_Prefabs/Play/Cards/Card" + q.answerIdx),
				() => Host.Tap("G1_2_Prefabs/Play/Cards/Card" + (q.answerIdx + 1) % q.cardCount));
		}

		[Fact]
		public void G1_3_TheTurnedCardThatHeldTheShownShapeIsTheAnswer()
		{
			G1_3_GC.QuestionPanel q = Play<G1_3_GC>("G1_3").qPanel;
			// Taps are only made once the panel sets isButtonOn.
			Action turned = () => WaitFor(() => q.isButtonOn);
			RightThenWrong(
				() => { turned(); Host.Tap("G1_3_Prefabs/Play/Cards/Card" + q.answerIdx); },
				() => { turned(); Host.Tap("G1_3_Prefabs/Play/Cards/Card" + (q.answerIdx + 1) % q.cardCount); });
		}

		[Fact]
		public void G1_4_SameOrDifferentRowsAreTheAnswer()
		{
			G1_4_GC.QuestionPanel q = Play<G1_4_GC>("G1_4").qPanel;
			// isSame must hold exactly when every top cell shows the same sprite as the bottom
			// cell at its index.
			Assert.Equal(q.isSame, Enumerable.Range(0, q.cellCount).All(i => SpriteOf(q.topCells[i]) == SpriteOf(q.bottomCells[i])));
			RightThenWrong(
				() => Host.Tap(q.isSame ? "G1_4_Prefabs/Play/Button_Same" : "G1_4_Prefabs/Play/Button_Different"),
				() => Host.Tap(q.isSame ? "G1_4_Prefabs/Play/Button_Different" : "G1_4_Prefabs/Play/Button_Same"));
		}

		[Fact]
		public void G1_5_TheMoleShowingTheTargetShapeIsTheAnswer()
		{
			G1_5_GC.QuestionPanel q = Play<G1_5_GC>("G1_5").qPanel;
			Action<bool> tap = match =>
			{
				// Finds the first of the 9 moles whose button is active and whose second child
				// does (or, for a wrong tap, does not) show the target sprite; -1 when none is up
				// yet.
				Func<int> up = () => Enumerable.Range(0, 9).FirstOrDefault(i => q.btnEvent[i].activeSelf
					&& (SpriteOf(q.moles[i].transform.GetChild(1).gameObject) == SpriteOf(q.qImg)) == match, -1);
				WaitFor(() => up() >= 0);
				Host.Tap("G1_5_Prefabs/Play/Moles/Mole" + up() + "/Button");
			};
			RightThenWrong(() => tap(true), () => tap(false));
		}

		[Fact]
		public void G2_1_TheNumbersTappedInTheShownOrderScoreOnTheLast()
		{
			G2_1_GC gc = Play<G2_1_GC>("G2_1");
			Func<bool, string> button = match => "G2_1_Prefabs/Play/Buttons/Button"
				+ (Array.FindIndex(gc.buttons, b => b.button.activeSelf && (b.GetButtonNumber() == gc.datas.currentCount) == match) + 1);
			RightThenWrong(
				() => { Host.Wait(0.6f); for (int i = 0; i < 9 && Data.correctQuestions == 0; i++) { Host.Tap(button(true)); Host.Wait(0.1f); } },
				() => { Host.Wait(0.6f); Host.Tap(button(false)); });
		}

		[Fact]
		public void G2_2_TheHandTheBoxColourCallsForIsTheAnswer()
		{
			G2_2_GC.QuestionPanel q = Play<G2_2_GC>("G2_2").questionsPanel;
			Func<bool, string> button = match => "G2_2_Prefabs/Play/Buttons/Button"
				+ (Array.FindIndex(q.handList, h => h.name.Equals(q.handDatas.answerHand) == match) + 1);
			RightThenWrong(
				() => { Host.Wait(0.5f); Host.Tap(button(true)); },
				() => { Host.Wait(0.5f); Host.Tap(button(false)); });
		}

		[Fact]
		public void G2_3_TheFrontBoxSwipedTheWayItsShapeCallsForIsTheAnswer()
		{
			G2_3_GC.QuestionPanel q = Play<G2_3_GC>("G2_3").questionsPanel;
			Action<bool> swipe = match =>
			{
				Host.Wait(1f);
				// The front box is imageDB[numCount - 1]; direction true calls for a drag of -200
				// in x, false for +200.
				Host.Drag("G2_3_Prefabs/Play", q.imageDB[q.numCount - 1].direction == match ? -200 : 200, 0);
			};
			RightThenWrong(() => swipe(true), () => swipe(false));
		}

		[Fact]
		public void G2_4_TheCentreTileSwipedToItsColoursCornerIsTheAnswer()
		{
			G2_4_GC.QuestionPanel q = Play<G2_4_GC>("G2_4").qPanel;
			// Indexed by corner: 0 drags (0, 200), 1 (200, 0), 2 (0, -200), 3 (-200, 0).
			Vector2[] toward = { new Vector2(0, 200), new Vector2(200, 0), new Vector2(0, -200), new Vector2(-200, 0) };
			// A centre tile in the colour at colors[colorIdx[4]] goes to the trash-can corner; any
			// other goes to the corner whose image matches it. The wrong swipe takes the next
			// corner, so corner 3 turns into 0.
			Func<int> corner = () => SpriteOf(q.center) == q.colors[q.colorIdx[4]] ? q.trashCanIdx
				: Array.FindIndex(q.images, i => SpriteOf(i) == SpriteOf(q.center));
			Action<int> swipe = c => { Host.Wait(0.5f); Host.Drag("G2_4_Prefabs/Play", toward[c].x, toward[c].y); };
			RightThenWrong(() => swipe(corner()), () => swipe((corner() + 1) % 4));
		}

		[Fact]
		public void G2_5_ADartLandingOnTheSwingingTargetIsTheAnswer()
		{
			G2_5_GC.QuestionPanel q = Play<G2_5_GC>("G2_5").questionsPanel;
			// The dart's flight lasts one animTime per animation sprite.
			float flight = q.animSprite.Length * Define.G2_5Define.animTime;
			// Released when the target, going on as it goes, will be near the dart (or far to its right) as the dart lands.
			Action<bool> throwDart = hit =>
			{
				Host.Wait(0.5f);
				Func<float> x = () => Host.Resolve("G2_5_Prefabs/Play/SwingTarget/Target").transform.position.x - q.arrowCenter;
				float last = x();
				WaitFor(() =>
				{
					// Speed is the change per frame divided by FrameTime. For example, now 50,
					// last 40 and FrameTime 0.02 give 500 per second, and a flight of 0.3 gives a
					// landing of 200. A hit needs |landing| under 20; a miss needs both the
					// landing and the target now past 200.
					float now = x(), landing = now + (now - last) / Host.FrameTime * flight;
					bool ready = Math.Abs(now - last) > 0 && (hit ? Math.Abs(landing) < 20 : landing > 200 && now > 200);
					last = now;
					return ready;
				});
				Host.Tap("G2_5_Prefabs/Play");
				// Waits out the flight so the dart has landed before the next action.
				Host.Wait(flight + 0.1f);
			};
			RightThenWrong(() => throwDart(true), () => throwDart(false));
			// The fever gauge's limit after the first hit: 6 + 0 steps of 2.
			Assert.Equal(6, q.level.feverLimit);
		}

		[Fact]
		public void G2_5_ASecondTapDuringTheThrowThrowsNoSecondDart()
		{
			G2_5_GC.QuestionPanel q = Play<G2_5_GC>("G2_5").questionsPanel;
			Host.Wait(0.5f);
			Host.Tap("G2_5_Prefabs/Play");
			// The second tap comes while the first dart is still in flight; after the flight,
			// exactly one answer, right or wrong, has been counted.
			Host.Tap("G2_5_Prefabs/Play");
			Host.Wait(q.animSprite.Length * Define.G2_5Define.animTime + 0.1f);
			Assert.Equal(1, Data.correctQuestions + Data.wrongQuestions);
		}
	}
}
