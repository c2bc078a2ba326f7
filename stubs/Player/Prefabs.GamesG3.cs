// Stand-in for the game's Unity prefab files: the game prefabs of group 3 (Prefabs/Game/G3_n_Prefabs).
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Prefabs
	{
		static void GamesG3()
		{
		}
	}
}
