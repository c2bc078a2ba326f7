// Stand-in for the game's Unity prefab files: Prefabs/Common/GameCommand, Prefabs/Game/G_Base_Prefab and what G_SubCommand creates (training, practice, match framework).
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Prefabs
	{
		static void Game()
		{
			// What lives and dies with a game: the flow, its per-session data, and the back key.
			Resources.prefabs["Prefabs/Common/GameCommand"] = () =>
			{
				GameObject go = Go("GameCommand");
				go.AddComponent<G_Command>();
				go.AddComponent<G_DAO>();
				go.AddComponent<G_LoadMainManager>();
				return go;
			};

			Resources.prefabs["Prefabs/Game/G_Base_Prefab"] = BaseGame;
		}

		static GameObject BaseGame()
		{
			GameObject root = Go("G_Base_Prefab");
			root.AddComponent<Canvas>();
			G_SubCommand sc = root.AddComponent<G_SubCommand>();

			// The title bar: the player's profile, time bar and the stage clock.
			GameObject title = At(root, "TitleTheme1");
			sc.titlePanel.titlePanel1 = title;
			sc.titlePanel.titlePanel2 = At(root, "TitleTheme2");
			sc.titlePanel.titleTopPanel = At(root, "TitleTop");
			sc.titlePanel.profilePanel = At(title, "ProfilePanel");
			Profile(sc.myProfileDatas, At(title, "ProfilePanel/MyProfile"));
			Add<Text>(title, "ProfilePanel/MyProfile/StarPanel/StarText");
			sc.timeDatas.timeBar = Add<Slider>(title, "TimeBar");
			sc.timeDatas.timeBar.maxValue = 100;
			sc.timeDatas.stageTime = Add<Text>(title, "StageTime").gameObject;

			// Child 0 shows outside a match (the player's five group bars), child 1 in a match (the opponent).
			sc.rightPanel = At(root, "RightPanel");
			GameObject single = At(sc.rightPanel, "SinglePanel");
			GameObject match = At(sc.rightPanel, "MatchPanel");
			Profile(sc.otherProfileDatas, At(match, "OtherProfile"));
			sc.timeDatas.otherTimeBar = Add<Slider>(match, "OtherTimeBar");
			sc.timeDatas.otherTimeBar.maxValue = 100;
			match.SetActive(false);
			for (int i = 0; i < sc.myProfileDatas.statBar.Length; i++)
			{
				GameObject bar = At(single, "StatBar" + (i + 1));
				bar.AddComponent<Slider>().maxValue = 100;
				At(bar, "Background");
				Add<Image>(bar, "Fill Area/Fill");
				sc.myProfileDatas.statBar[i] = new G_SubCommand.ProfileDatas.StatBar { bar = bar };
			}

			// The play area: the game prefab, the time-up and the result go under it.
			sc.gamePanels.main = At(root, "Main");
			GameObject count = At(sc.gamePanels.main, "TimeCount");
			count.SetActive(false);
			sc.timeDatas.countActionObject = Add<Image>(count, "CountAction").gameObject;
			sc.timeDatas.countImage = Add<Image>(count, "CountImage").gameObject;

			// The red lines: child 0 the wrong line, child 1 the two time lines.
			sc.lines.parent = root;
			GameObject lines = At(root, "WarningLines");
			Add<Image>(lines, "WrongLine").gameObject.SetActive(false);
			Add<Image>(lines, "TimeLines/TimeLine1").gameObject.SetActive(false);
			Add<Image>(lines, "TimeLines/TimeLine2").gameObject.SetActive(false);

			sc.commonObjects.result.gPrefab = Asset(ResultView);
			sc.commonObjects.timeUp.gPrefab = Asset(TimeUpView);
			sc.commonObjects.commonView.gPrefab = Asset(CommonView);
			return root;
		}

		static void Profile(G_SubCommand.ProfileDatas p, GameObject panel)
		{
			p.photo = Add<Image>(panel, "Photo").gameObject;
			p.flag = Add<Image>(panel, "NationalFlag").gameObject;
			p.nickName = Add<Text>(panel, "NickName").gameObject;
			p.iq = Add<Text>(panel, "IQ").gameObject;
			Image ox = Add<Image>(panel, "OXImage");
			ox.color = new Color(1, 1, 1, 0);
			p.OXImage = ox.gameObject;
		}

		/// <summary>A prefab that another prefab's inspector field points at: an asset of its own.</summary>
		static GameObject Asset(System.Func<GameObject> build)
		{
			GameObject go = Engine.BuildAsset(build);
			Engine.Wire(go);
			return go;
		}

		static GameObject TimeUpView()
		{
			GameObject go = Go("TimeUp");
			Add<Image>(go, "Bg/Images/ClockImg");
			Add<Image>(go, "Bg/Images/TimeUpTextImg");
			return go;
		}

		static GameObject CommonView()
		{
			GameObject go = Go("CommonView");
			G_CommonView cv = go.AddComponent<G_CommonView>();
			Btn(go, "Info/Skip", cv, "OnButtonEvent", 0);
			Add<Image>(go, "Game/Shield/ItemImg");
			Add<Image>(go, "Game/Shield/NumBg");
			Add<Text>(go, "Game/Shield/NumBg/Text");
			At(go, "Game/Shield").SetActive(false);
			Add<Image>(go, "Result/CameraShutter").gameObject.SetActive(false);
			return go;
		}

		// ---- the results screen: three views, one per mode ----

		static GameObject ResultView()
		{
			GameObject go = Go("Result");
			G_Result r = go.AddComponent<G_Result>();

			GameObject training = At(go, "Training");
			r.IQBar.bar = ResultBar(training, "IQPanel/IQBar");
			for (int i = 0; i < r.stats.Length; i++)
				r.stats[i] = new G_Result.Graphs { bar = ResultBar(training, "GraphPanel/Game" + (i + 1) + "/Bar") };
			r.questionCount.correct = Add<Text>(training, "AnswerPanel/Correct").gameObject;
			r.questionCount.wrong = Add<Text>(training, "AnswerPanel/Wrong").gameObject;
			AbilityPanel(At(training, "AnswerPanel/AbilityPanel"));
			ResultButtons(r, training, At(training, "FacebookRank"), false);

			GameObject matching = At(go, "Matching");
			for (int i = 0; i < r.matchMyStats.Length; i++)
			{
				r.matchMyStats[i] = new G_Result.Graphs { bar = ResultBar(matching, "GraphPanel/Game" + (i + 1) + "/MyBar") };
				r.matchOtherStats[i] = new G_Result.Graphs { bar = ResultBar(matching, "GraphPanel/Game" + (i + 1) + "/OtherBar") };
			}
			r.matchDatas.myIQ = Add<Text>(matching, "ScorePanel/MyBox/MyIQ").gameObject;
			r.matchDatas.otherIQ = Add<Text>(matching, "ScorePanel/OtherBox/OtherIQ").gameObject;
			r.matchDatas.myBonus = Add<Text>(matching, "ScorePanel/MyBonus").gameObject;
			r.matchDatas.otherBonus = Add<Text>(matching, "ScorePanel/OtherBonus").gameObject;
			Add<Image>(matching, "ScorePanel/MyBox");
			Add<Image>(matching, "ScorePanel/OtherBox");
			Add<Image>(matching, "ScorePanel/MyWinOrLoseImg");
			Add<Image>(matching, "ScorePanel/OtherWinOrLoseImg");
			foreach (string who in new[] { "My", "Other" })
			{
				Add<Image>(matching, "PhotoPanel/" + who + "Photo/Photo/" + who + "ImageMask/" + who + "Image");
				Add<Image>(matching, "PhotoPanel/" + who + "Photo/Photo/NationalFlag");
				Add<Text>(matching, "PhotoPanel/" + who + "Photo/" + who + "NickName");
			}
			AbilityPanel(At(matching, "PhotoPanel/AbilityPanel"));
			ResultButtons(r, matching, At(matching, "FacebookRank"), false);

			GameObject single = At(go, "Single");
			Add<Text>(single, "ScorePanel/ScoreBg/ScoreText");
			for (int i = 1; i <= 8; i++)
			{
				GameObject bar = At(single, "LatestGraphPanel/GraphBg/Graph" + i);
				Add<Image>(bar, null);
				bar.AddComponent<Scrollbar>();
				Add<Image>(bar, "Sliding Area/Handle");
				Add<Text>(bar, "Sliding Area/Handle/Text");
			}
			ResultButtons(r, single, At(single, "LatestGraphPanel/FacebookRank"), true);
			return go;
		}

		/// <summary>A result bar: child 0 the bonus handle (Sliding Area/Handle/Text), child 1 the score, the record background; its parent holds the record mark.</summary>
		static GameObject ResultBar(GameObject view, string path)
		{
			GameObject bar = At(view, path);
			Add<Image>(bar, null);
			bar.AddComponent<Scrollbar>();
			Add<Image>(bar, "Sliding Area/Handle");
			Add<Text>(bar, "Sliding Area/Handle/Text");
			Add<Text>(bar, "Score");
			Add<Image>(bar, "BestBg").gameObject.SetActive(false);
			Add<Image>(bar.transform.parent.gameObject, "MarkImg").gameObject.SetActive(false);
			return bar;
		}

		/// <summary>The items used: a hidden row template that SetItemAbility copies.</summary>
		static void AbilityPanel(GameObject panel)
		{
			GameObject item = At(panel, "Item");
			Add<Image>(item, "Image");
			Add<Text>(item, "Text");
			item.SetActive(false);
		}

		static void ResultButtons(G_Result r, GameObject view, GameObject facebookRank, bool next)
		{
			Btn(view, "Button_Exit", r, "OnButtonEvent", (int)G_CommonButton.E_Type.Exit_Result);
			if (next) Btn(view, "Button_Next", r, "OnButtonEvent", (int)G_CommonButton.E_Type.Change_Phase);
			Btn(view, "Button_Rank", r, "OnButtonEvent", (int)G_CommonButton.E_Type.Rank);
			Btn(view, "Button_Boast", r, "OnButtonEvent", (int)G_CommonButton.E_Type.Boast);
			Btn(view, "SharePanel/Android/Button_Share", r, "OnButtonEvent", (int)G_CommonButton.E_Type.AndroidShare);
			Btn(view, "SharePanel/Android/Button_Twitter", r, "OnButtonEvent", (int)G_CommonButton.E_Type.Tweet);
			Btn(view, "SharePanel/Android/Button_Kakao", r, "OnButtonEvent", (int)G_CommonButton.E_Type.Kakao);
			Btn(view, "SharePanel/Android/Button_Line", r, "OnButtonEvent", (int)G_CommonButton.E_Type.Line);
			At(view, "SharePanel/IOS").SetActive(false);
			// The friends' ranks: row 0 is the template "Item" the others are copied from.
			GameObject item = At(facebookRank, "FriendRank/Item");
			Add<Text>(item, "MyNickName");
			Add<Image>(item, "Photo");
			Add<Image>(item, "Photo/MyImageMask/MyImage");
			Add<Image>(item, "Photo/NationalFlag");
			Add<Image>(facebookRank, "MessageBox");
			Add<Text>(facebookRank, "MessageBox/Message");
			Btn(facebookRank, "MessageBox/Button_Invite", r, "OnButtonEvent", (int)G_CommonButton.E_Type.FriendInvite);
			Btn(facebookRank, "Button_Magnify", r, "OnButtonEvent", (int)G_CommonButton.E_Type.MagnifyFriendInvite);
		}
	}
}
