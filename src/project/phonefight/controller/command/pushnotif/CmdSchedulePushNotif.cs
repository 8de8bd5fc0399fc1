/*
 * Schedules and cancels local push notifications in reply to PushNtfNotif messages. The base
 * Execute ignores other notif types and sends cancel requests to the subclass's Cancel override.
 * When the push manager's status is Denied it schedules nothing; otherwise it calls the virtual
 * schedule() that each subclass overrides. Subclasses check their own conditions (setting toggles,
 * tutorial progress, game timers) and compute a fire date. They then call the protected schedule
 * overloads, which build the JSON payload, rotate through indexed alert texts whose position is
 * stored per id in PPHelper, move night-time dates via DateUtils, and pass the result to
 * PushNotifManager.
 */
using System;
using System.Text;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.pushnotif;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.time;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.settings;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.skins;

namespace com.nordevo.project.phonefight.controller.command.pushnotif {
	/**
	 * Push notif scheduler high-level command. 
	 */
	public class CmdSchedulePushNotifAbstract : fw.unity.controller.command.impl.Command {
		
		/// <summary>
		/// Separates a base push id from a per-slot suffix so several scheduled slots can share one
		/// text entry. alertBody and alertAction drop everything from the separator on, so
		/// "PushNtfIdBackInGame###J3" reads its texts under "PushNtfIdBackInGame".
		/// </summary>
		protected const string _MULTIPLE_ID_SUFFIX_SEP = "###";
		
		
		/// <summary>
		/// The notif being handled, set by Execute before either Cancel or schedule() runs;
		/// SkinLab's initStrings reads its Type.
		/// </summary>
		protected PushNtfNotif ntf;
		
		/// <summary>
		/// Text rotation position; -1 means it has not yet been loaded from PPHelper. It is loaded
		/// only while it is -1, so later schedule calls on the same instance continue from the last
		/// value, whatever id they pass.
		/// </summary>
		protected int curContentIndex = -1;
		
		
		public CmdSchedulePushNotifAbstract() {}
		
		
		/// <summary>
		/// Cancel requests are handled before the Denied check, so they still reach the push
		/// manager when notifications are denied; base.Execute runs only on the scheduling path.
		/// </summary>
		public override bool Execute ( Notif n ) {
			if ( !( n is PushNtfNotif ) ) {
				return false;
			}
			
			ntf = ( n as PushNtfNotif );
			
			if ( ntf.Cancel ) {
				return Cancel ( ntf );
			}
			
			if ( mPushNotif.Status == PushNotifManager.PushNotifStatus.Denied ) {
				// iOS status, cannot activate notif.
				// No need to cancel in iOS, since registration does the job. 
				return false;
			}
			
			
			base.Execute ( n );
			
			return schedule ();
		}
		
		
		/// <summary>
		/// Subclasses return false when a precondition stops them and true after scheduling, though
		/// DailyReward also returns true when it deliberately schedules nothing.
		/// </summary>
		protected virtual bool schedule () {
			return false;
		}
		
		/// <summary>
		/// Looks up "&lt;baseId&gt;/item[n]/body" in the "txt_pushntf" table; schedule treats an
		/// empty result as the end of the text list.
		/// </summary>
		protected virtual string alertBody ( string pushNtfId ,  int contentStringIndex ) {
			
			if ( pushNtfId.Contains( _MULTIPLE_ID_SUFFIX_SEP ) ) {
				pushNtfId = pushNtfId.Substring( 0 , pushNtfId.IndexOf( _MULTIPLE_ID_SUFFIX_SEP ) );
			}
			
			return MobiString.GetString ( "txt_pushntf" , pushNtfId + "/item[" + contentStringIndex + "]/body" );
		}
		
		
		/// <summary>
		/// Same lookup as alertBody, for the "action" entry of the same item.
		/// </summary>
		protected virtual string alertAction ( string pushNtfId ,  int contentStringIndex ) {
			
			if ( pushNtfId.Contains( _MULTIPLE_ID_SUFFIX_SEP ) ) {
				pushNtfId = pushNtfId.Substring( 0 , pushNtfId.IndexOf( _MULTIPLE_ID_SUFFIX_SEP ) );
			}
			
			return MobiString.GetString ( "txt_pushntf" , pushNtfId + "/item[" + contentStringIndex + "]/action" );
		}
		
