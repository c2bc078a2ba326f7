// Stand-in for the Unity editor's scene and prefab files: helpers the host's tables use to build objects.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class Build
	{
		/// <summary>A UI object (RectTransform) under parent.</summary>
		public static GameObject Go(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<RectTransform>();
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>The object at path under root, making each missing part.</summary>
		public static GameObject At(GameObject root, string path)
		{
			Transform t = root.transform;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t) if (c.name == part) { next = c; break; }
				if (next == null)
				{
					next = Go(part, t).transform;
					if (Engine.IsBlank(t.gameObject)) Engine.SetBlank(next.gameObject);
				}
				t = next;
			}
			return t.gameObject;
		}

		public static T Add<T>(GameObject root, string path) where T : Component
		{
			GameObject go = path == null ? root : At(root, path);
			T c = go.GetComponent<T>();
			return c != null ? c : go.AddComponent<T>();
		}

		/// <summary>A button at path whose onClick calls target.method(arg), as the scene wired it.</summary>
		public static Button Btn(GameObject root, string path, Component target, string method, object arg = null)
		{
			Add<Image>(root, path);
			Button b = Add<Button>(root, path);
			b.onClick.AddPersistentListener(target, method, arg, arg != null);
			return b;
		}

		/// <summary>A toggle at path whose onValueChanged calls target.method, in group.</summary>
		public static Toggle Tgl(GameObject root, string path, Component target, string method, ToggleGroup group = null)
		{
			Toggle t = Add<Toggle>(root, path);
			t.group = group;
			if (group != null) group.RegisterToggle(t);
			if (target != null) t.onValueChanged.AddPersistentListener(target, method);
			return t;
		}

		/// <summary>A static label at path: its Strings.json key, which the LocalizeString on it swaps for the device language's text.</summary>
		public static Text Label(GameObject root, string path, string key)
		{
			Text t = Add<Text>(root, path);
			t.text = key;
			t.gameObject.AddComponent<LocalizeString>();
			return t;
		}

		/// <summary>The click sound the scene put on a button or toggle, its callback target left empty.</summary>
		public static void ClickSound(Component c)
		{
			Engine.LeaveEmpty(c.gameObject.AddComponent<OnClickSound>());
		}

		/// <summary>Placeholder part: children and components looked up but not listed are made on demand.</summary>
		public static GameObject Blank(GameObject go)
		{
			Engine.SetBlank(go);
			return go;
		}
	}
}
