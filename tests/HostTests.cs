using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	[Collection("Engine")]
	public class HostTests
	{
		// The start command with the player's taps: the game logs in, Home's menu (an add-scene) survives its add
		// step, the day's login bonus is closed, the menu's present box entry moves to its scene, and that scene's
		// first request reaches the server stand-in (no reply handler threw on the way and released the connection).
		[Fact]
		public void HomesMenuOpensThePresentBox()
		{
			using (var run = new Host.Session(new[] { "--press-start", "--first-download-done", "--tap", "LoginBonusWindow.OnCloseButton", "--tap", "menu.Menu_HomeItem.onClickPresent" }))
			{
				run.RunToEnd(6000);
				Assert.Equal("Present", SceneManager.GetActiveScene().name);
				Assert.Contains("api/PresentBoxShow -> 200", run.Server.Served);
				Assert.StartsWith("[host] screen: Present", run.Screen);
				// The menu's own UI root is gone, the menu lives on under the scene's UI camera.
				Assert.Single(Object.FindObjectsOfType<UIRoot>());
			}
		}
	}
}