		/**
		 * @param hourTomorrowIfNight - if the given "fire date" time is within the night (given the timezone), 
		 * the notif will not be scheduled at night, but the next morning, at this hour.
		 * 
		 * Technical Note: if hourTomorrowIfNight is negative, no push notif will be scheduled 
		 * if at night. We do this since shifting an activating push notif to tomorrow morning 
		 * may cause an unexpected activation just after wake up, 
		 * which is obviously a bad experience for in-game notifications.
		 */
		protected void schedule ( DateTime fireDate ,  string id ,  string type ,  string param ,  int hourTomorrowIfNight ) {
			/* params */
			string jsParamsHashtable =  "{\"id\":\"" + id + "\",\"type\":\"" + type + "\"";
			// param is inserted without quotes or escaping, so it must already be valid JSON; id
			// and type are not escaped either. With id "X", type "t" and param null the payload is
			// {"id":"X","type":"t"}.
			if ( param != null ) {
				jsParamsHashtable += ",\"param\":" + param ;
			}
			jsParamsHashtable += "}" ;
			
			/* content */
			if ( curContentIndex < 0 ) {
				// The key is per id and defaults to 0, so the first notification ever scheduled
				// for an id uses item[1].
				curContentIndex = MainScene.Scene.PPHelper.GetInt ( "PushNtfContentStringIndex_" + id , 0 );
			}
			// Indexes are 1-based. Example: stored 2 becomes 3; if item[3]/body is empty, the
			// index wraps back to 1, which assumes item[1] exists.
			curContentIndex++;
			
			string alert = alertBody ( id , curContentIndex );
			if ( alert.Length <= 0 ) {
				curContentIndex = 1; // Return to the first index
			}
			
			// The index is saved before the night check, so a notification dropped at night still
			// advances the rotation.
			MainScene.Scene.PPHelper.SetInt ( "PushNtfContentStringIndex_" + id , curContentIndex );
			MainScene.Scene.PPHelper.Save();
			
			/* fire date */
			DateTime checkedFD = DateUtils.TomorrowMorningIfIsNight( fireDate , hourTomorrowIfNight );
			// A DateTime.MaxValue result means nothing should be scheduled, as with a negative
			// hourTomorrowIfNight; otherwise ScheduleNotif receives the adjusted date and the
			// texts for the final index.
			if ( checkedFD.Equals( DateTime.MaxValue ) ) {
				return;
			}
			
			/* schedule */
			mPushNotif.ScheduleNotif ( checkedFD , alertBody ( id , curContentIndex ) , alertAction ( id , curContentIndex ) , jsParamsHashtable );
		}

		/// <summary>
		/// Uses 9 as the morning hour for dates that fall at night.
		/// </summary>
		protected void schedule ( DateTime fireDate ,  string id ,  string type ,  string param ) {
			this.schedule ( fireDate , id , type , param , 9 );
		}
		
		/// <summary>
		/// Delays are measured from DateTime.UtcNow, like the other fire dates in this file.
		/// </summary>
		protected void schedule ( TimeSpan fireDelay ,  string id ,  string type ,  string param ) {
			this.schedule ( DateTime.UtcNow + fireDelay , id , type , param );
		}
		
		protected void schedule ( TimeSpan fireDelay ,  string id ,  string type ,  string param , int hourTomorrowIfNight) {
			this.schedule ( DateTime.UtcNow + fireDelay , id , type , param , hourTomorrowIfNight);
		}
		
		protected PushNotifManager mPushNotif {
			get {
				return MainScene.Scene.PushNotifManager;
			}
		}
		
		protected SettingsManager mSettings {
			get {
				return MainScene.Scene.SettingsManager;
			}
		}
		
	}
	
	
	
