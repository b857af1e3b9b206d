// Stand-in for the Unity engine: PlayerPrefs, kept in a file under persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> s_Values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string[]> Values
		{
			get
			{
				if (s_Values == null)
					s_Values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string[]>();
				return s_Values;
			}
		}

		internal static void Forget() { s_Values = null; }

		static string Get(string key, string type)
		{
			string[] v;
			return Values.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
		}
		static void Set(string key, string type, string value) { Values[key] = new[] { type, value }; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, "i"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, "f"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "s") ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s", value); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		/// <summary>
		/// Writes the whole table as JSON only when called; Unity also writes prefs when the
		/// application quits, even without a call.
		/// </summary>
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
	}
}
