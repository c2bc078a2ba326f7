// Stand-in for the TnkAd ad SDK: no ad is ever available or shown; a request is answered by onFailure on the scene's handler.
using System.Collections.Generic;
using UnityEngine;

namespace TnkAd
{
	/// <summary>Receives the SDK's callbacks; the game subclasses it.</summary>
	public class EventHandler : MonoBehaviour
	{
		public virtual void onClose(int type) { }
		public virtual void onFailure(int errCode) { }
		public virtual void onLoad() { }
		public virtual void onShow() { }
		public virtual void onReturnPurchaseItem(long curPoint, long seqId) { }
		public virtual void onReturnQueryPoint(int point) { }
	}

	public class Plugin
	{
		/// <summary>The error code onFailure gets: no ad to show.</summary>
		public const int NoAdErrorCode = -1;

		static readonly Plugin instance = new Plugin();
		public static Plugin Instance { get { return instance; } }

		/// <summary>The ad names requested, in order.</summary>
		public readonly List<string> requests = new List<string>();

		/// <summary>Shows nothing: answers onFailure on the handler at once.</summary>
		public void showInterstitialAd(string logicName)
		{
			requests.Add(logicName);
			Fail();
		}

		public bool isInterstitialAdVisible() { return false; }

		public void onBackPressed() { }

		static void Fail()
		{
			EventHandler handler = Object.FindObjectOfType<EventHandler>();
			if (handler != null) handler.onFailure(NoAdErrorCode);
		}
	}
}
