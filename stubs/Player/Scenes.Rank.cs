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
		}

		static void Friend(GameObject tab)
		{
		}
	}
}
