// Stand-in for the Unity engine: PlayerPrefs, kept in a plain text file (one "kind key=value" line each) that the
// host names; without a file they live in memory only.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static string path;
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>The file the values are kept in; setting it loads what the file holds.</summary>
		public static string FilePath
		{
			set { path = value; Reload(); }
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }

		/// <summary>
		/// Each Set call here rewrites the whole file at once when a path is set, while Unity keeps
		/// changes in memory until Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { values[key] = value; Save(); }
		public static void SetString(string key, string value) { values[key] = value ?? ""; Save(); }

		public static void Save()
		{
			if (path == null) return;
			var sb = new StringBuilder();
			foreach (var pair in values)
			{
				string kind = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				string text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : pair.Value.ToString();
				sb.Append(kind).Append(' ').Append(Escape(pair.Key)).Append('=').Append(Escape(text)).Append('\n');
			}
			File.WriteAllText(path, sb.ToString());
		}

		static void Reload()
		{
			values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				int space = line.IndexOf(' '), eq = line.IndexOf('=');
				if (space < 0 || eq < space) continue;
				string kind = line.Substring(0, space);
				string key = Unescape(line.Substring(space + 1, eq - space - 1));
				string text = Unescape(line.Substring(eq + 1));
				if (kind == "int" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
				else if (kind == "float" && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f;
				else if (kind == "string") values[key] = text;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("=", "\\e"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 'n' ? '\n' : c == 'e' ? '=' : c);
			}
			return sb.ToString();
		}
	}
}
