using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	[Collection("Engine")]
	public class HostTests
	{
		// The start command with a tap on Home's menu: the game logs in, Home's menu (an add-scene) survives its
		// add step under its connect object, the tap finds its entry, and the screen is printed once it settles.
		[Fact]
		public void HomesMenuSurvivesAndTakesATap()
		{
			using (var run = new Host.Session(new[] { "--press-start", "--first-download-done", "--tap", "menu.Menu_HomeItem.onClickPresent" }))
			{
				run.RunToEnd(5000);
				Assert.Contains("api/HomeShow -> 200", run.Server.Served);
				// The menu's own UI root is gone, the menu lives on under the scene's UI camera.
				Assert.Single(Object.FindObjectsOfType<UIRoot>());
				Assert.Equal("Menu", Object.FindObjectOfType<menu.Menu_HomeItem>().transform.root.Find("Camera/Menu").name);
				Assert.StartsWith("[host] screen: " + SceneManager.GetActiveScene().name, run.Screen);
			}
		}
	}
}
