// Stand-in for the engine's scene management (UnityEngine.SceneManagement): scenes built by AssetRegistry builders; unknown ones load empty.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene : IEquatable<Scene>
	{
		internal int m_Handle;
		internal Scene(int handle) { m_Handle = handle; }
		public string name { get { SceneManager.SceneData d = SceneManager.Data(m_Handle); return d != null ? d.name : null; } }
		public bool IsValid() { return SceneManager.Data(m_Handle) != null; }
		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> r = new List<GameObject>();
			foreach (GameObject g in EngineCore.LiveObjects())
				if (g.m_Transform.m_Parent == null && g.m_SceneHandle == m_Handle) r.Add(g);
			return r.ToArray();
		}
		public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
		public bool Equals(Scene other) { return other.m_Handle == m_Handle; }
		public override int GetHashCode() { return m_Handle; }
	}

	public static class SceneManager
	{
		internal class SceneData { public int handle; public string name; }
		class Pending { public string name; public LoadSceneMode mode; public AsyncOperation op; public bool unload; public int handle; }

		internal const int DontDestroyHandle = -1;
		static readonly List<SceneData> s_Scenes = new List<SceneData>();
		static readonly List<Pending> s_Pending = new List<Pending>();
		static int s_NextHandle = 1;
		static SceneData s_Active;
		static SceneData s_Loading;
		static readonly SceneData s_DontDestroy = new SceneData { handle = DontDestroyHandle, name = "DontDestroyOnLoad" };

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		static SceneData Active
		{
			get
			{
				if (s_Active == null)
				{
					s_Active = new SceneData { handle = s_NextHandle++, name = "Untitled" };
					s_Scenes.Add(s_Active);
				}
				return s_Active;
			}
		}
		internal static SceneData Data(int handle)
		{
			if (handle == DontDestroyHandle) return s_DontDestroy;
			foreach (SceneData d in s_Scenes) if (d.handle == handle) return d;
			return null;
		}
		internal static int CreationSceneHandle() { return s_Loading != null ? s_Loading.handle : Active.handle; }
		internal static bool IsLoading { get { return s_Pending.Count > 0; } }

		public static Scene GetActiveScene() { return new Scene(Active.handle); }
		public static Scene GetSceneByName(string name)
		{
			foreach (SceneData d in s_Scenes) if (d.name == name) return new Scene(d.handle);
			return new Scene(0);
		}

		// The load happens at the start of the next frame, as in the engine.
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode).op; }

		static Pending Queue(string name, LoadSceneMode mode)
		{
			Pending p = new Pending { name = name, mode = mode, op = new AsyncOperation() };
			// Progress stays 0 until ProcessPending handles the load, then jumps to 0.9 only while
			// activation is held back; in Unity it rises as the scene loads.
			p.op.m_Progress = 0f;
			s_Pending.Add(p);
			return p;
		}

		static void Unload(SceneData d)
		{
			if (d == null || d == s_DontDestroy) return;
			EngineCore.DestroyScene(d.handle);
			s_Scenes.Remove(d);
			if (s_Active == d) s_Active = s_Scenes.Count > 0 ? s_Scenes[0] : null;
			if (sceneUnloaded != null) sceneUnloaded(new Scene(d.handle));
		}

		// Called by the frame loop before Start/Update.
		internal static void ProcessPending()
		{
			if (s_Pending.Count == 0) return;
			Pending[] list = s_Pending.ToArray();
			foreach (Pending p in list)
			{
				if (!p.op.m_AllowSceneActivation && !p.unload) { p.op.m_Progress = 0.9f; continue; }
				s_Pending.Remove(p);
				if (p.unload) { Unload(Data(p.handle)); p.op.Complete(); continue; }
				if (p.mode == LoadSceneMode.Single)
					foreach (SceneData d in s_Scenes.ToArray()) Unload(d);
				SceneData nd = new SceneData { handle = s_NextHandle++, name = p.name };
				s_Scenes.Add(nd);
				Scene oldActive = s_Active != null ? new Scene(s_Active.handle) : new Scene(0);
				if (p.mode == LoadSceneMode.Single) s_Active = nd;
				Action build = AssetRegistry.SceneBuilder(p.name);
				if (build == null) Debug.LogWarning("[SceneManager] no builder registered for scene '" + p.name + "'; it loads empty");
				s_Loading = nd;
				EngineCore.BeginBuild();
				try { if (build != null) build(); }
				catch (Exception e) { Debug.LogException(e); }
				finally { s_Loading = null; EngineCore.EndBuild(false); }
				if (p.mode == LoadSceneMode.Single && activeSceneChanged != null) activeSceneChanged(oldActive, new Scene(nd.handle));
				if (sceneLoaded != null) sceneLoaded(new Scene(nd.handle), p.mode);
				p.op.Complete();
			}
		}
	}
}