	/**
	 * Awakening.
	 */
	public class CmdSchedulePushNotifAwakening : CmdSchedulePushNotifAbstract {
		
		
		private const string _PUSH_NTF_ID = "PushNtfIdAwakening";
		
		
		
		public CmdSchedulePushNotifAwakening() {}
		
		
		/// <summary>
		/// Fires when the current sleep period ends, and only if the user is asleep and the
		/// tutorial is complete; night dates move to 9 by default.
		/// </summary>
		protected override bool schedule () {
			if ( mTime.CurrentSleepPeriod == null ) {
				return false;
			}
			
			if ( !MainScene.Scene.MissionsManager.IsTutoPhaseComplete ) {
				return false;
			}
			
			base.schedule ( mTime.CurrentSleepPeriod.End , _PUSH_NTF_ID , "ppnAwakening" , null );
			
			return true;
		}
		
		
		/// <summary>
		/// Cancels by the same fixed id used when scheduling.
		/// </summary>
		public override bool Cancel ( Notif n ) {
            base.Cancel(n);
			mPushNotif.CancelScheduledNotif ( _PUSH_NTF_ID );
			return true;
		}
		
		
		private TimeManager mTime {
			get {
				return MainScene.Scene.TimeManager;
			}
		}
		
	}
	
	
	
	
	/**
	 * Back In Game.
	 */
	public class CmdSchedulePushNotifBackInGame : CmdSchedulePushNotifAbstract {
		
		
		private const string _PUSH_NTF_ID = "PushNtfIdBackInGame";
		
		
		public CmdSchedulePushNotifBackInGame() {}
		
		
		/// <summary>
		/// Queues ten daily notifications, the first tomorrow at 18 as computed by
		/// TomorrowAtConsideringNight and each later one a day after the previous.
		/// </summary>
		protected override bool schedule () {
			if ( !MainScene.Scene.MissionsManager.IsTutoPhaseComplete ) {
				return false;
			}
			
			DateTime fireDate = DateUtils.TomorrowAtConsideringNight ( DateTime.UtcNow , 18 );
			
			
			// Capped at 10. Example: a value of 3 gives plain slots J1–J2 and reward slots J3–J10.
			// A value of 1 or less makes the first loop skip, so all ten are reward slots.
			int numDaysAtWhichWeWin = Math.Min ( MainScene.Scene.DbManager.GameSettings.GetInt ( "PnBackInGameNumDaysAtWhichWeWin" ) , 10 );
			
			
			
			// i is declared outside both loops so the reward loop carries on numbering and dating
			// where the plain loop stopped.
			int i = 0;
			for ( ; i < (numDaysAtWhichWeWin - 1); i++ ) {
				base.schedule ( fireDate , _PUSH_NTF_ID + _MULTIPLE_ID_SUFFIX_SEP + "J" + (i+1) , "ppnBackInGame" , null );
				fireDate = fireDate.Add ( TimeSpan.FromDays ( 1 ) ) ;
			}
			
			for ( ; i < 10; i++ ) {
				base.schedule ( fireDate , _PUSH_NTF_ID + "Reward" + _MULTIPLE_ID_SUFFIX_SEP + "J" + (i+1) , "ppnBackInGameRwd" , null );
				fireDate = fireDate.Add ( TimeSpan.FromDays ( 1 ) ) ;
			}
			
			return true;
		}
		
		
		/// <summary>
		/// Cancels both the plain and the reward id for every one of the ten slots, since the split
		/// point depends on a game setting.
		/// </summary>
		public override bool Cancel ( Notif n ) {
            base.Cancel(n);
			for ( int i = 0; i < 10; i++ ) {
				mPushNotif.CancelScheduledNotif ( _PUSH_NTF_ID + "Reward" + _MULTIPLE_ID_SUFFIX_SEP + "J" + (i + 1) );
				mPushNotif.CancelScheduledNotif ( _PUSH_NTF_ID + _MULTIPLE_ID_SUFFIX_SEP + "J" + (i + 1) );
			}
			return true;
		}
		
	}
	
	
	
