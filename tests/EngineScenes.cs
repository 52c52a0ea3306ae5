namespace Tests
{
	// The engine keeps its objects in static state: a test that booted the game ends by clearing them (Host.Session).
	static class EngineScenes
	{
		public static void Clear() { Host.Session.ClearEngine(); }
	}
}
