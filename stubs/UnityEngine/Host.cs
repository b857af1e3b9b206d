// Stand-in for the Unity engine: the host's part, what the engine's player drives and Unity itself
// doesn't offer. Only the player program (the start) and the tests call it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		// What each scene holds: scenes are not in the repo, so the player or a test builds their objects.
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		static readonly List<string> s_SceneOrder = new List<string>();

		public static float FrameSeconds { get { return Time.s_Step; } set { Time.s_Step = value; } }
		public static bool QuitRequested { get { return Application.s_Quit; } }

		internal static string SceneName(int index) { return index < s_SceneOrder.Count ? s_SceneOrder[index] : null; }
		static int SceneIndex(string name)
		{
			if (!s_SceneOrder.Contains(name)) s_SceneOrder.Add(name);
			return s_SceneOrder.IndexOf(name);
		}

		// Builds objects as a scene does: Awake runs once all of them are in place.
		public static void Build(Action build)
		{
			World.DeferAwake++;
			try { build(); }
			finally { World.DeferAwake--; }
			World.FlushAwake();
		}

		// Marks an object tree as a prefab (an asset): out of the scene, never updated, kept across loads.
		public static GameObject Prefab(GameObject go)
		{
			go.m_Asset = true;
			foreach (Transform child in go.transform) Prefab(child.gameObject);
			return go;
		}

		// Loads a scene at once (the first scene of a run).
		public static void LoadScene(string name)
		{
			Application.LoadLevel(name);
			DoLoad();
		}

		static void DoLoad()
		{
			string name = Application.s_PendingLevel;
			AsyncOperation op = Application.s_PendingOperation;
			Application.s_PendingLevel = null;
			Application.s_PendingOperation = null;
			foreach (GameObject go in World.Scene())
				if (go && go.transform.parent == null && !go.m_Keep) World.DestroyNow(go);
			Application.loadedLevelName = name;
			Application.loadedLevel = SceneIndex(name);
			Time.s_LevelLoadTime = Time.time;
			Action build;
			if (Scenes.TryGetValue(name, out build)) Build(build);
			if (op != null) op.isDone = true;
			Send("OnLevelWasLoaded", Application.loadedLevel);
		}

		// Sends a message to every component in the scene.
		public static void Send(string message, object arg)
		{
			foreach (Component c in Components(false))
				if (c) World.Call(c, message, arg);
		}

		static List<Component> Components(bool activeOnly)
		{
			var list = new List<Component>();
			foreach (GameObject go in World.Scene())
				if (!activeOnly || go.activeInHierarchy) list.AddRange(go.m_Components.Where(c => c && c.m_Awoken));
			return list;
		}

		static bool Live(Component c)
		{
			return c && c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled);
		}

		static void Each(List<Component> list, string message)
		{
			foreach (Component c in list)
				if (Live(c) && c.m_Started) World.Call(c, message, null);
		}

		public static void Frame()
		{
			float dt = Time.s_Step;
			Time.unscaledDeltaTime = dt;
			Time.realtimeSinceStartup += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;

			List<Component> all = Components(true);
			for (int guard = 0; guard < 10; guard++)
			{
				var toStart = all.Where(c => Live(c) && !c.m_Started).ToList();
				if (toStart.Count == 0) break;
				foreach (Component c in toStart)
					if (Live(c) && !c.m_Started) { c.m_Started = true; World.Call(c, "Start", null); }
				all = Components(true);
			}
			if (Time.timeScale > 0f) Each(all, "FixedUpdate");
			MouseMessages();
			Each(all, "Update");
			foreach (Component c in Components(false))
				if (c is MonoBehaviour && c) ((MonoBehaviour)c).Tick();
			Each(Components(true), "LateUpdate");
			Each(Components(true), "OnGUI");
			World.ProcessDestroy();
			EndInputFrame();
			if (Application.s_PendingLevel != null) DoLoad();
		}

		public static void Run(float seconds)
		{
			for (float t = 0f; t < seconds && !QuitRequested; t += Time.s_Step) Frame();
		}

		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			for (float t = 0f; t < maxSeconds && !QuitRequested; t += Time.s_Step)
			{
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		public static void Pause(bool paused) { Send("OnApplicationPause", paused); }

		// Between tests: an empty world, time at zero, settings read anew from their files.
		public static void Reset()
		{
			World.Clear();
			Scenes.Clear();
			s_SceneOrder.Clear();
			Time.timeScale = 1f;
			Time.time = Time.realtimeSinceStartup = Time.deltaTime = Time.s_LevelLoadTime = 0f;
			Time.frameCount = 0;
			Application.loadedLevelName = null;
			Application.s_PendingLevel = null;
			Application.s_Quit = false;
			PlayerPrefs.Forget();
			Resources.Forget();
			ResetInput();
		}

		static void MouseMessages() { }
		static void EndInputFrame() { }
		static void ResetInput() { }
	}
}
