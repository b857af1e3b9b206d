// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (Invoke, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, where the engine runs due Invoke calls and resumes coroutines every frame,
	/// here neither advances until MonoBehaviour.Tick is called.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken, m_Started;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public bool CompareTag(string t) { return m_GameObject.tag == t; }

		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Collider2D collider2D { get { return m_GameObject.collider2D; } }
		public Camera camera { get { return m_GameObject.camera; } }
		public AudioSource audio { get { return m_GameObject.audio; } }
		public ParticleSystem particleSystem { get { return m_GameObject.particleSystem; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_Awoken && gameObject.activeInHierarchy) World.Call(this, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal class Invocation { public string Method; public float At; }
		internal readonly List<Invocation> m_Invokes = new List<Invocation>();
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		public void Invoke(string methodName, float time) { m_Invokes.Add(new Invocation { Method = methodName, At = Time.time + time }); }
		public void CancelInvoke() { m_Invokes.Clear(); }
		public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(i => i.Method == methodName); }
		public bool IsInvoking(string methodName) { return m_Invokes.Any(i => i.Method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = (IEnumerator)World.Invoke(this, methodName, value, true);
			return StartCoroutine(routine, methodName);
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			var co = new Coroutine { Routine = routine, Method = methodName, Owner = this };
			m_Coroutines.Add(co);
			co.Step();
			return co;
		}
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in m_Coroutines.Where(c => c.Method == methodName).ToArray()) co.Stop();
		}
		public void StopAllCoroutines() { foreach (Coroutine co in m_Coroutines.ToArray()) co.Stop(); }

		// Runs the due invocations and resumes the coroutines whose wait is over.
		internal void Tick()
		{
			foreach (Invocation inv in m_Invokes.Where(i => i.At <= Time.time).ToArray())
			{
				if (!this) return;
				if (!m_Invokes.Contains(inv)) continue;
				m_Invokes.Remove(inv);
				World.Invoke(this, inv.Method, null, false);
			}
			foreach (Coroutine co in m_Coroutines.ToArray())
				if (this && !co.Done && co.Ready()) co.Step();
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator Routine;
		internal string Method;
		internal MonoBehaviour Owner;
		internal bool Done;
		object m_Wait;
		float m_WaitUntil;

		internal void Stop() { Done = true; Owner.m_Coroutines.Remove(this); }

		internal bool Ready()
		{
			if (m_Wait is WaitForSeconds) return Time.time >= m_WaitUntil;
			if (m_Wait is Coroutine) return ((Coroutine)m_Wait).Done;
			if (m_Wait is WWW) return ((WWW)m_Wait).isDone;
			if (m_Wait is AsyncOperation) return ((AsyncOperation)m_Wait).isDone;
			return true;
		}

		internal void Step()
		{
			bool more;
			try { more = Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { Stop(); return; }
			m_Wait = Routine.Current;
			if (m_Wait is WaitForSeconds) m_WaitUntil = Time.time + ((WaitForSeconds)m_Wait).m_Seconds;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
}
