// Stand-in for the game's Main scene file: the practice tab and how the inspector wired it.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		static void Practice(GameObject tab)
		{
			// The list: a scroll view whose Content holds the rows.
			Add<ScrollRect>(tab, "Panel");
			At(tab, "Panel/Content");
		}
	}
}
