using UnityEngine;

namespace Tests
{
	// The engine keeps its objects in static state. A test that booted the game ends by destroying every object,
	// and the services left pointing at a destroyed object are dropped, so the next boot makes them anew as on a
	// fresh start.
	static class EngineScenes
	{
		public static void Clear()
		{
			foreach (GameObject go in Object.FindObjectsOfType<GameObject>()) Object.DestroyImmediate(go);
			DropDead<ServiceLocatorRoot>();
			DropDead<FileLoader>();
		}

		// A returning player's device boots, presses start at the title once it is up, and runs frames until done().
		public static void LogIn(GameServer.GameServerHost server, System.Func<bool> done)
		{
			Host.Boot.FirstDownloadDone();
			Host.Boot.Start(server.ClientSettingsText(), false);
			bool pressed = false;
			for (int i = 0; i < 3000 && !done(); i++)
			{
				EngineLoop.Step();
				if (!pressed && i % 30 == 29) pressed = Host.Boot.PressStart();
				System.Threading.Thread.Sleep(1);
			}
		}

		static void DropDead<T>() where T : MonoBehaviour
		{
			T t = ServiceLocator<T>.instanceNoCreate;
			if (!ReferenceEquals(t, null) && t == null)
				foreach (var f in typeof(ServiceLocator<T>).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
					f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : null);
		}
	}
}
