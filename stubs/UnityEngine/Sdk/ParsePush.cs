// Stand-in for the Parse push SDK: the received-push event exists; only a test delivers a push.
using System;
using System.Collections.Generic;

namespace Parse
{
	public class ParsePushNotificationEventArgs : EventArgs
	{
		public ParsePushNotificationEventArgs(string stringPayload) { StringPayload = stringPayload; }
		public string StringPayload { get; private set; }
	}

	public static class ParsePush
	{
		public static event EventHandler<ParsePushNotificationEventArgs> ParsePushNotificationReceived;

		/// <summary>Test hook: raises ParsePushNotificationReceived with this JSON payload.</summary>
		public static void ReceiveForTest(string payload)
		{
			EventHandler<ParsePushNotificationEventArgs> handler = ParsePushNotificationReceived;
			if (handler != null) handler(null, new ParsePushNotificationEventArgs(payload));
		}
	}
}
