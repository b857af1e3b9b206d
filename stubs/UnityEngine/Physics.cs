// Stand-in for the Unity engine: 2D colliders and the point picking of Physics2D.RaycastNonAlloc.
using System;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		// Whether the world point lies in this shape.
		internal virtual bool ContainsWorldPoint(Vector2 point) { return false; }

		// The world point in the collider's own space: position, rotation and lossyScale undone.
		internal Vector2 ToLocal(Vector2 point)
		{
			Transform t = transform;
			Quaternion r = t.rotation;
			Vector3 d = new Quaternion(-r.x, -r.y, -r.z, r.w) * ((Vector3)point - t.position);
			Vector3 s = t.lossyScale;
			return new Vector2(s.x != 0f ? d.x / s.x : float.PositiveInfinity, s.y != 0f ? d.y / s.y : float.PositiveInfinity);
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		Vector2 m_Size = new Vector2(1f, 1f);

		public Vector2 size { get { return m_Size; } set { m_Size = value; } }

		internal override bool ContainsWorldPoint(Vector2 point)
		{
			Vector2 p = ToLocal(point);
			return Math.Abs(p.x) <= m_Size.x * 0.5f && Math.Abs(p.y) <= m_Size.y * 0.5f;
		}
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		// Unity's default shape: a pentagon of radius 0.5.
		Vector2[] m_Points = { new Vector2(0f, 0.5f), new Vector2(-0.4755f, 0.1545f), new Vector2(-0.2939f, -0.4045f), new Vector2(0.2939f, -0.4045f), new Vector2(0.4755f, 0.1545f) };

		public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { m_Points = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }

		// Even-odd rule.
		internal override bool ContainsWorldPoint(Vector2 point)
		{
			Vector2 p = ToLocal(point);
			bool inside = false;
			for (int i = 0, j = m_Points.Length - 1; i < m_Points.Length; j = i++)
			{
				Vector2 a = m_Points[i], b = m_Points[j];
				if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
					inside = !inside;
			}
			return inside;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		// The game casts zero-length rays, so this tests the origin point: every enabled collider on an active
		// object whose layer is in the mask and whose shape holds the point is a hit, up to the buffer's size.
		public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
		{
			int count = 0;
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (count >= results.Length) break;
				if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (!c.ContainsWorldPoint(origin)) continue;
				results[count++] = new RaycastHit2D { collider = c };
			}
			return count;
		}
	}
}
