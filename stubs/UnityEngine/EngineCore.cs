// Stand-in for the engine's player core: object registry, reflective life cycle, coroutines, Invoke, Destroy, Instantiate, frame loop (EngineLoop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	// The host's frame loop: the only members no project file calls.
	public static class EngineLoop
	{
		// One frame of 1/targetFrameRate seconds (1/60 when unset).
		public static void Step() { Step(1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60)); }

		// One frame with the given (unscaled) delta time in seconds.
		public static void Step(float deltaTime) { EngineCore.Frame(deltaTime); }

		public static bool QuitRequested { get { return Application.s_QuitRequested; } }

		// A scene load is queued or a request is waiting for its answer.
		public static bool Busy { get { return SceneManager.IsLoading || WWW.s_Open > 0; } }

		// Waits up to the given milliseconds for the requests sent to be answered, so that a reply from this machine comes
		// within a frame or two however busy the machine is.
		public static void AwaitReplies(int milliseconds)
		{
			var sw = System.Diagnostics.Stopwatch.StartNew();
			while (WWW.s_Open > 0 && sw.ElapsedMilliseconds < milliseconds) System.Threading.Thread.Sleep(1);
		}
	}

	internal static class EngineCore
	{
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Component> s_Tickers = new List<Component>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();

		class InvokeEntry { public MonoBehaviour owner; public string method; public float due; public float rate; public bool dead; }

		// ---------- registry ----------
		internal static void RegisterGameObject(GameObject go)
		{
			go.m_SceneHandle = SceneManager.CreationSceneHandle();
			s_Objects.Add(go);
			if (s_Builds.Count > 0) { go.m_Building = true; s_Builds.Peek().Add(go); }
		}

		// A build (scene builder, prefab registration) holds back the life cycle of the objects it creates
		// until it is complete, as the engine does while loading a scene.
		static readonly Stack<List<GameObject>> s_Builds = new Stack<List<GameObject>>();
		internal static void BeginBuild() { s_Builds.Push(new List<GameObject>()); }
		internal static List<GameObject> EndBuild(bool asAsset)
		{
			List<GameObject> made = s_Builds.Pop();
			if (asAsset)
			{
				foreach (GameObject g in made) { g.m_Building = false; g.m_IsAsset = true; s_Objects.Remove(g); }
				return made;
			}
			if (s_Builds.Count > 0) { s_Builds.Peek().AddRange(made); return made; }
			foreach (GameObject g in made) g.m_Building = false;
			foreach (GameObject g in made)
				if (!g.m_Destroyed) foreach (Component c in g.m_Components.ToArray()) Attach(c);
			return made;
		}
		internal static List<GameObject> LiveObjects()
		{
			List<GameObject> r = new List<GameObject>(s_Objects.Count);
			foreach (GameObject g in s_Objects) if (!g.m_Destroyed && !g.m_IsAsset) r.Add(g);
			return r;
		}
		internal static List<Object> FindObjectsOfType(Type type, bool inactive = false)
		{
			List<Object> r = new List<Object>();
			foreach (GameObject g in LiveObjects())
			{
				if (!inactive && !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) { r.Add(g); continue; }
				foreach (Component c in g.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c);
			}
			return r;
		}

		// ---------- components ----------
		internal static Component AddComponent(GameObject go, Type type)
		{
			if (go == null || type == null) return null;
			if (type == typeof(Transform)) return go.m_Transform;
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent: '" + type.Name + "' is not a component that can be added");
				return null;
			}
			// Only RequireComponent is honoured here. DisallowMultipleComponent is not checked, so
			// a second such component gets added, whereas Unity refuses it with an error.
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && go.GetComponent(req) == null && !req.IsAbstract) AddComponent(go, req);
			bool blank = go.m_IsPlaceholder || (go.m_Components.Count == 1 && go.m_Transform.m_Parent == null && go.name == type.Name);
			Component c = CreateComponent(go, type);
			if (blank && AssetRegistry.BlankComponent != null) AssetRegistry.BlankComponent(c);
			Attach(c);
			return c;
		}
		static Component CreateComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (!IsStubType(type)) FillSerialized(c, type, 0);
			return c;
		}

		// The engine's serializer never leaves a serialised field of a serializable class, array, list or string
		// null on a new component: they start as new instances / empty.
		static void FillSerialized(object o, Type type, int depth)
		{
			// Stops after eight levels of nesting (depth 0 to 7). Unity's serializer goes ten
			// levels deep, so a serializable class nested eight or nine levels down stays null
			// here but is filled there.
			if (depth > 7) return;
			for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Inst))
				{
					if (f.IsStatic || f.IsLiteral || !Serialized(f) || f.GetValue(o) != null) continue;
					Type ft = f.FieldType;
					object v = null;
					if (ft == typeof(string)) v = "";
					else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
					else if (!ft.IsValueType && !typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					{
						v = Activator.CreateInstance(ft, true);
						FillSerialized(v, ft, depth + 1);
					}
					if (v != null) f.SetValue(o, v);
				}
		}
		static void Attach(Component c)
		{
			GameObject go = c.m_GameObject;
			if (go.m_IsAsset || go.m_Building) return;
			c.EngineAttach();
			if (c.EngineTicks) s_Tickers.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				s_Behaviours.Add(mb);
				RefreshBehaviour(mb);
			}
		}

		// ---------- life cycle ----------
		class TypeMethods { public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnGUI; }
		static readonly Dictionary<Type, TypeMethods> s_Methods = new Dictionary<Type, TypeMethods>();
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static MethodInfo FindMethod(Type type, string name, Type[] args)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo m = args == null ? FindByName(t, name) : t.GetMethod(name, Inst, null, args, null);
				if (m != null) return m;
			}
			return null;
		}
		static MethodInfo FindByName(Type t, string name)
		{
			foreach (MethodInfo m in t.GetMethods(Inst)) if (m.Name == name && !m.IsGenericMethodDefinition) return m;
			return null;
		}
		static TypeMethods MethodsOf(Type t)
		{
			TypeMethods tm;
			if (s_Methods.TryGetValue(t, out tm)) return tm;
			tm = new TypeMethods
			{
				Awake = FindMethod(t, "Awake", Type.EmptyTypes),
				OnEnable = FindMethod(t, "OnEnable", Type.EmptyTypes),
				Start = FindMethod(t, "Start", Type.EmptyTypes),
				Update = FindMethod(t, "Update", Type.EmptyTypes),
				LateUpdate = FindMethod(t, "LateUpdate", Type.EmptyTypes),
				FixedUpdate = FindMethod(t, "FixedUpdate", Type.EmptyTypes),
				OnDisable = FindMethod(t, "OnDisable", Type.EmptyTypes),
				OnDestroy = FindMethod(t, "OnDestroy", Type.EmptyTypes),
				OnApplicationQuit = FindMethod(t, "OnApplicationQuit", Type.EmptyTypes),
				OnGUI = FindMethod(t, "OnGUI", Type.EmptyTypes),
			};
			s_Methods[t] = tm;
			return tm;
		}
		static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			if (m == null) return null;
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
			catch (Exception e) { Debug.LogException(e, mb); }
			return null;
		}

		internal static void RefreshHierarchy(GameObject go)
		{
			if (go == null || go.m_Destroyed || go.m_IsAsset || go.m_Building) return;
			bool active = go.activeInHierarchy;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) RefreshBehaviour(mb);
			}
			// An object made inactive stops its coroutines and its animations (they start over when played again); made
			// active again, an animation that plays automatically plays its clip.
			foreach (Component c in go.m_Components) { MonoBehaviour mb = c as MonoBehaviour; if (mb != null && !active) StopAllCoroutines(mb); else if (c is Animation a) a.Shown(active); }
			foreach (Transform t in go.m_Transform.m_Children.ToArray()) RefreshHierarchy(t.m_GameObject);
		}

		internal static void RefreshBehaviour(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.m_Destroyed) return;
			GameObject go = mb.m_GameObject;
			if (go == null || go.m_Destroyed || go.m_IsAsset || go.m_Building) return;
			if (!go.activeInHierarchy)
			{
				if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Call(mb, MethodsOf(mb.GetType()).OnDisable, null); }
				return;
			}
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, MethodsOf(mb.GetType()).Awake, null);
				if (mb.m_Destroyed || !go.activeInHierarchy) return;
			}
			if (mb.m_Enabled && !mb.m_EnableCalled) { mb.m_EnableCalled = true; Call(mb, MethodsOf(mb.GetType()).OnEnable, null); }
			else if (!mb.m_Enabled && mb.m_EnableCalled) { mb.m_EnableCalled = false; Call(mb, MethodsOf(mb.GetType()).OnDisable, null); }
		}

		// ---------- messages ----------
		internal static bool SendMessageTo(GameObject go, string methodName, object value)
		{
			// Only a null or destroyed object is skipped, so an inactive object still gets the
			// message here. Unity sends no message to an inactive object.
			if (go == null || go.m_Destroyed) return false;
			bool any = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				MethodInfo m = MessageMethod(mb.GetType(), methodName, value);
				if (m == null) continue;
				any = true;
				object r = Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
				IEnumerator e = r as IEnumerator;
				if (e != null) StartCoroutine(mb, e, methodName);
			}
			return any;
		}
		static MethodInfo MessageMethod(Type type, string name, object value)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo none = null;
				foreach (MethodInfo m in t.GetMethods(Inst))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null : ps[0].ParameterType.IsInstanceOfType(value))) return m;
					if (ps.Length == 0) none = m;
				}
				if (none != null) return none;
			}
			return null;
		}
		internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string methodName, object value)
		{
			MethodInfo m = MessageMethod(mb.GetType(), methodName, value);
			if (m == null) return null;
			return Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
		}

		// ---------- coroutines ----------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy || owner.m_Destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}
		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in s_Coroutines) if (c.m_Owner == owner && ReferenceEquals(c.m_Routine, routine)) c.m_Done = true;
		}
		internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && ReferenceEquals(routine.m_Owner, owner)) routine.m_Done = true;
		}
		internal static void StopCoroutine(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in s_Coroutines) if (ReferenceEquals(c.m_Owner, owner) && c.m_MethodName == methodName) c.m_Done = true;
		}
		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Coroutines) if (ReferenceEquals(c.m_Owner, owner)) c.m_Done = true;
		}

		// Runs the coroutine until its next yield; a yielded IEnumerator runs nested at once.
		static void Advance(Coroutine c)
		{
			c.m_LastStepFrame = Time.frameCount;
			c.m_Wait = null;
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, c.m_Owner); c.m_Done = true; return; }
				if (c.m_Done) return;
				if (!moved)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0) { c.m_Done = true; return; }
					continue;
				}
				object cur = top.Current;
				IEnumerator nested = cur as IEnumerator;
				if (nested != null) { c.m_Stack.Push(nested); continue; }
				WaitForSeconds ws = cur as WaitForSeconds;
				if (ws != null) { c.m_Wait = new SecondsWait { until = Time.time + ws.m_Seconds }; return; }
				c.m_Wait = cur;
				return;
			}
		}
		class SecondsWait { public float until; }

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.m_Wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (c.m_LastStepFrame == Time.frameCount) return false;
			if (w == null) return true;
			SecondsWait sw = w as SecondsWait;
			if (sw != null) return Time.time >= sw.until;
			Coroutine other = w as Coroutine;
			if (other != null) return other.m_Done;
			AsyncOperation op = w as AsyncOperation;
			if (op != null) return op.isDone;
			WWW www = w as WWW;
			if (www != null) return www.isDone;
			// Any other yielded object resumes on the next frame's coroutine pass after Update, a
			// WaitForFixedUpdate included. Unity resumes WaitForFixedUpdate right after
			// FixedUpdate instead.
			return true;
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				MonoBehaviour o = c.m_Owner;
				if (o.m_Destroyed || o.m_GameObject == null || o.m_GameObject.m_Destroyed || !o.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
				if (Ready(c, endOfFrame)) Advance(c);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		// ---------- Invoke ----------
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			s_Invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in s_Invokes) if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method)) e.dead = true;
		}
		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.dead) continue;
				if (e.owner.m_Destroyed) { e.dead = true; continue; }
				if (Time.time < e.due) continue;
				if (e.rate >= 0f) e.due += Math.Max(e.rate, 0.0001f); else e.dead = true;
				if (!e.owner.m_GameObject.activeInHierarchy) continue;
				MethodInfo m = FindMethod(e.owner.GetType(), e.method, Type.EmptyTypes);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called."); e.dead = true; continue; }
				Call(e.owner, m, null);
			}
			s_Invokes.RemoveAll(e => e.dead);
		}

		// ---------- destroy ----------
		internal static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null)) return;
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
		}
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) { DestroyGameObject(go); return; }
			Transform tr = obj as Transform;
			if (tr != null) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			Component c = obj as Component;
			if (c != null) { DestroyComponent(c); if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c); return; }
			obj.m_Destroyed = true;
		}
		static void DestroyGameObject(GameObject go)
		{
			if (go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
			foreach (Transform ch in go.m_Transform.m_Children.ToArray()) DestroyGameObject(ch.m_GameObject);
			Transform p = go.m_Transform.m_Parent;
			if (p != null) p.m_Children.Remove(go.m_Transform);
			go.m_Transform.m_Parent = null;
			go.m_Transform.m_Destroyed = true;
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}
		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				TypeMethods tm = MethodsOf(mb.GetType());
				if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Call(mb, tm.OnDisable, null); }
				if (mb.m_Awoken) Call(mb, tm.OnDestroy, null);
				StopAllCoroutines(mb);
				CancelInvoke(mb, null);
				s_Behaviours.Remove(mb);
			}
			if (c.EngineTicks) s_Tickers.Remove(c);
			c.EngineDetach();
			c.m_Destroyed = true;
		}
		static void RunDestroys(bool all)
		{
			if (s_PendingDestroy.Count == 0) return;
			List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
			for (int i = s_PendingDestroy.Count - 1; i >= 0; i--)
				if (all || s_PendingDestroy[i].Value <= Time.time) { due.Add(s_PendingDestroy[i]); s_PendingDestroy.RemoveAt(i); }
			due.Reverse();
			foreach (var kv in due) DestroyNow(kv.Key);
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).m_GameObject;
			if (go == null) return;
			// Here the root of whatever object is given is kept across scene loads. Unity warns
			// that DontDestroyOnLoad works only for root objects or components on them.
			Transform root = go.m_Transform.root;
			root.m_GameObject.m_SceneHandle = SceneManager.DontDestroyHandle;
		}

		// Destroys every scene object of the given scene handle (scene change).
		internal static void DestroyScene(int handle)
		{
			foreach (GameObject g in LiveObjects())
				if (g.m_Transform.m_Parent == null && g.m_SceneHandle == handle) DestroyGameObject(g);
		}

		// ---------- Instantiate ----------
		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
		{
			if (ReferenceEquals(original, null) || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (srcGo == null && srcComp == null)
			{
				Object a = original.CloneAsset();
				a.name = original.name + "(Clone)";
				return a;
			}
			if (srcGo == null) srcGo = srcComp.m_GameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			GameObject copy = CloneTree(srcGo, map, made);
			foreach (GameObject g in made)
			{
				GameObject src = (GameObject)FindKey(map, g);
				for (int i = 0; i < g.m_Components.Count; i++) CopyFields(src.m_Components[i], g.m_Components[i], map);
			}
			copy.name = srcGo.name + "(Clone)";
			if (parent != null) copy.m_Transform.SetParentRaw(parent);
			if (pos.HasValue) { copy.m_Transform.position = pos.Value; copy.m_Transform.rotation = rot ?? Quaternion.identity; }
			else if (parent != null && worldSpace)
			{
				// Only world position and rotation are taken from the original here. Unity keeps
				// the original's world scale as well when instantiating in world space under a
				// parent.
				Transform s = srcGo.m_Transform;
				copy.m_Transform.position = s.position; copy.m_Transform.rotation = s.rotation;
			}
			int scene = parent != null ? parent.root.m_GameObject.m_SceneHandle : SceneManager.CreationSceneHandle();
			foreach (GameObject g in made)
			{
				g.m_IsAsset = false;
				g.m_SceneHandle = scene;
				s_Objects.Add(g);
			}
			if (s_Builds.Count > 0) { s_Builds.Peek().AddRange(made); return srcComp != null ? map[srcComp] : copy; }
			foreach (GameObject g in made) g.m_Building = false;
			foreach (GameObject g in made)
				foreach (Component c in g.m_Components.ToArray()) Attach(c);
			return srcComp != null ? map[srcComp] : copy;
		}
		static Object FindKey(Dictionary<Object, Object> map, Object value)
		{
			foreach (var kv in map) if (ReferenceEquals(kv.Value, value)) return kv.Key;
			return null;
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject g = new GameObject(src.name, false);
			g.m_IsAsset = false;
			g.m_Building = true;
			g.m_ActiveSelf = src.m_ActiveSelf;
			g.m_IsPlaceholder = src.m_IsPlaceholder;
			g.layer = src.layer; g.tag = src.tag; g.isStatic = src.isStatic; g.hideFlags = src.hideFlags;
			map[src] = g;
			map[src.m_Transform] = g.m_Transform;
			made.Add(g);
			g.m_Transform.CopyLocalFrom(src.m_Transform);
			foreach (Component c in src.m_Components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = g;
				g.m_Components.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in src.m_Transform.m_Children)
			{
				if (ch.m_Destroyed) continue;
				GameObject cc = CloneTree(ch.m_GameObject, map, made);
				cc.m_Transform.m_Parent = g.m_Transform;
				g.m_Transform.m_Children.Add(cc.m_Transform);
			}
			return g;
		}

		static bool IsStubType(Type t) { return t.Assembly == typeof(Object).Assembly; }
		static bool IsEngineBase(Type t) { return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(object); }

		// Copies what the engine serialises: public or [SerializeField] fields (stand-in components: all fields),
		// references into the copied hierarchy pointing at their copies.
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Transform) return;
			Behaviour sb = src as Behaviour;
			if (sb != null) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			for (Type t = src.GetType(); !IsEngineBase(t); t = t.BaseType)
			{
				bool all = IsStubType(t);
				foreach (FieldInfo f in t.GetFields(Inst))
				{
					if (f.IsStatic || f.IsLiteral) continue;
					if (!all && !Serialized(f)) continue;
					if (all && typeof(Delegate).IsAssignableFrom(f.FieldType)) { f.SetValue(dst, RemapDelegate((Delegate)f.GetValue(src), map)); continue; }
					f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, 0, all));
				}
			}
			dst.EngineAfterCopy(src);
		}
		// A handler bound to an object of the copied hierarchy is bound to its copy.
		static Delegate RemapDelegate(Delegate d, Dictionary<Object, Object> map)
		{
			if (d == null) return null;
			Delegate result = null;
			foreach (Delegate part in d.GetInvocationList())
			{
				Delegate n = part;
				Object target = part.Target as Object;
				Object mapped;
				if (!ReferenceEquals(target, null) && map.TryGetValue(target, out mapped))
				{
					try { n = Delegate.CreateDelegate(part.GetType(), mapped, part.Method); }
					catch (ArgumentException) { n = part; }
				}
				result = Delegate.Combine(result, n);
			}
			return result;
		}

		static bool Serialized(FieldInfo f)
		{
			if (((f.Attributes & FieldAttributes.NotSerialized) != 0) || f.IsInitOnly) return false;
			if (!f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null) return false;
			return SerializableType(f.FieldType);
		}
		static bool SerializableType(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			// Any value type counts as serialised here. Unity serialises a struct of the game's
			// only when it is marked [Serializable], so a copy made here can keep values that
			// Unity would reset.
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.IsInterface || t.IsAbstract) return false;
			return ((t.Attributes & TypeAttributes.Serializable) != 0) && !t.IsGenericType;
		}
		static object CloneValue(object v, Type declared, Dictionary<Object, Object> map, int depth, bool lenient)
		{
			// A null field is copied as null, and clones made here never go through
			// FillSerialized. So a null field of a serializable class stays null in the copy,
			// whereas Unity's serializer would give it a new instance.
			if (v == null) return null;
			Object uo = v as Object;
			if (!ReferenceEquals(uo, null)) { Object m; return map.TryGetValue(uo, out m) ? m : uo; }
			Type t = v.GetType();
			// (a serializable struct of the game's holds references too: copied as a class is)
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && !(t.IsSerializable && !IsStubType(t) && t.Assembly != typeof(object).Assembly)) return v;
			Delegate del = v as Delegate;
			if (del != null) return lenient ? RemapDelegate(del, map) : null;
			if (depth > 7) return lenient ? v : null;
			Array arr = v as Array;
			if (arr != null && arr.Rank == 1)
			{
				Array n = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) n.SetValue(CloneValue(arr.GetValue(i), t.GetElementType(), map, depth + 1, lenient), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				IList n = (IList)Activator.CreateInstance(t, src.Count);
				foreach (object o in src) n.Add(CloneValue(o, t.GetGenericArguments()[0], map, depth + 1, lenient));
				return n;
			}
			if (lenient)
			{
				IDictionary d = v as IDictionary;
				if (d != null && t.GetConstructor(Type.EmptyTypes) != null)
				{
					IDictionary n = (IDictionary)Activator.CreateInstance(t);
					foreach (DictionaryEntry e in d) n[e.Key] = CloneValue(e.Value, typeof(object), map, depth + 1, true);
					return n;
				}
				if (t.Assembly == typeof(object).Assembly || (t.Attributes & TypeAttributes.Serializable) == 0 || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return v;
			}
			else if (!SerializableType(t)) return null;
			object copy;
			try { copy = Activator.CreateInstance(t, true); }
			catch (Exception) { copy = RuntimeHelpers.GetUninitializedObject(t); }
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(Inst))
				{
					if (f.IsStatic || f.IsLiteral) continue;
					if (!lenient && !Serialized(f)) continue;
					f.SetValue(copy, CloneValue(f.GetValue(v), f.FieldType, map, depth + 1, lenient));
				}
			return copy;
		}

		// ---------- the frame ----------
		internal static void Frame(float dt)
		{
			{
				Time.Advance(dt);
				SceneManager.ProcessPending();
				RunStarts();
				while (Time.BeginFixedStep())
				{
					try
					{
						foreach (MonoBehaviour mb in s_Behaviours.ToArray())
							if (mb.m_Started && mb.m_EnableCalled && !mb.m_Destroyed) Call(mb, MethodsOf(mb.GetType()).FixedUpdate, null);
					}
					finally { Time.EndFixedStep(); }
				}
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (mb.m_Started && mb.m_EnableCalled && !mb.m_Destroyed) Call(mb, MethodsOf(mb.GetType()).Update, null);
				RunInvokes();
				RunCoroutines(false);
				foreach (Component c in s_Tickers.ToArray())
					if (!c.m_Destroyed && c.m_GameObject != null && c.m_GameObject.activeInHierarchy) c.EngineTick(Time.deltaTime);
				// After LateUpdate, OnGUI is called just once per frame here. Unity calls it once
				// for each GUI event, which means at least a layout and a repaint call every
				// frame.
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (mb.m_Started && mb.m_EnableCalled && !mb.m_Destroyed) Call(mb, MethodsOf(mb.GetType()).LateUpdate, null);
				// The immediate-mode GUI (drawn after the frame's updates; it draws nothing here).
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (mb.m_Started && mb.m_EnableCalled && !mb.m_Destroyed) Call(mb, MethodsOf(mb.GetType()).OnGUI, null);
				RunCoroutines(true);
				RunDestroys(false);
				PlayerPrefs.SaveIfDirty();
				if (Application.s_QuitRequested && !Application.s_QuitDone)
				{
					Application.s_QuitDone = true;
					foreach (MonoBehaviour mb in s_Behaviours.ToArray())
						if (!mb.m_Destroyed && mb.m_Awoken) Call(mb, MethodsOf(mb.GetType()).OnApplicationQuit, null);
					PlayerPrefs.Save();
				}
			}
		}
		static void RunStarts()
		{
			for (int guard = 0; guard < 16; guard++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started || !mb.m_EnableCalled || mb.m_Destroyed) continue;
					mb.m_Started = true; any = true;
					object r = Call(mb, MethodsOf(mb.GetType()).Start, null);
					IEnumerator e = r as IEnumerator;
					if (e != null && mb.m_GameObject.activeInHierarchy) StartCoroutine(mb, e, "Start");
				}
				if (!any) break;
			}
		}
	}
}
