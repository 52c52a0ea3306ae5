// Stand-in for the engine's base object, component and behaviour classes (UnityEngine.Object/Component/Behaviour).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The engine's HideFlags has further members whose bits add up to 61; only this combined value
	/// exists here.
	/// </summary>
	public enum HideFlags { HideAndDontSave = 61 }

	public class Object
	{
		static int s_NextId;
		readonly int m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextId);
		internal bool m_Destroyed;
		string m_Name = "";

		public HideFlags hideFlags { get; set; }

		public string name
		{
			get { return GetObjectName(); }
			set { SetObjectName(value); }
		}
		internal virtual string GetObjectName() { return m_Name; }
		internal virtual void SetObjectName(string value) { m_Name = value ?? ""; }

		// A destroyed object compares equal to null, as in the engine.
		static bool IsNullLike(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNullLike(x), yn = IsNullLike(y);
			if (xn && yn) return true;
			if (xn || yn) return false;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNullLike(exists); }
		public override bool Equals(object other) { if (ReferenceEquals(other, null)) return IsNullLike(this); Object o = other as Object; if (ReferenceEquals(o, null)) return false; return this == o; }
		public override int GetHashCode() { return m_InstanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Copy made by Instantiate for objects that are not GameObjects/Components (materials, textures...).
		internal virtual Object CloneAsset() { Object o = (Object)MemberwiseClone(); return o; }

		public static Object Instantiate(Object original) { return EngineCore.Instantiate(original, null, false, null, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)EngineCore.Instantiate(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)EngineCore.Instantiate(original, null, true, position, rotation); }

		public static void Destroy(Object obj) { EngineCore.Destroy(obj, 0f); }
		public static void DestroyObject(Object obj) { EngineCore.Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { EngineCore.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) { EngineCore.DontDestroyOnLoad(target); }

		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		// The array is of the asked type, as the engine's is, so callers may cast it (`as UIRoot[]`).
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> l = EngineCore.FindObjectsOfType(type);
			Object[] r = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, l.Count) : new Object[l.Count];
			for (int i = 0; i < l.Count; i++) r[i] = l[i];
			return r;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> l = EngineCore.FindObjectsOfType(typeof(T));
			T[] r = new T[l.Count];
			for (int i = 0; i < r.Length; i++) r[i] = (T)l[i];
			return r;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject != null ? m_GameObject.transform : null; } }
		internal override string GetObjectName() { return m_GameObject != null ? m_GameObject.name : base.GetObjectName(); }
		internal override void SetObjectName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetObjectName(value); }

		// Legacy shortcuts to sibling components.
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return m_GameObject.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }

		// Hooks for engine components that keep per-frame state (animation, audio, particles, cameras).
		internal virtual void EngineAttach() { }
		internal virtual void EngineDetach() { }
		internal virtual void EngineTick(float deltaTime) { }
		internal virtual bool EngineTicks { get { return false; } }
		internal virtual void EngineAfterCopy(Component source) { }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				EngineCore.RefreshBehaviour(this);
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
