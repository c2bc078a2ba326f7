// Stand-in for the game's Main scene file: the training tab and how the inspector wired it.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		static void Trainning(GameObject tab)
		{
			TrainningUIManager t = tab.GetComponent<TrainningUIManager>();
			Add<Image>(tab, "Layout_Fentagon/Panel_Fentagon/Image_Fentagon");
			Add<Text>(tab, "Layout_Fentagon/Panel_Fentagon/Panel_Iq/Text_Iq");
			foreach (string g in new[] { "ps", "pm", "pj", "po", "pc" })
				Add<Text>(tab, "Layout_Fentagon/Panel_Fentagon/Labels/Text_" + g);
			Btn(tab, "Layout_Fentagon/Panel_Fentagon/Button_ScreenShot", t, "OnClickScreenShot");
			Add<Text>(tab, "Layout_Fentagon/Panel_Info/Text_Info");
			Add<Text>(tab, "Layout_Best/Panel_Best1/Text_IQ");
			Add<Text>(tab, "Layout_Best/Panel_Best23/Panel_Best2/Text_IQ");
			Add<Text>(tab, "Layout_Best/Panel_Best23/Panel_Best3/Text_IQ");
			Btn(tab, "Button_Start", t, "OnClickStart");
		}
	}
}
