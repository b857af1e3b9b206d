// Stand-in for the Unity engine: immediate-mode GUI; nothing is drawn, a button answers the host's click, and the
// controls of the last OnGUI pass are kept for the host's screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		static GUISkin s_Skin;

		public static GUISkin skin
		{
			get { if (s_Skin == null) s_Skin = new GUISkin(); return s_Skin; }
			set { s_Skin = value; }
		}

		// The host's click of this frame (mouse released) in GUI space: y from the top.
		internal static bool Clicked(Rect position)
		{
			if (!Input.GetMouseButtonUp(0)) return false;
			Vector3 m = Input.mousePosition;
			return position.Contains(new Vector2(m.x, Screen.height - m.y));
		}

		// The controls of the OnGUI pass under way, and of the last one.
		internal static List<Host.GuiControl> s_Pass = new List<Host.GuiControl>(), s_Drawn = new List<Host.GuiControl>();

		static void Draw(string kind, Rect position, string text, float min = 0f, float max = 0f)
		{
			s_Pass.Add(new Host.GuiControl { Kind = kind, Text = text, Rect = position, Min = min, Max = max });
		}

		public static void Box(Rect position, string text) { Draw("box", position, text); }
		public static void Label(Rect position, string text, GUIStyle style) { Draw("label", position, text); }
		public static bool Button(Rect position, string text, GUIStyle style) { Draw("button", position, text); return Clicked(position); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { Draw("toggle", position, text); return Clicked(position) ? !value : value; }

		// A click on the slider sets the value at the click's x.
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Draw("slider", position, null, leftValue, rightValue);
			if (!Clicked(position) || position.width <= 0f) return value;
			float t = Mathf.Clamp01((Input.mousePosition.x - position.x) / position.width);
			return leftValue + (rightValue - leftValue) * t;
		}
	}

	// No layout cursor: labels draw nothing and buttons are never hit.
	public static class GUILayout
	{
		public static void Label(string text) { }
		public static bool Button(string text) { return false; }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle { alignment = TextAnchor.MiddleCenter };
		public GUIStyle textField = new GUIStyle();
	}

	public sealed class GUIStyle
	{
		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
		}

		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset padding = new RectOffset();

		// An estimate: a line is the font size high (13 when 0), a character half as wide; padding included.
		public Vector2 CalcSize(GUIContent content)
		{
			string text = content != null && content.text != null ? content.text : "";
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.TrimEnd('\r').Length);
			float size = fontSize > 0 ? fontSize : 13;
			return new Vector2(longest * size * 0.5f + padding.horizontal, lines.Length * size + padding.vertical);
		}
	}

	public sealed class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIContent
	{
		public string text;

		public GUIContent() { text = ""; }
		public GUIContent(string text) { this.text = text; }
	}

	public class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }

		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}
}
