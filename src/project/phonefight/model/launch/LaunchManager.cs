/*
 * Runs the launch flow each time the app becomes active or a state is requested. Process checks
 * the guards, then process tries a forced app update, then a database synchronization, then the
 * push or URL received while inactive, and endProcessing finally picks and dispatches the state to
 * open. Synchronization is asynchronous, so _onDbSynchroEvent resumes the chain from
 * DbSynchroManager notifications. currentProcessType marks a run in progress, bProceeded blocks
 * another run until AppDidBecomeActive or tutorial completion resets it, and ntfSetState holds the
 * state notification waiting to be dispatched.
 */
using System;
using System.Linq;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;
using com.nordevo.fw.unity.utils;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.project.phonefight.view.ui.tuto;
using com.nordevo.project.phonefight.conf;
using UnityEngine;
using com.nordevo.project.phonefight.view.ui.awakening;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.pushnotif;
using com.nordevo.project.phonefight.model.app;
using com.nordevo.project.phonefight.model.time;
using com.nordevo.project.phonefight.model.missions;

namespace com.nordevo.project.phonefight.model.launch {
	public class LaunchManager : AbstractModel {

		/// <summary>
		/// Dispatched when the state to open has been chosen but the awakening UI is on screen;
		/// ntfSetState stays pending for a later OpenStateAtTheEnd call.
		/// </summary>
		public const string ON_STATE_TO_OPEN_AT_THE_END = "onStateToOpenAtTheEnd";
		public const string LaunchManagerActorID = "LaunchManager";

		private bool bIsAppActive = false;

		/// <summary>
		/// Push received while inactive; processNotif uses it as the state to open, and
		/// stopProcessing clears it.
		/// </summary>
		private JsonNotif notifToProcess = null;
		/// <summary>
		/// Step currently running; any value but None makes IsProcessing true, which makes the
		/// activation handlers return early.
		/// </summary>
		private LaunchProcessType currentProcessType = LaunchProcessType.None;

		/// <summary>
		/// Set by endProcessing so Process and process refuse to run again; reset by
		/// AppDidBecomeActive and onTutoPhaseComplete.
		/// </summary>
		private bool bProceeded = false;
		/// <summary>
		/// When true, endProcessing chooses and opens a state itself; Process sets it when no state
		/// is open yet.
		/// </summary>
		private bool bShouldOpenStateAtTheEnd = false;
		/// <summary>
		/// Set after a successful synchronization; processNotif requires it for a push whose data
		/// asks for dbSync.
		/// </summary>
		private bool bIsSynchronized = false;

		private Notif ntfSetState = null;

		/// <summary>
		/// With these start values the first background interval is MaxValue minus MinValue, so a
		/// first launch always passes the duration check in process.
		/// </summary>
		private DateTime deactivationDate = DateTime.MinValue;
		private DateTime activationDate = DateTime.MaxValue;

		private Notif handleUrlNotif = null;
		/// <summary>
		/// Second argument of SetUrlToProcess; for a URL it plays the role that the push data's
		/// noSetState plays for a notification.
		/// </summary>
		private bool urlHandledWillSetState = false; 

		/// <summary>
		/// Request passed to Process; read by getDefaultStateToOpen and, during the tutorial phase,
		/// by endProcessing.
		/// </summary>
		private SetStateNotif desiredState = null;

		private bool bIsViewLocked = false;

		/// <summary>
		/// Action waiting for the states manager to finish opening a state, replayed by
		/// onStatesManagerReady.
		/// </summary>
		private string sLastAction = null;

		public LaunchManager(string sceneId) : base("LaunchManager", sceneId) {
			// Listens for the whole lifetime of the model; Destroy removes it.
			mPushNotif.AddNotifListener("onPushNotifReceived", _onPushNotifReceived);
		}

		private NativeBridge bridge {
			get { return MainScene.Scene.NativeBridge; }
		}

