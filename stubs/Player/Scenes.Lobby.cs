// Stand-in for the game's Main scene file: the lobby tab and how the inspector wired it.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// Binds the lobby buttons to LobbyUIManager, puts each slide-out button's shut and open
		/// markers on rows y 300, 180 and 60 (the coupon marker on the last), then parks each
		/// button at its shut marker.
		/// </summary>
		static void Lobby(GameObject tab)
		{
			LobbyUIManager l = tab.GetComponent<LobbyUIManager>();
			Btn(tab, "Button_Training", l, "OnClickTraining");
			Btn(tab, "Button_Match", l, "OnClickMatch");
			Btn(tab, "Button_Record", l, "OnClickRecord");
			Btn(tab, "Button_Rank", l, "OnClickRank");
			Btn(tab, "Button_Friend", l, "OnClickFriend");
			Btn(tab, "Button_Help", l, "OnClickHelp");
			Btn(tab, "Button_Setting", l, "OnClickSetting");
			Btn(tab, "Button_BoxIcon", l, "OnClickBoxIcon");
			Btn(tab, "Button_MovieIcon", l, "OnClickMovieIcon");
			// The slide-out buttons: each moves between its Locate1 (shut) and Locate2 (open) marker.
			Btn(tab, "Panel_Like/Button_FaceBook", l, "OnClickFaceBook");
			Btn(tab, "Panel_Like/Button_Google", l, "OnClickGoogle");
			Btn(tab, "Panel_Like/Button_Google/Button_GooglePlus", l, "OnClickGooglePlus");
			Btn(tab, "Panel_Like/Button_Google/Button_Achievements", l, "OnClickGoogleAchievements");
			Btn(tab, "Panel_Like/Button_Google/Button_Rank", l, "OnClickGoogleRank");
			Btn(tab, "Panel_Like/Button_Addition", l, "OnClickAdditon");
			Btn(tab, "Panel_Like/Button_Addition/Button_Inventory", l, "OnClickItemInventory");
			// Hidden until OnClickAdditon shows it (for a Korean country code only).
			Btn(tab, "Panel_Like/Button_Addition/Button_Coupon", l, "OnClickItemInputCoupon").gameObject.SetActive(false);
			float y = 300;
			foreach (string b in new[] { "FaceBook", "Google", "Additon" })
			{
				At(tab, "Panel_Like/Button_" + b + "_Locate1").transform.localPosition = new Vector3(-420, y, 0);
				At(tab, "Panel_Like/Button_" + b + "_Locate2").transform.localPosition = new Vector3(-260, y, 0);
				y -= 120;
			}
			At(tab, "Panel_Like/Button_Additon_Locate2_coupon").transform.localPosition = new Vector3(-160, y + 120, 0);
			foreach (string b in new[] { "FaceBook", "Google", "Addition" })
				At(tab, "Panel_Like/Button_" + b).transform.position = At(tab, "Panel_Like/Button_" + (b == "Addition" ? "Additon" : b) + "_Locate1").transform.position;
		}
	}
}
