// Stand-in for the Unity engine: Debug, Profiler and the small engine enums.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always true in this stub, whereas Unity gives false in a release (non-development)
		/// player.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Console.WriteLine(message); }
		/// <summary>
		/// The context argument is ignored here; Unity uses it to point at the object in the
		/// editor.
		/// </summary>
		public static void Log(object message, Object context) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
		public static void LogException(Exception exception, Object context) { Console.WriteLine("Exception: " + exception); }
	}

	public static class Profiler
	{
		// As in a non-development player, which has no memory profiling: 0.
		public static int GetRuntimeMemorySize(Object o) { return 0; }
	}

	// Unity 4.x order, so the values match the engine's.
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSave = 4,
		NotEditable = 8,
		HideAndDontSave = 13,
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
	}

	public enum FontStyle
	{
		Normal, Bold, Italic, BoldAndItalic
	}
}