	/**
	 * Back In Game Tuto.
	 */
	public class CmdSchedulePushNotifBackInGameTuto : CmdSchedulePushNotifAbstract {
		
		
		private const string _PUSH_NTF_ID = "PushNtfIdBackInGameTuto";
		private const string _PUSH_NTF_ID_24H = "PushNtfIdBackInGameTuto" + _MULTIPLE_ID_SUFFIX_SEP + "24H";
		
		
		public CmdSchedulePushNotifBackInGameTuto() {}
		
		
		/// <summary>
		/// Runs only while the tutorial is unfinished. The first notification is set 6h from now
		/// and the second 24h after that, with 21 as the fallback hour for both; the second uses
		/// the "ppnCareBonus" type.
		/// </summary>
		protected override bool schedule () {
			if ( MainScene.Scene.MissionsManager.IsTutoPhaseComplete ) {
				return false;
			}
			
			DateTime fireDate = DateTime.UtcNow;
			
			
			fireDate = fireDate.Add ( TimeSpan.FromHours ( 6 ) );
			base.schedule ( fireDate , _PUSH_NTF_ID , "ppnBackInGameTuto" , null , 21 );
			
			fireDate = fireDate.Add ( TimeSpan.FromHours ( 24 ) );
			base.schedule ( fireDate , _PUSH_NTF_ID_24H , "ppnCareBonus" , null , 21 );
			
			return true;
		}
		
		
		public override bool Cancel ( Notif n ) {
            base.Cancel(n);
			mPushNotif.CancelScheduledNotif ( _PUSH_NTF_ID );
			mPushNotif.CancelScheduledNotif ( _PUSH_NTF_ID_24H );
			
			return true;
		}
		
	}
	
	
	
	
	
	
	/**
	 * Care Bonus.
	 */
	public class CmdSchedulePushNotifCareBonus : CmdSchedulePushNotifAbstract {
		
		private const string _PUSH_NTF_ID = "PushNtfIdCareBonus";
		private const string _PUSH_NTF_ID_24H = "PushNtfIdCareBonus" + _MULTIPLE_ID_SUFFIX_SEP + "24H";
		
		public CmdSchedulePushNotifCareBonus() {} 
		
		
		/// <summary>
		/// Skips when the setting is off, the tutorial is incomplete, or all three care timers have
		/// run out.
		/// </summary>
		protected override bool schedule () {
			if ( !mSettings.GetSettingsValue ( SettingsType.NOTIF_LOC_CARE_BONUS ) ) {
				return false;
			}
			
			if ( !MainScene.Scene.MissionsManager.IsTutoPhaseComplete ) {
				return false;
			}
			
			TimeSpan remaningMood = mMobiState.Affection.GetRealRemainingTime();
			TimeSpan remaningFed = mMobiState.Feeding.GetRealRemainingTime();
			TimeSpan remaningFun = mMobiState.Fun.GetRealRemainingTime();
			if ( remaningMood.TotalMilliseconds <= 0 && remaningFed.TotalMilliseconds <= 0 && remaningFun.TotalMilliseconds <= 0 ) {
				return false;
			}
			
			
			// The start is the end of sleep if sleeping, else now. The three remaining times are
			// added together: mood 2h, fed 1h and fun 0 give a fire time 3h after the start.
			DateTime fireTime = ( mTime.CurrentSleepPeriod == null ? DateTime.UtcNow : mTime.CurrentSleepPeriod.End );
			fireTime = fireTime.Add ( remaningMood );
			fireTime = fireTime.Add ( remaningFed );
			fireTime = fireTime.Add ( remaningFun );
			
			base.schedule ( fireTime , _PUSH_NTF_ID , "ppnCareBonus" , null , 8 );
			
			
			// A second reminder is set 24h after the first, and both use 8 as the night fallback
			// hour.
			fireTime = fireTime.Add ( TimeSpan.FromHours ( 24 ) );
			base.schedule ( fireTime , _PUSH_NTF_ID_24H , "ppnCareBonus" , null , 8 );
			
			return true;
		}
		
		
		public override bool Cancel ( Notif n ) {
            base.Cancel(n);
			mPushNotif.CancelScheduledNotif ( _PUSH_NTF_ID );
			mPushNotif.CancelScheduledNotif ( _PUSH_NTF_ID_24H );
			
			return true;
		}
		
		
		private TimeManager mTime {
			get {
				return MainScene.Scene.TimeManager;
			}
		}
		
