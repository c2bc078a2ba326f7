// Stand-in for the asset-store tween library that the scripts call iTween2 (written from its callers in src/).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each call adds one iTween2 component to the target. Its Update, run by the frame loop, waits
/// "delay" seconds, then takes the start value (a newer tween of the same type on the same object
/// stops the older one; an identical one is dropped) and moves it to the end value over "time"
/// seconds, linearly (the ease type is accepted and ignored). It sends "onupdate" each frame
/// (ValueTo sends the current value), sends "oncomplete" at the end and removes itself. A looping
/// tween ("looptype" loop or pingPong) runs until stopped. Punch and shake end on the value they
/// started from, also when stopped. Keys are read without regard to case; unknown keys are ignored.
/// </summary>
public class iTween2 : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic, punch
	}

	public enum LoopType { none, loop, pingPong }

	/// <summary>What the tween changes: "move", "scale", "rotate", "color", "value", "punch" or "shake".</summary>
	public string type;

	// Every tween that has not ended, for StopByName(string).
	static readonly List<iTween2> running = new List<iTween2>();

	// Frame times added up in float: a delay or time reached within this counts as reached.
	const float Epsilon = 1e-4f;

	string method;  // "to", "add" or "by"; for punch and shake, unused
	string prop;    // "position", "scale", "rotation", "color" or "value"
	Dictionary<string, object> args;
	string tweenName;
	float time = 1f, delay, elapsed;
	LoopType loop = LoopType.none;
	bool begun, ended;

	Vector3 fromV, toV;        // transform tweens; for punch and shake toV is the amount
	Graphic graphic;
	Color fromC, toC;
	object fromObj, toObj, current;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to", "position"); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, "move", "add", "position"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to", "scale"); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, args, "scale", "add", "scale"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to", "rotation"); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { RotateTo(target, Hash("rotation", rotation, "time", time)); }
	/// <summary>"amount" (or x, y, z) is in whole turns: 0.1 turns 36 degrees.</summary>
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", "by", "rotation"); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, "punch", null, "scale"); }
	public static void PunchRotation(GameObject target, Hashtable args) { Launch(target, args, "punch", null, "rotation"); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", null, "position"); }
	public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, "shake", null, "rotation"); }
	public static void ShakeScale(GameObject target, Hashtable args) { Launch(target, args, "shake", null, "scale"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", null, "value"); }

	/// <summary>Changes the alpha ("alpha" or "a") of the object's UI Graphic, and of its children's unless "includechildren" is false.</summary>
	public static void FadeTo(GameObject target, Hashtable args) { LaunchColor(target, args, "fade"); }

	/// <summary>Changes the colour ("color", or "r", "g", "b", "a") of the object's UI Graphic, and of its children's unless "includechildren" is false.</summary>
	public static void ColorTo(GameObject target, Hashtable args) { LaunchColor(target, args, "to"); }

	/// <summary>Stops every tween on the object (not on its children).</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween2 t in target.GetComponents<iTween2>()) t.Kill();
	}

	/// <summary>Stops the tweens on the object whose "name" is name.</summary>
	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween2 t in target.GetComponents<iTween2>()) if (t.tweenName == name) t.Kill();
	}

	/// <summary>Stops the tweens on any object whose "name" is name.</summary>
	public static void StopByName(string name)
	{
		foreach (iTween2 t in running.ToArray())
		{
			if (t == null) { running.Remove(t); continue; }
			if (t.tweenName == name) t.Kill();
		}
	}

	static void LaunchColor(GameObject target, Hashtable args, string method)
	{
		Launch(target, args, "color", method, "color");
		Dictionary<string, object> a = Normalize(args);
		if (a.ContainsKey("includechildren") && !Convert.ToBoolean(a["includechildren"])) return;
		// The children get the same tween without its callbacks, so that these run once.
		Hashtable quiet = new Hashtable();
		foreach (DictionaryEntry e in args)
			if (!e.Key.ToString().StartsWith("on", StringComparison.OrdinalIgnoreCase)) quiet[e.Key] = e.Value;
		foreach (GameObject child in Descendants(target)) Launch(child, quiet, "color", method, "color");
	}

	static IEnumerable<GameObject> Descendants(GameObject go)
	{
		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject child = go.transform.GetChild(i).gameObject;
			yield return child;
			foreach (GameObject d in Descendants(child)) yield return d;
		}
	}

	static Dictionary<string, object> Normalize(Hashtable args)
	{
		Dictionary<string, object> a = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in args) a[e.Key.ToString()] = e.Value;
		return a;
	}

	static iTween2 Launch(GameObject target, Hashtable args, string type, string method, string prop)
	{
		iTween2 t = target.AddComponent<iTween2>();
		t.type = type;
		t.method = method;
		t.prop = prop;
		t.args = Normalize(args);
		t.tweenName = t.args.ContainsKey("name") ? t.args["name"] as string : null;
		if (t.args.ContainsKey("time")) t.time = F(t.args["time"]);
		if (t.args.ContainsKey("delay")) t.delay = F(t.args["delay"]);
		if (t.args.ContainsKey("looptype"))
		{
			object l = t.args["looptype"];
			LoopType parsed;
			if (l is LoopType) t.loop = (LoopType)l;
			else if (l != null && Enum.TryParse(l.ToString(), true, out parsed)) t.loop = parsed;
		}
		running.Add(t);
		return t;
	}

	void Update()
	{
		if (ended || args == null) return;   // args is null on a component not made by a call
		elapsed += Time.deltaTime;
		if (elapsed < delay - Epsilon) return;
		if (!begun)
		{
			Begin();
			if (ended) return;
		}
		float run = Math.Max(0f, elapsed - delay);
		if (time <= 0f || (loop == LoopType.none && run >= time - Epsilon))
		{
			Apply(1f);
			SendUpdate();
			End();
			Send("oncomplete");
			Destroy(this);
			return;
		}
		float cycles = run / time;
		int cycle = (int)cycles;
		float frac = cycles - cycle;
		Apply(loop == LoopType.pingPong && cycle % 2 == 1 ? 1f - frac : frac);
		SendUpdate();
	}

	void Begin()
	{
		if (type != "value")
			foreach (iTween2 other in GetComponents<iTween2>())
			{
				if (other == this || !other.begun || other.ended || other.type != type || other.prop != prop) continue;
				if (SameArgs(other)) { Kill(); return; }
				other.Kill();
			}
		begun = true;
		Capture();
		Send("onstart");
	}

	bool SameArgs(iTween2 other)
	{
		if (other.method != method || other.args.Count != args.Count) return false;
		foreach (KeyValuePair<string, object> e in args)
		{
			object o;
			if (!other.args.TryGetValue(e.Key, out o) || !Equals(o, e.Value)) return false;
		}
		return true;
	}

	void Kill()
	{
		if (ended) return;
		if (begun && (type == "punch" || type == "shake") && this != null) Apply(1f);
		End();
		if (this != null) Destroy(this);
	}

	void End()
	{
		ended = true;
		running.Remove(this);
	}

	bool IsLocal { get { return args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"]); } }

	Vector3 GetV()
	{
		if (prop == "scale") return transform.localScale;
		if (prop == "rotation") return IsLocal ? transform.localEulerAngles : transform.eulerAngles;
		return IsLocal ? transform.localPosition : transform.position;
	}

	void SetV(Vector3 v)
	{
		if (prop == "scale") transform.localScale = v;
		else if (prop == "rotation") { if (IsLocal) transform.localEulerAngles = v; else transform.eulerAngles = v; }
		else if (IsLocal) transform.localPosition = v;
		else transform.position = v;
	}

	void Capture()
	{
		if (type == "value")
		{
			fromObj = args.ContainsKey("from") ? args["from"] : 0f;
			toObj = args.ContainsKey("to") ? args["to"] : fromObj;
			return;
		}
		if (type == "color")
		{
			graphic = GetComponent<Graphic>();
			if (graphic == null) return;
			fromC = toC = graphic.color;
			if (method == "to" && args.ContainsKey("color")) toC = (Color)args["color"];
			if (args.ContainsKey("r")) toC.r = F(args["r"]);
			if (args.ContainsKey("g")) toC.g = F(args["g"]);
			if (args.ContainsKey("b")) toC.b = F(args["b"]);
			foreach (string k in new[] { "a", "alpha", "amount" })
				if (args.ContainsKey(k) && (k != "amount" || method == "fade")) toC.a = F(args[k]);
			return;
		}
		fromV = GetV();
		if (type == "punch" || type == "shake")
		{
			toV = Amount(Vector3.zero);
			return;
		}
		if (method == "to")
		{
			Vector3 end = args.ContainsKey(prop) ? Vec(args[prop], fromV) : fromV;
			if (args.ContainsKey("x")) end.x = F(args["x"]);
			if (args.ContainsKey("y")) end.y = F(args["y"]);
			if (args.ContainsKey("z")) end.z = F(args["z"]);
			if (prop == "rotation") end = fromV + new Vector3(Turn(fromV.x, end.x), Turn(fromV.y, end.y), Turn(fromV.z, end.z));
			toV = end;
		}
		else if (method == "by") toV = fromV + Amount(Vector3.zero) * 360f;
		else toV = fromV + Amount(Vector3.zero);
	}

	// "amount", or the axes given by "x", "y", "z".
	Vector3 Amount(Vector3 none)
	{
		Vector3 v = args.ContainsKey("amount") ? Vec(args["amount"], none) : none;
		if (args.ContainsKey("x")) v.x = F(args["x"]);
		if (args.ContainsKey("y")) v.y = F(args["y"]);
		if (args.ContainsKey("z")) v.z = F(args["z"]);
		return v;
	}

	// The shortest signed turn from one angle to another, in degrees.
	static float Turn(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	void Apply(float t)
	{
		switch (type)
		{
			case "value":
				current = Lerp(fromObj, toObj, t);
				break;
			case "color":
				if (graphic != null) graphic.color = fromC + (toC - fromC) * t;
				break;
			case "punch":
				SetV(fromV + toV * (float)Math.Sin(Math.PI * t));
				break;
			case "shake":
				if (t >= 1f) { SetV(fromV); break; }
				float k = 1f - t;
				SetV(fromV + new Vector3(UnityEngine.Random.Range(-toV.x, toV.x) * k,
					UnityEngine.Random.Range(-toV.y, toV.y) * k, UnityEngine.Random.Range(-toV.z, toV.z) * k));
				break;
			default:
				SetV(fromV + (toV - fromV) * t);
				break;
		}
	}

	static object Lerp(object a, object b, float t)
	{
		if (a is Vector3 && b is Vector3) return (Vector3)a + ((Vector3)b - (Vector3)a) * t;
		if (a is Vector2 && b is Vector2) return (Vector2)a + ((Vector2)b - (Vector2)a) * t;
		if (a is Color && b is Color) return (Color)a + ((Color)b - (Color)a) * t;
		float fa = F(a), fb = F(b);
		return fa + (fb - fa) * t;
	}

	void SendUpdate()
	{
		if (type == "value" && args.ContainsKey("onupdate")) Send("onupdate", current);
		else Send("onupdate");
	}

	void Send(string key) { Send(key, null, false); }
	void Send(string key, object value) { Send(key, value, true); }

	// Sends the method named by key to key+"target" (default: the tweened object), with
	// key+"params" if given.
	void Send(string key, object value, bool hasValue)
	{
		object m;
		if (!args.TryGetValue(key, out m) || !(m is string)) return;
		object target;
		GameObject go = args.TryGetValue(key + "target", out target) && target is GameObject ? (GameObject)target : gameObject;
		if (go == null) return;
		object p;
		if (!hasValue && args.TryGetValue(key + "params", out p)) { value = p; hasValue = true; }
		if (hasValue) go.SendMessage((string)m, value);
		else go.SendMessage((string)m);
	}

	Vector3 Vec(object o, Vector3 current)
	{
		if (o is Vector3) return (Vector3)o;
		if (o is Vector2) return new Vector3(((Vector2)o).x, ((Vector2)o).y, current.z);
		Transform t = o as Transform;
		if (t != null) return prop == "scale" ? t.localScale : prop == "rotation" ? t.eulerAngles : t.position;
		return current;
	}

	static float F(object o) { return Convert.ToSingle(o, CultureInfo.InvariantCulture); }
}
