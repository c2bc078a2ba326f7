// Stand-in for the game's Main scene file: the match and records tabs and how the inspector wired them.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		static void Match(GameObject tab)
		{
			MatchUIManager m = tab.GetComponent<MatchUIManager>();
			const string user = "Panel/Panel_MatchUser/";
			Add<Image>(tab, user + "Panel_Profile/Image_Mask/Image_Profile");
			Add<Text>(tab, user + "Text_Name");
			Add<Text>(tab, user + "Panel_Info/Text_Rank2");
			Add<Text>(tab, user + "Panel_Info/Text_IQ2");
			Btn(tab, user + "Button", m, "OnClickButton");
			Add<Text>(tab, "Panel/Panel_Message/Text");
			// The map's blinking signals: each child plays its frames (the inspector sized the frames and set the rate).
			// Plain objects, not placeholders, so that their scripts run.
			foreach (string s in new[] { "Image_Signal1", "Image_Signal2", "Image_Signal3" })
			{
				GameObject go = Go(s, At(tab, "Panel/Image_Map").transform);
				go.AddComponent<Image>();
				SignalImage signal = go.AddComponent<SignalImage>();
				signal.sprites = new Sprite[4];
				signal.flamePerSec = 10;
			}
		}

		static void Record(GameObject tab)
		{
			Add<ScrollRect>(tab, "Panel_List").content = Add<RectTransform>(tab, "Panel_List/Content");
			Add<ContentSizeFitter>(tab, "Panel_List/Content");
			Add<Scrollbar>(tab, "Panel_List/Scrollbar");
			// Rows that leave the list wait here, hidden, for the next list.
			At(tab, "Panel_List/Pool").SetActive(false);
			// The notice of an empty list.
			Add<Text>(tab, "Panel_Info/Text");
		}
	}
}
