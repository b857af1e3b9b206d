// Stand-in for the Unity engine: the Transform hierarchy (rotation is kept but not composed into positions).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static float Inv(float f) { return f == 0f ? 0f : 1f / f; }

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.position + Mul(m_Parent.lossyScale, localPosition); }
			set
			{
				if (m_Parent == null) { localPosition = value; return; }
				Vector3 s = m_Parent.lossyScale;
				localPosition = Mul(value - m_Parent.position, new Vector3(Inv(s.x), Inv(s.y), Inv(s.z)));
			}
		}
		public Vector3 lossyScale { get { return m_Parent == null ? localScale : Mul(m_Parent.lossyScale, localScale); } }
		/// <summary>
		/// Gets and sets localRotation only, unlike Unity, where rotation is the world rotation
		/// combined with those of all parents.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }

		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (m_Parent == value) return;
				bool wasActive = gameObject.activeInHierarchy;
				Vector3 pos = position, scale = lossyScale;
				if (m_Parent != null) m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if (value != null) value.m_Children.Add(this);
				position = pos;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = Mul(scale, new Vector3(Inv(ps.x), Inv(ps.y), Inv(ps.z)));
				if (!wasActive && gameObject.activeInHierarchy) World.OnBecameActive(gameObject);
				else if (wasActive && !gameObject.activeInHierarchy) World.OnBecameInactive(gameObject);
			}
		}
		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public Transform GetChild(int index) { return m_Children[index]; }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.m_Children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		/// <summary>
		/// Moves along world axes, unlike Unity, whose default Space.Self moves along the object's
		/// rotated local axes.
		/// </summary>
		public void Translate(Vector3 translation) { position = position + translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
	}
}
