// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is ever ready, so a video never completes unless a test says the next one will.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		/// <summary>Test hook: while true, IsReady answers true and the next Show finishes its video (and clears it).</summary>
		public static bool testVideoReady;

		/// <summary>Test hook: the next video shown completes (ShowResult.Finished).</summary>
		public static void CompleteNextVideoForTest() { testVideoReady = true; }

		public static bool IsReady() { return testVideoReady; }

		/// <summary>Without the test hook, no ad: the callback gets ShowResult.Failed at once.</summary>
		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = testVideoReady ? ShowResult.Finished : ShowResult.Failed;
			testVideoReady = false;
			Debug.Log("Advertisement.Show(" + placementId + "): " + result);
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}
	}
}
