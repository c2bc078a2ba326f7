// Stand-in for the game's Unity prefab files: each Resources.Load path the code uses, with the parts its scripts look up or bind.
using System;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static class Prefabs
	{
		public static void Register()
		{
			Resources.prefabs.Clear();
			Resources.prefabs["Prefabs/Common/DontDestroyOnLoad"] = () =>
			{
				GameObject go = Go("DontDestroyOnLoad");
				go.AddComponent<NetworkManager>();
				go.AddComponent<GameDataManager>();
				return go;
			};
			Resources.prefabs["Prefabs/Common/SNSManager"] = () =>
			{
				GameObject go = Go("SNSManager");
				go.AddComponent<SNSManager>();
				go.AddComponent<SNSPlugin>();
				return go;
			};
			Resources.prefabs["Prefabs/Common/MessageBox"] = () => Blank(Go("MessageBox"));
			Resources.prefabs["Prefabs/Common/LoadingBox"] = () => Blank(Go("LoadingBox"));
			Resources.prefabs["Prefabs/Main/PractceItem"] = () =>
			{
				GameObject go = Blank(Go("PractceItem"));
				go.AddComponent<PracticeItem>();
				return go;
			};
		}
	}
}
