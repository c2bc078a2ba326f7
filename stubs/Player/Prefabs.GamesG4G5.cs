// Stand-in for the game's Unity prefab files: the game prefabs of groups 4 and 5 (Prefabs/Game/G4_n_Prefabs, G5_n_Prefabs).
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Prefabs
	{
		static void GamesG4G5()
		{
			// Each path is bound to a builder that makes a new object tree from code, while
			// Unity's Resources has no such table and loads a prefab asset saved in the editor.
			Resources.prefabs["Prefabs/Game/G4_1_Prefabs"] = () =>
			{
				G4_1_GC gc = GamePrefab<G4_1_GC>("G4_1_Prefabs");
				GameObject g = gc.gameObject;
				G4_1_GC.QuestionPanel q = gc.questionsPanel;
				q.questionPanelObject = At(g, "Question");
				q.firstText = Add<Text>(g, "Question/First").gameObject;
				q.secondText = Add<Text>(g, "Question/Second").gameObject;
				q.resultText = Add<Text>(g, "Question/Result").gameObject;
				string[] marks = { "Plus", "Minus", "Multiply", "Divide" };
				// The sprites here come from Spr, which only makes a new Sprite carrying the given
				// name, where a Unity prefab would reference imported sprite assets.
				for (int i = 0; i < 4; i++)
					q.buttondatas[i] = new G4_1_GC.QuestionPanel.ButtonDatas
					{
						button = Btn(g, "Buttons/" + marks[i], gc, "OnButtonEvent", i + 1).gameObject,
						sucSpr = Spr("Btn_" + marks[i]),
						failSpr = Spr("Btn_" + marks[i] + "_Fail"),
					};
				return Root(gc);
			};

			Resources.prefabs["Prefabs/Game/G4_2_Prefabs"] = () =>
			{
				G4_2_GC gc = GamePrefab<G4_2_GC>("G4_2_Prefabs");
				GameObject g = gc.gameObject;
				G4_2_GC.QuestionPanel q = gc.questionsPanel;
				q.questionRow = new GameObject[7];
				q.cardRowPos = new GameObject[7];
				for (int i = 0; i < 7; i++)
				{
					q.cardRowPos[i] = At(g, "RowPos/Pos" + i);
					q.cardRowPos[i].transform.localPosition = new Vector3(0, -240 + 80 * i, 0);
					q.questionRow[i] = At(g, "Rows/Row" + i);
					for (int c = 1; c <= 4; c++)
					{
						GameObject card = At(q.questionRow[i], "Panel/Card" + c);
						Add<Image>(card, null);
						Btn(card, "White", gc, "OnButtonEvent", card);
						Add<Text>(card, "Number");
					}
				}
				q.normalCard = Spr("Card_Normal");
				q.clickedCard = Spr("Card_Clicked");
				q.flipedCard = Spr("Card_Fliped");
				q.normalNum = Color.black;
				q.clickedNum = Color.white;
				return Root(gc);
			};

			Resources.prefabs["Prefabs/Game/G4_3_Prefabs"] = () =>
			{
				G4_3_GC gc = GamePrefab<G4_3_GC>("G4_3_Prefabs");
				GameObject g = gc.gameObject;
				G4_3_GC.QuestionPanel q = gc.questionsPanel;
				q.questionBox = new GameObject[5];
				q.questionNum = new GameObject[5];
				for (int i = 0; i < 5; i++)
				{
					q.questionBox[i] = At(g, "Boxes/Box" + i);
					q.questionBox[i].transform.localPosition = new Vector3(-240 + 120 * i, 200, 0);
					q.questionNum[i] = Add<Text>(g, "Numbers/Num" + i).gameObject;
				}
				q.buttonBox = new GameObject[9];
				for (int i = 0; i < 9; i++)
				{
					q.buttonBox[i] = Btn(g, "Buttons/Button" + (i + 1), gc, "OnButtonEvent", i + 1).gameObject;
					Add<Text>(q.buttonBox[i], "Text").text = (i + 1).ToString();
				}
				return Root(gc);
			};

			Resources.prefabs["Prefabs/Game/G4_4_Prefabs"] = () =>
			{
				G4_4_GC gc = GamePrefab<G4_4_GC>("G4_4_Prefabs");
				GameObject g = gc.gameObject;
				G4_4_GC.QuestionPanel q = gc.questionsPanel;
				Add<Image>(g, "QuestionPanel");
				q.randomPanel = At(g, "RandomPanel");
				((RectTransform)q.randomPanel.transform).sizeDelta = new Vector2(600, 500);
				q.randomNumber = Add<Text>(q.randomPanel, "RandomNumber").gameObject;
				((RectTransform)q.randomNumber.transform).sizeDelta = new Vector2(60, 60);
				string[] names = { "FirstButton", "SecondButton", "ThirdButton", "FourthButton" };
				for (int r = 0; r < 2; r++)
				{
					q.rowPanel[r] = At(g, "Row" + (r + 3));
					for (int i = 0; i < r + 3; i++) Add<Text>(Btn(q.rowPanel[r], names[i], gc, "OnButtonEvent", i).gameObject, "Text");
				}
				string[] colours = { "Red", "Blue", "Green", "Yellow" };
				for (int i = 0; i < 4; i++) q.imageList[i] = Spr("Question_" + colours[i]);
				q.numberColor = new[] { Color.gray, Color.red, Color.blue, Color.green, Color.yellow };
				return Root(gc);
			};

			Resources.prefabs["Prefabs/Game/G4_5_Prefabs"] = () =>
			{
				G4_5_GC gc = GamePrefab<G4_5_GC>("G4_5_Prefabs");
				GameObject g = gc.gameObject;
				G4_5_GC.QuestionPanel q = gc.qPanel;
				q.questionPanel = At(g, "Question");
				q.clock = Add<Image>(g, "Question/Clock").gameObject;
				q.hour = Add<Image>(q.clock, "Hour").gameObject;
				q.minute = Add<Image>(q.clock, "Minute").gameObject;
				q.operater = Add<Text>(g, "Question/Operator").gameObject;
				q.qTxt = Add<Text>(g, "Question/Time").gameObject;
				Add<Text>(Btn(g, "Question/Memorized", gc, "MemorizedBtn").gameObject, "Text");
				q.answerPanel = At(g, "Answer");
				q.aPanels = new[] { At(g, "Answer/Buttons") };
				for (int i = 0; i < 4; i++) Add<Text>(Btn(q.aPanels[0], "Button" + (i + 1), gc, "OnButtonClicked", i).gameObject, "Text");
				return Root(gc);
			};

			Resources.prefabs["Prefabs/Game/G5_1_Prefabs"] = () =>
			{
				G5_1_GC gc = GamePrefab<G5_1_GC>("G5_1_Prefabs");
				GameObject g = gc.gameObject;
				G5_1_GC.ButtonDatas d = gc.buttonDatas;
				for (int p = 0; p < 3; p++)
				{
					GameObject board = At(g, "Boards/Board" + (p + 4));
					for (int i = 0; i < p + 4; i++) Add<Image>(Go("NoticeBox", board.transform), null);
					for (int i = 0; i < p + 4; i++) Btn(Go("ClickBox", board.transform), null, gc, "OnButtonEvent", i + 1);
					d.panels[p] = board;
				}
				d.memorizeButton = Btn(g, "Memorize", gc, "OnButtonEvent", 0).gameObject;
				for (int i = 0; i < 6; i++)
				{
					d.noticeImages[i] = Spr("Notice_" + (G5_1_GC.ColorType)i);
					d.clickImages[i] = Spr("Click_" + (G5_1_GC.ColorType)i);
				}
				d.blackImage = Spr("Black");
				return Root(gc);
			};

			Resources.prefabs["Prefabs/Game/G5_2_Prefabs"] = () =>
			{
				G5_2_GC gc = GamePrefab<G5_2_GC>("G5_2_Prefabs");
				GameObject g = gc.gameObject;
				G5_2_GC.Datas d = gc.datas;
				d.questionPanel = At(g, "Question");
				d.answerPanel = At(g, "Answer");
				d.qPanels = new GameObject[3];
				d.aPanels = new GameObject[3];
				for (int p = 0; p < 3; p++)
				{
					d.qPanels[p] = At(d.questionPanel, "Cards" + (p + 3));
					for (int i = 0; i < p + 3; i++) Add<Text>(Add<Image>(d.qPanels[p], "Card" + (i + 1)).gameObject, "Text");
					d.aPanels[p] = At(d.answerPanel, "Buttons" + p);
					for (int i = 0; i < 4; i++) Add<Text>(Btn(d.aPanels[p], "Button" + (i + 1), gc, "OnButtonClicked", i).gameObject, "Text");
					d.qPanels[p].SetActive(false);
					d.aPanels[p].SetActive(false);
				}
				d.cardBG = new[] { Spr("Card_Blue"), Spr("Card_Red"), Spr("Card_Back") };
				gc.memorizedBtn = Btn(d.questionPanel, "Memorized", gc, "MemorizedBtn").gameObject;
				return Root(gc);
			};

			Resources.prefabs["Prefabs/Game/G5_3_Prefabs"] = () =>
			{
				G5_3_GC gc = GamePrefab<G5_3_GC>("G5_3_Prefabs");
				GameObject g = gc.gameObject;
				Add<Image>(g, null);
				G5_3_GC.QuestionPanel q = gc.questionsPanel;
				q.questionPos = new GameObject[5];
				float[,] pos = { { 0, 0 }, { 0, 250 }, { 0, -250 }, { 0, 400 }, { 0, -400 } };
				for (int i = 0; i < 5; i++)
				{
					q.questionPos[i] = At(g, "Slots/Pos" + i);
					q.questionPos[i].transform.localPosition = new Vector3(pos[i, 0], pos[i, 1], 0);
				}
				q.questionCard = new GameObject[3];
				for (int i = 0; i < 3; i++)
				{
					q.questionCard[i] = Add<Image>(g, "Cards/Card" + i).gameObject;
					Add<Text>(q.questionCard[i], "Text");
				}
				return Root(gc);
			};

			Resources.prefabs["Prefabs/Game/G5_4_Prefabs"] = () =>
			{
				G5_4_GC gc = GamePrefab<G5_4_GC>("G5_4_Prefabs");
				GameObject g = gc.gameObject;
				foreach (string house in new[] { "Red", "Blue" })
				{
					GameObject panel = At(g, house + "QuestionPanel");
					panel.transform.localPosition = new Vector3(house == "Red" ? -150 : 150, 0, 0);
					Add<Image>(panel, "EndPoint").transform.localPosition = new Vector3(0, 200, 0);
					for (int i = 1; i <= 3; i++) At(panel, "StartPoint" + i).transform.localPosition = new Vector3(-60 + 60 * (i - 1), -300, 0);
				}
				Add<Image>(g, "Line");
				string[] answers = { "RedMore", "Same", "BlueMore" };
				for (int i = 0; i < 3; i++) Btn(g, "ButtonPanel/" + answers[i], gc, "OnButtonEvent", i);
				return Root(gc);
			};

			Resources.prefabs["Prefabs/Game/G5_5_Prefabs"] = () =>
			{
				G5_5_GC gc = GamePrefab<G5_5_GC>("G5_5_Prefabs");
				GameObject g = gc.gameObject;
				GameObject list = At(g, "QuestionList");
				Add<Image>(list, "MovePanel/Shape");
				Add<Text>(list, "MovePanel/Text");
				At(list, "Panel");
				At(list, "StartPoint").transform.localPosition = new Vector3(400, 0, 0);
				At(list, "EndPoint").transform.localPosition = new Vector3(-400, 0, 0);
				for (int r = 3; r <= 4; r++)
					for (int i = 1; i <= r; i++)
					{
						Btn(g, "ButtonPanel/Row" + r + "/Button" + i, gc, "OnButtonEvent", i);
						Add<Image>(g, "ButtonPanel/Row" + r + "/Button" + i + "/Panel");
					}
				gc.questionsPanel.shapeList = new[] { Spr("Shape_Circle"), Spr("Shape_Triangle"), Spr("Shape_Square"), Spr("Shape_Star") };
				return Root(gc);
			};
		}
	}
}
