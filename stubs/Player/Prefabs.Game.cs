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
		}
	}
}
