// Stand-in for the game's Unity prefab file Prefabs/Main/RecordItem: a row of the records tab and how the inspector wired its challenge button.
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Prefabs
	{
		static partial void Match()
		{
			Resources.prefabs["Prefabs/Main/RecordItem"] = () =>
			{
				GameObject go = Blank(Go("RecordItem"));
				RecordItem item = go.AddComponent<RecordItem>();
				// The date on top; below, the opponent, the IQ and the won/lost mark with the margin.
				Add<Text>(go, "Panel_Top");
				Add<Image>(go, "Panel_Bottom/Panel_Profile/Image_Mask/Image_Photo");
				Add<Image>(go, "Panel_Bottom/Image_Country");
				Add<Text>(go, "Panel_Bottom/Text_Name");
				Add<Text>(go, "Panel_Bottom/Panel_IQ/Text_IQ");
				Add<Image>(go, "Panel_Bottom/Panel_WL");
				Add<Text>(go, "Panel_Bottom/Panel_WL/Text_WL");
				Btn(go, "Panel_Bottom/Button", item, "OnClickChallenge");
				return go;
			};
		}
	}
}
