using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>The master data shipped in 001_ui/Resources loads through DataContainer after the login.</summary>
	[Collection("Engine")]
	public class MasterDataTests
	{
		// After the login, DataContainer has loaded the master data shipped in 001_ui/Resources: every container
		// reports success, and a card row reads back.
		[Fact]
		public void ShippedMasterDataLoadsAfterTheLogin()
		{
			var server = new GameServer.GameServerHost();
			server.Start(GameServer.GameServerHost.FindFreePort());
			try
			{
				// as on a fresh start (an earlier battle in this process may have released its own containers)
				typeof(DataContainer).GetMethod("ClearContainer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
				EngineScenes.LogIn(server, () => DataContainer.initialized);
				Assert.True(DataContainer.initialized);
				var failed = DataContainer.container_list.Values.Where(c => !(bool)c.GetType().GetProperty("initialized").GetValue(c));
				Assert.Empty(failed.Select(c => c.GetType().Name));
				CardDataContainer cards = TSingleton<CardDataContainer>.instance;
				Assert.Equal("Aldo", cards.getCardCsvData(1001).name);
			}
			finally
			{
				server.Stop();
				EngineScenes.Clear();
			}
		}
	}
}
