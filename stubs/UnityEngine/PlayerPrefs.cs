// Stand-in for the Unity engine: PlayerPrefs, kept in $HOME/.unity-standin/PlayerPrefs.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Int, float and string values by key. The file is read on first use (and again whenever
	/// HOME has changed) and rewritten after every change. A value read as another type than it
	/// was stored with gives the default, as in Unity.
	/// </summary>
	public static class PlayerPrefs
	{
		private class Entry
		{
			public char type; // 'i', 'f' or 's'
			public string value;
		}

		private static Dictionary<string, Entry> entries;
		private static List<string> order;
		private static string loadedFrom;
		private static string loadedStamp;

		private static string FilePath {
			get {
				string home = Environment.GetEnvironmentVariable("HOME");
				if (string.IsNullOrEmpty(home))
					home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				return Path.Combine(home, ".unity-standin", "PlayerPrefs.txt");
			}
		}

		/// <summary>Identifies the file's current contents cheaply, so a file changed or removed by someone else is read again.</summary>
		private static string Stamp(string path)
		{
			FileInfo f = new FileInfo(path);
			return f.Exists ? f.LastWriteTimeUtc.Ticks + ":" + f.Length : "none";
		}

		private static void Load()
		{
			string path = FilePath;
			string stamp = Stamp(path);
			if (entries != null && path == loadedFrom && stamp == loadedStamp)
				return;
			entries = new Dictionary<string, Entry>();
			order = new List<string>();
			loadedFrom = path;
			loadedStamp = stamp;
			if (stamp == "none")
				return;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8)) {
				string[] parts = line.Split('\t');
				if (parts.Length != 3 || parts[0].Length != 1 || "ifs".IndexOf(parts[0][0]) < 0)
					continue;
				Put(Unescape(parts[1]), parts[0][0], Unescape(parts[2]));
			}
		}

		private static void Put(string key, char type, string value)
		{
			if (!entries.ContainsKey(key))
				order.Add(key);
			entries[key] = new Entry { type = type, value = value };
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\' && i + 1 < s.Length) {
					char c = s[++i];
					b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				} else {
					b.Append(s[i]);
				}
			}
			return b.ToString();
		}

		private static void Write()
		{
			StringBuilder b = new StringBuilder();
			foreach (string key in order)
				b.Append(entries[key].type).Append('\t').Append(Escape(key)).Append('\t').Append(Escape(entries[key].value)).Append('\n');
			Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
			File.WriteAllText(loadedFrom, b.ToString(), new UTF8Encoding(false));
			loadedStamp = Stamp(loadedFrom);
		}

		private static void Set(string key, char type, string value)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			Load();
			Put(key, type, value);
			// Unity keeps changes in memory and writes them to disk only on Save or when the
			// application quits; here the whole file is rewritten on every set, so each call costs
			// a full write.
			Write();
		}

		private static Entry Get(string key, char type)
		{
			Load();
			Entry e;
			if (key != null && entries.TryGetValue(key, out e) && e.type == type)
				return e;
			return null;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			Entry e = Get(key, 'i');
			int v;
			return e != null && int.TryParse(e.value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			Entry e = Get(key, 'f');
			float v;
			return e != null && float.TryParse(e.value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static bool HasKey(string key)
		{
			Load();
			return key != null && entries.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			Load();
			entries.Clear();
			order.Clear();
			Write();
		}
	}
}
