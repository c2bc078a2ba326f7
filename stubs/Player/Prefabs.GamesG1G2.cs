// Stand-in for the game's Unity prefab files: the game prefabs of groups 1 and 2 (Prefabs/Game/G1_n_Prefabs, G2_n_Prefabs).
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Prefabs
	{
		static void GamesG1G2()
		{
			// Spaceship lanes: cues scroll down two lanes of 8 slots (lane position 0 at the top); the ship sits at the bottom.
			Resources.prefabs["Prefabs/Game/G1_1_Prefabs"] = () =>
			{
				G1_1_GC gc = GamePrefab<G1_1_GC>("G1_1_Prefabs");
				GameObject g = gc.gameObject;
				G1_1_GC.QuestionPanel q = gc.questionsPanel;
				q.questionPanel = At(g, "QuestionPanel");
				q.spaceship = Add<Image>(g, "QuestionPanel/Spaceship").gameObject;
				q.spaceship.transform.localPosition = new Vector3(-150, -400, 0);
				q.leftArray = new GameObject[8];
				q.rightArray = new GameObject[8];
				for (int i = 0; i < 8; i++)
				{
					q.leftArray[i] = Add<Image>(g, "QuestionPanel/LeftLane/Left" + i).gameObject;
					q.rightArray[i] = Add<Image>(g, "QuestionPanel/RightLane/Right" + i).gameObject;
					q.leftArray[i].transform.localPosition = new Vector3(-150, 350 - 100 * i, 0);
					q.rightArray[i].transform.localPosition = new Vector3(150, 350 - 100 * i, 0);
				}
				q.spaceshipPosition = new[] { At(g, "QuestionPanel/ShipLeft"), At(g, "QuestionPanel/ShipRight") };
				q.spaceshipPosition[0].transform.localPosition = new Vector3(-150, -400, 0);
				q.spaceshipPosition[1].transform.localPosition = new Vector3(150, -400, 0);
				q.questionImage = new[] { Spr("Cue_Same"), Spr("Cue_Opposite") };
				Btn(g, "Button_Left", gc, "OnButtonEvent", true);
				Btn(g, "Button_Right", gc, "OnButtonEvent", false);
				return Root(gc);
			};

			// Odd one out: up to 6 cards, one of them with a different shape.
			Resources.prefabs["Prefabs/Game/G1_2_Prefabs"] = () =>
			{
				G1_2_GC gc = GamePrefab<G1_2_GC>("G1_2_Prefabs");
				GameObject g = gc.gameObject;
				G1_2_GC.QuestionPanel q = gc.qPanel;
				q.shape = G12.Shapes(4);
				q.cards = new GameObject[6];
				for (int i = 0; i < 6; i++) q.cards[i] = Btn(g, "Cards/Card" + i, gc, "OnButtonClicked", i).gameObject;
				return Root(gc);
			};

			// Card memory: up to 8 cards shown face up, then turned; the target shape shows above them.
			Resources.prefabs["Prefabs/Game/G1_3_Prefabs"] = () =>
			{
				G1_3_GC gc = GamePrefab<G1_3_GC>("G1_3_Prefabs");
				GameObject g = gc.gameObject;
				G1_3_GC.QuestionPanel q = gc.qPanel;
				q.shape = G12.Shapes(8);
				q.backImage = Spr("Card_Back");
				q.qImg = Add<Image>(g, "Question").gameObject;
				q.cards = new GameObject[8];
				for (int i = 0; i < 8; i++) q.cards[i] = Btn(g, "Cards/Card" + i, gc, "OnButtonClicked", i).gameObject;
				return Root(gc);
			};

			// Same or different: two rows of up to 5 shapes.
			Resources.prefabs["Prefabs/Game/G1_4_Prefabs"] = () =>
			{
				G1_4_GC gc = GamePrefab<G1_4_GC>("G1_4_Prefabs");
				GameObject g = gc.gameObject;
				G1_4_GC.QuestionPanel q = gc.qPanel;
				q.shape = G12.Shapes(4);
				q.topCells = new GameObject[5];
				q.bottomCells = new GameObject[5];
				for (int i = 0; i < 5; i++)
				{
					q.topCells[i] = Add<Image>(g, "Top/Cell" + i).gameObject;
					q.bottomCells[i] = Add<Image>(g, "Bottom/Cell" + i).gameObject;
				}
				Btn(g, "Button_Same", gc, "OnButtonEvent", true);
				Btn(g, "Button_Different", gc, "OnButtonEvent", false);
				return Root(gc);
			};

			// Moles: 9 moles in a 3 x 3 field; child 1 of a mole shows its shape, its button shows while it is up.
			Resources.prefabs["Prefabs/Game/G1_5_Prefabs"] = () =>
			{
				G1_5_GC gc = GamePrefab<G1_5_GC>("G1_5_Prefabs");
				GameObject g = gc.gameObject;
				G1_5_GC.QuestionPanel q = gc.qPanel;
				q.shape = G12.Shapes(6);
				q.qImg = Add<Image>(g, "Question").gameObject;
				q.moles = new GameObject[9];
				q.exitPos = new GameObject[9];
				q.btnEvent = new GameObject[9];
				for (int i = 0; i < 9; i++)
				{
					Vector3 at = new Vector3(-250 + 250 * (i % 3), 200 - 250 * (i / 3), 0);
					q.moles[i] = At(g, "Moles/Mole" + i);
					q.moles[i].transform.localPosition = at;
					Add<Image>(q.moles[i], "Body");
					Add<Image>(q.moles[i], "Shape");
					q.btnEvent[i] = Btn(q.moles[i], "Button", gc, "OnButtonClicked", i).gameObject;
					q.btnEvent[i].SetActive(false);
					q.exitPos[i] = At(g, "ExitPos/Exit" + i);
					q.exitPos[i].transform.localPosition = at + new Vector3(0, 80, 0);
				}
				q.hits = new GameObject[3];
				for (int i = 0; i < 3; i++)
				{
					q.hits[i] = Add<Image>(g, "Hits/Hit" + i).gameObject;
					q.hits[i].SetActive(false);
				}
				return Root(gc);
			};

			// Numbers in order: 9 button slots, each with its number as child 0.
			Resources.prefabs["Prefabs/Game/G2_1_Prefabs"] = () =>
			{
				G2_1_GC gc = GamePrefab<G2_1_GC>("G2_1_Prefabs");
				GameObject g = gc.gameObject;
				Sprite forward = Spr("Number_Forward"), reverse = Spr("Number_Reverse");
				for (int i = 0; i < 9; i++)
				{
					GameObject b = Btn(g, "Buttons/Button" + (i + 1), gc, "OnButtonEvent", i + 1).gameObject;
					b.transform.localPosition = new Vector3(-200 + 200 * (i % 3), 200 - 200 * (i / 3), 0);
					Add<Text>(b, "Text");
					gc.buttons[i] = new G2_1_GC.Buttons { button = b, forwardSprite = forward, reverseSprite = reverse };
				}
				return Root(gc);
			};

			// Rock-paper-scissors: hand i of the box is beaten by the hand of button i + 2 (mod 3) on the blue box,
			// and beats the hand of button i + 1 (mod 3) on the red box.
			Resources.prefabs["Prefabs/Game/G2_2_Prefabs"] = () =>
			{
				G2_2_GC gc = GamePrefab<G2_2_GC>("G2_2_Prefabs");
				GameObject g = gc.gameObject;
				G2_2_GC.QuestionPanel q = gc.questionsPanel;
				string[] hands = { "Rock", "Scissors", "Paper" };
				q.boxPanel = Add<Image>(g, "BoxPanel").gameObject;
				q.boxBackground = new[] { Spr("Box_Blue"), Spr("Box_Red") };
				q.handList = new GameObject[3];
				for (int i = 0; i < 3; i++)
				{
					q.handList[i] = Add<Image>(g, "BoxPanel/" + hands[i]).gameObject;
					GameObject b = Btn(g, "Buttons/Button" + (i + 1), gc, "OnButtonEvent", i + 1).gameObject;
					b.transform.localPosition = new Vector3(-200 + 200 * i, -300, 0);
					q.buttondatas[i] = new G2_2_GC.QuestionPanel.ButtonDatas { button = b, sucSpr = Spr("Hand_" + hands[i]), failSpr = Spr("Hand_" + hands[i] + "_Fail") };
				}
				return Root(gc);
			};

			// Swipe the box: boxes come from the back (position 0) to the front (1) and leave to the left (2) or right (3).
			Resources.prefabs["Prefabs/Game/G2_3_Prefabs"] = () =>
			{
				G2_3_GC gc = GamePrefab<G2_3_GC>("G2_3_Prefabs");
				GameObject g = gc.gameObject;
				Add<Image>(g, null);
				G2_3_GC.QuestionPanel q = gc.questionsPanel;
				string[] places = { "Back", "Front", "Left", "Right" };
				Vector3[] at = { new Vector3(0, 200, 0), new Vector3(0, 0, 0), new Vector3(-500, 0, 0), new Vector3(500, 0, 0) };
				q.questionPos = new GameObject[4];
				for (int i = 0; i < 4; i++)
				{
					q.questionPos[i] = At(g, "Positions/" + places[i]);
					q.questionPos[i].transform.localPosition = at[i];
				}
				q.questionBox = new GameObject[3];
				q.questionShape = new GameObject[3];
				for (int i = 0; i < 3; i++)
				{
					q.questionBox[i] = Add<Image>(g, "Boxes/Box" + i).gameObject;
					q.questionBox[i].transform.localPosition = at[0];
					q.questionShape[i] = Add<Image>(q.questionBox[i], "Shape").gameObject;
				}
				q.shapeImage = new[] { Spr("Shape_Circle"), Spr("Shape_Triangle"), Spr("Shape_Square") };
				return Root(gc);
			};

			// Swipe the tile: corners up, right, down, left (the images' order); the centre tile and the next one below it.
			Resources.prefabs["Prefabs/Game/G2_4_Prefabs"] = () =>
			{
				G2_4_GC gc = GamePrefab<G2_4_GC>("G2_4_Prefabs");
				GameObject g = gc.gameObject;
				Add<Image>(g, null);
				G2_4_GC.QuestionPanel q = gc.qPanel = new G2_4_GC.QuestionPanel();
				q.colors = new[] { Spr("Tile_Red"), Spr("Tile_Blue"), Spr("Tile_Green"), Spr("Tile_Yellow"), Spr("Tile_Purple") };
				string[] corners = { "Up", "Right", "Down", "Left" };
				Vector3[] at = { new Vector3(0, 300, 0), new Vector3(300, 0, 0), new Vector3(0, -300, 0), new Vector3(-300, 0, 0) };
				q.images = new GameObject[4];
				q.imageBGs = new GameObject[4];
				for (int i = 0; i < 4; i++)
				{
					q.imageBGs[i] = Add<Image>(g, "Corners/" + corners[i] + "BG").gameObject;
					q.imageBGs[i].transform.localPosition = at[i];
					q.imageBGs[i].SetActive(false);
					q.images[i] = Add<Image>(g, "Corners/" + corners[i]).gameObject;
					q.images[i].transform.localPosition = at[i];
				}
				q.trashCan = Add<Image>(g, "Corners/TrashCan").gameObject;
				q.trashCan.SetActive(false);
				q.center = Add<Image>(g, "Center").gameObject;
				q.nextImg = Add<Image>(g, "Next").gameObject;
				q.nextImg.transform.localPosition = new Vector3(0, -450, 0);
				q.dummies = new GameObject[3];
				for (int i = 0; i < 3; i++)
				{
					q.dummies[i] = Add<Image>(g, "Dummies/Dummy" + i).gameObject;
					G2_4DummyFade fade = q.dummies[i].AddComponent<G2_4DummyFade>();
					fade.preWaitTime = 0.2f;
					fade.fadeTime = 0.2f;
					fade.fadeWait = 0.2f;
					q.dummies[i].SetActive(false);
				}
				return Root(gc);
			};

			// Darts: the target swings between LeftPos and RightPos above the dart; a fever round sends targets from
			// FeverRightPos to FeverLeftPos. The target and the stuck dart are prefabs of their own (not in the tree).
			Resources.prefabs["Prefabs/Game/G2_5_Prefabs"] = () =>
			{
				G2_5_GC gc = GamePrefab<G2_5_GC>("G2_5_Prefabs");
				GameObject g = gc.gameObject;
				Add<Image>(g, null);
				G2_5_GC.QuestionPanel q = gc.questionsPanel;
				At(g, "LeftPos").transform.localPosition = new Vector3(-300, 300, 0);
				At(g, "RightPos").transform.localPosition = new Vector3(300, 300, 0);
				At(g, "FeverLeftPos").transform.localPosition = new Vector3(-500, 300, 0);
				At(g, "FeverRightPos").transform.localPosition = new Vector3(500, 300, 0);
				q.arrow = Add<Image>(g, "Arrow").gameObject;
				q.arrow.transform.localPosition = new Vector3(0, -300, 0);
				q.arrowAni = Add<Image>(g, "ArrowAni").gameObject;
				q.arrowAni.transform.localPosition = new Vector3(0, -300, 0);
				q.arrowBack = At(g, "ArrowBack");
				q.arrowBack.transform.localPosition = new Vector3(0, -350, 0);
				q.arrowMid = At(g, "ArrowMid");
				q.arrowMid.transform.localPosition = new Vector3(0, -300, 0);
				q.animSprite = new[] { Spr("Dart_Throw1"), Spr("Dart_Throw2"), Spr("Dart_Throw3"), Spr("Dart_Throw4") };

				q.targetPanel = Go("TargetPanel");
				q.targetPanel.transform.localPosition = new Vector3(0, 300, 0);
				// Big enough that the fever line's last target, shrunk by 4 x movingTargetSize (at most 60), keeps a size.
				Add<Image>(q.targetPanel, "Target").rectTransform.sizeDelta = new Vector2(300, 300);
				q.inArrowPanel = Go("InArrowPanel");
				Add<Image>(q.inArrowPanel, "InArrow");
				Add<Image>(q.inArrowPanel, "Effect");
				return Root(gc);
			};
		}

		static class G12
		{
			static readonly string[] shapes = { "Circle", "Triangle", "Square", "Star", "Heart", "Diamond", "Moon", "Cross" };

			/// <summary>The first n shape sprites, each its own asset.</summary>
			public static Sprite[] Shapes(int n)
			{
				Sprite[] s = new Sprite[n];
				for (int i = 0; i < n; i++) s[i] = Spr("Shape_" + shapes[i]);
				return s;
			}
		}
	}
}
