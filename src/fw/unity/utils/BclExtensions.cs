using System;
using System.Collections;
using System.Collections.Generic;

namespace com.nordevo.fw.unity.utils
{
	/// <summary>
	/// Conversions between the untyped collections the JSON parsers give and typed ones.
	/// </summary>
	public static class BclExtensions
	{
		/// <summary>
		/// Each element is cast to T, so a wrong element type throws.
		/// </summary>
		public static List<T> ToList<T>(this ArrayList list)
		{
			List<T> result = new List<T>(list.Count);
			foreach (object o in list)
			{
				result.Add((T)o);
			}
			return result;
		}

		public static Hashtable ToHashtable<K, V>(this Dictionary<K, V> dictionary)
		{
			Hashtable result = new Hashtable();
			foreach (KeyValuePair<K, V> pair in dictionary)
			{
				result[pair.Key] = pair.Value;
			}
			return result;
		}

		public static Dictionary<K, V> ToDictionary<K, V>(this Hashtable ht)
		{
			Dictionary<K, V> result = new Dictionary<K, V>();
			foreach (DictionaryEntry entry in ht)
			{
				result[(K)entry.Key] = (V)entry.Value;
			}
			return result;
		}

		/// <summary>
		/// A new list holding each element's Clone().
		/// </summary>
		public static List<T> Clone<T>(this List<T> list) where T : ICloneable
		{
			List<T> result = new List<T>(list.Count);
			foreach (T item in list)
			{
				result.Add((T)item.Clone());
			}
			return result;
		}

		public static string InjectVars(this string s, List<string> vars)
		{
			return StringUtils.InjectVars(s, vars.ToArray());
		}
	}
}
