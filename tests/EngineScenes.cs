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
			// The settings read the device's saved uuid when first made: the next boot is a fresh start's.
			TSingleton<SettingsMgr>.delete();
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
