using System;
using System.IO;
using System.Net;
using System.Net.Http;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>A fresh engine per test, with its own PlayerPrefs file and a new device (a new player on the server stand-in).</summary>
	public abstract class EngineTest : IDisposable
	{
		static GameServerStub.GameServer server;

		protected EngineTest()
		{
			if (server == null)
			{
				server = new GameServerStub.GameServer(0);
				server.Start();
				HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Port);
			}
			PlayerPrefs.filePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
			SystemInfo.deviceUniqueIdentifier = "test-" + Guid.NewGuid().ToString("N");
			Debug.quiet = true;
			Engine.Reset();
		}

		public virtual void Dispose()
		{
			Engine.Reset();
			File.Delete(PlayerPrefs.filePath);
		}
	}
}
