// Stand-in for the game's Unity prefab files: each Resources.Load path the code uses, with the parts its scripts look up or bind.
using System;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Prefabs
	{
		// Each area's prefabs, in its own file.
		static partial void Match();
		static partial void RankFriend();
		static partial void Store();

		/// <summary>A game prefab: its info panel at child 0 and the game, carrying T, at child 1.</summary>
		static T GamePrefab<T>(string name) where T : Component
		{
			GameObject root = Go(name);
			Blank(Go("Info", root.transform));
			return Go("Play", root.transform).AddComponent<T>();
		}

		static GameObject Root(Component game) { return game.transform.parent.gameObject; }

		/// <summary>A blank sprite, named as the art was.</summary>
		static Sprite Spr(string name) { return new Sprite { name = name }; }

		public static void Register()
		{
			Resources.prefabs.Clear();
			Resources.folders.Clear();
			Game();
			GamesG1G2();
			GamesG3();
			GamesG4G5();
			MainItems();
			Popups();
			Match();
			RankFriend();
			Store();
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
		}
	}
}
