using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	[Collection("Engine")]
	public class LoginToHomeTests
	{
		// A returning player presses start at the title: the game logs in and connects to the server
		// stand-in through LoginMgr, HttpMgr and ProtoGen (auth_check, login, Connect, then HomeShow), and goes on to Home
		// with the server's user.
		[Fact]
		public void PressingStartLogsInAndReachesHome()
		{
			var server = new GameServer.GameServerHost();
			server.Start(GameServer.GameServerHost.FindFreePort());
			try
			{
				EngineScenes.LogIn(server, () => SceneManager.GetActiveScene().name == "Home" && GameMgr.instance.userInfo != null);
				Assert.Equal("Home", SceneManager.GetActiveScene().name);
				Assert.Equal(server.State.User.name, GameMgr.instance.userInfo.name);
				var order = new[] { "auth_check -> 200", "login -> 200", "api/Connect -> 200", "api/HomeShow -> 200" };
				Assert.Equal(order, server.Served.FindAll(p => System.Array.IndexOf(order, p) >= 0));
			}
			finally
			{
				server.Stop();
				EngineScenes.Clear();
			}
		}
	}
}
