// Stands in for the engine's PlayerPrefs: int and string values kept in a file under
// Application.persistentDataPath (read at first use, written on each change and on Save).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";

		static Dictionary<string, object> s_values;
		static string s_loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (s_values == null || s_loadedFrom != path) {
					s_values = Load(path);
					s_loadedFrom = path;
				}
				return s_values;
			}
		}

		// One line a key: type letter, tab, key, tab, value (key and value escaped).
		static Dictionary<string, object> Load(string path)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (!File.Exists(path)) return values;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8)) {
				string[] parts = line.Split('\t');
				string key = Uri.UnescapeDataString(parts[1]);
				string text = Uri.UnescapeDataString(parts[2]);
				switch (parts[0]) {
				case "i": values[key] = int.Parse(text, CultureInfo.InvariantCulture); break;
				default: values[key] = text; break;
				}
			}
			return values;
		}

		public static void Save()
		{
			Dictionary<string, object> values = Values;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values) {
				string type = kv.Value is int ? "i" : "s";
				string text = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(text)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Every change is written to the file at once. The engine's PlayerPrefs keeps changes
			// in memory and writes them on Save or when the application quits.
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : "";
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key)) Save();
		}

		internal static void ResetCache()
		{
			s_values = null;
			s_loadedFrom = null;
		}
	}
}
