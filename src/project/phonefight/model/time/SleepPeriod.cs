/*
 * Holds one sleep interval as an ID, a start and an optional end, and converts it to and from a
 * Hashtable or JSON through the scene's parser. When no end has been set, End is start plus the
 * game setting for the maximum sleep length in hours, so an open period still has a finite end.
 * The completion and elapsed properties all measure against End and the current UTC time rounded
 * to the second.
 */
using System;
using System.Collections;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;

namespace com.nordevo.project.phonefight.model.time {
	
	public class SleepPeriod : IJsonable {
		
		private DateTime start;
		private DateTime end = DateTime.MinValue;
		
		public String ID;
		
		public SleepPeriod (String id, DateTime start) {
			ID = id;
			this.start = start;
		}
		
		public SleepPeriod (String id, DateTime start, DateTime end) {
			ID = id;
			this.start = start;
			this.end = end;
		}
		
		public SleepPeriod (Hashtable json) {
			FromHashtable( json );
		}
		//---
		
		private static double _maxSleepDurationHours = -1; 
		
		public void UpdateWidthSleepPeriod(SleepPeriod sp) {
			start = sp.Start;
			end = sp.End;
		}
		
		//--- IJsonable ---
		
		private IStringToObject jsonParser { get { return MainScene.Scene.JsonParser; } }
		
		public String ToJson() {
			return jsonParser.EncodeHashtable( ToHashtable() );
		}
			
		public Boolean FromJson(String json) {
			return FromHashtable( jsonParser.DecodeToHashtable(json) );
		}
		
		public Hashtable ToHashtable() {
			Hashtable ht = new Hashtable();
			
			ht.Add( "ID", ID );
			ht.Add( "start", NativeObjectsParsingHelper.FromDateTime( start ) );
			ht.Add( "end", NativeObjectsParsingHelper.FromDateTime( end ) );
			
			return ht;
		}
		
		/// <summary>
		/// Returns false only for a null table; otherwise it overwrites the ID, start and end from
		/// their keys.
		/// </summary>
		public bool FromHashtable( Hashtable ht )
		{
			if ( ht==null ) { return false; }
			
			ID = (string) ht["ID"];
			start = NativeObjectsParsingHelper.ToDateTime( (Hashtable) ht["start"] );
			end = NativeObjectsParsingHelper.ToDateTime( (Hashtable) ht["end"] );
			
			return true;
		}	
		
		public string ToServerJson() {
			return ToJson();
		}
		
		//---
		
		
		public DateTime Start { 
			get { 
				return start; 
			} 
		}
		
		public DateTime End 
		{
			get {
				// Example: start 22:00, no end set and an 8 h maximum give End 06:00 the next day.
				if ( end!=DateTime.MinValue ) {
					return end;
				}
				
				return start.AddHours( maxSleepDurationHours );
			}
			set {
				end = value;
			}
		}
		
		public bool IsCompleted {
			get {
				return DateTime.Compare( DateUtils.NearestSecondUtcNow, End ) > 0;
			}
		}
		
		public TimeSpan ElapsedSleepTimeNow {
			get {
				// Counts up to now while the period is open and stops at End once it has passed.
				DateTime e = IsCompleted ? End : DateUtils.NearestSecondUtcNow;
				return e.Subtract( Start );
			}
		}
		
		public TimeSpan GetElapsedSleepTimeNowSince ( DateTime date ) {
			// Only the part after date counts: Start 10:00, date 12:00 and a past End of 14:00
			// give 2 h.
			DateTime start = DateTime.Compare( date, Start ) > 0 ? date : Start;			
				
			DateTime end = IsCompleted ? End : DateUtils.NearestSecondUtcNow;
			return end.Subtract( start );
			
		}
		
		public bool IsValid {
			get {
				// True once the period has started, that is, when Start is not in the future.
				return DateTime.Compare( Start, DateUtils.NearestSecondUtcNow ) <= 0;
			}
		}
		
		private double maxSleepDurationHours { 
			get {
				if (_maxSleepDurationHours > 0) {
					return _maxSleepDurationHours;
				}
				
				_maxSleepDurationHours = MainScene.Scene.DbManager.GameSettings.GetDouble("MaxSleepDurationInHours");
				return _maxSleepDurationHours;
			}
		}
	}

}
