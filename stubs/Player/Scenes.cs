// Stand-in for the game's Unity scene files (Intro, Main): the objects each scene held and how the inspector wired them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		public static readonly Dictionary<string, Func<List<GameObject>>> table = new Dictionary<string, Func<List<GameObject>>>
		{
			{ "Intro", Intro },
			{ "Main", MainScene },
		};

		public static void Register() { Engine.sceneLoader = Load; }

		/// <summary>Unity's scene load: the old scene's objects go (but DontDestroyOnLoad ones), the new ones wake up.</summary>
		public static void Load(string name)
		{
			// The whole swap happens within this call. Unity's SceneManager.LoadScene finishes it
			// in the next frame, so code running after the call still sees the old scene there.
			Engine.UnloadScene();
			List<GameObject> roots = Engine.BuildAsset(() =>
			{
				// A name missing from table throws KeyNotFoundException here. Unity instead logs
				// an error for a scene not in the build settings and loads nothing.
				List<GameObject> r = table[name]();
				foreach (GameObject go in r) Engine.Wire(go);
				return r;
			});
			foreach (GameObject go in roots) Engine.MakeLive(go);
		}

		static List<GameObject> Intro()
		{
			GameObject go = new GameObject("intro");
			go.AddComponent<intro>();
			return new List<GameObject> { go };
		}

		static readonly string[] tabNames = { "Panel_Lobby", "Panel_Trainning", "Panel_Match", "Panel_Record", "Panel_Rank", "Panel_Friend", "Panel_Practice" };

		static List<GameObject> MainScene()
		{
			List<GameObject> roots = new List<GameObject>();
			GameObject state = Go("StateManager");
			StateManager sm = state.AddComponent<StateManager>();
			roots.Add(state);

			// LOGIN
			GameObject login = Blank(Go("Canvas_Login", state.transform));
			login.AddComponent<Canvas>();
			LoginManager lm = login.AddComponent<LoginManager>();
			Btn(login, "Panel_Login/Button_Facebook", lm, "OnClickFacebookButton");
			Btn(login, "Panel_Login/Button_GooglePlus", lm, "OnClickGoogleplusButton");
			Btn(login, "Panel_Login/Button_Naver", lm, "OnClickNaverButton");
			Btn(login, "Panel_Login/Button_Guest", lm, "OnClickGuestButton");
			Label(login, "Panel_Login/Button_Facebook/Text", "페이스북 로그인");
			Label(login, "Panel_Login/Button_GooglePlus/Text", "구글 로그인");
			Label(login, "Panel_Login/Button_Naver/Text", "네이버 로그인");
			Label(login, "Panel_Login/Button_Guest/Text", "게스트 로그인");
			foreach (Transform b in At(login, "Panel_Login").transform) b.gameObject.SetActive(false);
			// The title picture, swapped for the device language's (not blank: LocalizeImage looks for a Button too).
			GameObject title = Go("Image_Title", login.transform);
			title.AddComponent<Image>().sprite = new Sprite { name = "login_title" };
			title.AddComponent<LocalizeImage>();

			// LOADING
			GameObject loading = Blank(Go("Canvas_Loading", state.transform));
			loading.AddComponent<Canvas>();
			loading.AddComponent<LoadingUIManager>();
			Add<Slider>(loading, "Panel_Login/Slider_Loading");

			// SET_NICK
			GameObject nick = Blank(Go("Canvas_SetNick", state.transform));
			nick.AddComponent<Canvas>();
			SetNickUIManager snm = nick.AddComponent<SetNickUIManager>();
			InputField input = Add<InputField>(nick, "Panel/InputField");
			input.textComponent = Add<Text>(nick, "Panel/InputField/Text");
			Btn(nick, "Panel/Button_Confirm", snm, "OnClickConfirm");
			Label(nick, "Panel/Text_Message", "닉네임설정");
			Label(nick, "Panel/Button_Confirm/Text", "확인");

			// MAIN
			GameObject main = Blank(Go("Canvas_Main", state.transform));
			main.AddComponent<Canvas>();
			// A screen-sized canvas: a tab slides by its width.
			main.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
			MainUIManager mm = main.AddComponent<MainUIManager>();
			Add<RectTransform>(main, "Panel_Main/Panel_Empty");
			ToggleGroup group = Add<ToggleGroup>(main, "Panel_Bottom/Panel_Menu");
			foreach (string t in new[] { "Toggle_Training", "Toggle_Match", "Toggle_Record", "Toggle_Rank", "Toggle_Friend", "Toggle_Practice" })
				ClickSound(Tgl(Go(t, group.transform), null, mm, "OnToggle", group));
			ClickSound(Btn(main, "Panel_Bottom/Button_Home", mm, "OnClickHome"));
			ClickSound(Btn(main, "Panel_Top/Button_Setting", mm, "OnClickSetting"));
			Add<Image>(main, "CameraShutter").gameObject.SetActive(false);

			Type[] tabs = { typeof(LobbyUIManager), typeof(TrainningUIManager), typeof(MatchUIManager), typeof(RecordUIManager), typeof(RankUIManager), typeof(FriendUIManager), typeof(PracticeUIManager) };
			sm.majorCanvas = new[] { login.GetComponent<Canvas>(), loading.GetComponent<Canvas>(), nick.GetComponent<Canvas>(), main.GetComponent<Canvas>() };
			sm.minorPanel = new GameObject[tabs.Length];
			for (int i = 0; i < tabs.Length; i++)
			{
				GameObject tab = Blank(At(main, "Panel_Main/" + tabNames[i]));
				tab.AddComponent(tabs[i]);
				tab.AddComponent<SlidingPanel>();
				// Hidden until StateManager shows it: only the current tab is active.
				tab.SetActive(false);
				sm.minorPanel[i] = tab;
			}
			GameObject help = Blank(At(main, "Panel_Main/Panel_Help"));
			help.AddComponent<HelpUIManager>();
			help.SetActive(false);   // a tab without a slot in minorPanel: nothing shows it
			GameObject setting = Blank(At(main, "Panel_Setting"));
			setting.AddComponent<SettingUIManager>();
			GameObject inventory = Blank(Go("Canvas_ItemInventory"));
			inventory.AddComponent<Canvas>();
			inventory.AddComponent<ItemInventory>();
			GameObject grades = Blank(Go("Canvas_GradeList"));
			grades.AddComponent<Canvas>().enabled = false;
			grades.AddComponent<GradeListUIManager>();
			// The grade picture opens the list: its click enables the list's Canvas directly, as the scene wired it.
			Btn(main, "Panel_Top/Panel_Grade", grades.GetComponent<Canvas>(), "set_enabled", true);
			roots.Add(inventory);
			roots.Add(grades);

			Lobby(sm.minorPanel[0]);
			Trainning(sm.minorPanel[1]);
			Match(sm.minorPanel[2]);
			Record(sm.minorPanel[3]);
			Rank(sm.minorPanel[4]);
			Friend(sm.minorPanel[5]);
			Practice(sm.minorPanel[6]);
			Setting(setting, help, grades);
			Inventory(inventory);

			// Scene-only managers.
			GameObject managers = Go("Managers");
			managers.AddComponent<AnalyticsManager>().googleAnalytics = managers.AddComponent<GoogleAnalyticsV4>();
			managers.AddComponent<AudioSource>();
			managers.AddComponent<BGMManager>();
			managers.AddComponent<InAppManager>();
			managers.AddComponent<MyTnkHandler>();
			managers.AddComponent<NotificationMgr>();
			managers.AddComponent<ParsePushManager>();
			managers.AddComponent<TestModeSetting>();
			roots.Add(managers);
			return roots;
		}

	}
}
