// The start: plays the engine's part. It starts the game-server stand-in on this machine, registers each scene that
// the game loads with the game's own root component of that name, creates the boot scene (AppInit) as the engine
// would, and runs frames until the game quits (or --frames N have run). With --press-start it also plays the
// player's part at the title (presses start once the title is up); with --first-download-done the device is a
// returning player's, whose first download is done.
using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int frames = 0;
			for (int i = 0; i + 1 < args.Length; i++)
				if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
			bool press = Array.IndexOf(args, "--press-start") >= 0;
			if (Array.IndexOf(args, "--first-download-done") >= 0) Boot.FirstDownloadDone();
			string env = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			int port = string.IsNullOrEmpty(env) ? 18880 : int.Parse(env);

			var server = new GameServer.GameServerHost();
			server.Start(port);
			Console.WriteLine("[host] game-server stand-in on " + server.BaseUrl);
			try
			{
				Boot.Start(server.ClientSettingsText(), true);
				// A development build: the game's log stays on (AppInit turns it off for release players).
				int run = 0;
				while (!UnityEngine.EngineLoop.QuitRequested && (frames <= 0 || run < frames))
				{
					UnityEngine.Debug.logger.logEnabled = true;
					run += UnityEngine.EngineLoop.Run(1);
					if (press && run % 30 == 0 && Boot.PressStart()) press = false;
				}
				Console.WriteLine("[host] stopped after " + run + " frames, in scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			}
			finally { server.Stop(); }
			return 0;
		}
	}
}
