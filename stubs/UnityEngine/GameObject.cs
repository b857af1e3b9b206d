// Stand-in for the Unity engine: GameObject, its components, activation and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_Keep;      // DontDestroyOnLoad
		internal bool m_Asset;     // a prefab or a loaded asset: not in the scene
		Transform m_Transform;

		/// <summary>
		/// Any string can be assigned as a tag in this stub, whereas Unity throws when the assigned
		/// tag is not defined in the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			World.Register(this);
			m_Transform = (Transform)AddComponent(typeof(Transform));
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && !m_Destroyed && (m_Transform == null || m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (!was && activeInHierarchy) World.OnBecameActive(this);
			else if (was && !activeInHierarchy) World.OnBecameInactive(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (!m_Asset && activeInHierarchy) World.Awaken(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (c && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return m_Components.Where(c => c && c is T).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in transform)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}
		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in transform) child.gameObject.CollectInChildren(list, includeInactive);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in m_Components.ToArray())
					if (c && World.Call(c, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in World.Scene().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
				{
					Transform t = root.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return World.Scene().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// A tag that is not defined simply matches nothing in this stub, so the search gives an
		/// empty array (and FindWithTag gives null), unlike Unity, which throws for an undefined
		/// tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return World.Scene().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}
}
