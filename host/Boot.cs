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
		static Assembly s_Game;
		static bool s_Registered;

		// Registers the scenes and the client settings, then loads the boot scene. log: print scene changes.
		public static void Start(string clientSettings, bool log)
		{
			s_Game = Assembly.Load("Game");
			if (!s_Registered)
			{
				s_Registered = true;
				AssetRegistry.RegisterScene(BootScene, () => Build(BootScene, Find("AppInit")));
				foreach (string name in SceneNames())
				{
					Type root = Find(name);
					AssetRegistry.RegisterScene(name, () => Build(name, root));
				}
				string last = "(start)";
				if (log) SceneManager.activeSceneChanged += (from, to) => { Console.WriteLine("[host] scene: " + last + " -> " + to.name); last = to.name; };
			}
			// settings/settings.cfg points the login at the server stand-in on this machine.
			AssetRegistry.RegisterText("settings/settings.cfg", clientSettings);
			SceneManager.LoadScene(BootScene);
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

		static Type Find(string name)
		{
			return s_Game.GetTypes().FirstOrDefault(t => t.Name == name && !t.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(t));
		}

		// A scene: one object holding the scene's root component, its references filled.
		static void Build(string name, Type root)
		{
			if (root == null) return;
			GameObject go = new GameObject(name);
			Fill(go.AddComponent(root), 0);
		}

		// Serialized references ([SerializeField] and public fields) that no asset fills get blank placeholders,
		// each a root object of the scene being built, as a reference to another object of the scene would be.
		public static void Fill(object owner, int depth)
		{
			if (owner == null || depth > 2) return;
			GameObject host = (owner as Component)?.gameObject;
			for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
					object cur = f.GetValue(owner);
					if (cur != null && !(cur is UnityEngine.Object o && o == null)) continue;
					object made = Placeholder(f.FieldType, f.Name, host, depth);
					if (made != null) f.SetValue(owner, made);
				}
			}
		}

		static object Placeholder(Type type, string name, GameObject host, int depth)
		{
			if (type == typeof(GameObject)) return Child(host, name);
			if (type == typeof(Transform)) return Child(host, name).transform;
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract || type.ContainsGenericParameters) return null;
				Component c = Child(host, name).AddComponent(type);
				if (type.Assembly == s_Game) Fill(c, depth + 1);
				return c;
			}
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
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

		static GameObject Child(GameObject host, string name)
		{
			return new GameObject(host != null ? host.name + "." + name : name);
		}
	}
}
