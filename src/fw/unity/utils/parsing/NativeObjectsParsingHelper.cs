using System;
using System.Collections;

namespace com.nordevo.fw.unity.utils.parsing
{
	/// <summary>
	/// DateTime and TimeSpan to and from Hashtables of whole-number fields, which survive a JSON
	/// round trip exactly (numbers come back as double). Missing time fields read as 0.
	/// DateTime: year, month, day, hour, minute, second, millisecond, kind (DateTimeKind as int).
	/// TimeSpan: days, hours, minutes, seconds, milliseconds.
	/// </summary>
	public static class NativeObjectsParsingHelper
	{
		public static object FromDateTime(DateTime date)
		{
			Hashtable ht = new Hashtable();
			ht["year"] = date.Year;
			ht["month"] = date.Month;
			ht["day"] = date.Day;
			ht["hour"] = date.Hour;
			ht["minute"] = date.Minute;
			ht["second"] = date.Second;
			ht["millisecond"] = date.Millisecond;
			ht["kind"] = (int)date.Kind;
			return ht;
		}

		/// <summary>
		/// Sub-millisecond ticks are not kept.
		/// </summary>
		public static DateTime ToDateTime(Hashtable ht)
		{
			return new DateTime(
				GetInt(ht, "year"), GetInt(ht, "month"), GetInt(ht, "day"),
				GetInt(ht, "hour"), GetInt(ht, "minute"), GetInt(ht, "second"), GetInt(ht, "millisecond"),
				(DateTimeKind)GetInt(ht, "kind"));
		}

		public static object FromTimeSpan(TimeSpan span)
		{
			Hashtable ht = new Hashtable();
			ht["days"] = span.Days;
			ht["hours"] = span.Hours;
			ht["minutes"] = span.Minutes;
			ht["seconds"] = span.Seconds;
			ht["milliseconds"] = span.Milliseconds;
			return ht;
		}

		/// <summary>
		/// Fields may exceed their usual range, e.g. {"minutes": 90} is an hour and a half.
		/// </summary>
		public static TimeSpan ToTimeSpan(Hashtable ht)
		{
			return new TimeSpan(
				GetInt(ht, "days"), GetInt(ht, "hours"), GetInt(ht, "minutes"),
				GetInt(ht, "seconds"), GetInt(ht, "milliseconds"));
		}

		private static int GetInt(Hashtable ht, string key)
		{
			return ht[key] == null ? 0 : Convert.ToInt32(ht[key]);
		}
	}
}
