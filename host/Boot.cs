// The engine's part at start-up: scenes by name, blank placeholders for the references no asset fills, the boot scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public static class Boot
	{
		public const string BootScene = "Boot";
		// Scenes whose root component has another name than the scene.
		static readonly Dictionary<string, string> Roots = new Dictionary<string, string>
		{
			{ "SphereInfo", "SphrInfoScene" }, { "BuddyInfo", "BuddyInfoScene" }, { "CardInfo", "CardDetail" },
			{ "CardInve", "CardInventory" }, { "Fusion", "ExpFusion" }, { "FusionEv", "EvoFusion" },
			{ "FusionRe", "FusionResult" }, { "GachaRe", "GachaResult" }, { "ItemInve", "ItemInventory" },
			{ "TeamRm", "TeamRoom" }, { "Explore", "Explore_StageAction" },
		};
		static Assembly s_Game;
		static bool s_Registered;

		// Registers the scenes and the client settings, then loads the boot scene. log: print scene changes.
		public static void Start(string clientSettings, bool log)
		{
			Load();
			if (!s_Registered)
			{
				s_Registered = true;
				AssetRegistry.RegisterScene(BootScene, () => Fill(new GameObject(BootScene).AddComponent(Find("AppInit")), 0));
				foreach (string name in SceneNames())
				{
					Type root = Find(Roots.ContainsKey(name) ? Roots[name] : name);
					AssetRegistry.RegisterScene(name, () => Build(name, root));
				}
				string last = "(start)";
				if (log) SceneManager.activeSceneChanged += (from, to) => { Console.WriteLine("[host] scene: " + last + " -> " + to.name); last = to.name; };
			}
			// The game's own data files (001_ui/Resources, copied beside the host) answer Resources loads.
			AssetRegistry.ResourcesFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
			// A prefab nobody registered holds the game's component of its name (Cmn_Window01 -> CmnWindow01).
			AssetRegistry.PlaceholderPrefab = (path, root) =>
			{
				string name = path.Substring(path.LastIndexOf('/') + 1).Replace("_", "");
				Type t = s_Game.GetTypes().FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase) && !c.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(c));
				if (t != null) Fill(root.AddComponent(t), 0, true);
			};
			// settings/settings.cfg points the login at the server stand-in on this machine.
			AssetRegistry.RegisterText("settings/settings.cfg", clientSettings);
			SceneManager.LoadScene(BootScene);
		}

		// The player's part at the title: once the title is up, press its start button (it sends OnStartLogin).
		// True when pressed.
		public static bool PressStart()
		{
			Type title = Find("Title");
			var t = title == null ? null : UnityEngine.Object.FindObjectOfType(title) as MonoBehaviour;
			if (t == null || !(bool)title.GetProperty("IsInitialized").GetValue(t)) return false;
			t.SendMessage("OnStartLogin");
			return true;
		}

		// A returning player's device: its first download was done on an earlier run, as its saved flag says, and it
		// saved the uuid that holds the server stand-in's user (data/user.json).
		public static void FirstDownloadDone()
		{
			Load();
			MethodInfo enc = s_Game.GetType("AES2").GetMethod("EncryptRJ256");
			PlayerPrefs.SetInt((string)enc.Invoke(null, new object[] { "init_dl_complete" }), 1);
			PlayerPrefs.SetString((string)enc.Invoke(null, new object[] { "uuid" }), (string)enc.Invoke(null, new object[] { GameServer.GameState.ReturningDevice }));
		}

		// The names the game loads: SimpleSceneMgr's table, and every scene root class.
		static IEnumerable<string> SceneNames()
		{
			var names = new List<string>();
			FieldInfo table = s_Game.GetType("scene.SimpleSceneMgr")?.GetField("SCENE_NAME", BindingFlags.Public | BindingFlags.Static);
			if (table != null) names.AddRange((string[])table.GetValue(null));
			Type sceneBase = s_Game.GetType("SceneBaseBehaviour");
			if (sceneBase != null)
				names.AddRange(s_Game.GetTypes().Where(t => !t.IsAbstract && sceneBase.IsAssignableFrom(t) && t.Namespace == null).Select(t => t.Name));
			if (!names.Contains("Title")) names.Add("Title");
			return names.Distinct();
		}

		static void Load() { if (s_Game == null) s_Game = Assembly.Load("Game"); }

		static Type Find(string name)
		{
			return s_Game.GetTypes().FirstOrDefault(t => t.Name == name && !t.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(t));
		}

		// A scene: the UI root with its camera and anchors that every scene holds (kept across scenes once made),
		// the main camera, and one object holding the scene's root component, its references filled. A scene
		// loaded beside the running one brings its own UI root, its root object under that UI camera.
		static void Build(string name, Type root)
		{
			bool overlay = SceneManager.GetActiveScene().name != name;
			GameObject uiCamera = null;
			if (overlay || GameObject.Find("UI Root (2D)") == null)
			{
				GameObject uiRoot = new GameObject("UI Root (2D)");
				uiRoot.AddComponent<UIRoot>();
				uiCamera = new GameObject("Camera");
				uiCamera.transform.SetParent(uiRoot.transform, false);
				uiCamera.AddComponent<Camera>();
				uiCamera.AddComponent<UICamera>();
				foreach (FieldInfo f in s_Game.GetType("Global").GetFields().Where(f => f.Name.StartsWith("UI_ANCHOR_")))
				{
					GameObject anchor = new GameObject((string)f.GetValue(null));
					anchor.transform.SetParent(uiCamera.transform, false);
					anchor.AddComponent<UIAnchor>();
				}
			}
			if (GameObject.Find("Main Camera") == null)
			{
				GameObject main = new GameObject("Main Camera");
				main.tag = "MainCamera";
				main.AddComponent<Camera>();
			}
			if (root == null) return;
			GameObject go = new GameObject(name);
			AssetRegistry.MarkPlaceholder(go);
			if (overlay) go.transform.SetParent(uiCamera.transform, false);
			Fill(go.AddComponent(root), 0);
		}

		// Serialized references ([SerializeField] and public fields) that no asset fills get blank placeholders,
		// each a root object of the scene being built, as a reference to another object of the scene would be.
		public static void Fill(object owner, int depth, bool children = false)
		{
			if (owner == null || depth > 2) return;
			GameObject host = (owner as Component)?.gameObject;
			for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
					object cur = f.GetValue(owner);
					if (cur != null && !(cur is UnityEngine.Object o && o == null) && !(cur is Array a && a.Length == 0)) continue;
					object made = Placeholder(f.FieldType, f.Name, children ? host : null, host, depth);
					if (made != null) f.SetValue(owner, made);
				}
			}
		}

		// parent: where a made object goes (null: a root object named after its owner).
		static object Placeholder(Type type, string name, GameObject parent, GameObject owner, int depth)
		{
			if (type == typeof(GameObject)) return Child(parent, owner, name);
			if (type == typeof(Transform)) return Child(parent, owner, name).transform;
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract || type.ContainsGenericParameters) return null;
				Component c = Child(parent, owner, name).AddComponent(type);
				if (type.Assembly == s_Game) Fill(c, depth + 1, parent != null);
				return c;
			}
			if (type.IsArray)
			{
				// An array of objects holds one blank element, as a serialized list in a scene rarely is empty.
				Type e = type.GetElementType();
				object one = e == typeof(GameObject) || e == typeof(Transform) || typeof(Component).IsAssignableFrom(e) ? Placeholder(e, name + "[0]", parent, owner, depth) : null;
				Array a = Array.CreateInstance(e, one != null ? 1 : 0);
				if (one != null) a.SetValue(one, 0);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			if (typeof(UnityEngine.Object).IsAssignableFrom(type))
			{
				if (type == typeof(Texture2D)) return new Texture2D(1, 1);
				return type.GetConstructor(Type.EmptyTypes) != null && !type.IsAbstract ? Activator.CreateInstance(type) : null;
			}
			if (type.IsClass && type.Assembly == s_Game && type.IsSerializable && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object v = Activator.CreateInstance(type);
				Fill(v, depth + 1);
				return v;
			}
			return null;
		}

		static GameObject Child(GameObject parent, GameObject owner, string name)
		{
			GameObject go = new GameObject(parent == null && owner != null ? owner.name + "." + name : name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			AssetRegistry.MarkPlaceholder(go);
			return go;
		}
	}
}