		private MobiState mMobiState {
			get {
				return MainScene.Scene.MobiManager.MobiState;
			}
		}
		
	}
	
	
	
	
	
	
	
	
	/**
	 * Daily Reward.
	 */
	public class CmdSchedulePushNotifDailyReward : CmdSchedulePushNotifAbstract {
		
		private const string _PUSH_NTF_ID = "PushNtfIdDailyReward";
		
		public CmdSchedulePushNotifDailyReward() {} 
		
		
		/// <summary>
		/// When ConsecutiveDaysNum is a multiple of 4 (including 0) nothing is scheduled, but true
		/// is still returned. Otherwise the notification fires tomorrow at 19 via TomorrowAt, with
		/// the default night hour.
		/// </summary>
		protected override bool schedule () {
			if ( !mSettings.GetSettingsValue ( SettingsType.NOTIF_LOC_DAILY_REWARD ) ) {
				return false;
			}
			
			if ( !MainScene.Scene.MissionsManager.IsTutoPhaseComplete ) {
				return false;
			}
			
			int curAssiduityNum = MainScene.Scene.AssiduityManager.ConsecutiveDaysNum;
			if ( curAssiduityNum % 4 == 0 ) {
				return true;
			}
			
			DateTime nextRewardDate = DateUtils.TomorrowAt( DateTime.UtcNow, 19 );
			base.schedule ( nextRewardDate , _PUSH_NTF_ID , "ppnDailyReward" , null );
			return true;
		}
		
		
		public override bool Cancel ( Notif n ) {
            base.Cancel(n);
			mPushNotif.CancelScheduledNotif ( _PUSH_NTF_ID );
			return true;
		}
		
	}
	
	
	
	
	
	/**
	 * NRJ Recovery.
	 */
	public class CmdSchedulePushNotifNrjRecovery : CmdSchedulePushNotifAbstract {
		
		private const string _PUSH_NTF_ID = "PushNtfIdNrjRecovery";
		
		public CmdSchedulePushNotifNrjRecovery() {} 
		
		
		/// <summary>
		/// Skips when energy is already at ActionNRJMax, when every care timer has run out, or when
		/// the recovery date is DateTime.MinValue.
		/// </summary>
		protected override bool schedule () {
			if ( !mSettings.GetSettingsValue ( SettingsType.NOTIF_LOC_NRJ_RECOVERY ) ) {
				return false;
			}
			
			if ( !MainScene.Scene.MissionsManager.IsTutoPhaseComplete ) {
				return false;
			}
			
			if ( mMobiState.ActionNRJ >= mMobiState.ActionNRJMax ) {
				return false;
			}
			
			TimeSpan remaningMood = mMobiState.Affection.GetRealRemainingTime();
			TimeSpan remaningFed = mMobiState.Feeding.GetRealRemainingTime();
			TimeSpan remaningFun = mMobiState.Fun.GetRealRemainingTime();
			if ( remaningMood.TotalMilliseconds <= 0 && remaningFed.TotalMilliseconds <= 0 && remaningFun.TotalMilliseconds <= 0 ) {
				return false;
			}
			
			
			DateTime fireTime = mMobiState.GetNrjRecoveryEndDate ();
			if ( fireTime == DateTime.MinValue ) {
				return false;
			}
			
			// A night hour of -1 drops the notification instead of moving it to the morning.
			base.schedule ( fireTime , _PUSH_NTF_ID , "ppnNrjRecovery" , null , -1 );
			
			return true;
		}
		
		
		public override bool Cancel ( Notif n ) {
            base.Cancel(n);
			mPushNotif.CancelScheduledNotif ( _PUSH_NTF_ID );
			return true;
		}
		
		
		private MobiState mMobiState {
			get {
				return MainScene.Scene.MobiManager.MobiState;
			}
		}
		
	}
	
	
	
	
	/**
	 * Skin Lab.
	 */
	public class CmdSchedulePushNotifSkinLab : CmdSchedulePushNotifAbstract {
		
