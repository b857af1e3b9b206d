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
			GUI.s_Pass = new List<GuiControl>();
			Each(Components(true), "OnGUI");
			GUI.s_Drawn = GUI.s_Pass;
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
			Time.s_Step = 1f / 30f;
			Time.time = Time.realtimeSinceStartup = Time.deltaTime = Time.s_LevelLoadTime = 0f;
			Time.frameCount = 0;
			Application.loadedLevelName = null;
			Application.s_PendingLevel = null;
			Application.s_Quit = false;
			PlayerPrefs.Forget();
			Resources.Forget();
			GUI.s_Drawn = new List<GuiControl>();
			ResetInput();
		}

		// Device input, the stand-in for the touch screen: a press and a release, each a frame, with one touch.
		public static void Click(Vector3 screenPoint)
		{
			Input.s_MousePosition = screenPoint;
			Input.s_MouseDown[0] = true;
			Input.s_Touches.Add(new Touch { position = screenPoint, phase = TouchPhase.Began });
			Frame();
			Input.s_MouseUp[0] = true;
			Input.s_Touches.Clear();
			Input.s_Touches.Add(new Touch { position = screenPoint, phase = TouchPhase.Ended });
			Frame();
		}

		// Clicks at the screen point where a camera that draws the object's layer shows it.
		public static bool ClickObject(GameObject go)
		{
			Vector3? point = ScreenPoint(go);
			if (point.HasValue) Click(point.Value);
			return point.HasValue;
		}

		public static Vector3? ScreenPoint(GameObject go)
		{
			Vector3 world = go.transform.position;
			foreach (Camera cam in Object.FindObjectsOfType<Camera>())
			{
				if (!cam.enabled || (cam.cullingMask & (1 << go.layer)) == 0) continue;
				Vector3 p = cam.transform.position;
				float halfH = cam.orthographicSize, halfW = cam.orthographicSize * cam.aspect;
				var screen = new Vector3(((world.x - p.x) / halfW + 1f) * 0.5f * Screen.width, ((world.y - p.y) / halfH + 1f) * 0.5f * Screen.height, 0f);
				if (screen.x >= 0 && screen.y >= 0 && screen.x <= Screen.width && screen.y <= Screen.height) return screen;
			}
			return null;
		}

		// A control that the last OnGUI pass drew (GUI space: y from the top); a slider keeps its range.
		public class GuiControl
		{
			public string Kind, Text;
			public Rect Rect;
			public float Min, Max;
		}

		public static IList<GuiControl> GuiControls { get { return GUI.s_Drawn.AsReadOnly(); } }

		static Vector3 ScreenPoint(Rect r, float x) { return new Vector3(x, Screen.height - (r.y + r.height / 2f), 0f); }

		// Clicks the GUI button or toggle that shows this text (newlines as " / ").
		public static bool ClickGui(string text)
		{
			GuiControl c = GUI.s_Drawn.FirstOrDefault(g => (g.Kind == "button" || g.Kind == "toggle") && g.Text != null && g.Text.Replace("\n", " / ") == text);
			if (c != null) Click(ScreenPoint(c.Rect, c.Rect.x + c.Rect.width / 2f));
			return c != null;
		}

		// Sets the GUI slider drawn last to a value of its range, with a click at that point.
		public static bool SetGuiSlider(float value)
		{
			GuiControl c = GUI.s_Drawn.LastOrDefault(g => g.Kind == "slider");
			if (c == null || c.Max == c.Min) return false;
			Click(ScreenPoint(c.Rect, Math.Min(c.Rect.x + c.Rect.width * Mathf.Clamp01((value - c.Min) / (c.Max - c.Min)), c.Rect.xMax - 0.001f)));
			return true;
		}

		public static void KeyUp(KeyCode key) { Input.s_KeysUp.Add(key); Frame(); }

		// Types into the touch keyboard opened last (a frame), then done closes it (another frame), as a device does.
		public static bool Type(string text, bool done)
		{
			TouchScreenKeyboard kb = TouchScreenKeyboard.s_Last;
			if (kb == null || !kb.active) return false;
			kb.text = text;
			Frame();
			if (done) { kb.done = true; kb.active = false; Frame(); }
			return true;
		}

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

		static Collider2D s_MouseTarget;

		// OnMouseDown / OnMouseDrag / OnMouseUp / OnMouseUpAsButton for the collider under the pointer.
		static void MouseMessages()
		{
			Camera cam = Camera.main ?? Object.FindObjectOfType<Camera>();
			if (cam == null) return;
			Vector2 point = cam.ScreenToWorldPoint(Input.mousePosition);
			Collider2D hit = Object.FindObjectsOfType<Collider2D>()
				.Where(c => c.enabled && c.ContainsWorldPoint(point)).OrderBy(c => c.transform.position.z).FirstOrDefault();
			if (Input.GetMouseButtonDown(0))
			{
				s_MouseTarget = hit;
				if (hit != null) hit.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			}
			else if (s_MouseTarget != null && Input.GetMouseButtonUp(0))
			{
				Collider2D target = s_MouseTarget;
				s_MouseTarget = null;
				target.gameObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				if (target == hit) target.gameObject.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
			}
			else if (s_MouseTarget != null && Input.touchCount > 0)
				s_MouseTarget.gameObject.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
		}

		// Drags from one screen point to another over a few frames.
		public static void Drag(Vector3 from, Vector3 to, int frames)
		{
			Input.s_MousePosition = from;
			Input.s_MouseDown[0] = true;
			Input.s_Touches.Add(new Touch { position = from, phase = TouchPhase.Began });
			Frame();
			for (int i = 1; i <= frames; i++)
			{
				Vector3 p = Vector3.Lerp(from, to, (float)i / frames);
				Input.s_Touches[0] = new Touch { position = p, deltaPosition = p - Input.s_MousePosition, deltaTime = Time.s_Step, phase = TouchPhase.Moved };
				Input.s_MousePosition = p;
				Frame();
			}
			Input.s_MouseUp[0] = true;
			Input.s_Touches[0] = new Touch { position = to, phase = TouchPhase.Ended };
			Frame();
		}

		// Two fingers move from a0, b0 to a1, b1 over a few frames (a pinch), then lift.
		public static void Pinch(Vector3 a0, Vector3 b0, Vector3 a1, Vector3 b1, int frames)
		{
			Input.s_Touches.Clear();
			Input.s_Touches.Add(new Touch { position = a0, phase = TouchPhase.Began });
			Input.s_Touches.Add(new Touch { position = b0, phase = TouchPhase.Began });
			Frame();
			for (int i = 1; i <= frames; i++)
			{
				Vector2 a = Vector3.Lerp(a0, a1, (float)i / frames), b = Vector3.Lerp(b0, b1, (float)i / frames);
				Input.s_Touches[0] = new Touch { position = a, deltaPosition = a - Input.s_Touches[0].position, deltaTime = Time.s_Step, phase = TouchPhase.Moved };
				Input.s_Touches[1] = new Touch { position = b, deltaPosition = b - Input.s_Touches[1].position, deltaTime = Time.s_Step, phase = TouchPhase.Moved };
				Frame();
			}
			Input.s_Touches[0] = new Touch { position = a1, phase = TouchPhase.Ended };
			Input.s_Touches[1] = new Touch { position = b1, phase = TouchPhase.Ended };
			Frame();
		}

		static void EndInputFrame() { Input.ResetFrame(); }
		static void ResetInput() { Input.Clear(); s_MouseTarget = null; Random.s_Rng = new System.Random(0); }
	}
}
