// Stand-in for the Unity engine: the Android Java bridge, answering off-device the calls the game makes
// (java.util.Locale for the language from this machine's culture, display metrics from Screen).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, which calls into a Java VM, this stub answers only a fixed set of Java
	/// classes, methods and fields off-device. It uses this machine's culture for the locale and
	/// Screen for display metrics, ignores constructor arguments, and throws
	/// InvalidOperationException for any other call.
	/// </summary>
	public class AndroidJavaObject
	{
		internal readonly string m_ClassName;
		internal readonly Dictionary<string, object> m_Fields = new Dictionary<string, object>();

		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = (className ?? "").Replace('/', '.');
		}

		public void Call(string methodName, params object[] args) { Answer(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return (T)Answer(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)AnswerStatic(methodName, args); }
		public T Get<T>(string fieldName) { return (T)Field(fieldName); }
		public T GetStatic<T>(string fieldName) { return (T)StaticField(fieldName); }

		object Field(string fieldName)
		{
			object v;
			if (m_Fields.TryGetValue(fieldName, out v)) return v;
			throw Missing("field " + fieldName);
		}

		object StaticField(string fieldName)
		{
			if (m_ClassName == "java.util.Locale" && fieldName == "US") return Locale("en");
			if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return new AndroidJavaObject("android.app.Activity");
			throw Missing("static field " + fieldName);
		}

		object AnswerStatic(string methodName, object[] args)
		{
			if (m_ClassName == "java.util.Locale" && methodName == "getDefault")
			{
				// With no language set (the invariant culture) a JVM defaults to English, as here.
				string language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
				return Locale(language == "iv" ? "en" : language);
			}
			throw Missing("static method " + methodName);
		}

		object Answer(string methodName, object[] args)
		{
			switch (m_ClassName + "." + methodName)
			{
				case "java.util.Locale.getLanguage":
					return m_Fields["language"];
				case "java.util.Locale.getDisplayLanguage":
					// Java names the language in the given locale's tongue; only English names are known here.
					return LanguageName((string)m_Fields["language"]);
				case "android.app.Activity.getWindowManager":
					return new AndroidJavaObject("android.view.WindowManager");
				case "android.view.WindowManager.getDefaultDisplay":
					return new AndroidJavaObject("android.view.Display");
				case "android.view.Display.getMetrics":
					AndroidJavaObject metrics = (AndroidJavaObject)args[0];
					metrics.m_Fields["widthPixels"] = Screen.width;
					metrics.m_Fields["heightPixels"] = Screen.height;
					metrics.m_Fields["xdpi"] = Screen.s_Dpi;
					metrics.m_Fields["ydpi"] = Screen.s_Dpi;
					return null;
			}
			throw Missing("method " + methodName);
		}

		static AndroidJavaObject Locale(string language)
		{
			var locale = new AndroidJavaObject("java.util.Locale");
			locale.m_Fields["language"] = language;
			return locale;
		}

		static string LanguageName(string code)
		{
			try { return CultureInfo.GetCultureInfo(code).EnglishName; }
			catch (CultureNotFoundException) { return code; }
		}

		Exception Missing(string what)
		{
			return new InvalidOperationException("AndroidJavaObject stand-in: " + m_ClassName + " has no " + what + " off-device");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
