// Stand-in for the Unity engine: Time, Application (scene loading), AsyncOperation.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Step = 1f / 30f;
		internal static float s_LevelLoadTime;
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress is only 0 or 1 here, whereas Unity reports values in between while a scene
		/// loads.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public static class Application
	{
		internal static string s_PendingLevel;
		internal static AsyncOperation s_PendingOperation;
		internal static bool s_Quit;

		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }
		public static bool isPlaying { get { return true; } }

		// Setting: UNITY_PERSISTENT_DATA_PATH; by default a folder under the user's home.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "villa-game");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name) { s_PendingLevel = name; s_PendingOperation = null; }
		public static void LoadLevel(int index) { LoadLevel(Host.SceneName(index)); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			LoadLevel(name);
			return s_PendingOperation = new AsyncOperation();
		}

		public static bool HasProLicense() { return false; }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		/// <summary>
		/// Runs OnApplicationQuit and saves PlayerPrefs once, but unlike a built Unity player it
		/// does not end the process.
		/// </summary>
		public static void Quit()
		{
			if (s_Quit) return;
			foreach (GameObject go in World.Scene())
				foreach (Component c in go.m_Components.ToArray())
					if (c) World.Call(c, "OnApplicationQuit", null);
			PlayerPrefs.Save();
			s_Quit = true;
		}
	}
}
