// Stand-in for the game's Main scene file: the settings panel, the help tab and the grade list, and how the inspector wired them.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		static void Setting(GameObject setting, GameObject help, GameObject grades)
		{
		}
	}
}
