/*
 * Drives FFani animations in 0.25 s engine steps; the asserted values are linear, so each lies at
 * the elapsed fraction between a tween's start and end value, and a stopped animation keeps the
 * value it had.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class FFaniTests : EngineTest
	{
		[Fact]
		public void SerialOfTweenAndSleepRemindsOnceAfterTheSummedTime ()
		{
			Transform t = new GameObject ("x").transform;
			int reminded = 0;
			// The tween moves x from 0 to 10 over 0.5 s, so x is 5 after one step; the sleep adds
			// 0.5 s, so the reminder has not run after 0.75 s but has run once after 1.25 s.
			FFani.Serial (FFani.Tween (t, "position.x", 10, 0, 0.5f, 0), FFani.Sleep (0.5f)).Remind (() => reminded++).Start ();
			Engine.Step (0.25f);
			Assert.Equal (5f, t.position.x);
			Engine.Step (0.25f);
			Engine.Step (0.25f);
			Assert.Equal (0, reminded);
			Assert.Equal (10f, t.position.x);
			Engine.Step (0.25f);
			Engine.Step (0.25f);
			Assert.Equal (1, reminded);
		}

		[Fact]
		public void StopFiresTheStopCallbackAndLeavesTheValue ()
		{
			Transform t = new GameObject ("x").transform;
			bool finished = false, stopped = false;
			FFaniMation ani = FFani.Tween (t, "localScale", new Vector3 (2, 2, 2), Vector3.zero, 1f, 0f);
			ani.Remind (() => finished = true, null, () => stopped = true).Start ();
			Engine.Step (0.25f);
			ani.Stop ();
			Engine.Step (0.25f);
			Assert.True (stopped);
			Assert.False (finished);
			Assert.Equal ("stopped", ani.state);
			// A quarter of the 1 s tween from 0 to 2 gives 0.5, and the step after Stop leaves it
			// there.
			Assert.Equal (0.5f, t.localScale.x);
		}

		[Fact]
		public void StopAllActionStopsEveryRunningOne ()
		{
			Transform t = new GameObject ("x").transform;
			Image img = new GameObject ("y").AddComponent<Image> ();
			FFaniMation move = FFani.Tween (t, "position.y", 4, 0, 1f, 0f);
			FFaniMation fade = FFani.Serial (FFani.Tween (img, "color.a", 0, 1, 1f, 0f));
			move.Start ();
			fade.Start ();
			Engine.Step (0.25f);
			FFaniManager.Instance ().StopAllAction ();
			Engine.Step (0.25f);
			Assert.Equal ("stopped", move.state);
			Assert.Equal ("stopped", fade.state);
			Assert.Equal (1f, t.position.y);
			// Both were a quarter through: y is 1 of 4, and alpha has gone from 1 to 0.75.
			Assert.Equal (0.75f, img.color.a);
		}
	}
}
