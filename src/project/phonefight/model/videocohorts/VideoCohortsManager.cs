/*
 * Assigns the player to a video cohort from database data and decides whether videos are shown and
 * how many may be watched per UTC day. ___init runs the cohort choice, the hidden-days count,
 * today's watched count and today's limit in that order, because each step reads what the one
 * before it set. The cohort id is kept in MobiState, and the watched count and the permanent flag
 * are kept in player prefs. A cohort database update or a change in total playing days reruns the
 * setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;

using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;

namespace com.nordevo.project.phonefight.model.videocohorts {
	public class VideoCohortsManager : AbstractModel {
		public const string VideoCohortsManagerActorID = "VideoCohortsManager";
		public const string ON_DB_UPDATE = "ON_DB_UPDATE";

		private bool isDataInit = false;
		private string cohortId;
		private Hashtable htCohortData;
		private Hashtable htAllData;
		private int numFirstDaysWhileVideoIsInvisible;
		private int watchedVideosNumToday;
		private int maxAllowedVideosNumToday;
		private bool isInvisibleForEver = false;
		private bool isInvisibleForEverChecked = false;
		private bool _hasOnlyDaysWith0Video = false;
		private bool _hasOnlyDaysWith0VideoChecked = false;

		/// <summary>
		/// Listens for database updates before Launch is called, and sends the glk0 value to the
		/// native side as a SetGlk command with index 0.
		/// </summary>
		public VideoCohortsManager (string sceneID) : base(VideoCohortsManagerActorID, sceneID) {
			dbManager.AddNotifListener ("onDbTypeUpdate", onDbUpdate);
			Scene.NativeBridge.CallNative("{\"type\":\"SetGlk\", \"param\":{\"k\":\"" + glk0 + "\", \"i\":0}}");
		}

		public string Glk0 {
			get { return glk0; }
		}

		string glk0 {
			get { return "YOUR_LICENSE_PUBLIC_KEY";}
		}

		public string CohortID {
			get { return cohortId; }
		}

		/// <summary>
		/// Reading IsVideoInvisible first loads the stored flag, so the early return also catches a
		/// flag saved in an earlier session. Clearing the cohort makes ___init choose again, and
		/// with the flag set initCohort always chooses Buyers.
		/// </summary>
		public void SetInvisibleForEver() {
			bool wasInvisible = IsVideoInvisible;
			if (isInvisibleForEver) return;
			isInvisibleForEver = true;
			isInvisibleForEverChecked = true;
			Scene.PPHelper.SetIntSafe ("MILMM_VIDEOCOHORTS_INVISIBLEFOREVER", 1, 5);
			Scene.PPHelper.Save ();
			mobiState.VideoCohort = null;
			___init ();
		}

		/// <summary>
		/// Videos are hidden during the first NumDaysInvisibleVideo playing days (with a value of
		/// 3, days 1 to 3 are hidden and day 4 is shown). They are also hidden for good once the
		/// forever flag is set and the cohort's last sequence has no positive value.
		/// </summary>
		public bool IsVideoInvisible {
			get {
				if (isInvisibleForEverChecked == false) {
					isInvisibleForEver = (Scene.PPHelper.GetIntSafe ("MILMM_VIDEOCOHORTS_INVISIBLEFOREVER", 5, 0) == 1);
					isInvisibleForEverChecked = true;
				}

				return ((isInvisibleForEver)
					&& hasOnlyDaysWith0Video) ||
					(mAssiduity.TotalPlayingDaysNum <= numFirstDaysWhileVideoIsInvisible);
			}
		}

		/// <summary>
		/// Caches the result of scanning the last list in DaysSequences; it is true when no entry
		/// is above zero, which includes an empty list. With no cohort data it returns false
		/// without caching, so the scan runs once data exists.
		/// </summary>
		bool hasOnlyDaysWith0Video {
			get {
				if (_hasOnlyDaysWith0VideoChecked == true) {
					return _hasOnlyDaysWith0Video;
				}

				if (htCohortData == null) {
					return false;
				}
				ArrayList subArr = (ArrayList) htCohortData ["DaysSequences"];
				ArrayList tmp = (ArrayList)subArr [subArr.Count - 1];
				_hasOnlyDaysWith0Video = true;
				foreach (double num in tmp) {
					if (num > 0) {
						_hasOnlyDaysWith0Video = false;
						break;
					}
				}
				_hasOnlyDaysWith0VideoChecked = true;
				return _hasOnlyDaysWith0Video;
			}
		}


		public bool IsVideoAvailable {
			get {
				if (IsVideoInvisible) {
					return false;
				}
				return watchedVideosNumToday < maxAllowedVideosNumToday;
			}
		}

		public int WatchedVideosNumToday {
			get { return watchedVideosNumToday; }
		}

		/// <summary>
		/// The stored JSON holds only today's UTC date key, so counts for earlier days are dropped
		/// and the count restarts when the date changes.
		/// </summary>
		public void IncrementWatchedVideosNumToday() {
			watchedVideosNumToday++;
			DateTime d = DateTime.UtcNow;
			string key = DateUtils.DateToString (d, false);
			string val = "{\"" + key + "\":" + watchedVideosNumToday + "}";
			Scene.PPHelper.SetStringSafe ("MILMM_WATCHED_VIDEOS_NUM_TODAY", val, 5);
			Scene.PPHelper.Save ();
		}

		public void Launch() {
			initData();
		}

		/// <summary>
		/// The cache flag is reset last because initCohort reads IsVideoInvisible, which may have
		/// cached a result from the previous cohort's data.
		/// </summary>
		void ___init() {
			initCohort();
			initFistDays();
			initWatchedVideosNumToday();
			initMaxAllowedVideosToday();
			_hasOnlyDaysWith0VideoChecked = false;
		}

		/// <summary>
		/// A stored cohort is kept while the data still holds it. Otherwise the choice is Buyers
		/// for permanently hidden players, OldUsers for players who updated from an earlier version
		/// and finished the tutorial phase, or else a random other cohort. Only non-Buyers choices
		/// are sent to analytics.
		/// </summary>
		void initCohort() {
			cohortId = mobiState.VideoCohort;
			string buyerId = "Buyers";

			if (cohortId == null || htAllData[cohortId] == null) {
				Hashtable all = new Hashtable();
				string oldId = "OldUsers";
				Hashtable htOld = (Hashtable)htAllData [oldId];
				Hashtable htBuyers = (Hashtable)htAllData [buyerId];
				// This is read for its side effect: it loads the stored forever flag before the
				// check below.
				bool wasInvisible = IsVideoInvisible;
				if (isInvisibleForEver) {
					htCohortData = htBuyers;
					cohortId = buyerId;
				} else if (
					MainScene.Scene.BundleVersionManager.HasUpdatedFromPreviousVersion &&
					MainScene.Scene.MissionsManager.IsTutoPhaseComplete
				) {
					htCohortData = htOld;
					cohortId = oldId;
				} else {
					foreach (DictionaryEntry de in htAllData) {
						if ((string)de.Key != oldId && (string)de.Key != buyerId) {
							all.Add (de.Key, de.Value);
						}
					}
					// Next returns an index in [0, Count), and the loop walks the table's
					// enumeration order to that entry; for example, index 2 picks the third key
					// seen.
					Random r = new Random();
					int i = r.Next(all.Count);
					int j = 0;
					foreach (DictionaryEntry de in all) {
						if (j != i) {
							j++;
							continue;
						}
						htCohortData =  (Hashtable)de.Value;
						cohortId = (string)de.Key;
						break;
					}
				}
				mobiState.VideoCohort = cohortId;
				debug("VideoCohortID = " + cohortId);
				if (CohortID != buyerId) {
					AnalyticsNotif an = new AnalyticsNotif();
					Dictionary<string, string> pms = new Dictionary<string,string>();
					pms.Add("CohortId", cohortId);
					an.InitSimpleEvent("SegmentVideo", pms);
					Scene.DispatchNotif(an);
					an = new AnalyticsNotif();
					an.InitSimpleEvent("SegmentVideo" + cohortId);
					Scene.DispatchNotif(an);
				}
				return;
			}

			htCohortData = htAllData [cohortId] as Hashtable;
		}

		/// <summary>
		/// Values from the parsed data are unboxed as double. A missing key means there are no
		/// hidden days.
		/// </summary>
		void initFistDays() {
			if (htCohortData ["NumDaysInvisibleVideo"] == null) {
				numFirstDaysWhileVideoIsInvisible = 0;
				return;
			}

			numFirstDaysWhileVideoIsInvisible = System.Convert.ToInt32((double)htCohortData ["NumDaysInvisibleVideo"]);
		}

		void initWatchedVideosNumToday() {
			string str = Scene.PPHelper.GetStringSafe ("MILMM_WATCHED_VIDEOS_NUM_TODAY", 5, "{}");
			Hashtable ht = MainScene.Scene.JsonParser.DecodeToHashtable (str);
			DateTime d = DateTime.UtcNow;
			string key = DateUtils.DateToString (d, false);
			if (ht [key] != null) {
				watchedVideosNumToday = Convert.ToInt32((double)ht [key]);
			} else {
				watchedVideosNumToday = 0;
			}
		}

		/// <summary>
		/// Every list in DaysSequences except the last gives one fixed limit per day, read in
		/// order, and the last list then repeats. Days are counted from the end of the hidden
		/// period and never drop below 1. Example: with [[1,2],[3],[4,5]], 2 hidden days and 7
		/// playing days, days is 5 and the flattened list is [1,2,3]; 5 - 3 - 1 = 1, and 1 % 2 = 1,
		/// so the limit is 5.
		/// </summary>
		void initMaxAllowedVideosToday() {
			ArrayList daysSequences = (ArrayList)htCohortData ["DaysSequences"];
			ArrayList flattenedList = new ArrayList();
			int days = mAssiduity.TotalPlayingDaysNum;
			days -= numFirstDaysWhileVideoIsInvisible;
			days = Math.Max(1, days);

			if (daysSequences.Count > 1) {
				for (int i = 0; i < daysSequences.Count - 1; i++) {
					flattenedList.AddRange ((ArrayList)daysSequences [i]);
				}
				if (days <= flattenedList.Count) {
					maxAllowedVideosNumToday = System.Convert.ToInt32((double)flattenedList [days - 1]);
					return;
				}
			}

			ArrayList seq = (ArrayList)daysSequences [daysSequences.Count - 1];
			days -= flattenedList.Count;
			days--; //list begins 0
			days %= seq.Count; //After having applied every steps, we start the list items again.
			maxAllowedVideosNumToday = System.Convert.ToInt32((double)seq [days]);
		}

		/// <summary>
		/// Reloads only for the video cohort database version, and dispatches ON_DB_UPDATE after
		/// the data has been rebuilt.
		/// </summary>
		void onDbUpdate(Notif n) {
			if (
				n is StringNotif &&
				(n as StringNotif).TheString == "dbVersionVideoCohorts"
			) {
				initData(true);
				base.DispatchNotif(new Notif(VideoCohortsManager.ON_DB_UPDATE));
			}
		}

		void onTotalDaysChanged(Notif n) {
			___init();
		}

		void initData() {
			initData(false);
		}

		/// <summary>
		/// The total-days listener is added only on the first load, so a forced reload does not
		/// register it twice.
		/// </summary>
		void initData(bool forceReload) {
			if (isDataInit && !forceReload) {
				return;
			}
			htAllData = dbManager.GetVideoCohorts ();
			___init ();

			if (!isDataInit) {
				isDataInit = true;
				mAssiduity.AddNotifListener("ON_TOTAL_PLAYING_DAYS_NUM_CHANGED", onTotalDaysChanged);
			}
		}

		DbManager dbManager {
			get { return MainScene.Scene.DbManager; }
		}

		MobiState mobiState {
			get { return MainScene.Scene.MobiManager.MobiState; }
		}

		AssiduityManager mAssiduity {
			get { return MainScene.Scene.AssiduityManager; }
		}

		override public void Destroy() {
			base.Destroy();
		}

		void debug (Object o) {
		}
	}
}
