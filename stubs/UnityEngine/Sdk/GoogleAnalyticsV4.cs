// Stand-in for the Google Analytics v4 Unity plugin: keeps the screens logged in a list, sends nothing.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	/// <summary>Every screen name logged, in order.</summary>
	[HideInInspector] public List<string> loggedScreens = new List<string>();
	[HideInInspector] public int sessionsStarted, dispatches;

	public void DispatchHits() { dispatches++; }
	public void StartSession() { sessionsStarted++; }

	/// <summary>Logs the screen through a hit builder, as LogScreen(AppViewHitBuilder) does.</summary>
	public void LogScreen(string title) { LogScreen(new AppViewHitBuilder().SetScreenName(title)); }

	public void LogScreen(AppViewHitBuilder builder) { loggedScreens.Add(builder.GetScreenName()); }
}

public class AppViewHitBuilder
{
	string screenName = string.Empty;
	public AppViewHitBuilder SetScreenName(string screenName) { this.screenName = screenName; return this; }
	public string GetScreenName() { return screenName; }
}
