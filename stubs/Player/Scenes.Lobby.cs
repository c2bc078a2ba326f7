// Stand-in for the game's Main scene file: the lobby tab and how the inspector wired it.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		static void Lobby(GameObject tab)
		{
			LobbyUIManager l = tab.GetComponent<LobbyUIManager>();
			Btn(tab, "Button_Training", l, "OnClickTraining");
			Btn(tab, "Button_Match", l, "OnClickMatch");
			Btn(tab, "Button_Record", l, "OnClickRecord");
			Btn(tab, "Button_Rank", l, "OnClickRank");
			Btn(tab, "Button_Friend", l, "OnClickFriend");
			Btn(tab, "Button_Help", l, "OnClickHelp");
			Btn(tab, "Panel_Like/Button_FaceBook", l, "OnClickFaceBook");
			Btn(tab, "Panel_Like/Button_Google", l, "OnClickGooglePlus");
			Btn(tab, "Panel_Like/Button_Addition", l, "OnClickAdditon");
		}
	}
}
