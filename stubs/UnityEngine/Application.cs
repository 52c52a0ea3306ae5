// Stand-in for the engine's Application/Screen/SystemInfo/Profiler: paths under $GAME_RUN_DATA (default ./run-data); Quit ends the host's frame loop (EngineLoop.QuitRequested).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, WebGLPlayer = 17
	}

	public static class Application
	{
		internal static bool s_QuitRequested;
		internal static bool s_QuitDone;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback a = logMessageReceived, b = logMessageReceivedThreaded;
			if (a != null) a(condition, stackTrace, type);
			if (b != null) b(condition, stackTrace, type);
		}

		static string Root
		{
			get
			{
				string r = Environment.GetEnvironmentVariable("GAME_RUN_DATA");
				if (string.IsNullOrEmpty(r)) r = Path.Combine(Directory.GetCurrentDirectory(), "run-data");
				return Path.GetFullPath(r);
			}
		}
		static string Dir(params string[] parts)
		{
			string p = Root;
			foreach (string s in parts) p = Path.Combine(p, s);
			Directory.CreateDirectory(p);
			return p.Replace('\\', '/');
		}
		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string dataPath { get { return Dir("data"); } }
		public static string streamingAssetsPath { get { return Dir("data", "StreamingAssets"); } }

		public static RuntimePlatform platform
		{
			get
			{
				RuntimePlatform p;
				string e = Environment.GetEnvironmentVariable("GAME_PLATFORM");
				if (!string.IsNullOrEmpty(e) && Enum.TryParse(e, true, out p)) return p;
				// Else the player the game is built for (Game.csproj's UNITY_ANDROID), whatever machine runs it.
				return RuntimePlatform.Android;
			}
		}
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get { return Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0.0"; } }

		public static void Quit() { s_QuitRequested = true; }
		/// <summary>
		/// Only logs the link; Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }
		public static void ExternalEval(string script) { }
		public static bool CanStreamedLevelBeLoaded(string levelName) { return AssetRegistry.HasScene(levelName); }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1136 by 640 with no setter, unlike Unity, which reports the actual screen or
		/// window size.
		/// </summary>
		static int s_Width = 1136, s_Height = 640;
		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Local PC"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static bool supportsImageEffects { get { return true; } }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}
}

namespace UnityEngine
{
	public static class Profiler
	{
		/// <summary>
		/// Reports the garbage collector's managed heap size, capped to uint, where Unity reports
		/// its native allocation total.
		/// </summary>
		public static uint GetTotalAllocatedMemory() { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); }
		public static uint GetMonoUsedSize() { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); }
		// Size the object would take: the byte size of textures, 0 for the rest.
		public static int GetRuntimeMemorySize(Object o)
		{
			Texture2D t = o as Texture2D;
			if (t != null) return t.width * t.height * 4;
			return 0;
		}
	}
}
