// Stand-in for the engine's asset loading (Resources, AssetBundle, TextAsset) through AssetRegistry; a missing asset gets a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// Filled by the host program: assets by path, scene builders by name, prefabs built once and kept as assets.
	public static class AssetRegistry
	{
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Func<Object>> s_Factories = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> s_Placeholders = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();

		// Set by the host: fills the blank prefab made for a path nobody registered (its root given).
		public static Action<string, GameObject> PlaceholderPrefab { get; set; }
		// Set by the host: fills a component before it wakes, when a placeholder grows it or when it is the first
		// of a new root object named after its class (as a singleton makes its own object).
		public static Action<Component> BlankComponent { get; set; }
		// Set by the host: whether a placeholder grows a component asked of it (none when unset: it grows any).
		public static Func<GameObject, Type, bool> Grows { get; set; }
		// Set by the host: a clip that the game plays by name on a placeholder's animation (its prefab's clip); it returns
		// the clip to add where the animation has none of that name (none when unset: the clip is not found).
		public static Func<Animation, string, AnimationClip> PlaysOnPlaceholder { get; set; }
		// Marks an object made by the host for a reference nothing fills: it grows the components asked of it.
		public static void MarkPlaceholder(GameObject go) { go.m_IsPlaceholder = true; }
		public static bool IsPlaceholder(GameObject go) { return go.m_IsPlaceholder; }

		// Folder searched for files named like the resource path (text, bytes, png/jpg); default <dataPath>/Resources.
		public static string ResourcesFolder { get; set; }

		internal static string Key(string path)
		{
			if (path == null) return "";
			string p = path.Replace('\\', '/').Trim('/');
			return p;
		}

		public static void Register(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go != null && !go.m_IsAsset) MakeAsset(go);
			s_Assets[Key(path)] = asset;
		}
		public static void RegisterText(string path, string text) { Register(path, new TextAsset(text) { name = LastName(path) }); }

		// Builds a prefab: objects made inside build() are kept as an asset (no scene, no life cycle) until instantiated.
		public static GameObject RegisterPrefab(string path, Action<GameObject> build)
		{
			EngineCore.BeginBuild();
			GameObject root;
			try
			{
				root = new GameObject(LastName(path));
				if (build != null) build(root);
			}
			finally { EngineCore.EndBuild(true); }
			s_Assets[Key(path)] = root;
			return root;
		}

		public static void RegisterScene(string name, Action build)
		{
			s_Scenes[name] = build;
		}

		static void MakeAsset(GameObject go)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				t.m_GameObject.m_IsAsset = true;
			}
		}

		internal static List<string> Keys() { List<string> r = new List<string>(s_Assets.Keys); foreach (string k in s_Factories.Keys) if (!s_Assets.ContainsKey(k)) r.Add(k); return r; }
		public static void DropPlaceholders() { s_Placeholders.Clear(); }
		internal static bool HasScene(string name) { return s_Scenes.ContainsKey(name); }
		internal static Action SceneBuilder(string name) { Action a; return s_Scenes.TryGetValue(name, out a) ? a : null; }

		internal static string LastName(string path)
		{
			string k = Key(path);
			int i = k.LastIndexOf('/');
			return i >= 0 ? k.Substring(i + 1) : k;
		}
		static string NoExtension(string key)
		{
			int slash = key.LastIndexOf('/'), dot = key.LastIndexOf('.');
			return dot > slash ? key.Substring(0, dot) : key;
		}

		// Registered asset (or one made by a registered factory), then a file in ResourcesFolder; null when none fits.
		internal static Object Find(string path, Type type)
		{
			string k = Key(path);
			Object o = Lookup(k, type);
			if (o == null && NoExtension(k) != k) o = Lookup(NoExtension(k), type);
			if (o == null) o = FromDisk(k, type);
			return o;
		}
		static Object Lookup(string k, Type type)
		{
			Object o;
			if (!s_Assets.TryGetValue(k, out o) || o == null)
			{
				Func<Object> f;
				if (s_Factories.TryGetValue(k, out f))
				{
					o = f();
					GameObject go = o as GameObject;
					if (go != null && !go.m_IsAsset) MakeAsset(go);
					s_Assets[k] = o;
				}
			}
			if (o == null) return null;
			return Fit(o, type);
		}
		internal static Object Fit(Object o, Type type)
		{
			if (type == null || type.IsInstanceOfType(o)) return o;
			GameObject go = o as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}
		static readonly string[] s_TextExt = { ".txt", ".csv", ".json", ".xml", ".bytes", ".html", ".htm", ".yaml", "" };
		static readonly string[] s_ImageExt = { ".png", ".jpg", ".jpeg" };
		static Object FromDisk(string k, Type type)
		{
			string folder = ResourcesFolder ?? Path.Combine(Application.dataPath, "Resources");
			if (!Directory.Exists(folder)) return null;
			string basePath = Path.Combine(folder, k);
			if (type == null || type == typeof(Object) || type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in s_TextExt)
				{
					string f = basePath + ext;
					if (File.Exists(f)) { TextAsset ta = new TextAsset(File.ReadAllBytes(f)) { name = LastName(k) }; s_Assets[k] = ta; return ta; }
				}
			if (type == null || type == typeof(Object) || type.IsAssignableFrom(typeof(Texture2D)))
				foreach (string ext in s_ImageExt)
				{
					string f = basePath + ext;
					if (File.Exists(f)) { Texture2D t = new Texture2D(2, 2); t.name = LastName(k); t.LoadImage(File.ReadAllBytes(f)); s_Assets[k] = t; return t; }
				}
			return null;
		}

		// Blank stand-in for an asset nobody registered: an empty prefab, a blank texture, an empty text...
		internal static Object Placeholder(string path, Type type)
		{
			// A missing text file (a path with a text extension, loaded untyped) is null, as the engine gives: the
			// game reports it as a failed load. Any other untyped load stands for a prefab.
			if (type == null || type == typeof(Object))
			{
				string ext = Path.GetExtension(Key(path)).ToLowerInvariant();
				if (ext.Length > 0 && Array.IndexOf(s_TextExt, ext) >= 0) return null;
				type = typeof(GameObject);
			}
			string key = Key(path) + "|" + type.FullName;
			Object o;
			if (s_Placeholders.TryGetValue(key, out o) && o != null) return o;
			string name = LastName(path);
			if (type == typeof(GameObject)) o = RegisterPrefab(path, root => { root.m_IsPlaceholder = true; if (PlaceholderPrefab != null) PlaceholderPrefab(path, root); });
			else if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract) return null;
				GameObject go = new GameObject(name, false);
				o = go.AddComponent(type);
			}
			else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(2, 2) { name = name };
			else if (type == typeof(TextAsset)) o = new TextAsset("") { name = name };
			else if (type.IsAbstract || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			else { o = (Object)Activator.CreateInstance(type, true); o.name = name; }
			Debug.LogWarning("[Assets] nothing registered for '" + path + "' (" + type.Name + "); using a blank placeholder");
			s_Placeholders[key] = o;
			return o;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		string m_Text;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Text = text ?? ""; m_Bytes = Encoding.UTF8.GetBytes(m_Text); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }
		public string text
		{
			get
			{
				if (m_Text == null)
				{
					int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
					m_Text = Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
				}
				return m_Text;
			}
		}
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return text; }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = AssetRegistry.Find(path, systemTypeInstance);
			if (o == null) o = AssetRegistry.Placeholder(path, systemTypeInstance);
			return o;
		}
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest();
			r.m_Asset = Load(path, type);
			r.Complete();
			return r;
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			Object[] all = LoadAll(path, typeof(T));
			T[] r = new T[all.Length];
			for (int i = 0; i < r.Length; i++) r[i] = (T)all[i];
			return r;
		}
		// Every registered asset under the folder path that fits the type.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> r = new List<Object>();
			string prefix = AssetRegistry.Key(path);
			if (prefix.Length > 0) prefix += "/";
			foreach (string k in AssetRegistry.Keys())
				if (k.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
				{
					Object o = AssetRegistry.Find(k, systemTypeInstance);
					if (o != null) r.Add(o);
				}
			return r.ToArray();
		}
		// Inactive objects too, as the engine gives.
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return EngineCore.FindObjectsOfType(typeof(T), true).ConvertAll(o => (T)o).ToArray(); }
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_Bundle;
		public AssetBundle assetBundle { get { return m_Bundle; } }
	}

	// An asset bundle is a name; its assets resolve through AssetRegistry as "<bundle>/<asset>", then "<asset>".
	public class AssetBundle : Object
	{
		internal AssetBundle(string bundleName) { name = bundleName; }

		static string BundleName(string path)
		{
			string n = Path.GetFileName((path ?? "").Replace('\\', '/'));
			return n;
		}
		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
			return new AssetBundle(BundleName(path));
		}
		public static AssetBundle LoadFromMemory(byte[] binary) { return binary == null ? null : new AssetBundle(Named(binary)); }
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return Req(LoadFromMemory(binary)); }
		public static AssetBundle CreateFromFile(string path) { return LoadFromFile(path); }
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return LoadFromMemoryAsync(binary); }
		static AssetBundleCreateRequest Req(AssetBundle b) { AssetBundleCreateRequest r = new AssetBundleCreateRequest { m_Bundle = b }; r.Complete(); return r; }
		// A bundle made from bytes is named by a registered name when its text starts with "bundle:<name>".
		static string Named(byte[] data)
		{
			if (data.Length > 7 && Encoding.ASCII.GetString(data, 0, 7) == "bundle:")
			{
				int end = Array.IndexOf(data, (byte)'\n');
				return Encoding.UTF8.GetString(data, 7, (end < 0 ? data.Length : end) - 7).Trim();
			}
			return "";
		}

		string Qualified(string asset) { return string.IsNullOrEmpty(name) ? asset : name + "/" + asset; }
		public Object mainAsset { get { return LoadAsset(name, typeof(Object)); } }
		public Object Load(string assetName) { return LoadAsset(assetName, typeof(Object)); }
		public Object Load(string assetName, Type type) { return LoadAsset(assetName, type); }
		public Object LoadAsset(string assetName) { return LoadAsset(assetName, typeof(Object)); }
		public Object LoadAsset(string assetName, Type type)
		{
			Object o = AssetRegistry.Find(Qualified(assetName), type);
			if (o == null) o = AssetRegistry.Find(assetName, type);
			if (o == null) o = AssetRegistry.Placeholder(Qualified(assetName), type);
			return o;
		}
		public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
	}
}
