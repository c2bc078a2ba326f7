// Stand-in for the Android push/local-notification plugin (Notif): registration answers with a locally made id; notifications are kept in a list.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Notif
{
	public class NotifcationAndroid
	{
		public class Scheduled { public string Title; public string Message; public int Seconds; }

		/// <summary>The local notifications asked for, in order (CleanNotification empties it).</summary>
		public static readonly List<Scheduled> Notifications = new List<Scheduled>();

		// The registered id outlives the instance, as the device keeps it.
		static string gcmUserId = string.Empty;
		static GameObject listener;

		public bool IsSound, IsVibrate;
		public string SoundPath = string.Empty;

		public void SetListener(GameObject go) { listener = go; }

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

		public void NotificationMessage(string title, string msg, int seconds)
		{
			Notifications.Add(new Scheduled { Title = title, Message = msg, Seconds = seconds });
		}

		public void CleanNotification() { Notifications.Clear(); }

		/// <summary>Test hook: delivers a push message to the listener (OnPushNotificationsReceived).</summary>
		public static void ReceivePushForTest(string message)
		{
			if (listener != null) listener.SendMessage("OnPushNotificationsReceived", message);
		}

		/// <summary>Test hook: forgets the registered id, the listener and the notifications.</summary>
		public static void ResetForTest()
		{
			gcmUserId = string.Empty; listener = null; Notifications.Clear();
		}
	}
}
