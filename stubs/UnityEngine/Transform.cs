// Stand-in for the engine's Transform: parent/children hierarchy with local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only Self is declared here, while Unity's Space also has World = 0; Rotate treats any value
	/// other than Self as world space, so (Space)0 takes the world branch as World would in Unity.
	/// </summary>
	public enum Space { Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		public bool hasChanged { get; set; }

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_Parent)) return;
			for (Transform t = p; t != null; t = t.m_Parent) if (ReferenceEquals(t, this)) { Debug.LogError("SetParent: a transform cannot be parented under itself"); return; }
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
			else if (m_GameObject != null) m_GameObject.m_SceneHandle = SceneManagement.SceneManager.CreationSceneHandle();
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(ps.x != 0f ? ws.x / ps.x : ws.x, ps.y != 0f ? ws.y / ps.y : ws.y, ps.z != 0f ? ws.z / ps.z : ws.z);
			}
			hasChanged = true;
			if (m_GameObject != null) EngineCore.RefreshHierarchy(m_GameObject);
		}
		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }

		// Path "a/b/c" relative to this transform; ".." goes to the parent.
		public Transform Find(string n)
		{
			if (n == null) return null;
			if (n.Length == 0) return this;
			Transform cur = this;
			foreach (string part in n.Split('/'))
			{
				if (part == "..") { cur = cur.m_Parent; if (cur == null) return null; continue; }
				Transform next = null;
				foreach (Transform c in cur.m_Children) if (!c.m_Destroyed && c.name == part) { next = c; break; }
				// Unlike Unity's Transform.Find, which returns null when a path part names no
				// child, this stub creates the missing child, marked as a placeholder too, when
				// the current object is a placeholder, so later parts can also be created.
				if (next == null && cur.m_GameObject.m_IsPlaceholder && part.Length > 0)
				{
					// A blank placeholder grows the child asked of it.
					GameObject g = new GameObject(part);
					g.m_IsPlaceholder = true;
					g.m_Transform.SetParent(cur, false);
					next = g.m_Transform;
				}
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}
		public Transform FindChild(string n) { return Find(n); }
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; hasChanged = true; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value.normalized; hasChanged = true; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; hasChanged = true; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
			set { localPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
			set { localRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale; }
		}

		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return m_Parent != null ? m_Parent.localToWorldMatrix * local : local;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 r = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
			return m_Parent != null ? m_Parent.TransformPoint(r) : r;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = m_Parent != null ? m_Parent.InverseTransformPoint(p) : p;
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (l - m_LocalPosition);
			return new Vector3(m_LocalScale.x != 0f ? v.x / m_LocalScale.x : 0f, m_LocalScale.y != 0f ? v.y / m_LocalScale.y : 0f, m_LocalScale.z != 0f ? v.z / m_LocalScale.z : 0f);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		internal void SetParentRaw(Transform p)
		{
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
		}
		internal void CopyLocalFrom(Transform o) { m_LocalPosition = o.m_LocalPosition; m_LocalRotation = o.m_LocalRotation; m_LocalScale = o.m_LocalScale; }
	}
}
