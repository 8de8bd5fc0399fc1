/*
 * Tracks the number of days played in total and in a row, and stores both through the scene's
 * PPHelper. Launch loads the saved state, runs one check, then starts a ten-second timer that
 * repeats the check on the next frame; Destroy uses that timer, so Launch must run first. Each
 * check increases the total on a new day and extends or restarts the list of consecutive days,
 * dispatching a notification for whichever value changed.
 */
using System;
using System.Timers;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using com.nordevo.fw.unity;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.model.user {

	public class AssiduityManager : AbstractModel {
		
		public const string ON_CONSECUTIVE_DAYS_NUM_CHANGED = "ON_CONSECUTIVE_DAYS_NUM_CHANGED";
		public const string ON_TOTAL_PLAYING_DAYS_NUM_CHANGED = "ON_TOTAL_PLAYING_DAYS_NUM_CHANGED";
		
		public const string AssiduityManagerActorID = @"AssiduityManager";
		
		private Timer timer;
		private ElapsedEventHandler timerHandler;
		
		private bool isFirstDay = false;
		private int totPlayingDays;
		private DateTime lastPlayingDate;
		
		/// <summary>
		/// Dates of the current streak, oldest first; the last entry is the most recent playing
		/// day.
		/// </summary>
		private List<DateTime> consecutiveDays = new List<DateTime>();
		
		//---
		
		public AssiduityManager(string sceneID) : base(AssiduityManagerActorID, sceneID) {
			// The flag is true when the stored int equals 1.
			isFirstDay = Scene.PPHelper.GetIntSafe("MILMM_IS_FIRST_GAME_DAY", 2, 1) == 1;
		}
		
		public bool IsFirstDay {
			get {
				return isFirstDay;
			}
		}

		public void Launch() {
			loadFromDisk();
			
			check(null);
			
			//---
			timerHandler = new ElapsedEventHandler(onTimer);
			timer = new Timer( 10 * 1000 );
			timer.Elapsed += timerHandler;
			timer.Start();
			//---
		}
		
		public int ConsecutiveDaysNum { 
			get { 
				// One stored day gives a streak of 0; an empty list gives -1.
				return consecutiveDays.Count - 1; 
			} 
		}
		
		public int TotalPlayingDaysNum { 
			get { 
				return totPlayingDays; 
			} 
		}
		
		//----
		
		private void loadFromDisk() {
			// The key includes the scene ID, so each scene keeps its own streak.
			string days = Scene.PPHelper.GetStringSafe( "AssiduityManager_ConsecutiveDays_" + Scene.SceneID, 2, string.Empty );
			
			DebugUtils.Channel("debugAssiduity").LogError("AssiduityManager_ConsecutiveDays_ > " + days);
			
			List<string> ss = new List<string>(trimSplit(days));
			
			consecutiveDays = new List<DateTime>();
			foreach( string s in ss ) {
				consecutiveDays.Add( DateUtils.DateFromString(s) );
			}
			
			//--- total playing days
			
			totPlayingDays = Scene.PPHelper.GetIntSafe( "MILMM_TOTAL_PLAYING_DAYS", 2, 1 );
			
			// With no stored last date, now becomes the last playing date and the NewGameDay event
			// is sent at once.
			string lastPDate = Scene.PPHelper.GetStringSafe( "MILMM_LAST_PLAYING_DATE", 2, string.Empty );
			if (lastPDate == string.Empty) {
				lastPlayingDate = DateTime.UtcNow;
				Scene.PPHelper.SetStringSafe( "MILMM_LAST_PLAYING_DATE", DateUtils.DateToString(lastPlayingDate,false), 2 );
				Scene.PPHelper.Save();
				
				sendNewGameDayAnalytics();
			}
			else {
				lastPlayingDate = DateUtils.DateFromString( lastPDate );
			}
		}
		
		private void saveToDisk() {
			List<string> ss = new List<string>();
			foreach( DateTime d in consecutiveDays ) {
				ss.Add( DateUtils.DateToString( d, false ) );
			}
			Scene.PPHelper.SetStringSafe( "AssiduityManager_ConsecutiveDays_" + Scene.SceneID, ss.Count>0 ? String.Join(",", ss.ToArray()) : string.Empty, 2 );
			Scene.PPHelper.Save();
		}
		
		private string[] trimSplit( string s ) {
			Regex whiteSpace = new Regex(@"\s+");
			string trimmed = whiteSpace.Replace(s, string.Empty);
			// Example: " a , ,b" becomes "a,,b" and splits into a and b, because empty entries are
			// dropped.
			return trimmed.Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);
		}
		
		//---
		
		private void onTimer (object source, ElapsedEventArgs e) {
			Scene.Framer.DeferCallForNextFrame( check );
		}
		
		//--- analytics
		
		private void sendNewGameDayAnalytics() {
			Hashtable dim = new Hashtable();
			dim.Add("TotDaysNum", totPlayingDays);
			
			Scene.AnalyticsManager.ProcessSimpleEvent("NewGameDay",false,dim);
		}
		
		//--- check ----
		
		private void check(Notif n) {
			DateTime lastDateInList = 
				consecutiveDays.Count>0 ? 
				consecutiveDays[consecutiveDays.Count-1] : 
				DateTime.MinValue;
			
			// Runs at most once per day, since lastPlayingDate is moved to now and saved.
			if (!DateUtils.IsToday(lastPlayingDate)) {
				totPlayingDays++;
				Scene.PPHelper.SetIntSafe("MILMM_TOTAL_PLAYING_DAYS", totPlayingDays, 2);
				
				lastPlayingDate = DateTime.UtcNow;
				Scene.PPHelper.SetStringSafe( "MILMM_LAST_PLAYING_DATE", DateUtils.DateToString(lastPlayingDate,false), 2 );
				Scene.PPHelper.Save();

				sendNewGameDayAnalytics();
				
				DispatchNotif( new Notif(ON_TOTAL_PLAYING_DAYS_NUM_CHANGED ) );
			}
			
			// Today is already in the streak, so nothing below needs to change.
			if ( DateUtils.IsToday(lastDateInList) ) {
				return;
			}
			
			// The flag clears on the first check that finds an earlier day already in the list.
			if (consecutiveDays.Count > 0 && isFirstDay) {
				isFirstDay = false;
				Scene.PPHelper.SetIntSafe("MILMM_IS_FIRST_GAME_DAY",0, 2);
				Scene.PPHelper.Save();
			}

			// Example: the list holds Mon and Tue; a check on Wed appends Wed (ConsecutiveDaysNum
			// 2), while a check on Fri resets the list to just Fri (0).
			if ( 
				lastDateInList == DateTime.MinValue || 
				DateUtils.IsYesterday( lastDateInList )
			) {
				consecutiveDays.Add( DateTime.UtcNow );
			} else {
				// reset
				consecutiveDays = new List<DateTime>();
				consecutiveDays.Add( DateTime.UtcNow );
			}
			
			// Saved and announced only when the list actually changed.
			saveToDisk();
			DispatchNotif( new Notif(ON_CONSECUTIVE_DAYS_NUM_CHANGED) );
		}
		
		//---
		
		public override void Destroy() {
			timer.Elapsed -= timerHandler; 
			timer.Stop(); 
			timer.Dispose();
			base.Destroy();
		}

	}
}
