using System.Linq;
using Xunit;

namespace Tests
{
	// The engine keeps its objects in static state: a test that booted the game ends by clearing them (Host.Session).
	static class EngineScenes
	{
		public static void Clear() { Host.Session.ClearEngine(); }

		// The start command with these taps ("--touch Type", "--hold Type": the finger's): they all happen (each waits for its
		// screen) well before the frame limit; then check sees the run (setup, if any, sets the server stand-in's state before
		// the game boots).
		public static void RunTaps(string[] taps, System.Action<Host.Session> check, System.Action<GameServer.GameState> setup = null)
		{
			var args = new[] { "--press-start", "--first-download-done" }.Concat(taps.SelectMany(t => t.StartsWith("--") ? t.Split(' ') : new[] { "--tap", t })).ToArray();
			try
			{
				using (var run = new Host.Session(args))
				{
					setup?.Invoke(run.Server.State);
					Assert.True(run.RunToEnd(8000) < 8000 && run.Unpressed == null, run.Screen);
					check(run);
				}
			}
			finally { Clear(); }
		}

		// run with the server stand-in's data (GAME_SERVER_DATA) a copy of stubs/GameServer/data that change has changed.
		public static void WithData(System.Action<string> change, System.Action run)
		{
			string from = GameServer.GameState.DefaultDataDir, data = System.IO.Directory.CreateTempSubdirectory().FullName;
			foreach (string f in System.IO.Directory.GetFiles(from, "*", System.IO.SearchOption.AllDirectories))
			{
				string to = System.IO.Path.Combine(data, System.IO.Path.GetRelativePath(from, f));
				System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(to));
				System.IO.File.Copy(f, to);
			}
			change(data);
			System.Environment.SetEnvironmentVariable("GAME_SERVER_DATA", data);
			try { run(); }
			finally { System.Environment.SetEnvironmentVariable("GAME_SERVER_DATA", null); }
		}

		// The exceptions the game logs while run runs (a handler's, an update's), as the engine reports them.
		public static System.Collections.Generic.List<string> Thrown(System.Action run)
		{
			var thrown = new System.Collections.Generic.List<string>();
			UnityEngine.Application.LogCallback keep = (text, trace, type) => { if (type == UnityEngine.LogType.Exception) thrown.Add(text); };
			UnityEngine.Application.logMessageReceived += keep;
			try { run(); }
			finally { UnityEngine.Application.logMessageReceived -= keep; }
			return thrown;
		}
	}
}
