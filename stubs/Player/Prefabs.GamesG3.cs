// Stand-in for the game's Unity prefab files: the game prefabs of group 3 (Prefabs/Game/G3_n_Prefabs).
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Prefabs
	{
		static void GamesG3()
		{
			Resources.prefabs["Prefabs/Game/G3_1_Prefabs"] = G3_1;
			Resources.prefabs["Prefabs/Game/G3_2_Prefabs"] = G3_2;
			Resources.prefabs["Prefabs/Game/G3_3_Prefabs"] = G3_3;
			Resources.prefabs["Prefabs/Game/G3_4_Prefabs"] = G3_4;
			Resources.prefabs["Prefabs/Game/G3_5_Prefabs"] = G3_5;
		}

		static GameObject G3Place(GameObject parent, string path, float x, float y)
		{
			GameObject go = At(parent, path);
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go;
		}

		static Sprite[] G3Sprites(string folder, params string[] names)
		{
			Sprite[] s = new Sprite[names.Length];
			for (int i = 0; i < names.Length; i++) s[i] = Resources.Load<Sprite>(folder + "/" + names[i]);
			return s;
		}

		// Find the matching pair: three level boards of buttons (child 0 the symbol), each button calling OnButtonClicked(its index).
		static GameObject G3_1()
		{
			G3_1_GC gc = GamePrefab<G3_1_GC>("G3_1_Prefabs");
			GameObject game = gc.gameObject;
			G3_1_GC.ButtonPanel bp = gc.buttonPanel;
			bp.sAlphabets = G3Sprites("G3_1", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J");
			bp.sNumbers = G3Sprites("G3_1", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10");
			bp.sShapes = G3Sprites("G3_1", "Circle", "Square", "Triangle", "Star", "Heart", "Diamond", "Moon", "Cross", "Arrow", "Hexagon");
			bp.sAllPatterns = new Sprite[30];
			bp.sAlphabets.CopyTo(bp.sAllPatterns, 0);
			bp.sNumbers.CopyTo(bp.sAllPatterns, 10);
			bp.sShapes.CopyTo(bp.sAllPatterns, 20);
			bp.selectedBG = Resources.Load<Sprite>("G3_1/btn_selected");
			bp.defaultBG = Resources.Load<Sprite>("G3_1/btn_default");
			int[] sizes = { 6, 9, 12 };
			bp.bPanels = new GameObject[sizes.Length];
			for (int p = 0; p < sizes.Length; p++)
			{
				GameObject panel = At(game, "ButtonPanel/Lv" + (p + 1));
				for (int i = 0; i < sizes[p]; i++)
				{
					Btn(panel, "Button" + i, gc, "OnButtonClicked", i);
					Add<Image>(panel, "Button" + i + "/Symbol");
				}
				panel.SetActive(false);
				bp.bPanels[p] = panel;
			}
			return Root(gc);
		}

		// Colour word vs card colour: four level boards of cards (an Image and a child Text), each calling OnButtonClicked(its index).
		static GameObject G3_2()
		{
			G3_2_GC gc = GamePrefab<G3_2_GC>("G3_2_Prefabs");
			GameObject game = gc.gameObject;
			G3_2_GC.ButtonPanel bp = gc.buttonPanel;
			bp.cardBG = G3Sprites("G3_2", "card_white", "card_black", "card_red", "card_green", "card_blue", "card_yellow");
			int[] sizes = { 3, 4, 5, 5 };
			bp.bPanels = new GameObject[sizes.Length];
			for (int p = 0; p < sizes.Length; p++)
			{
				GameObject panel = At(game, "ButtonPanel/Lv" + (p + 1));
				for (int i = 0; i < sizes[p]; i++)
				{
					Btn(panel, "Card" + i, gc, "OnButtonClicked", i);
					Add<Text>(panel, "Card" + i + "/Text");
				}
				panel.SetActive(false);
				bp.bPanels[p] = panel;
			}
			return Root(gc);
		}

		// Falling balls: GamePanel/Lv1 (2 lines) and Lv2 (3 lines); each line's start places, end circle, ball holder,
		// and a button calling OnButtonEvent(its 1-based line).
		static GameObject G3_3()
		{
			G3_3_GC gc = GamePrefab<G3_3_GC>("G3_3_Prefabs");
			GameObject game = gc.gameObject;
			for (int lv = 1; lv <= 2; lv++)
			{
				GameObject level = At(game, "GamePanel/Lv" + lv);
				int lines = lv + 1;
				for (int k = 1; k <= lines; k++)
				{
					GameObject line = G3Place(level, "Line" + k, (k - (lines + 1) / 2f) * 240f, 0f);
					G3Place(line, "TopStartPlace", 0f, 600f);
					G3Place(line, "BotStartPlace", 0f, -600f);
					Add<Image>(line, "EndPlace").sprite = Resources.Load<Sprite>("G3_3/circle_red");
					At(line, "Items");
					Btn(line, "Button", gc, "OnButtonEvent", k);
				}
				level.SetActive(false);
			}
			return Root(gc);
		}

		// The bus's number: GamePanel's two buses (OImage, Text) and the places they move between; ButtonPanel/Button1..3
		// (a Text at child 0) calling OnButtonEnvent(1..3).
		static GameObject G3_4()
		{
			G3_4_GC gc = GamePrefab<G3_4_GC>("G3_4_Prefabs");
			GameObject game = gc.gameObject;
			GameObject panel = At(game, "GamePanel");
			foreach (string bus in new[] { "Bus1", "Bus2" })
			{
				Add<Image>(panel, bus);
				Image fill = Add<Image>(panel, bus + "/OImage");
				fill.type = Image.Type.Filled;
				Add<Text>(panel, bus + "/Text");
			}
			G3Place(panel, "Left", -500f, 0f);
			G3Place(panel, "Right", 500f, 0f);
			G3Place(panel, "Top", 0f, 500f);
			G3Place(panel, "Bottom", 0f, -500f);
			G3Place(panel, "Center", 0f, 0f);
			for (int i = 1; i <= 3; i++)
			{
				Btn(game, "ButtonPanel/Button" + i, gc, "OnButtonEnvent", i);
				Add<Text>(game, "ButtonPanel/Button" + i + "/Text");
			}
			return Root(gc);
		}

		// Shell game: GamePanel/Lv1's three slots, the cup panel's cups (each with a QuestionMark) calling OnButtonEnvent(0..2), and the coin.
		static GameObject G3_5()
		{
			G3_5_GC gc = GamePrefab<G3_5_GC>("G3_5_Prefabs");
			GameObject game = gc.gameObject;
			GameObject level = At(game, "GamePanel/Lv1");
			G3Place(level, "LeftPosition", -250f, 0f);
			G3Place(level, "CenterPosition", 0f, 0f);
			G3Place(level, "RightPosition", 250f, 0f);
			for (int i = 0; i < 3; i++)
			{
				Btn(level, "CupPanel/Cup" + (i + 1), gc, "OnButtonEnvent", i);
				Add<Image>(level, "CupPanel/Cup" + (i + 1) + "/QuestionMark");
			}
			Add<Image>(level, "Coin");
			return Root(gc);
		}
	}
}
