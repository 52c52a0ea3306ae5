// The start: plays the engine's part. It starts the game-server stand-in on this machine, registers each scene that
// the game loads with the game's own root component of that name, creates the boot scene (AppInit) as the engine
// would, and runs frames until the game quits (or --frames N have run). With --press-start it also plays the
// player's part at the title (presses start once the title is up); with --first-download-done the device is a
// returning player's, whose first download is done. Each --tap Type.method[=arg] is a tap of the player, done in
// order with each --touch Type and --hold Type (see Session); a tap with nothing to press ends the run with exit code 1.
// --scene NAME starts with that scene instead of the boot scene (the debug scenes); each --set Class.field[.field]=value
// gives a serialized value of that scene's object (the simulator's parameters). --sprites prints the screens' sprite names too.
namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Session session;
			try { session = new Session(args, GameServer.GameServerHost.DefaultPort); }
			catch (System.ArgumentException e) { System.Console.WriteLine("[host] " + e.Message); return 2; }
			using (session) session.RunToEnd(int.MaxValue);
			return session.Unpressed == null ? 0 : 1;
		}
	}
}
