// Stand-in for the game engine's scripting API (UnityEngine): saved preferences, kept in memory and,
// once the host names a file (Engine.KeepPrefs), written there by Save, a key, type and value a line.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		private static string file;

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			values[key] = value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			values.Remove(key);
		}

		public static void DeleteAll()
		{
			values.Clear();
		}

		public static void Save()
		{
			if (file != null)
				File.WriteAllLines(file, values.Select(v => v.Key + "\t" + (v.Value is int ? "int" : v.Value is float ? "float" : "string") + "\t"
					+ (v.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(v.Value, CultureInfo.InvariantCulture))));
		}

		// The file Save writes from now on (none: memory only); what it holds is read in.
		internal static void Keep(string path)
		{
			file = path;
			if (path == null || !File.Exists(path))
				return;
			foreach (string[] line in File.ReadAllLines(path).Select(l => l.Split('\t', 3)).Where(l => l.Length == 3))
				values[line[0]] = line[1] == "int" ? int.Parse(line[2], CultureInfo.InvariantCulture)
					: line[1] == "float" ? float.Parse(line[2], CultureInfo.InvariantCulture) : (object)line[2];
		}
	}
}
