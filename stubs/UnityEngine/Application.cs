// Stand-in for the engine's Application/Screen/SystemInfo/Profiler: paths under $GAME_RUN_DATA (default ./run-data); Quit ends EngineLoop.Run.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public static class Application
	{
		internal static bool s_QuitRequested;
		internal static bool s_QuitDone;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static void RegisterLogCallback(LogCallback handler) { logMessageReceived += handler; }
		public static void RegisterLogCallbackThreaded(LogCallback handler) { logMessageReceivedThreaded += handler; }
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
		public static string temporaryCachePath { get { return Dir("cache"); } }
		public static string dataPath { get { return Dir("data"); } }
		public static string streamingAssetsPath { get { return Dir("data", "StreamingAssets"); } }

		public static RuntimePlatform platform
		{
			get
			{
				RuntimePlatform p;
				string e = Environment.GetEnvironmentVariable("GAME_PLATFORM");
				if (!string.IsNullOrEmpty(e) && Enum.TryParse(e, true, out p)) return p;
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { RuntimePlatform p = platform; return p == RuntimePlatform.Android || p == RuntimePlatform.IPhonePlayer; } }
		public static bool isFocused { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get { return Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0.0"; } }
		public static string unityVersion { get { return "5.6.0f3"; } }
		public static string bundleIdentifier { get { return identifier; } }
		public static string identifier { get { return Environment.GetEnvironmentVariable("GAME_IDENTIFIER") ?? "local.game.client"; } }
		public static string productName { get { return "game"; } }
		public static string companyName { get { return "local"; } }
		public static string cloudProjectId { get { return ""; } }
		public static bool genuine { get { return true; } }
		public static bool genuineCheckAvailable { get { return false; } }

		public static void Quit() { s_QuitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }
		public static void ExternalEval(string script) { }
		public static void ExternalCall(string functionName, params object[] args) { }
		public static bool CanStreamedLevelBeLoaded(string levelName) { return AssetRegistry.HasScene(levelName); }
		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return AssetRegistry.SceneName(levelIndex) != null; }

		// Old scene API, kept on the scene manager.
		public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
		public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
		public static int levelCount { get { return AssetRegistry.SceneCount; } }
		public static bool isLoadingLevel { get { return SceneManagement.SceneManager.IsLoading; } }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
		public static void LoadLevelAdditive(string name) { SceneManagement.SceneManager.LoadScene(name, SceneManagement.LoadSceneMode.Additive); }
		public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name, SceneManagement.LoadSceneMode.Additive); }
	}


	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		static int s_Width = 1136, s_Height = 640;
		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static float dpi { get { return 160f; } }
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static Resolution currentResolution { get { return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 }; } }
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		public static void SetResolution(int width, int height, bool fullscreen) { s_Width = width; s_Height = height; fullScreen = fullscreen; }
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
	}


	public static class SystemInfo
	{
		public static string deviceModel { get { return "Local PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceUniqueIdentifier { get { return "local-" + Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static string graphicsDeviceName { get { return "none"; } }
		public static string graphicsDeviceVendor { get { return "none"; } }
		public static string graphicsDeviceVersion { get { return "none"; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return "cpu"; } }
		public static int maxTextureSize { get { return 4096; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool supportsShadows { get { return false; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsAccelerometer { get { return false; } }
		public static bool supportsVibration { get { return false; } }
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
		public static bool SupportsTextureFormat(TextureFormat format) { return true; }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
		public static int masterTextureLimit { get; set; }
		public static int pixelLightCount { get; set; }
		public static int GetQualityLevel() { return s_Level; }
		public static void SetQualityLevel(int index) { s_Level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = index; }
		static int s_Level;
	}
}

namespace UnityEngine
{
	public static class Profiler
	{
		public static bool enabled { get; set; }
		public static uint GetTotalAllocatedMemory() { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); }
		public static uint GetTotalReservedMemory() { return (uint)Math.Min(uint.MaxValue, GC.GetGCMemoryInfo().HeapSizeBytes); }
		public static uint GetMonoUsedSize() { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); }
		public static uint GetMonoHeapSize() { return (uint)Math.Min(uint.MaxValue, GC.GetGCMemoryInfo().HeapSizeBytes); }
		// Size the object would take: the byte size of textures, 0 for the rest.
		public static int GetRuntimeMemorySize(Object o)
		{
			Texture2D t = o as Texture2D;
			if (t != null) return t.width * t.height * 4;
			return 0;
		}
		public static void BeginSample(string name) { }
		public static void EndSample() { }
	}
}
