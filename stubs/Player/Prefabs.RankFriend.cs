// Stand-in for the game's Unity prefab files: the rank and friend rows (Prefabs/Main/RankItem, RankCountryItem, FriandItem, FriendInviteItem) and the invite popup (Prefabs/Common/Canvas_InviteFriand).
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Prefabs
	{
		static partial void RankFriend()
		{
			Resources.prefabs["Prefabs/Main/RankItem"] = () =>
			{
				GameObject go = Blank(Go("RankItem"));
				RankItem item = go.AddComponent<RankItem>();
				Btn(go, "Panel_Other/Button", item, "OnClickChallenge");
				return go;
			};
			Resources.prefabs["Prefabs/Main/RankCountryItem"] = () =>
			{
				GameObject go = Blank(Go("RankCountryItem"));
				RankCountryItem item = go.AddComponent<RankCountryItem>();
				Btn(go, null, item, "OnClick");
				return go;
			};
			Resources.prefabs["Prefabs/Main/FriandItem"] = () =>
			{
				GameObject go = Blank(Go("FriandItem"));
				FriendItem item = go.AddComponent<FriendItem>();
				Btn(go, "Button", item, "OnClickChallenge");
				Add<Image>(go, "Panel_Profile");
				// Only the player's own row shows its border.
				Add<Image>(go, "Image_Border").enabled = false;
				return go;
			};
			Resources.prefabs["Prefabs/Main/FriendInviteItem"] = () => InviteRow(null);
			Resources.prefabs["Prefabs/Common/Canvas_InviteFriand"] = () =>
			{
				GameObject go = Blank(Go("Canvas_InviteFriand"));
				go.AddComponent<Canvas>().enabled = false;
				FriendInviteManager m = go.AddComponent<FriendInviteManager>();
				GameObject list = At(go, "Panel_bg/Panel/Panel_List");
				Add<ScrollRect>(list, null).content = Add<RectTransform>(list, "Content");
				Add<Scrollbar>(list, "Scrollbar");
				// The rows are copies of the pool's first child; the pool itself is hidden.
				GameObject pool = At(list, "Pool");
				InviteRow(pool.transform);
				pool.SetActive(false);
				// A plain object, not a placeholder: nothing is looked up under the toggle.
				Go("CheckAll", At(go, "Panel_bg/Panel/Layout_Button").transform);
				Tgl(go, "Panel_bg/Panel/Layout_Button/CheckAll", m, "OnCheckAllToggle");
				Btn(go, "Panel_bg/Panel/Layout_Button/Button_Invite", m, "OnButtonInvite");
				Btn(go, "Panel_bg/Panel/Button_Close", m, "Hide");
				return go;
			};
		}

		/// <summary>An invite row: the toggle that selects the friend is on the row itself, with the friend's name and picture.</summary>
		static GameObject InviteRow(Transform parent)
		{
			GameObject go = Go("FriendInviteItem", parent);
			go.AddComponent<Toggle>();
			go.AddComponent<FriendInviteItem>();
			Add<Text>(go, "Text_Name");
			Add<Image>(go, "Panel_Profile/Image_Mask/Image_Photo");
			return go;
		}
	}
}
