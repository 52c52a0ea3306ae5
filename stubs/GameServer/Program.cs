// Stand-in for the game's server: the console start. Port from GAME_SERVER_PORT (default 18880), address 127.0.0.1.
// Arguments: [--data DIR] [--client-settings FILE] (writes the client's settings.cfg lines pointing at this server).
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string dataDir = null, settingsFile = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--data") dataDir = args[i + 1];
				else if (args[i] == "--client-settings") settingsFile = args[i + 1];
				else { Console.Error.WriteLine("usage: GameServer [--data DIR] [--client-settings FILE]"); return 2; }
			}
			int port = GameServerHost.PortFromEnvironment();
			var host = new GameServerHost(dataDir);
			host.Start(port);
			if (settingsFile != null) System.IO.File.WriteAllText(settingsFile, host.ClientSettingsText());
			Console.WriteLine("GameServer listening on " + host.BaseUrl);
			var done = new ManualResetEventSlim();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
			done.Wait();
			host.Stop();
			return 0;
		}
	}
}
