// Stand-in for the game's Main scene file: the item inventory and how the inspector wired it.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		static void Inventory(GameObject inventory)
		{
		}
	}
}