		private PushNotifManager mPushNotif {
			get { return MainScene.Scene.PushNotifManager; }
		}

		private DbManager mDb {
			get { return MainScene.Scene.DbManager; }
		}

		private StatesManager mStates {
			get { return MainScene.Scene.StatesManager; }
		}

		private BundleVersionManager mBundle {
			get { return MainScene.Scene.BundleVersionManager; }
		}

		private TimeManager mTime {
			get { return MainScene.Scene.TimeManager; }
		}

		private DbSynchroManager mSynchro {
			get { return MainScene.Scene.DbSynchroManager; }
		}

		/// <summary>
		/// Resets the per-activation flags and stamps the activation time, but with no open state
		/// it returns without running the flow. A run already in progress is left untouched.
		/// </summary>
		public void AppDidBecomeActive() {

			bIsAppActive = true;
			if (IsProcessing) {
				return;
			}

			bIsSynchronized = false;
			bProceeded = false;
			activationDate = DateTime.UtcNow;

			if (mStates.CurrentState == null) {
				return;
			}

			Process(null);

		}

		/// <summary>
		/// Leaves a running flow alone; otherwise drops any pending push or URL and stamps the time
		/// used for the background interval, so only pushes arriving after this point are kept.
		/// </summary>
		public void AppWillResignActive() {
			if (IsProcessing) {
				return;
			}

			stopProcessing();
			deactivationDate = DateTime.UtcNow;
			bIsAppActive = false;
		}

		/// <summary>
		/// Ignores repeated calls with the same value, so lock and unlock commands always
		/// alternate.
		/// </summary>
		private void lockView(bool bLock) {

			if (bLock == bIsViewLocked) {
				return;
			}

			bIsViewLocked = bLock;

			string a = bIsViewLocked ? "NTF_CMD_LOCK_VIEW_FOR_ACTION_ID" : "NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID";
			Scene.DispatchNotif(new SetStateNotif(a, (object)"LaunchManagerAsyncLoading"));
		}

		/// <summary>
		/// Returns whether a run started. With no request it runs when no state is open or the open
		/// one allows it; with a request it runs when the requested state allows it, and
		/// endProcessing chooses a state itself only once the tutorial phase is complete. Example:
		/// during the tutorial phase a request sets bShouldOpenStateAtTheEnd to false, so
		/// endProcessing, when reached, opens the requested state through its second branch.
		/// </summary>
		public bool Process(SetStateNotif desiredState) {
			if (bProceeded || IsProcessing || mDb.MobiStateSaver.NeedsReloadMobiState) {
				return false;
			}

			var currentState = mStates.CurrentState;

			this.bShouldOpenStateAtTheEnd = currentState == null;

			this.desiredState = desiredState;

			if (desiredState == null) {
				return currentState == null || canProcessWhileOpenedStateIs(currentState) ? process() : false;
			}

			else if (canProcessWhileNextStateIs(desiredState.StateID)) {
				this.bShouldOpenStateAtTheEnd = MainScene.Scene.MissionsManager.IsTutoPhaseComplete;
				return process();
			}

			return false;

		}

		/// <summary>
		/// Also unregisters any synchronization listeners still attached from an unfinished run.
		/// </summary>
		public override void Destroy() {

			mPushNotif.RemoveNotifListener("onPushNotifReceived", _onPushNotifReceived);
			removeSynchroListeningGetVersions();
			removeSynchroListeningProcess();

			base.Destroy();
		}

		public bool IsProcessing {
			get { return currentProcessType != LaunchProcessType.None; }
		}

		/// <summary>
		/// Only a push arriving while inactive is kept, and a later one replaces an earlier one.
		/// </summary>
		private void _onPushNotifReceived(Notif n) {

			PushNtfNotif networkNotif = n as PushNtfNotif;
			JsonNotif jsonNtf = networkNotif.ReceivedJsonNotif;

			if (!bIsAppActive) {
				notifToProcess = jsonNtf;
			}
		}

