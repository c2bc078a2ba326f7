using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One animation: a tween of a property path (FFani.Tween, FFani.Prompt) or a pause (FFani.Sleep);
/// FFaniSerialAnimation groups them. `state` is "ready" until Start, then "running", then
/// "finished" or "stopped".
/// </summary>
public class FFaniMation
{
	public string state = "ready";
	public string tag;

	Component target;
	string path;
	// A path ending in .x, .y or .z names one coordinate (axis) of a Vector3 property.
	string property;
	string axis;
	object to;
	object from;
	float duration;
	float delay;

	float time;
	bool begun;
	Vector3 startValue;
	Vector3 endValue;

	FFani.Callback onFinish;
	FFani.Callback onStop;

	internal FFaniMation (Component target, string path, object to, object from, float duration, float delay)
	{
		this.target = target;
		this.path = path;
		property = path;
		if (path != null && (path.EndsWith (".x") || path.EndsWith (".y") || path.EndsWith (".z"))) {
			property = path.Substring (0, path.Length - 2);
			axis = path.Substring (path.Length - 1);
		}
		this.to = to;
		this.from = from;
		this.duration = duration;
		this.delay = delay;
	}

	/// <summary>finish: when it completes; stop: when Stop ends it. No caller passes an update callback.</summary>
	public FFaniMation Remind (FFani.Callback finish, FFani.Callback update = null, FFani.Callback stop = null)
	{
		onFinish = finish;
		onStop = stop;
		return this;
	}

	/// <summary>Runs it from the beginning, also after it finished or stopped.</summary>
	public void Start ()
	{
		Reset ();
		FFaniManager.Instance ().Add (this);
	}

	/// <summary>Ends a running animation where it is and calls its stop callback.</summary>
	public void Stop ()
	{
		if (state != "running")
			return;
		state = "stopped";
		if (onStop != null)
			onStop ();
	}

	internal virtual void Reset ()
	{
		state = "running";
		time = 0f;
		begun = false;
	}

	/// <summary>
	/// Moves it on by dt seconds and returns the part of dt left over once it finishes, so that
	/// the next animation of a serial goes on from the exact moment.
	/// </summary>
	internal float Advance (float dt)
	{
		float left = Run (dt);
		if (state != "running")
			return 0f;
		if (left < 0f)
			return 0f;
		state = "finished";
		if (onFinish != null)
			onFinish ();
		return left;
	}

	/// <summary>Returns the time left over once done, or -1 while still running.</summary>
	protected virtual float Run (float dt)
	{
		if (path != null && target == null) {
			// The target was destroyed: end quietly.
			state = "stopped";
			return 0f;
		}
		time += dt;
		if (path != null && time >= delay) {
			if (!begun) {
				begun = true;
				startValue = from == null ? Read () : ToVector (from);
				endValue = ToVector (to);
			}
			float t = duration > 0f ? Mathf.Min ((time - delay) / duration, 1f) : 1f;
			Write (startValue + (endValue - startValue) * t);
		}
		return time >= delay + duration ? time - delay - duration : -1f;
	}

	// A single number travels in x.
	static Vector3 ToVector (object value)
	{
		if (value is Vector3)
			return (Vector3)value;
		return new Vector3 (Convert.ToSingle (value), 0f, 0f);
	}

	Vector3 Read ()
	{
		if (path == "fillAmount")
			return new Vector3 (((Image)target).fillAmount, 0f, 0f);
		if (path == "color.a")
			return new Vector3 (((Graphic)target).color.a, 0f, 0f);
		Vector3 v = ReadVector ();
		if (axis == null)
			return v;
		return new Vector3 (axis == "x" ? v.x : axis == "y" ? v.y : v.z, 0f, 0f);
	}

	void Write (Vector3 value)
	{
		if (path == "fillAmount") {
			((Image)target).fillAmount = value.x;
		} else if (path == "color.a") {
			Color c = ((Graphic)target).color;
			c.a = value.x;
			((Graphic)target).color = c;
		} else if (axis == null) {
			WriteVector (value);
		} else {
			Vector3 v = ReadVector ();
			if (axis == "x")
				v.x = value.x;
			else if (axis == "y")
				v.y = value.x;
			else
				v.z = value.x;
			WriteVector (v);
		}
	}

	Vector3 ReadVector ()
	{
		Transform t = target.transform;
		switch (property) {
		case "position":
			return t.position;
		case "localPosition":
			return t.localPosition;
		case "localScale":
			return t.localScale;
		case "rotation.eulerAngles":
			return t.rotation.eulerAngles;
		}
		throw new ArgumentException ("FFani: unknown property path " + path);
	}

	void WriteVector (Vector3 value)
	{
		Transform t = target.transform;
		switch (property) {
		case "position":
			t.position = value;
			break;
		case "localPosition":
			t.localPosition = value;
			break;
		case "localScale":
			t.localScale = value;
			break;
		case "rotation.eulerAngles":
			t.rotation = Quaternion.Euler (value);
			break;
		default:
			throw new ArgumentException ("FFani: unknown property path " + path);
		}
	}
}
