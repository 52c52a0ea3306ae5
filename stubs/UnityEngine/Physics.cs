// Stand-in for the engine's physics types (Collider, BoxCollider, Physics): they keep their values; ray casts test collider bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{

	public class Collider : Component
	{
		static readonly List<Collider> s_All = new List<Collider>();
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
		public Bounds bounds
		{
			get
			{
				Bounds lb = LocalBounds;
				Transform t = transform;
				Bounds wb = new Bounds(t.TransformPoint(lb.center), Vector3.zero);
				Vector3 e = lb.extents;
				for (int i = 0; i < 8; i++)
					wb.Encapsulate(t.TransformPoint(lb.center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
				return wb;
			}
		}
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float d;
			// The engine tests the collider's real shape; here the ray meets the world-axis box
			// around it, so a rotated box also catches hits near its corners.
			if (!m_Enabled || !bounds.IntersectRay(ray, out d) || d > maxDistance) return false;
			hitInfo.collider = this; hitInfo.distance = d;
			return true;
		}
		internal override void EngineAttach() { s_All.Add(this); }
		internal override void EngineDetach() { s_All.Remove(this); }
		internal static List<Collider> Live()
		{
			List<Collider> r = new List<Collider>();
			foreach (Collider c in s_All) if (!c.m_Destroyed && c.m_Enabled && c.m_GameObject.activeInHierarchy) r.Add(c);
			return r;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
	}

	public struct LayerMask
	{
		int m_Mask;
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }
	}

	public static class Physics
	{

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Collider.Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit h;
				if (c.Raycast(ray, out h, maxDistance)) hits.Add(h);
			}
			// The engine returns RaycastAll hits in no set order; here they are sorted nearest
			// first, and Raycast takes the first of them.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}
	}
}
