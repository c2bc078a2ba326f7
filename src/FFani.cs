using UnityEngine;

/// <summary>
/// The project's tween library: builds animations of a component's property path, pauses,
/// instant sets, and serial or parallel groups of them. Nothing moves until Start;
/// FFaniManager then advances every running animation each frame.
/// </summary>
public static class FFani
{
	public delegate void Callback ();

	/// <summary>
	/// Moves target's property path (position, position.x, localPosition.y, localScale,
	/// rotation.eulerAngles, rotation.eulerAngles.z, color.a, fillAmount, ...) to `to`, linearly,
	/// over duration seconds after a delay. A null `from` starts from the value the property has
	/// when the tween begins. Numbers may come as int, float or double.
	/// </summary>
	public static FFaniMation Tween (Component target, string propertyPath, object to, object from = null, float duration = 1f, float delay = 0f, Callback cb = null)
	{
		FFaniMation ani = new FFaniMation (target, propertyPath, to, from, duration, delay);
		ani.Remind (cb);
		return ani;
	}

	/// <summary>From the value the property has when the tween begins, to `to` over duration seconds.</summary>
	public static FFaniMation Tween (Component target, string propertyPath, object to, float duration)
	{
		return Tween (target, propertyPath, to, null, duration);
	}

	/// <summary>A Tween that FFaniManager.StopByName(tag) stops.</summary>
	public static FFaniMation TweenWithTag (string tag, Component target, string propertyPath, object to, object from = null, float duration = 1f, float delay = 0f, Callback cb = null)
	{
		FFaniMation ani = Tween (target, propertyPath, to, from, duration, delay, cb);
		ani.tag = tag;
		return ani;
	}

	public static FFaniMation Sleep (float time)
	{
		return new FFaniMation (null, null, null, null, time, 0f);
	}

	/// <summary>Sets the property at once when the animation reaches it.</summary>
	public static FFaniMation Prompt (Component target, string propertyPath, object value)
	{
		return new FFaniMation (target, propertyPath, value, value, 0f, 0f);
	}

	public static FFaniSerialAnimation Serial (params FFaniMation[] list)
	{
		return new FFaniSerialAnimation (list, false);
	}

	public static FFaniSerialAnimation Parallel (params FFaniMation[] list)
	{
		return new FFaniSerialAnimation (list, true);
	}
}
