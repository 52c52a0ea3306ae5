// Stand-in for the engine's legacy animation (Animation, AnimationState, AnimationClip, AnimationCurve): times advance, clip events fire, nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationCullingType { AlwaysAnimate = 0 }

	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public string stringParameter { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
		public SendMessageOptions messageOptions { get; set; } = SendMessageOptions.DontRequireReceiver;
	}

	public sealed class AnimationClip : Motion
	{
		readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
		public AnimationClip() { }
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
		internal List<AnimationEvent> EventList { get { return m_Events; } }
		internal override Object CloneAsset()
		{
			AnimationClip c = (AnimationClip)base.CloneAsset();
			typeof(AnimationClip).GetField("m_Events", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(c, new List<AnimationEvent>(m_Events));
			return c;
		}
	}

	public class Motion : Object { }

	public sealed class AnimationState
	{
		internal Animation m_Owner;
		internal bool m_Enabled;
		float m_Time;
		internal AnimationState(Animation owner, AnimationClip clip, string name) { m_Owner = owner; this.clip = clip; this.name = name; speed = 1f; weight = 1f; }

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public float weight { get; set; }
		public float speed { get; set; }
		public int layer { get; set; }
		WrapMode m_WrapMode;
		bool m_WrapSet;
		public WrapMode wrapMode
		{
			get { if (m_WrapSet) return m_WrapMode; WrapMode w = clip != null ? clip.wrapMode : WrapMode.Default; return w == WrapMode.Default && m_Owner != null ? m_Owner.wrapMode : w; }
			set { m_WrapMode = value; m_WrapSet = true; }
		}
		public float time { get { return m_Time; } set { m_Time = value; } }
		public float length { get { return clip != null ? clip.length : 0f; } }

		// Advances the time; returns false when a non-looping state has run out.
		internal bool Advance(float dt, GameObject go)
		{
			float before = m_Time;
			m_Time += dt * speed;
			float len = length;
			if (clip != null && go != null)
				foreach (AnimationEvent e in clip.EventList.ToArray())
					if ((dt * speed >= 0f ? (e.time > before || (before == 0f && e.time == 0f)) && e.time <= m_Time : e.time < before && e.time >= m_Time))
					{
						// The argument is the first parameter that is set, in this order: object
						// reference, any non-null string, non-zero int, non-zero float, else the
						// event itself; Unity instead passes the parameter that matches the
						// receiving method's signature.
						object arg = e.objectReferenceParameter != null ? e.objectReferenceParameter : (object)(e.stringParameter ?? (e.intParameter != 0 ? (object)e.intParameter : e.floatParameter != 0f ? (object)e.floatParameter : null));
						if (arg == null) arg = e;
						go.SendMessage(e.functionName, arg, e.messageOptions);
					}
			WrapMode w = wrapMode;
			if (len <= 0f) return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever;
			// PingPong wraps back to the start like Loop, so the time never runs backwards, unlike
			// Unity, which plays the clip back and forth.
			if (w == WrapMode.Loop || w == WrapMode.PingPong) { if (m_Time >= len) m_Time %= len; return true; }
			if (w == WrapMode.ClampForever) { if (m_Time > len) m_Time = len; return true; }
			return m_Time < len && m_Time >= 0f;
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		List<string> m_Queue = new List<string>();

		internal override void EngineAfterCopy(Component source)
		{
			Animation src = (Animation)source;
			m_States = new List<AnimationState>();
			foreach (AnimationState s in src.m_States)
			{
				AnimationState n = new AnimationState(this, s.clip, s.name) { speed = s.speed, layer = s.layer, weight = s.weight };
				n.m_Enabled = s.m_Enabled; n.time = s.time;
				m_States.Add(n);
			}
			m_Queue = new List<string>(src.m_Queue);
		}

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public AnimationCullingType cullingType { get; set; }

		AnimationState Find(string n) { foreach (AnimationState s in m_States) if (s.name == n) return s; return null; }
		AnimationState StateFor(AnimationClip c)
		{
			foreach (AnimationState s in m_States) if (ReferenceEquals(s.clip, c)) return s;
			AnimationState ns = new AnimationState(this, c, c.name);
			m_States.Add(ns);
			return ns;
		}

		// A blank part (placeholder) holds a blank clip of each name asked of it, as its prefab's animation would.
		public AnimationState this[string name] { get { return Find(name) ?? (gameObject.m_IsPlaceholder ? StateFor(new AnimationClip { name = name }) : null); } }
		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
		public int GetClipCount() { return m_States.Count; }
		public AnimationClip GetClip(string name) { AnimationState s = Find(name); return s != null ? s.clip : null; }
		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			AnimationState s = Find(newName);
			if (s != null) m_States.Remove(s);
			m_States.Add(new AnimationState(this, clip, newName));
		}
		public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); }

		public bool isPlaying { get { foreach (AnimationState s in m_States) if (s.m_Enabled) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = Find(name); return s != null && s.m_Enabled; }

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode)
		{
			if (clip == null) return false;
			return Start(StateFor(clip), mode);
		}
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = Find(animation);
			// A placeholder's animation plays the clip of the name asked of it, as its prefab's would (the host's blank clip).
			if (m_GameObject != null && m_GameObject.m_IsPlaceholder && AssetRegistry.PlaysOnPlaceholder != null)
			{
				AnimationClip c = AssetRegistry.PlaysOnPlaceholder(this, animation);
				if (s == null && c != null) { AddClip(c, animation); s = Find(animation); }
			}
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			return Start(s, mode);
		}
		bool Start(AnimationState s, PlayMode mode)
		{
			foreach (AnimationState o in m_States)
				if (!ReferenceEquals(o, s) && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.m_Enabled = false; o.time = 0f; }
			if (!s.m_Enabled) s.time = s.speed < 0f ? s.length : 0f;
			s.m_Enabled = true;
			s.weight = 1f;
			return true;
		}
		/// <summary>
		/// Both CrossFade overloads switch at once with no blend and ignore fadeLength, whereas
		/// Unity fades the other states out over that time.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		/// <summary>
		/// Returns the named state itself and later plays it by name, unlike Unity, which makes a
		/// duplicate queued state and returns that copy.
		/// </summary>
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			AnimationState s = Find(animation);
			if (s == null) return null;
			if (queue == QueueMode.PlayNow || !isPlaying) Play(animation, mode);
			else m_Queue.Add(animation);
			return s;
		}

		public void Stop() { m_Queue.Clear(); foreach (AnimationState s in m_States) { s.m_Enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = Find(name); if (s != null) { s.m_Enabled = false; s.time = 0f; } }

		internal override bool EngineTicks { get { return true; } }
		internal override void EngineAttach()
		{
			if (clip != null) StateFor(clip);
			if (playAutomatically && clip != null && m_Enabled && m_GameObject.activeInHierarchy) Play();
			m_Shown = m_Enabled && m_GameObject.activeInHierarchy;
		}
		// Shown again (its object made active), it plays its clip again when it plays automatically; hidden, it stops.
		bool m_Shown;
		internal void Shown(bool active)
		{
			if (!active) Stop();
			else if (!m_Shown && m_Enabled && playAutomatically && clip != null) Play();
			m_Shown = active && m_Enabled;
		}
		internal override void EngineTick(float dt)
		{
			if (!m_Enabled) return;
			foreach (AnimationState s in m_States.ToArray())
			{
				if (!s.m_Enabled) continue;
				if (!s.Advance(dt, m_GameObject)) { s.m_Enabled = false; s.time = 0f; }
			}
			if (m_Queue.Count > 0 && !isPlaying) { string n = m_Queue[0]; m_Queue.RemoveAt(0); Play(n); }
		}
	}

	[Serializable]
	public struct Keyframe
	{
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	// Cubic Hermite curve over keyframes, with clamp/loop/ping-pong outside the keys.
	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> m_Keys = new List<Keyframe>();
		public AnimationCurve() { }

		public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
		public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
		public Keyframe[] keys { get { return m_Keys.ToArray(); } set { m_Keys = new List<Keyframe>(value ?? new Keyframe[0]); Sort(); } }
		void Sort() { m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); }

		public float Evaluate(float time)
		{
			int n = m_Keys.Count;
			if (n == 0) return 0f;
			if (n == 1) return m_Keys[0].value;
			float start = m_Keys[0].time, end = m_Keys[n - 1].time, len = end - start;
			if (time < start) time = Wrap(time, start, len, preWrapMode);
			else if (time > end) time = Wrap(time, start, len, postWrapMode);
			if (time <= start) return m_Keys[0].value;
			if (time >= end) return m_Keys[n - 1].value;
			int i = 0;
			while (i < n - 2 && time > m_Keys[i + 1].time) i++;
			Keyframe a = m_Keys[i], b = m_Keys[i + 1];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float t = (time - a.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f, h10 = t3 - 2f * t2 + t, h01 = -2f * t3 + 3f * t2, h11 = t3 - t2;
			return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
		}
		static float Wrap(float time, float start, float len, WrapMode mode)
		{
			if (len <= 0f) return start;
			if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, len);
			if (mode == WrapMode.PingPong) return start + Mathf.PingPong(time - start, len);
			return time;
		}
	}
}
