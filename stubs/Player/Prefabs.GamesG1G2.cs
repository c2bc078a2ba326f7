// Stand-in for the game's Unity prefab files: the game prefabs of groups 1 and 2 (Prefabs/Game/G1_n_Prefabs, G2_n_Prefabs).
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Prefabs
	{
		static void GamesG1G2()
		{
		}
	}
}
