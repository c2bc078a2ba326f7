/*
 * Boots the game with background music switched off in PlayerPrefs, then checks one second later
 * that the login canvas is up, the major state is LOGIN and localization is ready.
 */
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartTests : EngineTest
	{
		[Fact]
		public void IntroStartsTheMainSceneOnTheLoginCanvas()
		{
			PlayerPrefs.SetInt("BGM", 0);
			Host.Boot();
			Host.Wait(1f);
			Assert.True(GameObject.Find("Canvas_Login").GetComponent<Canvas>().enabled);
			Assert.False(GameObject.Find("Canvas_Main").GetComponent<Canvas>().enabled);
			Assert.NotNull(Host.Resolve("Panel_Login/Button_Guest"));
			Assert.Equal(StateManager.MAJOR_STATE.LOGIN, StateManager.instance.GetMajorState());
			Assert.False(GD.Setting.BGM);
			Assert.True(LocalizeString.isInited);
		}
	}
}
