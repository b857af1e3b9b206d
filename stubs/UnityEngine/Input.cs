// Stand-in for the Unity engine: device input, screen and the touch keyboard, as the host sets them.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began, Moved, Stationary, Ended, Canceled
	}

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		// Set by the host. Mouse position in screen pixels, y from the bottom.
		internal static Vector3 s_MousePosition;
		internal static readonly bool[] s_MouseDown = new bool[3];   // pressed this frame
		internal static readonly bool[] s_MouseUp = new bool[3];     // released this frame
		internal static readonly List<Touch> s_Touches = new List<Touch>();
		internal static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();   // released this frame

		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_MouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_MouseUp[button]; }

		public static int touchCount { get { return s_Touches.Count; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }

		public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

		// Between tests: no pointer, touch, key or open keyboard.
		internal static void Clear()
		{
			s_MousePosition = Vector3.zero;
			s_Touches.Clear();
			ResetFrame();
			TouchScreenKeyboard.s_Last = null;
		}

		// End of a frame: clears the this-frame flags, drops ended touches and makes moving ones stationary.
		internal static void ResetFrame()
		{
			for (int i = 0; i < 3; i++) { s_MouseDown[i] = false; s_MouseUp[i] = false; }
			s_KeysUp.Clear();
			s_Touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < s_Touches.Count; i++)
			{
				Touch t = s_Touches[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				s_Touches[i] = t;
			}
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		// Dots per inch of the display, for the Android display metrics.
		internal static float s_Dpi = 160f;
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0,
	}

	public sealed class TouchScreenKeyboard
	{
		// The keyboard opened last; the host types into it and closes it (done or wasCanceled, active false).
		internal static TouchScreenKeyboard s_Last;

		public static bool hideInput { get; set; }
		public static bool visible { get { return s_Last != null && s_Last.active; } }

		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; internal set; }
		public bool wasCanceled { get; internal set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline)
		{
			s_Last = new TouchScreenKeyboard { text = text ?? "", active = true };
			return s_Last;
		}
	}
}
