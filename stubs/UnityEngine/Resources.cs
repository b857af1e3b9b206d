// Stand-in for the Unity engine: Resources (data files from the game's Resources folder, blank
// placeholders for art, sound and prefabs, which are not in the repo), TextAsset and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_Bytes;
		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		// The Resources folder beside the built game.
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		static string FindFile(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
		}

		public static Object Load(string path)
		{
			string file = FindFile(path);
			// In this stub any matching file comes back as a TextAsset, whereas Unity gives the
			// asset in the type it was imported as.
			return file == null ? null : Load(path, typeof(TextAsset));
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			Object o;
			if (s_Loaded.TryGetValue(key, out o) && o) return o;
			string name = Path.GetFileName(path);
			if (type == typeof(TextAsset))
			{
				string file = FindFile(path);
				if (file == null) return null;
				o = new TextAsset { name = name, m_Bytes = File.ReadAllBytes(file) };
			}
			else o = Placeholder(type, name);
			return s_Loaded[key] = o;
		}

		// A sheet named like "x_3x1" holds 3 x 1 sprites.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			Match m = Regex.Match(path, @"_(\d+)x(\d+)$");
			int count = m.Success ? int.Parse(m.Groups[1].Value) * int.Parse(m.Groups[2].Value) : 1;
			return Enumerable.Range(0, count).Select(i => (T)Placeholder(typeof(T), Path.GetFileName(path) + "_" + i)).ToArray();
		}

		static Object Placeholder(Type type, string name)
		{
			Object o;
			if (type == typeof(GameObject))
			{
				var go = new GameObject(name);
				Host.Prefab(go);
				o = go;
			}
			else if (type == typeof(Texture2D)) o = new Texture2D(4, 4);
			else o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
		internal static void Forget() { s_Loaded.Clear(); }
	}

	// Reads file:// addresses (and plain paths) at once; there is no network.
	public class WWW : IDisposable
	{
		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
			try { bytes = File.ReadAllBytes(path); }
			catch (Exception e) { error = e.Message; }
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public void Dispose() { }
	}
}
