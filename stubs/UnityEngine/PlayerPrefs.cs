// Stand-in for Unity's PlayerPrefs: typed key/value store kept in <persistentDataPath>/playerprefs.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		private static readonly object sync = new object();
		private static Store store;
		private static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			WriteIndented = true,
			NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals
		};

		public static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		// Loaded at first use.
		private static Store data
		{
			get
			{
				if (store == null)
				{
					if (File.Exists(FilePath)) store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options);
					if (store == null) store = new Store();
				}
				return store;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key) { return GetString(key, ""); }

		// A key stored with another type reads as the default.
		public static int GetInt(string key, int defaultValue)
		{
			lock (sync) { int v; return data.Ints.TryGetValue(key, out v) ? v : defaultValue; }
		}

		public static float GetFloat(string key, float defaultValue)
		{
			lock (sync) { float v; return data.Floats.TryGetValue(key, out v) ? v : defaultValue; }
		}

		public static string GetString(string key, string defaultValue)
		{
			lock (sync) { string v; return data.Strings.TryGetValue(key, out v) ? v : defaultValue; }
		}

		public static void SetInt(string key, int value)
		{
			lock (sync) { remove(key); data.Ints[key] = value; }
		}

		public static void SetFloat(string key, float value)
		{
			lock (sync) { remove(key); data.Floats[key] = value; }
		}

		public static void SetString(string key, string value)
		{
			lock (sync) { remove(key); data.Strings[key] = value; }
		}

		public static bool HasKey(string key)
		{
			lock (sync) return data.Ints.ContainsKey(key) || data.Floats.ContainsKey(key) || data.Strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			lock (sync) remove(key);
		}

		public static void DeleteAll()
		{
			lock (sync) store = new Store();
		}

		/// <summary>
		/// Nothing reaches the file unless Save is called; Unity's PlayerPrefs also writes on
		/// application quit.
		/// </summary>
		public static void Save()
		{
			lock (sync)
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				string tmp = FilePath + ".tmp";
				File.WriteAllText(tmp, JsonSerializer.Serialize(data, options));
				File.Move(tmp, FilePath, true);
			}
		}

		private static void remove(string key)
		{
			data.Ints.Remove(key);
			data.Floats.Remove(key);
			data.Strings.Remove(key);
		}
	}
}
