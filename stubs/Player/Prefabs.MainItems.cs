// Stand-in for the game's Unity prefab files: the main screen's list rows (Prefabs/Main/...).
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Prefabs
	{
		static void MainItems()
		{
			Resources.prefabs["Prefabs/Main/PractceItem"] = () =>
			{
				GameObject go = Blank(Go("PractceItem"));
				go.AddComponent<PracticeItem>();
				return go;
			};
		}
	}
}
