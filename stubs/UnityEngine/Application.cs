// Stands in for the Unity engine (Application, Resources, TextAsset and PlayerPrefs kept in a file).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		public static RuntimePlatform platform = Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), true, out RuntimePlatform p) ? p : RuntimePlatform.Android;
		public static void LoadLevelAdditive(int index) { Engine.LoadScene(index); }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static GameObject s_holder;

		public static Object Load(string path) { return Load(path, null); }
		// text files beside the program come back as TextAsset; missing art answers a blank placeholder of the asked kind
		public static Object Load(string path, Type type)
		{
			string key = path + "|" + type;
			Object o;
			if (s_cache.TryGetValue(key, out o) && o) return o;
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			var files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
			// A text file is read only when no type is asked. In this stub, Load(path,
			// typeof(TextAsset)) gives an empty TextAsset, where Unity returns the file's text. A
			// missing asset gives a placeholder here, where Unity returns null.
			if (files.Length > 0 && type == null)
				o = new TextAsset { text = File.ReadAllText(files[0]) };
			else
			{
				if (type == null)
					type = path.Contains("Material") ? typeof(Material) : path.Contains("Prefab") ? typeof(GameObject) : typeof(Texture2D);
				if (type == typeof(GameObject))
				{
					if (!s_holder) { s_holder = new GameObject("Resources"); s_holder.SetActive(false); }
					var g = new GameObject(Path.GetFileName(path));
					g.transform.SetParentRaw(s_holder.transform);
					o = g;
				}
				else o = (Object)Activator.CreateInstance(type);
			}
			o.name = Path.GetFileName(path);
			return s_cache[key] = o;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_data;
		static string s_path;

		static Dictionary<string, string> Data()
		{
			var path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
			if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
			if (s_data != null && path == s_path) return s_data;
			s_path = path;
			s_data = new Dictionary<string, string>();
			if (File.Exists(path))
				foreach (var line in File.ReadAllLines(path))
				{
					int i = line.IndexOf('\t');
					if (i > 0) s_data[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
				}
			return s_data;
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		static void Set(string key, string v)
		{
			// Each change is written to the file at once; Unity writes PlayerPrefs on quit or on a
			// public PlayerPrefs.Save, which this stub keeps private.
			Data()[key] = v;
			Save();
		}
		static void Save()
		{
			var lines = new List<string>();
			foreach (var kv in Data()) lines.Add(Escape(kv.Key) + "\t" + Escape(kv.Value));
			File.WriteAllLines(s_path, lines);
		}
		public static int GetInt(string key, int def = 0) { string v; int r; return Data().TryGetValue(key, out v) && int.TryParse(v, out r) ? r : def; }
		public static void SetInt(string key, int v) { Set(key, v.ToString()); }
		public static string GetString(string key, string def = "") { string v; return Data().TryGetValue(key, out v) ? v : def; }
		public static void SetString(string key, string v) { Set(key, v ?? ""); }
	}
}
