// Stand-in for the Google Analytics v4 Unity plugin: keeps the screens logged in a list, sends nothing.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	/// <summary>Every screen name logged, in order.</summary>
	[HideInInspector] public List<string> loggedScreens = new List<string>();

	public void DispatchHits() { }
	public void StartSession() { }

	public void LogScreen(string title) { loggedScreens.Add(title); }
}
