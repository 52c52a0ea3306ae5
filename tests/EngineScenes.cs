namespace Tests
{
	// The engine keeps its objects in static state: a test that booted the game ends by clearing them (Host.Session).
	static class EngineScenes
	{
		public static void Clear() { Host.Session.ClearEngine(); }

		// A returning player's device boots, presses start at the title once it is up, and runs frames until done().
		public static void LogIn(GameServer.GameServerHost server, System.Func<bool> done)
		{
			Host.Boot.FirstDownloadDone();
			Host.Boot.Start(server.ClientSettingsText(), false);
			bool pressed = false;
			for (int i = 0; i < 3000 && !done(); i++)
			{
				UnityEngine.EngineLoop.Step();
				if (!pressed && i % 30 == 29) pressed = Host.Boot.PressStart();
				System.Threading.Thread.Sleep(1);
			}
		}
	}
}
