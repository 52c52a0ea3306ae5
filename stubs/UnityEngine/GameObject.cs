// Stand-in for the engine's GameObject: a named node holding components, active state, tag and layer.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{

	/// <summary>
	/// Imitates the engine's GameObject: a named node whose component list starts with its
	/// Transform, whose active state is checked up the parent chain, and whose lookups scan that
	/// list or recurse through child transforms. Objects created in a scene register with
	/// EngineCore; the others are marked as assets.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;        // prefab/asset held by the registry: not in any scene, no life cycle
		internal int m_SceneHandle;
		internal bool m_Building;       // being cloned: life cycle waits until the copy is complete
		internal bool m_IsPlaceholder;  // blank stand-in for an object no asset gives: it grows the components asked of it
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (inScene) EngineCore.RegisterGameObject(this); else m_IsAsset = true;
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		public bool CompareTag(string tag) { return m_Tag == tag; }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf) return false;
				Transform p = m_Transform.m_Parent;
				return p == null || p.m_GameObject.activeInHierarchy;
			}
		}
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			EngineCore.RefreshHierarchy(this);
		}

		public Component AddComponent(Type componentType) { return EngineCore.AddComponent(this, componentType); }
		public T AddComponent<T>() where T : Component { return (T)EngineCore.AddComponent(this, typeof(T)); }

		static bool Fits(Component c, Type type) { return !c.m_Destroyed && type.IsInstanceOfType(c); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (Fits(c, type)) return c;
			return Grown(type);
		}
		// The engine's base types that are never added themselves: a placeholder grows the usual concrete one.
		static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type> { { typeof(Collider), typeof(BoxCollider) }, { typeof(Renderer), typeof(MeshRenderer) } };
		/// <summary>
		/// Unlike Unity, where GetComponent and GetComponentInChildren give null when nothing
		/// matches, a placeholder here adds the requested component instead. Collider becomes
		/// BoxCollider and Renderer becomes MeshRenderer. This is skipped if AssetRegistry.Grows
		/// returns false.
		/// </summary>
		Component Grown(Type type)
		{
			if (s_Concrete.ContainsKey(type)) type = s_Concrete[type];
			if (!m_IsPlaceholder || m_Destroyed || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters || AssetRegistry.Grows?.Invoke(this, type) == false) return null;
			return AddComponent(type);
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { List<T> r = new List<T>(); GetComponents(r); return r.ToArray(); }
		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (Component c in m_Components) if (Fits(c, typeof(T))) results.Add((T)(object)c);
		}

		void CollectChildren(Type type, bool includeInactive, List<Component> into, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_Components) if (Fits(c, type)) { into.Add(c); if (firstOnly) return; }
			foreach (Transform ch in m_Transform.m_Children.ToArray())
			{
				ch.m_GameObject.CollectChildren(type, includeInactive, into, firstOnly);
				if (firstOnly && into.Count > 0) return;
			}
		}
		void CollectChildrenAll(Type type, bool includeInactive, List<Component> into)
		{
			if (!includeInactive && !m_ActiveSelf) return;
			foreach (Component c in m_Components) if (Fits(c, type)) into.Add(c);
			foreach (Transform ch in m_Transform.m_Children.ToArray()) ch.m_GameObject.CollectChildrenAll(type, includeInactive, into);
		}
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> r = new List<Component>();
			CollectChildren(type, includeInactive, r, true);
			return r.Count > 0 ? r[0] : Grown(type);
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> r = new List<Component>();
			if (includeInactive || activeInHierarchy) CollectChildrenAll(type, includeInactive, r);
			return r.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> r = new List<T>(); GetComponentsInChildren(includeInactive, r); return r.ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive)) results.Add((T)(object)c);
		}
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy) continue;
				Component c = t.m_GameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!EngineCore.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Find by name or by a path "a/b/c" from a root; only active objects, as in the engine.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.IndexOf('/') >= 0)
			{
				bool rooted = name[0] == '/';
				string path = rooted ? name.Substring(1) : name;
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				string rest = slash < 0 ? null : path.Substring(slash + 1);
				foreach (GameObject go in EngineCore.LiveObjects())
				{
					if (rooted && go.m_Transform.m_Parent != null) continue;
					if (go.name != first) continue;
					Transform t = rest == null ? go.m_Transform : go.m_Transform.Find(rest);
					if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
				}
				return null;
			}
			foreach (GameObject go in EngineCore.LiveObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineCore.LiveObjects()) if (go.m_Tag == tag && go.activeInHierarchy) return go;
			return null;
		}
	}
}
