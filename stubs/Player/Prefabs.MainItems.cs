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
			// A practice row: the game's picture with its start button, and over it the lock panel
			// (an overlay that takes the start button's taps) with the unlock button.
			Resources.prefabs["Prefabs/Main/PractceItem"] = () =>
			{
				GameObject go = Go("PractceItem");
				PracticeItem item = go.AddComponent<PracticeItem>();
				Add<Text>(go, "Text_Time");
				Add<Image>(go, "Panel_Image");
				Btn(go, "Panel_Image/Button_Start", item, "OnClickStart");
				Add<Image>(go, "Panel_Image/Panel_Lock");
				Btn(go, "Panel_Image/Panel_Lock/Button_UnLock", item, "OnClickUnLock");
				Add<Text>(go, "Text_Name");
				return go;
			};
		}
	}
}
