using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	[Collection("Engine")]
	public class HostTests
	{
		[Fact]
		public void TheBootSceneHandsOverToTitle()
		{
			var server = new GameServer.GameServerHost();
			server.Start(GameServer.GameServerHost.FindFreePort());
			try
			{
				Host.Boot.Start(server.ClientSettingsText(), false);
				EngineLoop.Run(10);
				Assert.Equal("Title", SceneManager.GetActiveScene().name);
			}
			finally
			{
				server.Stop();
				// The engine keeps its objects in static state: the next test starts from none.
				EngineScenes.Clear();
			}
		}
	}
}
