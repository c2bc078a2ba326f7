// Stand-in for the game's Unity prefab files: the popups (Prefabs/Common/MessageBox, LoadingBox, StarRain, SoundPlayer) and the asset table of the sounds (Common/Sound).
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Prefabs
	{
		static void Popups()
		{
			Resources.prefabs["Prefabs/Common/MessageBox"] = () =>
			{
				GameObject go = Blank(Go("MessageBox"));
				go.AddComponent<Canvas>().enabled = false;
				MessageBox mb = go.AddComponent<MessageBox>();
				mb.noodles = new Sprite[6];
				foreach (string box in new[] { "Panel_OutBox", "Panel_BannerBox", "Panel_LevelBox", "Panel_LevelDownBox", "Panel_BoastFacebook/Panel_BoastFacebook", "Panel_Noodle", "Panel_EventBanner" })
				{
					GameObject panel = At(go, "Panel_BG/" + box);
					Add<Text>(panel, "LayoutBox/Panel_InBox/Text_Message");
					for (int i = 1; i <= 3; i++)
					{
						GameObject b = At(panel, "Layout_Button/Button_" + i);
						Btn(panel, "Layout_Button/Button_" + i, mb, "OnClickButton", b);
						Add<Text>(b, "Text");
					}
				}
				foreach (string box in new[] { "Panel_OutBox", "Panel_BannerBox", "Panel_LevelBox", "Panel_LevelDownBox", "Panel_BoastFacebook", "Panel_EventBanner" })
					Btn(go, "Panel_BG/" + box + "/Button_Exit", mb, "OnClickExit");
				Btn(go, "Panel_BG/Panel_BannerBox/Image", mb, "OnClickAD");
				Add<InputField>(go, "Panel_BG/Panel_BoastFacebook/Panel_BoastFacebook/LayoutBox/Panel_InBox/EditText");
				Add<Image>(go, "Panel_BG/Panel_BoastFacebook/Panel_BoastFacebook/ImagePanel/Image");
				Add<Image>(go, "Panel_BG/Panel_Noodle/Image");
				Btn(go, "Panel_BG/Panel_Noodle/Button_ScreenShot", mb, "OnClickScreenShot");
				Btn(go, "Panel_BG/Panel_Noodle/Button_Exit", mb, "OnClickExitNoodle");
				Add<Image>(go, "Panel_BG/Panel_EventBanner");
				foreach (Transform box in At(go, "Panel_BG").transform) box.gameObject.SetActive(false);
				return go;
			};

			Resources.prefabs["Prefabs/Common/LoadingBox"] = () =>
			{
				GameObject go = Blank(Go("LoadingBox"));
				go.AddComponent<Canvas>();
				go.AddComponent<LoadingBox>();
				Add<Image>(go, "Panel_BG/Panel_Box/Image_Brain");
				return go;
			};

			Resources.prefabs["Prefabs/Common/StarRain"] = () =>
			{
				GameObject go = Blank(Go("StarRain"));
				go.AddComponent<Canvas>();
				StarRain rain = go.AddComponent<StarRain>();
				rain.spriteNum = new Sprite[10];
				for (int i = 0; i < 10; i++) rain.spriteNum[i] = Spr(i.ToString());   // the digit pictures, by digit
				// The template star: the root moves along x, its first child (the picture) along y.
				Add<StarAnimation>(go, "StarX");
				Add<Image>(go, "StarX/Image_Star");
				Add<RectTransform>(go, "StarX2");
				for (int i = 1; i <= 4; i++) Add<Image>(go, "Panel_Number/Image_Num" + i).enabled = false;
				return go;
			};

			Resources.prefabs["Prefabs/Common/SoundPlayer"] = () =>
			{
				GameObject go = Go("SoundPlayer");
				go.AddComponent<AudioSource>();
				go.AddComponent<SoundManager>();
				return go;
			};

			// The clips of Common/Sound: each name holds the SOUND_TYPE name that SoundManager sorts it under.
			Resources.folders["Common/Sound"] = new[]
			{
				"MenuButton", "GameButton", "IqUp", "Correct", "Wrong", "StartCount", "PopUp", "CoinToss",
				"LevelUp", "Shutter", "tick2", "pp", "shield", "UnLock", "JackPotWin",
			};

			// LocalizeImage's pictures: a blank of the login screen's title per language folder.
			foreach (string lang in new[] { "English", "Chinese", "Japanese", "Spanish" })
				Resources.folders["LocalizeImage/" + lang] = new[] { "login_title" };
		}
	}
}
