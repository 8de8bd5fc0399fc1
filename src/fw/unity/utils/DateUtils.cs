/*
 * Converts dates to and from strings in fixed invariant-culture formats and computes times around
 * a night window from 23:00 to 07:00 local time. Unspecified-kind dates are treated as UTC and
 * converted to local time for the night test and the day arithmetic. The result is returned in UTC
 * when the input was UTC or unspecified. IsToday and IsYesterday compare the given date's fields
 * with the current UTC date, without converting it.
 */
using System;
using System.Globalization;
using UnityEngine;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.utils
{
	public class DateUtils
	{
		#region public_interface
		private static int NIGHT_START_HOUR = 23;
		private static int NIGHT_END_HOUR   =  7;
		
		public static DateTime DateFromString(string s)
		{
			// Ten characters is the length of the date-only pattern; any other string must match
			// the date-and-time pattern exactly.
			if(s.Length == 10)
				return DateFromString(s, "yyyy-MM-dd");
			
			return DateFromString(s, "yyyy-MM-dd HH:mm:ss");
		}
    
	    public static DateTime DateFromString(string s, string format)
	    {
			// The invariant culture is used; a mismatch with the format throws
			// FormatException.
			return DateTime.ParseExact(s, format, CultureInfo.InvariantCulture);
	    }

		public static string DateToString(DateTime date, bool withHours)
		{
			return DateToString(date, withHours ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd");
		}
    	
		public static string DateToString(DateTime date)
		{
			return DateToString(date, true);
		}
		
	    public static string DateToString(DateTime date, string format)
	    {
	        return date.ToString(format, CultureInfo.InvariantCulture);
	    }
	
		public static bool IsToday(DateTime date)
		{
			DateTime today = DateTime.UtcNow;
			return date.Day == today.Day && date.Month == today.Month && date.Year == today.Year;
		}
	    
		public static bool IsYesterday(DateTime date)
		{
			DateTime yesterday = DateTime.UtcNow;
			yesterday = yesterday.AddDays(-1);
			return date.Day == yesterday.Day && date.Month == yesterday.Month && date.Year == yesterday.Year;
		}
		
		public static DateTime TomorrowMorningIfIsNight(DateTime date, int hour)
		{
			date = GetKindCheckedDate(date);
			DateTime localDate = date.Kind == DateTimeKind.Local ? date : date.ToLocalTime();
			
			// Outside the night window the input comes back unchanged; a negative hour yields
			// DateTime.MaxValue.
			if(!IsNight(localDate)) return date;
			if(hour < 0) return DateTime.MaxValue;
			
			DateTime result = new DateTime(localDate.Year, localDate.Month, localDate.Day, hour, 0, 0);
			// For example, with hour 9, local 23:30 gives 09:00 the next day, while local 02:00
			// gives 09:00 the same day because midnight has already passed.
			if(localDate.Hour >= NIGHT_START_HOUR) result = result.Add(TimeSpan.FromDays(1));
			result = new DateTime(result.Ticks, DateTimeKind.Local);	
			
			if(date.Kind == DateTimeKind.Utc) return result.ToUniversalTime();
			return result;
		}
		
		public static DateTime TomorrowMorningIfIsNight(DateTime date)
		{
		   return TomorrowMorningIfIsNight(date, 9);
		}
		
		public static DateTime TomorrowAtConsideringNight(DateTime date, int hour)
		{
			return TomorrowAt(date, hour);
		}
		
		public static DateTime TomorrowAt(DateTime date, int hour)
		{
			date = GetKindCheckedDate(date);
			DateTime localDate = date.Kind == DateTimeKind.Local ? date : date.ToLocalTime();
			
			DateTime result;
			// By day and before midnight the target is tomorrow, so hour 8 at local 15:00 gives
			// 08:00 the next day; at local 03:00 today's date at that hour is still ahead.
			if(!IsNight(localDate) || localDate.Hour >= NIGHT_START_HOUR)
			{
				// Take tomorrow
				result = localDate.Add(TimeSpan.FromDays(1));
				result = new DateTime(result.Year, result.Month, result.Day, hour, 0, 0);
			}
			else
			{
				// Take today
				result = new DateTime(localDate.Year, localDate.Month, localDate.Day, hour, 0, 0);
			}
			
			result = new DateTime(result.Ticks, DateTimeKind.Local);
			
			if(date.Kind == DateTimeKind.Utc) return result.ToUniversalTime();
			return result;
		}
		
		public static DateTime GetKindCheckedDate(DateTime date)
		{
			// Unspecified is read as UTC, which the callers then convert to local time.
			if(date.Kind == DateTimeKind.Unspecified)
			{
			   date = new DateTime(date.Ticks, DateTimeKind.Utc);
			}
			
			return date;
		}
		
		public static bool IsNight(DateTime date)
		{
			date = GetKindCheckedDate(date);
			DateTime localDate = date.Kind == DateTimeKind.Local ? date : date.ToLocalTime();
			
			if(localDate.Hour >= NIGHT_START_HOUR || localDate.Hour < NIGHT_END_HOUR)    	return true;
			
			return false;
		}
		
		public static DateTime NearestSecondUtcNow
		{
			get
			{
				 DateTime dt = DateTime.UtcNow;
				 // Rebuilding from the fields drops the sub-second ticks, and the result has
				 // Unspecified kind.
				 return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
			}
		}
		#endregion			
	}
}
