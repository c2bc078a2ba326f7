// Stand-in for the game's Main scene file: the settings panel, the help tab and the grade list, and how the inspector wired them.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		static void Setting(GameObject setting, GameObject help, GameObject grades)
		{
			// The settings panel: its own canvas over the main one; the panel slides in by its width.
			SettingUIManager s = setting.GetComponent<SettingUIManager>();
			setting.AddComponent<Canvas>().sortingOrder = 10;
			GameObject bg = At(setting, "Panel_bg");
			bg.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 1280);

			const string info = "Panel_Setting/Penel_Info";
			Add<Image>(bg, info + "/Panel_Profile/Image_Mask/Image_Profile");
			Add<Image>(bg, info + "/Panel_Profile/Image_Contry");
			Add<Text>(bg, info + "/Panel_Nick/Text");
			Btn(bg, info + "/Button_LogOut", s, "OnClickLogOut");
			Btn(bg, info + "/Button_LogOutGoogle", s, "OnClickLogOutGPS");

			// Each sound toggle moves its handle between the On and Off markers. Not blank: a tap on a blank
			// object would find a made-up Button before the Toggle.
			GameObject set = At(bg, "Panel_Setting/Panel_Buttom/Panel_Set");
			foreach (string t in new[] { "Toggle_Bgm", "Toggle_SE", "Toggle_Vib" })
			{
				GameObject tg = Go(t, set.transform);
				ToggleHandle h = tg.AddComponent<ToggleHandle>();
				Tgl(tg, null, h, "OnToggleChange");
				Add<Image>(tg, "Background/Image_Handle");
				At(tg, "Background/On").transform.localPosition = new Vector3(30, 0, 0);
				At(tg, "Background/Off").transform.localPosition = new Vector3(-30, 0, 0);
			}

			Btn(bg, "Panel_Setting/Panel_Buttom/Button_Confirm", s, "OnClickConfirm");
			Btn(bg, "Panel_Setting/Panel_Buttom/Button_Cancel", s, "OnClickCancle");
			Label(bg, "Panel_Setting/Panel_Buttom/Button_Confirm/Text", "확인");
			Label(bg, "Panel_Setting/Panel_Buttom/Button_Cancel/Text", "취소");
			Btn(bg, "Panel_Setting/Button_Close", s, "OnClickClose");
			Btn(bg, "Panel_Setting/Panel_Community/Button_Facebook", s, "OnClickFacebook");
			Btn(bg, "Panel_Setting/Panel_Community/Button_Community", s, "OnClickCommunity");
			Btn(bg, "Panel_Setting/Panel_Community/Button_Help", s, "OnClicHelp");

			// The help tab and the grade list hold only pictures; nothing in the code opens either (the main
			// screen's grade picture is the scene's own opener of the grade list).
			Add<Image>(help, "Image_Help");
			Add<Image>(grades, "Panel_bg/Image_GradeList");
		}
	}
}
