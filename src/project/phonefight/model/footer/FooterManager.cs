/*
 * Rotates the footer banner on each screen state according to that state's target distribution of
 * footer types, keeping shown counts in player prefs so the shares carry across sessions. A
 * state-open notification loads the distribution and counts for states in _STATES, but only once
 * the tutorial is complete and a level threshold has been passed. A one-second timer defers a
 * check to the next frame, and that check switches banners once the banner duration has elapsed.
 * Each switch picks an under-shown type, substitutes an offline-capable type when disconnected,
 * builds the FooterData, and dispatches CHANGE plus an analytics event. Native ad banner show and
 * hide calls follow moves into and out of PUB.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using System.Diagnostics;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.footer.impl;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.view.ui.awakening;

namespace com.nordevo.project.phonefight.model.footer
{
	public class FooterManager : AbstractModel
	{
		#region Statics
		public const string FooterManagerActorID = "FooterManager";
		/// <summary>
		/// Only these state IDs drive rotation; "awakening" is handled separately, and any other
		/// state leaves the current banner untouched.
		/// </summary>
		private static readonly List<string> _STATES = new List<string>((new string[] {
			"actioncarelist",
			"afterfight",
			"care",
			"fight",
			"main",
			"mobislist",
			"mobiface",
			"searchfight",
			"shop",
			"skinlist",
			"skinmenu",
			"tournament"
		}));
		#endregion
		
		#region Variables
		/// <summary>
		/// distrib maps each type to its target share for currentState; stats counts shows per type
		/// ID and statsNum is their sum; both are reloaded on every accepted state change.
		/// </summary>
		private Dictionary<FooterType, double> distrib;
		private string currentState;
		private Dictionary<string, int> stats;
		private int statsNum;
		
		private bool isConnected;
		private Timer timer;
		private ElapsedEventHandler timerHandler;
		/// <summary>
		/// Times the banner currently shown; null means rotation is not running, either before the
		/// first banner or after pause.
		/// </summary>
		private Stopwatch watch;
		
		/// <summary>
		/// Runs before the constructor, so a DEFAULT footer with no param is shown until the first
		/// rotation.
		/// </summary>
		private FooterData currentFooterData = FooterData.GetFooterData(FooterType.DEFAULT, null);
		/// <summary>
		/// Latches once the level gate passes, so later state changes skip the level comparison.
		/// </summary>
		private bool levelActivationPassed = false;
		#endregion
		
		#region Constructor / Getter - Setter
		/// <summary>
		/// Subscribes to reachability, state-open and native ad-result notifications, then starts a
		/// 1000 ms timer whose handler only defers work to the next frame.
		/// </summary>
		public FooterManager(string sceneId) : base(FooterManagerActorID, sceneId) {
			mReachability.AddNotifListener(Notif.CHANGE, new NotifHandler(onReachabilityChanged));
			mStates.AddNotifListener("onStartStateOpen", new NotifHandler(onStateChanged));
			mNative.AddNotifListener("onAdBannerResult", new NotifHandler(onNativeResult));
			isConnected = mReachability.WasReachableAtTheLastCheck;
			timerHandler = new ElapsedEventHandler(onTimer);
			timer = new Timer(1000);
			timer.Elapsed += timerHandler;
			timer.Start();
		}
		
		public FooterData CurrentFooterData {
			get {
				return currentFooterData;
			}
		}
		#endregion
		
		#region Inner logic
		private void onReachabilityChanged(Notif n) {
			isConnected = mReachability.WasReachableAtTheLastCheck;
		}
		private void onStateChanged(Notif n) {
			// A null notif comes from checkActivation, in which case the state manager's current
			// state is used.
			StateNotif sn = n == null ? null : (StateNotif) n;
			string state = sn != null ? sn.CurrentStateID : mStates.CurrentState;
			if (!_STATES.Contains(state)) {
				// An awakening with the force-content-update action pauses rotation; the open UI's
				// action wins over the one in the notif param.
				if (state == "awakening") {
					string awakeningAction = null;
					com.nordevo.fw.unity.view.display.UI ui = mStates.GetUI("uiAwakening");
					if (ui != null) {
						AwakeningUI awui = (AwakeningUI) ui;
						awakeningAction = awui.AwakengingAction;
					}
					else if (sn != null && sn.Param != null && sn.Param is AwakeningUIParam) {
						awakeningAction = ((AwakeningUIParam) sn.Param).AwakengingAction;
					}
					if (awakeningAction == "awakening_force_content_update") {
						pause();
					}
				}
				return;
			}
			// Activation is deferred while the tutorial is incomplete, or while the level is below
			// the FooterActivationLevel game setting; listeners then re-run this method on
			// tutorial completion or level-up.
			bool deferActivation = !mMissions.IsTutoPhaseComplete;
			if (!deferActivation && !levelActivationPassed) {
				deferActivation = mobi.LevelIndex < mDb.GameSettings.GetInt("FooterActivationLevel");
				if (!deferActivation) {
					levelActivationPassed = true;
				}
			}
			if (deferActivation) {
				mMissions.AddNotifListener("ON_TUTO_PHASE_COMPLETE", new NotifHandler(checkActivation));
				mobi.AddNotifListener("ON_LEVEL_UP", new NotifHandler(checkActivation));
				return;
			}
			// Starts a banner only when none is running; otherwise the current banner keeps its
			// stopwatch and the next switch draws from the new state's distribution.
			currentState = state;
			distrib = mDb.GetFooterTypesDistributionForState(currentState);
			compareDistribWithDiskData();
			loadStatsFromDisk();
			if (watch == null) {
				nextBanner();
			}
		}
		/// <summary>
		/// Stops rotation, hides the native ad if PUB is showing, reverts to DEFAULT and notifies;
		/// the next accepted state change restarts rotation because watch is null.
		/// </summary>
		private void pause() {
			if (watch == null) {
				return;
			}
			watch.Stop();
			watch.Reset();
			watch = null;
			if (currentFooterData != null && currentFooterData.FooterType == FooterType.PUB) {
				mNative.CallNative("{\"type\":\"HideAdBanner\"}");
			}
			currentFooterData = getFooterDataFromType(FooterType.DEFAULT);
			DispatchNotif(new Notif(Notif.CHANGE));
		}
		/// <summary>
		/// Removes both deferral listeners, then re-evaluates the current state.
		/// </summary>
		private void checkActivation(Notif n) {
			mMissions.RemoveNotifListener("ON_TUTO_PHASE_COMPLETE", new NotifHandler(checkActivation));
			mobi.RemoveNotifListener("ON_LEVEL_UP", new NotifHandler(checkActivation));
			onStateChanged(null);
		}
		/// <summary>
		/// The stored distribution is compared by key count and key set only, so changed target
		/// values under the same keys keep the old counts. Stored {a,b} against distrib {a,b,c}
		/// fails the count check and triggers a reset.
		/// </summary>
		private void compareDistribWithDiskData() {
			string sJson = Scene.PPHelper.GetStringSafe("FooterManager_" + Scene.SceneID + "_Distrib_" + currentState, 5, "{}");
			Hashtable htStats = MainScene.Scene.JsonParser.DecodeToHashtable(sJson);
			if (htStats.Count != distrib.Count) {
				resetStateOnDisk();
				return;
			}
			foreach (KeyValuePair<FooterType, double> kv in distrib) {
				if (htStats[kv.Key.ID] == null) {
					resetStateOnDisk();
					return;
				}
			}
		}
		/// <summary>
		/// Stores the current distribution, then writes empty stats and reloads them, which zeroes
		/// every count.
		/// </summary>
		private void resetStateOnDisk() {
			Hashtable htDistrib = new Hashtable();
			foreach (KeyValuePair<FooterType, double> kv in distrib) {
				htDistrib.Add(kv.Key.ID, kv.Value);
			}
			string distribJson = MainScene.Scene.JsonParser.EncodeHashtable(htDistrib);
			Scene.PPHelper.SetStringSafe("FooterManager_" + Scene.SceneID + "_Distrib_" + currentState, distribJson, 5);
			saveStatsToDisk(true);
		}
		/// <summary>
		/// Builds one entry per distrib type and drops stored counts for types no longer listed;
		/// stored {"a":3} with distrib {a,b} gives a=3, b=0, statsNum=3.
		/// </summary>
		private void loadStatsFromDisk() {
			string sJson = Scene.PPHelper.GetStringSafe("FooterManager_" + Scene.SceneID + "_Stats_" + currentState, 5, "{}");
			Hashtable htStats = MainScene.Scene.JsonParser.DecodeToHashtable(sJson);
			stats = new Dictionary<string, int>();
			statsNum = 0;
			foreach (KeyValuePair<FooterType, double> kv in distrib) {
				if (htStats[kv.Key.ID] != null) {
					stats.Add(kv.Key.ID, Convert.ToInt32((double) htStats[kv.Key.ID]));
				}
				else {
					stats.Add(kv.Key.ID, 0);
				}
				statsNum += stats[kv.Key.ID];
			}
		}
		/// <summary>
		/// A reset writes "{}" and reloads, zeroing counts; otherwise the current counts are
		/// written. Save then flushes the prefs.
		/// </summary>
		private void saveStatsToDisk(bool bReset) {
			string sJson = "{}";
			if (!bReset) {
				Hashtable htStats = new Hashtable();
				foreach (KeyValuePair<string, int> kv in stats) {
					htStats.Add(kv.Key, kv.Value);
				}
				sJson = MainScene.Scene.JsonParser.EncodeHashtable(htStats);
			}
			Scene.PPHelper.SetStringSafe("FooterManager_" + Scene.SceneID + "_Stats_" + currentState, sJson, 5);
			Scene.PPHelper.Save();
			if (bReset) {
				loadStatsFromDisk();
			}
		}
		/// <summary>
		/// Runs on the timer's thread; deferring moves the check onto the frame loop.
		/// </summary>
		private void onTimer(System.Object source, ElapsedEventArgs e) {
			Scene.Framer.DeferCallForNextFrame(new NotifHandler(check));
		}
		/// <summary>
		/// Does nothing until a state is set and a banner is running, then switches once elapsed
		/// seconds reach the configured duration.
		/// </summary>
		private void check(Notif n) {
			if (currentState == null) {
				return;
			}
			if (watch == null) {
				return;
			}
			if (watch.Elapsed.TotalSeconds < mDb.GetBannerDurationInSeconds()) {
				return;
			}
			nextBanner();
		}
		/// <summary>
		/// A type is allowed while its shown share is below its target. With a=3, b=1, statsNum=4
		/// and targets 0.5 each, a (0.75) is excluded and b (0.25) is allowed. When statsNum is 0,
		/// 0/0 gives NaN and the comparison is false, so every type is allowed; when none
		/// qualifies, all types are allowed.
		/// </summary>
		private void nextBanner() {
			if (watch == null) {
				watch = new Stopwatch();
			}
			watch.Stop();
			watch.Reset();
			watch.Start();
			List<FooterType> allowedTypes = new List<FooterType>();
			foreach (KeyValuePair<FooterType, double> kv in distrib) {
				if (Convert.ToDouble(stats[kv.Key.ID]) / Convert.ToDouble(statsNum) >= kv.Value) {
					continue;
				}
				allowedTypes.Add(kv.Key);
			}
			if (allowedTypes.Count == 0) {
				allowedTypes = new List<FooterType>(distrib.Keys);
			}
			System.Random rand = new System.Random();
			FooterType footerType1 = allowedTypes[rand.Next(allowedTypes.Count)];
			string theorical1 = footerType1.ID;
			// Counts the intended pick before any offline substitution, so shares track intended
			// types. Reaching 100 total shows zeroes all counts instead of saving them.
			++statsNum;
			++stats[footerType1.ID];
			saveStatsToDisk(statsNum >= 100);
			if (!isConnected && footerType1.NeedConnection) {
				footerType1 = getRandomDisconnectedFooterType();
			}
			string deffective1 = footerType1.ID;
			// Recorded before replacement so the ad show or hide decision can see the previous
			// type.
			FooterType oLastFooterType = currentFooterData == null ? null : currentFooterData.FooterType;
			
			currentFooterData = getFooterDataFromType(footerType1);
			// Clearing the sprite pick and the shop item makes a reused instance from
			// GetSpecificFooters draw fresh content.
			currentFooterData.__________resetCalcLocalBgSAID();
			if (currentFooterData is AbstractFooterShop) {
				((AbstractFooterShop) currentFooterData).ResetItem();
			}
			AnalyticsNotif an = new AnalyticsNotif();
			Dictionary<string, string> data = new Dictionary<string, string>();
			// TypeTheo is the distribution's pick and TypeReal is what was shown after the offline
			// fallback.
			data.Add("TypeTheo", theorical1);
			data.Add("TypeReal", deffective1);
			an.InitSimpleEvent("BannerDistrib", data);
			MainScene.Scene.DispatchNotif(an);
			DispatchNotif(new Notif(Notif.CHANGE));
			// ShowAdBanner is sent on every PUB pick, including PUB followed by PUB; HideAdBanner
			// is sent only when leaving PUB.
			if (footerType1 == FooterType.PUB) {
				mNative.CallNative("{\"type\":\"ShowAdBanner\"}");
			}
			else if (footerType1 != FooterType.PUB && oLastFooterType == FooterType.PUB) {
				mNative.CallNative("{\"type\":\"HideAdBanner\"}");
			}
		}
		/// <summary>
		/// Prefers the database's configured footers of this type, choosing one at random;
		/// otherwise it builds a fresh footer with no param.
		/// </summary>
		private FooterData getFooterDataFromType(FooterType footerType) {
			List<FooterData> specials = mDb.GetSpecificFooters();
			List<FooterData> enableds = new List<FooterData>();
			foreach (FooterData fd in specials) {
				if (fd.FooterType == footerType) {
					enableds.Add(fd);
				}
			}
			if (enableds.Count > 0) {
				System.Random rand = new System.Random();
				return enableds[rand.Next(enableds.Count)];
			}
			return FooterData.GetFooterData(footerType, null);
		}
		/// <summary>
		/// Weights offline-capable types by target share times 100, truncated: 0.25 becomes 25.
		/// With a=25 and b=50, r falls in 0..74; r up to 25 returns a and higher values return b.
		/// Returns DEFAULT when the weights sum to 0.
		/// </summary>
		private FooterType getRandomDisconnectedFooterType() {
			Dictionary<FooterType, int> high = new Dictionary<FooterType, int>();
			int total = 0;
			foreach (KeyValuePair<FooterType, double> kv in distrib) {
				if (kv.Key.NeedConnection) {
					continue;
				}
				int n = (int) (100 * kv.Value);
				high.Add(kv.Key, n);
				total += n;
			}
			if (total == 0) {
				return FooterType.DEFAULT;
			}
			System.Random rand = new System.Random();
			int r = rand.Next(total);
			total = 0;
			foreach (KeyValuePair<FooterType, int> kv in high) {
				total += kv.Value;
				if (r <= total) {
					return kv.Key;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Successful results are ignored, and a failure matters only while PUB is shown. The
		/// replacement leaves the stopwatch running, so it lasts until the normal switch.
		/// </summary>
		private void onNativeResult(Notif n) {
			string sJson = ((JsonNotif) n).JsonData;
			Hashtable htJson = MainScene.Scene.JsonParser.DecodeToHashtable(sJson);
			if ((bool) htJson["success"]) {
				return;
			}
			if (currentFooterData == null || currentFooterData.FooterType != FooterType.PUB) {
				return;
			}
			currentFooterData = getFooterDataFromType(getRandomDisconnectedFooterType());
			DispatchNotif(new Notif(Notif.CHANGE));
		}
		#endregion
		
		#region Misc
		private DbManager mDb {
			get {
				return MainScene.Scene.DbManager;
			}
		}
		private ServerReachabilityChecker mReachability {
			get {
				return MainScene.Scene.ServerChecker;
			}
		}
		private StatesManager mStates {
			get {
				return MainScene.Scene.StatesManager;
			}
		}
		private NativeBridge mNative {
			get {
				return MainScene.Scene.NativeBridge;
			}
		}
		private MissionsManager mMissions {
			get {
				return MainScene.Scene.MissionsManager;
			}
		}
		private MobiState mobi {
			get {
				return MainScene.Scene.MobiManager.MobiState;
			}
		}
		#endregion
		
		#region Destroy
		/// <summary>
		/// Removes every listener added in this class, stops the stopwatch, and detaches the timer
		/// handler before stopping and disposing the timer.
		/// </summary>
		public override void Destroy() {
			mReachability.RemoveNotifListener(Notif.CHANGE, new NotifHandler(onReachabilityChanged));
			mStates.RemoveNotifListener("onStartStateOpen", new NotifHandler(onStateChanged));
			mNative.RemoveNotifListener("onAdBannerResult", new NotifHandler(onNativeResult));
			mMissions.RemoveNotifListener("ON_TUTO_PHASE_COMPLETE", new NotifHandler(checkActivation));
			mobi.RemoveNotifListener("ON_LEVEL_UP", new NotifHandler(checkActivation));
			if (watch != null) {
				watch.Stop();
				watch = null;
			}
			timer.Elapsed -= timerHandler;
			timer.Stop();
			timer.Dispose();
			base.Destroy();
		}
		#endregion
	}
}