		/// <summary>
		/// Filled by initStrings from the incoming notif's Type before each use.
		/// </summary>
		private string pushNtfId;
		private string processNtfType;
		
		private string skinCateg;
		
		public CmdSchedulePushNotifSkinLab() {} 
		
		
		/// <summary>
		/// Of the running generations whose category matches, the last one wins. A remaining time
		/// of TimeSpan.MaxValue skips scheduling; otherwise the notification fires that long after
		/// the end of sleep, or after now if not sleeping.
		/// </summary>
		protected override bool schedule () {
			if ( !mSettings.GetSettingsValue ( SettingsType.NOTIF_LOC_SKIN_READY ) ) {
				return false;
			}
			
			if ( !MainScene.Scene.MissionsManager.IsTutoPhaseComplete ) {
				return false;
			}
			
			if ( mMobiState.RunningSkinGenerations == null ) {
				return false;
			}
			
			initStrings();
			if ( skinCateg == null ) {
				return false;
			}
			
			SkinGenerationRunning generation = null;
			foreach ( SkinGenerationRunning sgr in mMobiState.RunningSkinGenerations ) {
				if ( sgr.SkinCateg == skinCateg ) {
					generation = sgr;
				}
			}
			if ( generation == null ) {
				return false;
			}
			
			if ( generation.GetRemainingTime() == TimeSpan.MaxValue) {
				return false;
			}
			
			
			DateTime fireTime = ( mTime.CurrentSleepPeriod == null ? DateTime.UtcNow : mTime.CurrentSleepPeriod.End );
			fireTime = fireTime.Add ( generation.GetRemainingTime() );
			
			base.schedule ( fireTime , pushNtfId , processNtfType , null , 10 );
			
			return true;
		}
		
		
		/// <summary>
		/// initStrings runs first so that the id being cancelled matches the notif's type.
		/// </summary>
		public override bool Cancel ( Notif n ) {
            base.Cancel(n);
			initStrings();
			mPushNotif.CancelScheduledNotif ( pushNtfId );
			return true;
		}
		
		
		/// <summary>
		/// Maps the command notif type to a skin category, push id and payload type. An unmatched
		/// type leaves skinCateg null, which makes schedule return false; the "bg" category uses
		/// the id "PushNtfIdSkinLabSkin".
		/// </summary>
		private void initStrings () {
			skinCateg = null;
			switch ( ntf.Type ) {
			case "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_EYE":
				skinCateg = "eye";
				pushNtfId = "PushNtfIdSkinLabEye";
				processNtfType = "ppnSkinLabEye";
				break;
			case "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_BG":
				skinCateg = "bg";
				pushNtfId = "PushNtfIdSkinLabSkin";
				processNtfType = "ppnSkinLabBg";
				break;
			case "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_HAIR":
				skinCateg = "hair";
				pushNtfId = "PushNtfIdSkinLabHair";
				processNtfType = "ppnSkinLabHair";
				break;
			case "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_MOUTH":
				skinCateg = "mouth";
				pushNtfId = "PushNtfIdSkinLabMouth";
				processNtfType = "ppnSkinLabMouth";
				break;
			case "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_NOSE":
				skinCateg = "nose";
				pushNtfId = "PushNtfIdSkinLabNose";
				processNtfType = "ppnSkinLabNose";
				break;
			}
		}
		
		
		private TimeManager mTime {
			get {
				return MainScene.Scene.TimeManager;
			}
		}
		
		private MobiState mMobiState {
			get {
				return MainScene.Scene.MobiManager.MobiState;
			}
		}
		
	}
	
	
}
