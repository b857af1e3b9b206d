// Stand-in for the Unity engine: the base object, with Unity's "destroyed equals null".
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string m_Name = "";
		internal bool m_Destroyed;
		public HideFlags hideFlags;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
		/// <summary>
		/// This stub hashes by reference identity, whereas Unity returns the object's instance ID.
		/// </summary>
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) World.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj) World.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			if (go != null) go.transform.root.gameObject.m_Keep = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in World.Scene())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_Components)
					if (c && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return World.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return World.Clone(original, position, rotation); }
	}
}