		/// <summary>
		/// While inactive, stores the URL notification for the next run and returns true; while
		/// active, stores nothing and returns true only if a run is in progress.
		/// </summary>
		public bool SetUrlToProcess(Notif ntf, bool isSetState) {
			if (!bIsAppActive) {
				handleUrlNotif = ntf;
				urlHandledWillSetState = isSetState;
				return true;
			}

			return IsProcessing ? true : false;
		}

		/// <summary>
		/// Refuses when the open state is in the prohibited list, or when the tutorial phase is
		/// complete but the tutorial UI is still present and not cleared.
		/// </summary>
		private bool canProcessWhileOpenedStateIs(string openedState) {

			//We stop here if the current state is a "linear-only" one
			if (States.LAUNCH_FLOW_PROHIBITED_CURRENT_STATES_LIST.Contains(openedState)) {
				return false;
			}

			if (MainScene.Scene.MissionsManager.IsTutoPhaseComplete &&
				mStates.GetUI("uiTuto") != null &&
				!(mStates.GetUI("uiTuto") as TutoUI).Cleared) {
				return false;
			}

			return true;

		}

		/// <summary>
		/// Same rules as canProcessWhileOpenedStateIs, checked against the requested state and its
		/// own prohibited list.
		/// </summary>
		private bool canProcessWhileNextStateIs(string nextState) {

			//We stop here if the next state is a "linear-only" one
			if (States.LAUNCH_FLOW_PROHIBITED_NEXT_STATES_LIST.Contains(nextState)) {
				return false;
			}

			if (MainScene.Scene.MissionsManager.IsTutoPhaseComplete &&
				mStates.GetUI("uiTuto") != null &&
				!(mStates.GetUI("uiTuto") as TutoUI).Cleared) {
				return false;
			}

			return true;

		}

		/// <summary>
		/// Leaves ntfSetState untouched, so a state already chosen survives the end of the run.
		/// </summary>
		private void stopProcessing() {

			currentProcessType = LaunchProcessType.None;
			notifToProcess = null;
			handleUrlNotif = null;

		}
		
		private void forceGoToSleep() {
			if (!mTime.IsSleeping) {
				mTime.Sleep(true);
			}

			openAwakeningWithAction("awakening_wake_up");
		}
		
		/// <summary>
		/// Never on Android; otherwise true at night by DateUtils.IsNight on the current UTC time
		/// once the level index reaches 3, e.g. level index 2 at night gives false.
		/// </summary>
		private bool shouldForceGoToSleep() {
			if (MainScene.Scene.Config.EnvIsAndroid) {
				return false;
			}
			
			return MainScene.Scene.MobiManager.MobiState.LevelIndex >= 3 && DateUtils.IsNight(DateTime.UtcNow);
		}

