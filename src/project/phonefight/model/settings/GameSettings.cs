using System;
using System.Collections;
using System.Globalization;

using com.nordevo.fw.unity.utils.parsing;

namespace com.nordevo.project.phonefight.model.settings
{
	/// <summary>
	/// Server-tunable game settings: a key/value table read through typed getters, saved as JSON
	/// by DbManager (settings.mob). A missing key reads as 0, or null for strings and objects.
	/// </summary>
	public class GameSettings
	{
		private Hashtable values = new Hashtable();

		public GameSettings()
		{
		}

		private IStringToObject jsonParser
		{
			get { return MainScene.Scene.JsonParser; }
		}

		public bool ContainsKey(string key)
		{
			return values.ContainsKey(key);
		}

		public object Get(string key)
		{
			return values[key];
		}

		public int GetInt(string key)
		{
			object v = values[key];
			return v == null ? 0 : Convert.ToInt32(v, CultureInfo.InvariantCulture);
		}

		public float GetFloat(string key)
		{
			object v = values[key];
			return v == null ? 0f : Convert.ToSingle(v, CultureInfo.InvariantCulture);
		}

		public double GetDouble(string key)
		{
			object v = values[key];
			return v == null ? 0.0 : Convert.ToDouble(v, CultureInfo.InvariantCulture);
		}

		public string GetString(string key)
		{
			return GetString(key, null);
		}

		public string GetString(string key, string defaultValue)
		{
			object v = values[key];
			return v == null ? defaultValue : Convert.ToString(v, CultureInfo.InvariantCulture);
		}

		public void Update(string key, object value)
		{
			values[key] = value;
		}

		/// <summary>
		/// Merges every entry of the table into the settings; keys not in the table are kept.
		/// </summary>
		public void Update(Hashtable ht)
		{
			foreach (DictionaryEntry entry in ht)
			{
				values[(string)entry.Key] = entry.Value;
			}
		}

		/// <summary>
		/// Stores the value only when the key is missing or holds a smaller number; true when it
		/// was stored.
		/// </summary>
		public bool UpdateIfGreater(string key, int value)
		{
			if (values.ContainsKey(key) && GetInt(key) >= value)
			{
				return false;
			}
			values[key] = value;
			return true;
		}

		public void UpdateIfNonExistent(string key, object value)
		{
			if (!values.ContainsKey(key))
			{
				values[key] = value;
			}
		}

		public string ToJson()
		{
			return jsonParser.EncodeHashtable(values);
		}

		/// <summary>
		/// Merges the decoded JSON object into the settings.
		/// </summary>
		public void FromJson(string json)
		{
			Update(jsonParser.DecodeToHashtable(json));
		}
	}
}
