// Stand-in for the game's Unity prefab files: the popups (Prefabs/Common/MessageBox, LoadingBox, StoreBox, StarRain, SoundPlayer, Canvas_InviteFriand) and the asset table.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Prefabs
	{
		static void Popups()
		{
			Resources.prefabs["Prefabs/Common/MessageBox"] = () => Blank(Go("MessageBox"));
			Resources.prefabs["Prefabs/Common/LoadingBox"] = () => Blank(Go("LoadingBox"));
		}
	}
}
