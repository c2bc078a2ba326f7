using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Net;
using System.Net.Http;
using LitJson;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// A fresh engine per test, with its own PlayerPrefs file and a new device (a new player on the server stand-in),
	/// and the game's static fields as a new start of the program has them.
	/// </summary>
	public abstract class EngineTest : IDisposable
	{
		static GameServerStub.GameServer server;
		static Dictionary<FieldInfo, object> statics;

		protected EngineTest()
		{
			if (server == null)
			{
				Environment.SetEnvironmentVariable("GIFT_CODES", "WELCOME:25,TEN:10");   // the server's settings, read at its start
				server = new GameServerStub.GameServer(0);
				server.Start();
				HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Port);
			}
			RestoreStatics();
			PlayerPrefs.filePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
			SystemInfo.deviceUniqueIdentifier = "test-" + Guid.NewGuid().ToString("N");
			Debug.quiet = true;
			Engine.Reset();
		}

		static object Copy(object v)
		{
			if (v is Array) return ((Array)v).Clone();
			if (v is IList && v.GetType().IsGenericType) return Activator.CreateInstance(v.GetType(), v);
			return v;
		}

		static void RestoreStatics()
		{
			const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			if (statics == null)
			{
				statics = new Dictionary<FieldInfo, object>();
				Type[] engine = { typeof(Engine), typeof(Resources), typeof(PlayerPrefs), typeof(Time), typeof(Input), typeof(SystemInfo), typeof(Debug), typeof(UnityEngine.Random) };
				foreach (Type t in typeof(GD).Assembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes()))
				{
					if (t.ContainsGenericParameters || engine.Contains(t.DeclaringType ?? t)) continue;
					RuntimeHelpers.RunClassConstructor(t.TypeHandle);
					foreach (FieldInfo f in t.GetFields(all))
						if (!f.IsLiteral) statics[f] = Copy(f.GetValue(null));
				}
				return;
			}
			foreach (KeyValuePair<FieldInfo, object> kv in statics)
			{
				if (!kv.Key.IsInitOnly) kv.Key.SetValue(null, Copy(kv.Value));
				else if (kv.Value is Array) Array.Copy((Array)kv.Value, (Array)kv.Key.GetValue(null), ((Array)kv.Value).Length);
				else if (kv.Value is IList && kv.Value.GetType().IsGenericType)
				{
					IList now = (IList)kv.Key.GetValue(null);
					now.Clear();
					foreach (object o in (IList)kv.Value) now.Add(o);
				}
			}
		}

		/// <summary>A request straight to the server stand-in, as a client would send it.</summary>
		protected static JsonData Post(params string[] kv)
		{
			var form = new List<KeyValuePair<string, string>>();
			for (int i = 0; i < kv.Length; i += 2) form.Add(new KeyValuePair<string, string>(kv[i], kv[i + 1]));
			using (HttpClient client = new HttpClient())
				return JsonMapper.ToObject(client.PostAsync(GD.cPost, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result);
		}

		protected static GameServerStub.GameServer Server { get { return server; } }
		protected static G_DAO.GamePlayData Data { get { return SingleTon<G_DAO>.instance.gamePlayData; } }
		protected static G_Command.CommandState State { get { return SingleTon<G_Command>.instance.state; } }
		protected static string Text(string path) { return Host.Resolve(path).GetComponent<UnityEngine.UI.Text>().text; }

		/// <summary>Runs frames until done, failing after the given seconds of game time.</summary>
		protected static void WaitFor(Func<bool> done, float seconds = 10f)
		{
			for (float t = 0f; !done(); t += Host.FrameTime)
			{
				Assert.True(t < seconds, "timed out");
				Host.Wait(Host.FrameTime);
			}
		}

		/// <summary>Starts a practice game as the practice tab's Start does, and waits until it plays; a script's exception fails the test.</summary>
		protected static T Play<T>(string id) where T : Component
		{
			Host.Boot();
			Host.Wait(1f);
			GD.DeliveryToGameSceneData.mode = GD.DeliveryToGameSceneData.MODE.PRACTICE;
			GD.DeliveryToGameSceneData.practiceIndex = id;
			GD.LoadGameScene();
			WaitFor(() => SingleTon<G_Command>.haveInstance() && State == G_Command.CommandState.isPlayGameSchedule);
			Engine.ThrowErrors = true;
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		protected static void AssertCounts(int right, int wrong, float iq)
		{
			Assert.Equal(right, Data.correctQuestions);
			Assert.Equal(wrong, Data.wrongQuestions);
			Assert.Equal(right, Data.myDataOfEachGame[0].correctCount);
			Assert.Equal(iq, Data.myIQ, 3);
		}

		/// <summary>The right answer scores the game's question points; the wrong one after it takes Define.GameData.wrongPoint (IQ floored at 0).</summary>
		protected static void RightThenWrong(Action right, Action wrong)
		{
			int point = SingleTon<G_DAO>.instance.scoreDatas.questionPoint;
			right();
			AssertCounts(1, 0, point);
			wrong();
			AssertCounts(1, 1, Math.Max(0, point + Define.GameData.wrongPoint));
		}

		public void Dispose()
		{
			Engine.ThrowErrors = false;
			Engine.Reset();
			// Sign-ins are kept in a readonly set and instance, which a restart of the statics misses.
			Soomla.Profile.SoomlaProfile.ResetForTest();
			GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
			File.Delete(PlayerPrefs.filePath);
		}
	}
}
