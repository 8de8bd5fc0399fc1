/*
 * Keeps the game's clock. While awake, a one-second System.Timers timer schedules, for the next
 * frame, a refresh of every registered ITimeAware listener and an ON_SECOND notification. Each
 * listener's elapsed time runs from its start date, or the stored time origin, to now, minus the
 * sleep periods that overlap it. Sleep(true) opens a sleep period and stops the timer;
 * Sleep(false) closes it, adds it to each listener's cached periods, saves it and restarts the
 * timer. Every 150 frames, an open period longer than the maximum sleep length is closed, but only
 * after the player has been woken once.
 */
using System;
using System.Collections.Generic;
using com.nordevo.fw.unity;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.model.db;
using UnityEngine;
using System.Timers;

namespace com.nordevo.project.phonefight.model.time {
	public class TimeManager : AbstractModel {
		
		public const string ON_SECOND = "ON_SECOND";
		
		public const string TimeManagerActorID = @"TimeManager";
		
		/// <summary>
		/// Non-null exactly while sleeping; IsSleeping and the guard in Sleep depend on this.
		/// </summary>
		private SleepPeriod currentSleepPeriod;
		/// <summary>
		/// Current UTC time shared by all listener updates within one tick; getNow(true) refreshes
		/// it.
		/// </summary>
		private DateTime now = DateTime.MinValue;
		
		private List<ITimeAware> listeners;
		/// <summary>
		/// Per-listener sleep periods loaded from the db since the listener's start date; each wake
		/// appends the closed period.
		/// </summary>
		private Dictionary<ITimeAware, List<SleepPeriod>> sleepPeriodsByListener;
		/// <summary>
		/// Last elapsed value pushed to each listener, used to skip repeat calls with an unchanged
		/// value.
		/// </summary>
		private Dictionary<ITimeAware, TimeSpan> elapsedTimeByListener;
		
		private Timer timer;
		private ElapsedEventHandler timerHandler;
		
		private int enterframeHelper = 0;
		/// <summary>
		/// onEnterFrame runs its sleep-length check only once per this many frames.
		/// </summary>
		private int maxEnterframeHelper = 150;
		
		private TimeSpan maxSleepPeriodDur = TimeSpan.Zero;
		
		private bool hasBeenWakedUpOnce = false;
		
		//---
		
		public TimeManager(string sceneID) : base(TimeManagerActorID, sceneID) {
			listeners = new List<ITimeAware>();
			sleepPeriodsByListener = new Dictionary<ITimeAware, List<SleepPeriod>>();
			elapsedTimeByListener = new Dictionary<ITimeAware, TimeSpan>();
			
			//---
			timerHandler = new ElapsedEventHandler(onTimer);
			timer = new Timer( 1000 );
			timer.Elapsed += timerHandler;
			//---
			
			SleepPeriod sp = dbManager.GetLastSleepPeriod(getNow(true));
			// A stored period that is still open means the game resumes asleep, so the timer stays
			// stopped.
			if (sp != null && !sp.IsCompleted) {
				currentSleepPeriod = sp;
			} else {
				timer.Start();
			}
			
			Scene.Framer.AddEnterFrameListener( onEnterFrame );
			
			hasBeenWakedUpOnce = Scene.PPHelper.GetInt("MmHasBeenWakedUpOnce", 0) == 1;
			// Until the first wake is stored, the manager starts asleep; Sleep(true) returns false
			// if a stored period is already open.
			if (hasBeenWakedUpOnce) {
				return;
			}
			
			Sleep(true);
		}
		
		//----
		
		private DbManager dbManager { get { return (Scene as MainScene).DbManager; } }
		
		//--- time
		
		private DateTime getNow(bool reset) {
			if (reset || now==DateTime.MinValue) {
				now = DateTime.UtcNow;
			}
			
			return now;
		}
		
		//--- listeners
		
		private void removeAllListeners() {
			listeners = new List<ITimeAware>();
			sleepPeriodsByListener = new Dictionary<ITimeAware, List<SleepPeriod>>();
			elapsedTimeByListener = new Dictionary<ITimeAware, TimeSpan>();
		}
		
		//---
		
		private void updateAllListeners() {
			int sz = listeners.Count;
			// Walks backwards, so a listener that removes itself during its update, as
			// BasicCountdown does at zero, does not shift the entries still to be visited.
			while (sz-->0)
				updateListener( listeners[sz] );
		}
		
		private void updateListener(ITimeAware listener) {
			DateTime listenerStartDate = getListenerStartDate(listener);
			List<SleepPeriod> sleepPeriods = getListenerSleepPeriods(listener);
			
			// Example: start 08:00, now 20:00 and one closed sleep from 10:00 to 14:00 give 12 h
			// minus 4 h, which is 8 h.
			TimeSpan elapsedTimeNow = getNow(false).Subtract( listenerStartDate );
			int sz = sleepPeriods.Count;
			while( sz-->0 ) {
				TimeSpan subSpan = sleepPeriods[sz].GetElapsedSleepTimeNowSince(listenerStartDate);
				elapsedTimeNow = elapsedTimeNow.Subtract(subSpan);
			}
			
			//----
			
			if (!elapsedTimeByListener.ContainsKey(listener)) {
				elapsedTimeByListener.Add(listener, elapsedTimeNow);
				listener.UpdateElapsedTime(elapsedTimeNow);
				return;
			}
			
			TimeSpan ts;
			elapsedTimeByListener.TryGetValue(listener, out ts);
			
			if ( ts==elapsedTimeNow ) {
				return;
			}
			
			elapsedTimeByListener[listener] = elapsedTimeNow;
			listener.UpdateElapsedTime(elapsedTimeNow);
							
		}

		
		//----
		
