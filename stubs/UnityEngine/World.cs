// Stand-in for the Unity engine: the scene's object registry, message dispatch, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static int DeferAwake;
		static readonly List<Component> s_Deferred = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> s_ToDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

		internal static void Register(GameObject go) { Objects.Add(go); }
		internal static IEnumerable<GameObject> Scene() { return Objects.Where(g => g && !g.m_Asset).ToArray(); }

		internal static void Clear()
		{
			foreach (GameObject go in Objects) { go.m_Destroyed = true; foreach (Component c in go.m_Components) c.m_Destroyed = true; }
			Objects.Clear(); s_Deferred.Clear(); s_ToDestroy.Clear(); DeferAwake = 0;
		}

		// Message methods are found by name, private ones too, the most derived first.
		internal static MethodInfo Method(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (s_Methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethod);
			return s_Methods[key] = m;
		}

		internal static object Invoke(Component c, string name, object arg, bool wantRoutine)
		{
			MethodInfo m = arg != null ? Method(c.GetType(), name, 1) : null;
			if (m == null) m = Method(c.GetType(), name, 0);
			if (m == null && arg == null) m = Method(c.GetType(), name, 1);
			if (m == null) { if (wantRoutine) throw new MissingMethodException(c.GetType().Name, name); return null; }
			object[] args = m.GetParameters().Length == 0 ? null : new[] { arg ?? DefaultOf(m.GetParameters()[0].ParameterType) };
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException, c); return null; }
		}
		static object DefaultOf(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

		// Calls a message on a component; a method that returns IEnumerator runs as a coroutine.
		internal static bool Call(Component c, string name, object arg)
		{
			MethodInfo m = arg != null ? Method(c.GetType(), name, 1) : null;
			if (m == null) m = Method(c.GetType(), name, 0);
			if (m == null) return false;
			object result = Invoke(c, name, arg, false);
			if (result is IEnumerator && c is MonoBehaviour && c) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			return true;
		}

		internal static void Awaken(Component c)
		{
			if (c.m_Awoken || !c) return;
			if (DeferAwake > 0) { if (!s_Deferred.Contains(c)) s_Deferred.Add(c); return; }
			c.m_Awoken = true;
			Call(c, "Awake", null);
			if (c && (!(c is Behaviour) || ((Behaviour)c).enabled)) Call(c, "OnEnable", null);
		}

		internal static void FlushAwake()
		{
			if (DeferAwake > 0) return;
			foreach (Component c in s_Deferred.ToArray())
			{
				s_Deferred.Remove(c);
				if (c && !c.gameObject.m_Asset && c.gameObject.activeInHierarchy) Awaken(c);
			}
			s_Deferred.Clear();
		}

		internal static void OnBecameActive(GameObject go)
		{
			if (go.m_Asset) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!c.m_Awoken) Awaken(c);
				else if (!(c is Behaviour) || ((Behaviour)c).enabled) Call(c, "OnEnable", null);
			}
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf) OnBecameActive(child.gameObject);
		}

		internal static void OnBecameInactive(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
				if (c.m_Awoken && (!(c is Behaviour) || ((Behaviour)c).enabled)) Call(c, "OnDisable", null);
			}
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf) OnBecameInactive(child.gameObject);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_ToDestroy.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time.time + t : -1f));
		}

		// End of frame: destroys what Destroy scheduled and what is due.
		internal static void ProcessDestroy()
		{
			foreach (var kv in s_ToDestroy.ToArray())
				if (kv.Value < 0f || kv.Value <= Time.time)
				{
					s_ToDestroy.Remove(kv);
					if (kv.Key) DestroyNow(kv.Key);
				}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject) { DestroyObject((GameObject)obj); return; }
			var c = obj as Component;
			if (c == null) { obj.m_Destroyed = true; return; }
			// Destroying a Transform here destroys its whole GameObject, unlike Unity, which logs
			// an error and leaves the object and its Transform in place.
			if (c is Transform) { DestroyObject(c.gameObject); return; }
			DestroyComponent(c);
			c.gameObject.m_Components.Remove(c);
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			if (c.m_Awoken && !c.gameObject.m_Asset)
			{
				if (c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled)) Call(c, "OnDisable", null);
				Call(c, "OnDestroy", null);
			}
			if (c is MonoBehaviour) { ((MonoBehaviour)c).StopAllCoroutines(); ((MonoBehaviour)c).m_Invokes.Clear(); }
			c.m_Destroyed = true;
		}

		static void DestroyObject(GameObject go)
		{
			if (go.m_Destroyed) return;
			foreach (Transform child in go.transform) DestroyObject(child.gameObject);
			foreach (Component c in go.m_Components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
			go.transform.m_Destroyed = true;
			go.m_Destroyed = true;
			Transform p = go.transform.m_Parent;
			if (p != null) p.m_Children.Remove(go.transform);
			Objects.Remove(go);
		}

		// Instantiate: a deep copy of the hierarchy; references into the copied hierarchy point at the copies.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			// An object that is neither a GameObject nor a Component is returned as is, unlike
			// Unity, which makes a new copy of it, such as a material or a ScriptableObject.
			if (src == null) return original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(src, null, map);
			copy.name = src.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (copy.activeInHierarchy) OnBecameActive(copy);
			return original is GameObject ? (Object)copy : (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.transform.m_Parent = parent;
			if (parent != null) parent.m_Children.Add(go.transform);
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localScale = src.transform.localScale;
			go.transform.localRotation = src.transform.localRotation;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || !c) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = go;
				go.m_Components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			bool engine = from.GetType().Assembly == typeof(World).Assembly;
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					// Public fields with HideInInspector are skipped, unlike Unity, which still
					// serializes them, so a Unity copy keeps their values.
					bool serialized = engine || (f.IsPublic && f.GetCustomAttribute<HideInInspector>() == null) || f.GetCustomAttribute<SerializeField>() != null;
					if (!serialized) continue;
					object v = f.GetValue(from);
					f.SetValue(to, CopyValue(v, map, engine));
				}
			if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
		}

		static object CopyValue(object v, Dictionary<object, object> map, bool engine)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			object mapped;
			if (map.TryGetValue(v, out mapped)) return mapped;
			if (engine && v is Material) return new Material((Material)v);
			if (v is Object || v is Delegate) return v;
			if (v is Array)
			{
				var a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map, engine), i);
				return a;
			}
			Type type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v) list.Add(CopyValue(item, map, engine));
				return list;
			}
			// A field holding a class that is not serializable keeps the same reference in the
			// copy, unlike Unity, which does not serialize such a field, so the copy keeps the
			// value its own initializer gives.
			if (type.IsValueType || engine || !type.IsSerializable) return v;
			// As Unity's serializer: a class without a parameterless constructor is made without running one.
			object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				f.SetValue(copy, CopyValue(f.GetValue(v), map, engine));
			return copy;
		}
	}
}
