// Stand-in for the game's Main scene file: the match and records tabs and how the inspector wired them.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		static void Match(GameObject tab)
		{
		}

		static void Record(GameObject tab)
		{
		}
	}
}
