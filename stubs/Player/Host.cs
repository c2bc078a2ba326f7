// Stand-in for the Unity player: loads scenes from the host's tables, runs the frame loop and delivers taps, drags and keys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
	public static class Host
	{
		/// <summary>The length of one frame: the loop steps by this fixed time, so runs are repeatable.</summary>
		public const float FrameTime = 1f / 30f;

		/// <summary>A fresh engine with the host's scene, prefab and asset tables, starting at the Intro scene as the built game does.</summary>
		public static void Boot()
		{
			Engine.Reset();
			Scenes.Register();
			Prefabs.Register();
			Application.LoadLevelAsync("Intro");
			Engine.LoadPendingScene();
		}

		public static void Wait(float seconds) { Engine.Run(seconds, FrameTime); }

		public static void Key(string key)
		{
			KeyCode code;
			if (!Enum.TryParse(key, true, out code)) throw new ArgumentException("unknown key " + key);
			Input.PressKey(code);
			Engine.Step(FrameTime);
		}

		/// <summary>
		/// The active object at a path: from a root, or the end of any active object's path. A trailing [n] picks
		/// the n-th (from 0) of the objects the path names, for same-named siblings.
		/// </summary>
		public static GameObject Resolve(string path)
		{
			path = path.Trim('/');
			int n = 0;
			if (path.EndsWith("]") && path.LastIndexOf('[') > 0)
			{
				int i = path.LastIndexOf('[');
				n = int.Parse(path.Substring(i + 1, path.Length - i - 2));
				path = path.Substring(0, i);
			}
			List<GameObject> all = Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>(false)).Select(t => t.gameObject).ToList();
			List<GameObject> found = all.Where(g => PathOf(g) == path).ToList();
			if (found.Count == 0) found = all.Where(g => PathOf(g).EndsWith("/" + path)).ToList();
			return n < found.Count ? found[n] : null;
		}

		/// <summary>Typing into an input field.</summary>
		public static bool Type(string path, string text)
		{
			GameObject go = Resolve(path);
			InputField field = go == null ? null : go.GetComponentInParent<InputField>();
			if (field == null) { Console.WriteLine("no input field " + path); return false; }
			field.text = text;
			field.onEndEdit.Invoke(text);
			return true;
		}

		public static string PathOf(GameObject go)
		{
			string p = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
			return p;
		}

		/// <summary>A tap: the button's or toggle's wired handler, else the pointer handlers, up the parents as the event system does.</summary>
		public static bool Tap(string path)
		{
			GameObject go = Resolve(path);
			if (go == null) { Console.WriteLine("no active object " + path); return false; }
			if (Covered(go)) { Console.WriteLine(path + " is covered"); return false; }
			Vector2 pos = go.transform.position;
			PointerEventData e = new PointerEventData { position = pos, pressPosition = pos };
			Input.mousePosition = pos;
			// A button or toggle takes the click, with every other click handler on its object.
			Button b = go.GetComponents<Button>().FirstOrDefault();
			Toggle t = go.GetComponents<Toggle>().FirstOrDefault();
			if (b != null || t != null)
			{
				if (b != null) b.Press(); else t.Press();
				foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(e);
				return true;
			}
			bool any = Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
			any |= Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
			any |= Send<IPointerClickHandler>(go, h => h.OnPointerClick(e));
			return any;
		}

		/// <summary>A drag from the object's place by (dx, dy): down, begin, drag, end, up.</summary>
		public static bool Drag(string path, float dx, float dy)
		{
			GameObject go = Resolve(path);
			if (go == null) { Console.WriteLine("no active object " + path); return false; }
			if (Covered(go)) { Console.WriteLine(path + " is covered"); return false; }
			Vector2 from = go.transform.position, to = from + new Vector2(dx, dy);
			PointerEventData e = new PointerEventData { position = from, pressPosition = from };
			Input.mousePosition = from;
			bool any = Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
			any |= Send<IBeginDragHandler>(go, h => h.OnBeginDrag(e));
			Input.mousePosition = to;
			e.position = to; e.delta = to - from;
			any |= Send<IDragHandler>(go, h => h.OnDrag(e));
			any |= Send<IPointerExitHandler>(go, h => h.OnPointerExit(e));
			any |= Send<IEndDragHandler>(go, h => h.OnEndDrag(e));
			any |= Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
			return any;
		}


		static bool Send<T>(GameObject go, Action<T> call) where T : class
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				T[] hs = t.GetComponents<T>().Where(h => !(h is Behaviour) || ((Behaviour)(object)h).enabled).ToArray();
				if (hs.Length == 0) continue;
				foreach (T h in hs) call(h);
				return true;
			}
			return false;
		}

		/// <summary>
		/// An active overlay drawn over the object takes its taps, as on a device: a later sibling of the object or
		/// of one of its parents, under the same canvas, that is a raycast target covering it (an Image the host's
		/// table marked as an overlay by naming it with "Lock" or "Block").
		/// </summary>
		static bool Covered(GameObject go)
		{
			// Nothing under a disabled canvas is drawn, so nothing there takes a tap.
			for (Transform t = go.transform; t != null; t = t.parent)
				if (t.GetComponents<Canvas>().Any(c => !c.enabled)) return true;
			for (Transform t = go.transform; t.parent != null; t = t.parent)
			{
				if (t.GetComponent<Canvas>() != null) break;
				for (int i = t.GetSiblingIndex() + 1; i < t.parent.childCount; i++)
				{
					GameObject s = t.parent.GetChild(i).gameObject;
					Image img = s.GetComponent<Image>();
					if (s.activeInHierarchy && img != null && img.raycastTarget && (s.name.Contains("Lock") || s.name.Contains("Block"))) return true;
				}
			}
			return false;
		}

		/// <summary>The screen: active objects under enabled canvases, with their texts, toggles, sliders, sprites, positions and z rotations.</summary>
		public static string Show()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in Engine.Roots())
				if (root.activeInHierarchy && (root.transform.childCount > 0 || root.GetComponents<Component>().Length > 1)) Show(root, 0, sb);
			return sb.ToString();
		}

		static void Show(GameObject go, int depth, StringBuilder sb)
		{
			Canvas canvas = go.GetComponents<Canvas>().FirstOrDefault();
			if (canvas != null && !canvas.enabled) return;
			sb.Append(new string(' ', depth * 2)).Append(go.name);
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c is Graphic && ((Graphic)c).color != Color.white)
				{
					Color k = ((Graphic)c).color;
					sb.AppendFormat(" #{0:X2}{1:X2}{2:X2}{3:X2}", (int)(k.r * 255), (int)(k.g * 255), (int)(k.b * 255), (int)(k.a * 255));
				}
				if (c is Text) sb.Append(" \"").Append(((Text)c).text.Replace("\n", "\\n")).Append('"');
				else if (c is Toggle) sb.Append(((Toggle)c).isOn ? " [on]" : " [off]");
				else if (c is Slider) sb.Append(" [").Append(((Slider)c).value.ToString("0.##")).Append(']');
				else if (c is InputField) sb.Append(" [input \"").Append(((InputField)c).text).Append("\"]");
				else if (c is Image && ((Image)c).sprite != null) sb.Append(" <").Append(((Image)c).sprite.name).Append('>');
				if (c is Button && !((Button)c).interactable) sb.Append(" (disabled)");
			}
			if (go.transform.localScale != Vector3.one) sb.Append(" x").Append(go.transform.localScale.x.ToString("0.##"));
			Vector3 p = go.transform.position;
			if (p != Vector3.zero) sb.AppendFormat(" @{0:0.#},{1:0.#}", p.x, p.y);
			float z = Mathf.Round(go.transform.eulerAngles.z * 10) / 10 % 360;
			if (z != 0) sb.Append(" rot ").Append(z.ToString("0.#"));
			sb.Append('\n');
			foreach (Transform t in go.transform)
				if (t.gameObject.activeSelf) Show(t.gameObject, depth + 1, sb);
		}
	}
}
