// Stand-in for the game's Unity prefab file Prefabs/Common/StoreBox: the store popup, its confirmation step and how the inspector wired its buttons.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Prefabs
	{
		static partial void Store()
		{
			Resources.prefabs["Prefabs/Common/StoreBox"] = () =>
			{
				GameObject go = Blank(Go("StoreBox"));
				go.AddComponent<Canvas>();
				StoreBox s = go.AddComponent<StoreBox>();

				// First window: the item, its texts and the two ways to pay.
				const string box = "Panel_BG/Panel_OutBox", inBox = box + "/Panel_InBox";
				Add<Image>(go, inBox + "/Panel_Icon/Image");
				Add<Text>(go, inBox + "/Panel_Icon/Panel_Text/Text_Name");
				Add<Text>(go, inBox + "/Panel_Icon/Panel_Text/Text_ItemDesc");
				Add<Text>(go, inBox + "/Text_Desc");
				Add<Text>(go, inBox + "/Panel_Period/Text_Period");
				Add<Text>(go, inBox + "/Panel_Useposition/Text_Useposition");
				for (int i = 1; i <= 4; i++)
				{
					Add<Image>(go, inBox + "/Panel_Extrafeat/Image" + i);
					Add<Text>(go, inBox + "/Panel_Extrafeat/Text" + i);
				}
				Btn(go, box + "/Layout_Button/Button1", s, "OnClickPrice");
				Add<Text>(go, box + "/Layout_Button/Button1/Text");
				Btn(go, box + "/Layout_Button/Button2", s, "OnClickStar");
				Add<Text>(go, box + "/Layout_Button/Button2/Text");
				Btn(go, box + "/Button_Close", s, "OnClickExit");

				// Second window: the confirmation, hidden until a way to pay is picked.
				const string box2 = "Panel_2/Panel_OutBox", inBox2 = box2 + "/Panel_InBox";
				Add<Image>(go, inBox2 + "/Panel_Icon/Image");
				Add<Text>(go, inBox2 + "/Panel_Icon/Panel_Text/Text_Name");
				Add<Text>(go, inBox2 + "/Panel_Icon/Panel_Text/Text_ItemDesc");
				Btn(go, box2 + "/Layout_Button/Button_OK", s, "OnClickOK");
				Btn(go, box2 + "/Layout_Button/Button_Cancel", s, "OnClickExit2");
				At(go, "Panel_2").SetActive(false);
				return go;
			};
		}
	}
}