		/// <summary>
		/// Common exit of the steps. It picks a state only when bShouldOpenStateAtTheEnd is set:
		/// while asleep, the awakening screen, except on the first sleeping pass, which writes a
		/// stored flag, queues the connect popup and sends two analytics events; otherwise the
		/// default state, opened now or deferred through ON_STATE_TO_OPEN_AT_THE_END while the
		/// awakening UI is shown. The flag is cleared last.
		/// </summary>
		private void endProcessing() {

			stopProcessing();

			bProceeded = true;

			if (bShouldOpenStateAtTheEnd) {

				// Debug-only shortcut that wakes the time manager when HasAchievedSbsMission("1")
				// holds, so the sleeping branch below is skipped.
				if(DebugUtils.DEBUG_ON && mTime.IsSleeping && MainScene.Scene.MobiManager.MobiState.HasAchievedSbsMission("1")) {
					mTime.Sleep(false);
				}
				
				if (mTime.IsSleeping) {
					
					// The stored int reads 0 until set, so the first sleeping launch takes the
					// else branch and writes 1; every later sleeping launch opens the awakening
					// screen.
					if(Scene.PPHelper.GetInt("MIL_MM_FIRST_LAUNCHED_FORFB", 0) == 1) {
						openAwakeningWithAction("awakening_wake_up");
					}
					else {
						Scene.PPHelper.SetInt("MIL_MM_FIRST_LAUNCHED_FORFB", 1);
						Scene.PPHelper.Save();
						
						ntfSetState = new SetStateNotif("NTF_CMD_SET_STATE", "popupfacebookconnect");
						
						AnalyticsNotif showStartPopupNtf = new AnalyticsNotif();
						showStartPopupNtf.InitSimpleEvent("FbPopupViewFirstLaunch");
						Scene.DispatchNotif(showStartPopupNtf);
						
						showStartPopupNtf = new AnalyticsNotif();
						Dictionary<string, string> fromParams = new Dictionary<string, string>();
						fromParams.Add("From", "FirstLaunch");
						showStartPopupNtf.InitSimpleEvent("FbPopupView", fromParams);
						Scene.DispatchNotif(showStartPopupNtf);
						
						OpenStateAtTheEnd();
					}
					
				}

				else {

					// getDefaultStateToOpen still sees the request from Process here.
					ntfSetState = getDefaultStateToOpen();

					if (Scene.StatesManager.GetUI("uiAwakening") == null) {
						OpenStateAtTheEnd();
					}
					else {
						DispatchNotif(new Notif(ON_STATE_TO_OPEN_AT_THE_END));
					}

				}

			}
			else if (!MainScene.Scene.MissionsManager.IsTutoPhaseComplete && desiredState != null) {
				DebugMM.BEN.LogError("WOHHHHH !!! ON FAIT QUOI LA ?! ON VOULAIT " + desiredState.StateID);

				ntfSetState = desiredState;
				OpenStateAtTheEnd();
			}

			bShouldOpenStateAtTheEnd = false;

		}

		/// <summary>
		/// Priority: tutorial-phase default state first, then the request passed to Process, then
		/// the configured default state.
		/// </summary>
		private Notif getDefaultStateToOpen() {

			if (!MainScene.Scene.MissionsManager.IsTutoPhaseComplete) {
				return new SetStateNotif("NTF_CMD_SET_STATE", MissionConstants.GetDefaultStateWHenLaunchedDuringTutoPhase());
			}

			if (desiredState != null) {
				return desiredState;
			}

			return new SetStateNotif("NTF_CMD_SET_STATE", Scene.Config.DefaultState);

		}

		/// <summary>
		/// Dispatches and clears the pending notification, so a second call returns false until a
		/// new one is chosen.
		/// </summary>
		public bool OpenStateAtTheEnd() {
			if (ntfSetState == null) {
				return false;
			}

			Scene.DispatchNotif(ntfSetState);
			ntfSetState = null;

			return true;

		}

		/// <summary>
		/// During the tutorial phase it registers for tutorial completion and ends the run when an
		/// app update or asset synchronization is required. Steps are tried in order, and the first
		/// returning true owns the rest of the run.
		/// </summary>
		private bool process() {

			if (IsProcessing || bProceeded || mDb.MobiStateSaver.NeedsReloadMobiState) {
				return false;
			}

			if (!MainScene.Scene.MissionsManager.IsTutoPhaseComplete) {

				MainScene.Scene.MissionsManager.AddNotifListener("ON_TUTO_PHASE_COMPLETE", onTutoPhaseComplete);

				if (mBundle.ShouldForceUpdate || 
				(mSynchro.ShouldSynchronise == BoolExt.True && mSynchro.ShouldUpdateAssets == BoolExt.True)) {
					endProcessing();
					return false;
				}
			}

			// Runs only after a long enough background stay or with something pending, e.g.
			// deactivated at 10:00:00 and activated at 10:10:00 gives 600 seconds, which passes
			// against a BgDurationToConsiderLaunchFlow of 300.
			if ((activationDate.Subtract(deactivationDate).TotalSeconds > mDb.GameSettings.GetDouble("BgDurationToConsiderLaunchFlow")) ||
				notifToProcess != null ||
				handleUrlNotif != null) {
				if (processUpgradeApp()) {
					
					if(mStates.CurrentState != null) {
						// Sends the HideNativeLoader command only when a state is already open.
						MainScene.Scene.NativeBridge.CallNative("{\"type\":\"HideNativeLoader\"}");
					}
					
					return true;
				}
				if (processDbSynchro()) {
					return true;
				}
				return processNotif();
			}

			else {
				return false;
			}


		}

