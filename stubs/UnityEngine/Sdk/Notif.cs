// Stand-in for the Android push/local-notification plugin (Notif): registration answers with a locally made id; notifications are accepted and shown nowhere.
using System;
using UnityEngine;

namespace Notif
{
	public class NotifcationAndroid
	{
		// The registered id outlives the instance, as the device keeps it.
		static string gcmUserId = string.Empty;

		public bool IsSound, IsVibrate;
		public string SoundPath = string.Empty;

		public void SetListener(GameObject go) { }

		public void NotificationSetting(bool isSound, bool isVibrate, string soundPath)
		{
			IsSound = isSound; IsVibrate = isVibrate; SoundPath = soundPath;
		}

		/// <summary>The registered push id, empty before Register.</summary>
		public string Get_GCM_USER_ID { get { return gcmUserId; } }

		/// <summary>Makes a local id and sends OnRegisterPushSucceeded(id) to the GameObject at once.</summary>
		public void Register(GameObject go)
		{
			if (gcmUserId == string.Empty) gcmUserId = "local-" + Guid.NewGuid().ToString("N");
			if (go != null) go.SendMessage("OnRegisterPushSucceeded", gcmUserId);
		}

		public void NotificationMessage(string title, string msg, int seconds) { }

		public void CleanNotification() { }
	}
}
