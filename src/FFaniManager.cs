using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Advances every started FFani animation by Time.deltaTime each frame. Made on first use on its
/// own GameObject, kept across scenes.
/// </summary>
public class FFaniManager : MonoBehaviour
{
	static FFaniManager instance;

	List<FFaniMation> actions = new List<FFaniMation> ();

	public static FFaniManager Instance ()
	{
		if (instance == null) {
			GameObject go = new GameObject ("FFaniManager");
			DontDestroyOnLoad (go);
			instance = go.AddComponent<FFaniManager> ();
		}
		return instance;
	}

	internal void Add (FFaniMation ani)
	{
		if (!actions.Contains (ani))
			actions.Add (ani);
	}

	void Update ()
	{
		// Callbacks may start or stop animations while these run: new ones wait for the next frame.
		foreach (FFaniMation ani in actions.ToArray ()) {
			if (ani.state == "running")
				ani.Advance (Time.deltaTime);
		}
		actions.RemoveAll (ani => ani.state != "running");
	}

	/// <summary>Stops the running animations made by FFani.TweenWithTag with this tag.</summary>
	public void StopByName (string tag)
	{
		foreach (FFaniMation ani in actions.ToArray ()) {
			if (ani.tag == tag)
				ani.Stop ();
		}
	}

	public void StopAllAction ()
	{
		foreach (FFaniMation ani in actions.ToArray ())
			ani.Stop ();
	}
}
