// Stand-in for the game's Main scene file: the rank and friend tabs and how the inspector wired them.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		static void Rank(GameObject tab)
		{
			RankUIManager r = tab.GetComponent<RankUIManager>();
			Add<ScrollRect>(tab, "Panel_List/Panel_ScrollRect").content = Add<RectTransform>(tab, "Panel_List/Panel_ScrollRect/Content");
			Add<Scrollbar>(tab, "Panel_List/Panel_ScrollRect/Scrollbar");
			Add<RectTransform>(tab, "Panel_Info");
			GameObject tabs = At(tab, "Panel_List/Panel_Tab");
			ToggleGroup group = Add<ToggleGroup>(tabs, null);
			// Plain objects, not placeholders: nothing is looked up under the toggles. The country tab is on when the screen opens.
			foreach (string t in new[] { "Toggle_LocalRank", "Toggle_AllRank", "Toggle_MyRank", "Toggle_FriendRank" })
			{
				Go(t, tabs.transform).AddComponent<Toggle>().isOn = t == "Toggle_LocalRank";
				Tgl(tabs, t, r, "OnClickTab", group);
			}
		}

		static void Friend(GameObject tab)
		{
			FriendUIManager f = tab.GetComponent<FriendUIManager>();
			Add<ScrollRect>(tab, "Panel_ScrollRect").content = Add<RectTransform>(tab, "Panel_ScrollRect/Content");
			Btn(tab, "Panel_Button/Button_Invite", f, "OnClickInvite");
			Btn(tab, "Panel_Button/Panel_Facebook", f, "OnClickFacebook");
		}
	}
}
