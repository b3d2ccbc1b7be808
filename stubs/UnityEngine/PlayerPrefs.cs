// Stand-in for the Unity engine: PlayerPrefs (kept in a file under Application.persistentDataPath, loaded on first use).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static readonly object s_Lock = new object();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		// Line format: key TAB type(i/f/s) TAB value, with \, tab and newline escaped.
		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string k = Unescape(p[0]), v = Unescape(p[2]);
						s_Values[k] = p[1] == "i" ? (object)int.Parse(v, CultureInfo.InvariantCulture) : p[1] == "f" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
					}
				return s_Values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		static T Get<T>(string key, T defaultValue) { lock (s_Lock) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; } }
		static void Set(string key, object value) { lock (s_Lock) Values[key] = value; }

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (s_Lock) Values.Remove(key); }
		public static void DeleteAll() { lock (s_Lock) Values.Clear(); }

		/// <summary>
		/// Only this method writes the file; the Set, DeleteKey and DeleteAll calls change only the
		/// in-memory table, so anything not saved is lost once the table is forgotten or the
		/// process ends.
		/// </summary>
		public static void Save()
		{
			lock (s_Lock)
			{
				StringBuilder b = new StringBuilder();
				foreach (KeyValuePair<string, object> kv in Values)
				{
					string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
					string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
					b.Append(Escape(kv.Key)).Append('\t').Append(t).Append('\t').Append(Escape(v)).Append('\n');
				}
				File.WriteAllText(FilePath, b.ToString(), Encoding.UTF8);
			}
		}

		/// <summary>
		/// This member is not part of Unity's class. It drops the cached table so that the next
		/// access reads the file again, which discards unsaved changes.
		/// </summary>
		internal static void Forget() { lock (s_Lock) s_Values = null; }
	}
}
