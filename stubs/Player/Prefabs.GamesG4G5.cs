// Stand-in for the game's Unity prefab files: the game prefabs of groups 4 and 5 (Prefabs/Game/G4_n_Prefabs, G5_n_Prefabs).
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Prefabs
	{
		static void GamesG4G5()
		{
		}
	}
}
