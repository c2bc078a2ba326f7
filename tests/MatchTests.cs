using System;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class MatchTests : EngineTest
	{
		[Fact]
		public void Debug1()
		{
			Host.Boot();
			Host.Wait(1f);
			Host.Tap("Panel_Login/Button_Guest");
			Host.Wait(3f);
			Host.Type("Canvas_SetNick/Panel/InputField", "D" + Guid.NewGuid().ToString("N").Substring(0, 7));
			Host.Tap("Canvas_SetNick/Panel/Button_Confirm");
			Host.Wait(3f);
			Debug.quiet = false;
			Host.Tap("Panel_Lobby/Button_Match");
			Host.Wait(2f);
		}
	}
}