		private DateTime getListenerStartDate(ITimeAware listener) {
			DateTime listenerStartDate = listener.GetStartDate();
			// A MinValue start date means the listener counts from the time origin stored in the
			// db.
			if ( listenerStartDate == DateTime.MinValue ) {
				listenerStartDate = dbManager.GetTimeOrigin();
			}
			return listenerStartDate;
		}
		
		private List<SleepPeriod> getListenerSleepPeriods(ITimeAware listener) {
			List<SleepPeriod> sleepPeriods=null;
			if (sleepPeriodsByListener.TryGetValue(listener, out sleepPeriods))
				return sleepPeriods;
			
			// Loaded from the db once per listener; later wakes add periods to this same list.
			sleepPeriods = dbManager.GetSleepPeriodsSince( getListenerStartDate(listener) );
			sleepPeriodsByListener.Add(listener, sleepPeriods);
			
			return sleepPeriods;
		}

		//---
		
		private void onTimer(object source, ElapsedEventArgs e) {
			// Elapsed is raised on a thread pool thread, so the real work is deferred to the frame
			// loop.
			Scene.Framer.DeferCallForNextFrame( onTimerDefered );
		}
		
		private void onTimerDefered(Notif n) {
			getNow( true );
			updateAllListeners();
			DispatchNotif( new Notif( ON_SECOND ) );
		}
		
		//---
		
		private void addCurrentSleepPeriodToListener(ITimeAware listener) {
			List<SleepPeriod> sleepPeriods = getListenerSleepPeriods(listener);
			
			// Keeps the same period from being subtracted twice for one listener.
			if (sleepPeriods.Contains( currentSleepPeriod )) {
				return;
			}
			
			sleepPeriodsByListener[listener].Add( currentSleepPeriod );
		}
		
		//---
		
		public bool Sleep(bool sleeping) {
			// Returns false when the requested state is already the current one.
			if ( ( sleeping && currentSleepPeriod!=null )
				|| ( !sleeping && currentSleepPeriod==null ) ) {
				return false;
			}
			
			if ( sleeping ) {
				currentSleepPeriod = dbManager.GetNewSleepPeriod();
				timer.Stop();
				// The last BoolNotif argument carries the new sleeping state: true here, false on
				// wake.
				DispatchNotif( new BoolNotif( Notif.CHANGE, false, true) );
				return true;
			} 
			
			// The first wake is persisted, and only after it can onEnterFrame wake automatically.
			if (!hasBeenWakedUpOnce) {
				hasBeenWakedUpOnce = true;
				Scene.PPHelper.SetInt("MmHasBeenWakedUpOnce", 1);
				Scene.PPHelper.Save();
			}
			
			// End is set before the period goes to the listeners, so their overlap uses the real
			// end rather than start plus the maximum.
			currentSleepPeriod.End = getNow(true);
			
			int sz = listeners.Count;
			while ( sz-->0 ) {
				ITimeAware listener = listeners[sz];
				addCurrentSleepPeriodToListener(listener);
			}
			
			dbManager.UpdateSleepPeriod(currentSleepPeriod);
			currentSleepPeriod = null;
			
			
			timer.Start();
			DispatchNotif( new BoolNotif(Notif.CHANGE, false, false) );
			
			return true;
		}
		
		//--- public
		
		public SleepPeriod CurrentSleepPeriod { 
			get {
				return currentSleepPeriod;
			} 
		}
		
		public bool IsSleeping { 
			get { 
				return (currentSleepPeriod!=null); 
			} 
		}
		
		public bool AddTimeListener(ITimeAware listener) {
			if ( listeners.Contains(listener) ) {
				return false;
			}
			
			listeners.Add(listener);
			getNow( true );
			updateListener(listener);
			
			return true;
		}		
		
		public bool RemoveTimeListener(ITimeAware listener) {
			if ( ! listeners.Contains(listener) ) {
				return false;
			}
			
			listeners.Remove(listener);
			// Dropping both caches makes a later re-add reload the sleep periods from the db and
			// push a fresh value.
			if (sleepPeriodsByListener.ContainsKey(listener)) 
				sleepPeriodsByListener.Remove(listener);
			if (elapsedTimeByListener.ContainsKey(listener))
				elapsedTimeByListener.Remove(listener);
			
			return true;
		}
		
		//---
		
		
		public override void Destroy() {
			// Unhooks the handler and disposes the timer, so no later tick schedules work on this
			// manager.
			timer.Elapsed -= timerHandler; 
			timer.Stop(); 
			timer.Dispose();
			
			removeAllListeners();
			
			Scene.Framer.RemoveEnterFrameListener( onEnterFrame );
			
			base.Destroy();
		}
		
		//---
		
		private void onEnterFrame(Notif n) {
			enterframeHelper++;
			if (enterframeHelper < maxEnterframeHelper)
				return;
			
			enterframeHelper = 0;
			
			if (currentSleepPeriod==null) {
				return;
			}
			
			// Read once from game settings; a zero setting is read again on every check.
			if (maxSleepPeriodDur == TimeSpan.Zero) {
				maxSleepPeriodDur = TimeSpan.FromHours( MainScene.Scene.DbManager.GameSettings.GetDouble("MaxSleepDurationInHours") );
			}
			
			// Example: with an 8 h maximum, a period that is 8 h 2 min old ends here; before the
			// first wake, none ever does.
			if (currentSleepPeriod.ElapsedSleepTimeNow.CompareTo(maxSleepPeriodDur)<0 || 
				!hasBeenWakedUpOnce) {
				return;
			}
			
			Sleep(false);
		}
	}

}