		/// <summary>
		/// Clearing bProceeded and setting activationDate to MaxValue lets the next Process pass
		/// both guards and the interval check once the tutorial phase ends.
		/// </summary>
		private void onTutoPhaseComplete(Notif n) {

			MainScene.Scene.MissionsManager.RemoveNotifListener("ON_TUTO_PHASE_COMPLETE", onTutoPhaseComplete);
			bProceeded = false;
			activationDate = DateTime.MaxValue;

		}

		/// <summary>
		/// If the states manager is busy, the action is stored and retried on its onEndStateOpen;
		/// removing the listener at the start of every call keeps at most one registration.
		/// </summary>
		private void openAwakeningWithAction(string action) {

			mStates.RemoveNotifListener("onEndStateOpen", onStatesManagerReady);
			sLastAction = null;

			if (!mStates.IsRunning) {

				AwakeningUIParam param = new AwakeningUIParam();
				param.AwakengingAction = action;
				Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "awakening", param));
				if(mStates.CurrentState != null) {
					MainScene.Scene.NativeBridge.CallNative("{\"type\":\"HideNativeLoader\"}");
				}

			}
			else {
				sLastAction = action;
				mStates.AddNotifListener("onEndStateOpen", onStatesManagerReady);
			}

		}

		private void onStatesManagerReady(Notif n) {
			openAwakeningWithAction(sLastAction);

		}

		/// <summary>
		/// Sets the process type before checking, so IsProcessing is already true when
		/// processDbSynchro takes over. On a forced update the run ends without choosing a state
		/// and the awakening screen shows the update action.
		/// </summary>
		private bool processUpgradeApp() {

			currentProcessType = LaunchProcessType.UpgradeApp;

			if (!mBundle.ShouldForceUpdate) {
				return false;
			}

			bShouldOpenStateAtTheEnd = false;
			endProcessing();
			openAwakeningWithAction("awakening_force_app_update");

			return true;

		}

		/// <summary>
		/// Unless synchronization is already flagged as needed, asks the server for versions and
		/// returns true; the answer arrives in _onDbSynchroEvent. Otherwise synchronizes straight
		/// away.
		/// </summary>
		private bool processDbSynchro() {

			currentProcessType = LaunchProcessType.DbSynchro;

			if (mSynchro.ShouldSynchronise != BoolExt.True) {
				mSynchro.AddNotifListener("ON_GET_DISTANT_VERSIONS_ERROR", _onDbSynchroEvent);
				mSynchro.AddNotifListener("ON_GET_DISTANT_VERSIONS_SUCCESS", _onDbSynchroEvent);
				mSynchro.CheckServerVersions();
				lockView(true);
				return true;
			}


			return synchronizeDbsWhileVersionsAreChecked();
		}

		/// <summary>
		/// Returns false, so the caller goes on to processNotif, when no synchronization is needed.
		/// When assets must be updated, or the awakening screen already shows the content-update
		/// action, it opens that screen instead of synchronizing; during the tutorial phase it
		/// unregisters and ends the run.
		/// </summary>
		private bool synchronizeDbsWhileVersionsAreChecked() {
			if (mSynchro.ShouldSynchronise != BoolExt.True) {
				return false;
			}

			mSynchro.AddNotifListener("ON_PROCESS_END_WITH_ERROR", _onDbSynchroEvent);
			mSynchro.AddNotifListener("ON_PROCESS_END_WITH_FATAL_ERROR", _onDbSynchroEvent);
			mSynchro.AddNotifListener("ON_PROCESS_END_WITH_SUCCESS", _onDbSynchroEvent);
			
			bool bWasOnForceContentUpdate = false;
			UI awakeningUi = Scene.StatesManager.GetUI("uiAwakening");
			if(awakeningUi != null) {
				AwakeningUI awakeningView = awakeningUi as AwakeningUI;
				if(awakeningView.AwakengingAction == "awakening_force_content_update") {
					bWasOnForceContentUpdate = true;
				}
			}
			
			if (mSynchro.ShouldUpdateAssets == BoolExt.True || bWasOnForceContentUpdate) {
				
				if(!MainScene.Scene.MissionsManager.IsTutoPhaseComplete) {
					mSynchro.RemoveNotifListener("ON_PROCESS_END_WITH_ERROR", _onDbSynchroEvent);
					mSynchro.RemoveNotifListener("ON_PROCESS_END_WITH_FATAL_ERROR", _onDbSynchroEvent);
					mSynchro.RemoveNotifListener("ON_PROCESS_END_WITH_SUCCESS", _onDbSynchroEvent);
					
					endProcessing();
					return false;
				}
				
				if(mTime.IsSleeping) {
					mTime.Sleep(false);
				}
				
				openAwakeningWithAction("awakening_force_content_update");
			}
			else {
				// The view stays locked until _onDbSynchroEvent unlocks it.
				lockView(true);
				mSynchro.Synchronize();
			}

			return true;
		}

		/// <summary>
		/// Ends without dispatching the pending notification during the tutorial phase, when
		/// nothing is pending (forcing sleep first if due), or when the push needs a
		/// synchronization that did not succeed in this run.
		/// </summary>
		private bool processNotif() {

             bool b0 = true;

			if(!MainScene.Scene.MissionsManager.IsTutoPhaseComplete) {
				endProcessing();
				return false;
			}

			if (notifToProcess == null && handleUrlNotif == null) {
				if(shouldForceGoToSleep()) {
					forceGoToSleep();
					bShouldOpenStateAtTheEnd = false;
				}
				
				endProcessing();
				return false;
			}

			bool bDbSync = false;
			bool bShouldSetState = true;

			if(notifToProcess != null) {
				Hashtable ht = notifToProcess.HashData;
				
				// Missing keys keep the defaults: no dbSync requirement and bShouldSetState true.
				// noSetState true leaves bShouldOpenStateAtTheEnd as Process set it, so
				// endProcessing may still choose its own state.
				if(ht != null && ht["dbSync"] != null) {
					bDbSync = (bool)ht["dbSync"] == b0;	
				}

				if(ht != null && ht["noSetState"] != null) {
					bShouldSetState = (bool)ht["noSetState"] != b0;
				}
			}
			else {
				bDbSync = false;
				bShouldSetState = urlHandledWillSetState;
			}

			if (bDbSync && !bIsSynchronized) {
				if(shouldForceGoToSleep()) {
					forceGoToSleep();
					bShouldOpenStateAtTheEnd = false;
				}
				
				endProcessing();
				return false;
			}

			// Clearing the flag keeps endProcessing from replacing ntfSetState with a state of its
			// own choosing.
			if (bShouldSetState) {
				bShouldOpenStateAtTheEnd = false;
			}

			// Captured before endProcessing, whose stopProcessing nulls both sources.
			ntfSetState = notifToProcess != null ? notifToProcess : handleUrlNotif;

			endProcessing();

			if (mTime.IsSleeping) {
				mTime.Sleep(false);
			}

			// Dispatches at once unless the awakening UI is shown, in which case it announces
			// ON_STATE_TO_OPEN_AT_THE_END and keeps ntfSetState pending.
			if(bShouldSetState) {

				if(Scene.StatesManager.GetUI("uiAwakening") == null) {
					OpenStateAtTheEnd();
				}
				else {
					DispatchNotif(new Notif(ON_STATE_TO_OPEN_AT_THE_END));
				}

			}
			else {
				// Dispatches whatever ntfSetState still holds; returns false if endProcessing
				// already sent it.
				OpenStateAtTheEnd();
			}

			return true;

		}

		/// <summary>
		/// Each event first hides the native loader when a state is open and unlocks the view, then
		/// moves the run on: errors go to processNotif, version success tries to synchronize, and
		/// synchronization success sets bIsSynchronized before processNotif.
		/// </summary>
		private void _onDbSynchroEvent(Notif n) {
			
			if(mStates.CurrentState != null) {
				MainScene.Scene.NativeBridge.CallNative("{\"type\":\"HideNativeLoader\"}");
			}

			lockView(false);

			switch (n.Type) {
			case "ON_GET_DISTANT_VERSIONS_ERROR":
				removeSynchroListeningProcess();
				removeSynchroListeningGetVersions();
				processNotif();
				break;

			case "ON_PROCESS_END_WITH_ERROR":
				removeSynchroListeningProcess();
				removeSynchroListeningGetVersions();
				processNotif();
				break;
				
			case "ON_PROCESS_END_WITH_FATAL_ERROR":
				removeSynchroListeningProcess();
				
				bool answ = MainScene.Scene.MissionsManager.IsTutoPhaseComplete;
				// A set flag stays true only while the tutorial phase is incomplete; e.g. set with
				// the tutorial complete gives false, so endProcessing chooses nothing and the
				// content-update awakening screen below is opened unless it is already shown.
				bShouldOpenStateAtTheEnd = bShouldOpenStateAtTheEnd ? !answ : bShouldOpenStateAtTheEnd;
				endProcessing();
				
				if(!answ) {
					return;
				}

				bool bWasOnForceContentUpdate = false;
				UI awakeningUi = Scene.StatesManager.GetUI("uiAwakening");
				if(awakeningUi != null) {
					AwakeningUI awakeningView = awakeningUi as AwakeningUI;
					if(awakeningView.AwakengingAction == "awakening_force_content_update") {
						bWasOnForceContentUpdate = true;
					}
				}

				if (!bWasOnForceContentUpdate) {
					
					if(mTime.IsSleeping) {
						mTime.Sleep(false);
					}
					
					openAwakeningWithAction("awakening_force_content_update");
				}
				break;

			case "ON_GET_DISTANT_VERSIONS_SUCCESS":
				removeSynchroListeningGetVersions();
				// Goes to processNotif when no synchronization is needed.
				if (!synchronizeDbsWhileVersionsAreChecked()) {
					processNotif();
				}
				break;

			case "ON_PROCESS_END_WITH_SUCCESS":
				removeSynchroListeningProcess();
				bIsSynchronized = true;
				processNotif();
				break;

			default:
				break;


			}



		}

		/// <summary>
		/// Safe to call for listeners that are not registered, as Destroy does.
		/// </summary>
		private void removeSynchroListeningGetVersions() {
			mSynchro.RemoveNotifListener("ON_GET_DISTANT_VERSIONS_ERROR", _onDbSynchroEvent);
			mSynchro.RemoveNotifListener("ON_GET_DISTANT_VERSIONS_SUCCESS", _onDbSynchroEvent);
		}

		private void removeSynchroListeningProcess() {
			mSynchro.RemoveNotifListener("ON_PROCESS_END_WITH_ERROR", _onDbSynchroEvent);
			mSynchro.RemoveNotifListener("ON_PROCESS_END_WITH_FATAL_ERROR", _onDbSynchroEvent);
			mSynchro.RemoveNotifListener("ON_PROCESS_END_WITH_SUCCESS", _onDbSynchroEvent);
		}

	}
}
