/*
 * Drives the game's main screen: it builds the menu bars and side displayers, slides them in and
 * out with tweens, shows queued events one popup at a time, reacts to face gestures and care
 * changes, and scripts the tutorial missions step by step. InitializeUI builds the widgets, and
 * onEndStateOpened finishes the setup on the first opened state and re-runs the event checks each
 * time the "main" state opens. The eventDisplayLock flag lets each pass of checks show at most one
 * popup. Tutorial steps enter through SetMissionStep, which routes on the mission id; step flows
 * finish by dispatching the stored step notification again once the player has done what the step
 * asks.
 */
using System.Collections.Generic;
using System;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.ui.fights;
using com.nordevo.project.phonefight.view.ui.mainface.missions;
using com.nordevo.project.phonefight.view.ui.mainface.overface;
using com.nordevo.project.phonefight.view.ui.mainface.profits;
using com.nordevo.project.phonefight.view.ui.mainface.smartface;
using com.nordevo.project.phonefight.view.ui.mobiface;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui.smartface;
using com.nordevo.project.phonefight.view.ui.tuto;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.mainface
{
	/// <summary>
	/// Is both a notification dispatcher and a step-by-step mission target: UniqueName returns
	/// "uiMainFace" and SetMissionStep receives the tutorial steps.
	/// </summary>
	public class MainFaceUI : MobiMasterUI, INotifDispatcher, IStepByStepMissionAware
	{
		public const string READY_FOR_SMARTFACE = "mainfaceUiReadyForSmartFace";

		/// <summary>
		/// Pooled container that holds the main, settings and sign-in bars; the profit, mission and
		/// overface displayers are added straight to this UI instead.
		/// </summary>
		private Container cntInterface;

		private MainBar mainBar;

		private SettingsBar settingsBar;

		private GoogleSigningBar googleBar;

		// Profits
		private com.nordevo.project.phonefight.view.ui.mainface.profits.MainProfitDisplayer profitDisplayer;

		// Missions
		private com.nordevo.project.phonefight.view.ui.mainface.missions.MainMissionDisplayer missionDisplayer;

		// SmartFace
		private com.nordevo.project.phonefight.view.ui.mainface.smartface.MainSmartFaceDisplayer smartfaceDisplayer;

		// Overface
		private com.nordevo.project.phonefight.view.ui.mainface.overface.MainOverFaceDisplayer overfaceDisplayer;

		/// <summary>
		/// Set by whichever check first shows a popup or smartface, so later checks in the same
		/// pass skip. It is cleared when the "main" state opens again, or through
		/// ___________ForceCheckEventsToDisplay.
		/// </summary>
		private bool eventDisplayLock;

		/// <summary>
		/// Source for the random poke reaction picked in getRandomFaceGesturePokeBehavior.
		/// </summary>
		private System.Random randomGenerator;

		/// <summary>
		/// Stays null until the first tutorial fight result arrives. Once set, it carries the
		/// precalculated fight into the "fight" state and keeps the fight step from launching a
		/// second local fight.
		/// </summary>
		private FightUIParam Mission_Tuto_2_FirstFight_Step_1_MainSpeech_FightUIParam;

		/// <summary>
		/// Set when the care tutorial's skin-gift button is pressed; while true,
		/// Process_Mission_Tuto_7_Missions skips its opening speech.
		/// </summary>
		private bool hasJustFinishedMission_Tuto_6_Care;

		/// <summary>
		/// Last CareBonusMultiplier seen by checkBonusCare. The value -1 means there is no reading
		/// yet, so the first check picks its reaction from CareBonus instead of comparing.
		/// </summary>
		private int oldBonusCare = -1;

		/// <summary>
		/// Sets the UI name and creates the random source; the widgets are built later, in
		/// InitializeUI.
		/// </summary>
		public MainFaceUI ()
		{
			Name = "MainFaceUI";
			
			randomGenerator = new System.Random();
		}

		#region GETTERS

		private AssetsManager assetsManager {
			get {
				return MainScene.Scene.AssetsManager;
			}
		}
		
		private StatesManager statesManager {
			get { 
				return MainScene.Scene.StatesManager;
			}
		}
		
		/// <summary>
		/// Looks the face UI up by its registered name on every access. It returns null when no UI
		/// is registered under that name, or when the registered one is not a MobiFaceUI.
		/// </summary>
		private MobiFaceUI mobiface {
			get {
				if (MainScene.Scene.StatesManager.GetUI("uiMobiFace") != null)
					return MainScene.Scene.StatesManager.GetUI("uiMobiFace") as MobiFaceUI;
				
				return null;
			}
		}
		
		private PopupMessageUI popupMessageUI {
			get {
				if (MainScene.Scene.StatesManager.GetUI("uiPopupMessage") != null) {
					return MainScene.Scene.StatesManager.GetUI("uiPopupMessage") as PopupMessageUI;
				}
				
				return null;
			}
		}
		
		/// <summary>
		/// Returns null when the shared smartface UI is not registered; onEndStateOpened uses the
		/// result without a check.
		/// </summary>
		private SmartFaceUI smartfaceUI {
			get {
				if (MainScene.Scene.StatesManager.GetUI("uiSmartFace") != null)
					return MainScene.Scene.StatesManager.GetUI("uiSmartFace") as SmartFaceUI;
				
				return null;
			}
		}
		
		private CareActionsManager careActionsManager {
			get {
				return MainScene.Scene.CareActionsManager;
			}
		}

		/// <summary>
		/// Read on every access, so it always follows the mobi manager's current state object.
		/// </summary>
		private MobiState mobistate {
			get { 
				return MainScene.Scene.MobiManager.MobiState;
			}
		}

		private MissionsManager missionManager {
			get { 
				return MainScene.Scene.MissionsManager;
			}
		}
		#endregion
	
		/// <summary>
		/// Builds the full set of widgets only once the tutorial phase is complete. Before that,
		/// only the main bar exists, and pm_init and onParallelMissionEnd create the rest during
		/// the tutorial tour. The listener on the states manager drives the remaining setup in
		/// onEndStateOpened.
		/// </summary>
		public override void InitializeUI ()
		{
			cntInterface = Pools.Container.Create ();
			AddChild (cntInterface);

			if (MainScene.Scene.MissionsManager.IsTutoPhaseComplete) {
				initSettingsBar ();
				
				initGoogleBar ();
				
				initProfitDisplayer ();
				
				initMissionDisplayer ();
				
				initOverFaceDisplayer ();
				
				initSmartFaceDisplayer ();
			}
			
			// The main bar is created on every path, so Destroy and the tutorial handlers use
			// mainBar without a null check.
			initMainBar ();

			statesManager.AddNotifListener ("onEndStateOpen", onEndStateOpened);
		}
		
		/// <summary>
		/// Event checks run here only after onEndStateOpened has set isInit; during the first
		/// opening they run from that handler instead.
		/// </summary>
		public override void SetParams (object param)
		{
			base.SetParams (param);
			
			// S'il n'est pas in cours d'initialisation
			if (isInit) {
				checkEventsToDisplay ();
			}
		}
		
		/// <summary>
		/// When the next state lists "uiMobiFace" among its open_uis, this UI animates its own exit
		/// instead of closing at once. The bars slide away, the displayers close or hide, and
		/// CloseEndCommand runs at the end. Any other next state goes straight to base.Close.
		/// </summary>
		public override void Close ()
		{
			bool closeUIImmediatelyExepction = false;
			
			Dictionary<string, string> nextState = statesManager.GetStateAttibutes (statesManager.NextState);
			
			// Contains on the attribute string is a substring test, so any open_uis value that
			// includes the text uiMobiFace matches. A null attribute map or a missing key falls
			// through to the plain close.
			if (nextState != null && nextState.ContainsKey ("open_uis") && nextState ["open_uis"].Contains ("uiMobiFace"))
				closeUIImmediatelyExepction = true;
			
			
			if (closeUIImmediatelyExepction) {
				if (mainBar != null)
					Tween.Create (mainBar).To (0.4f, TweenParams.Create ().PositionY (mainBar.Y + MobiDisplay.Get (30f)).Alpha (0f).Easing (Back.EaseOut));
				
				if (settingsBar != null)
					Tween.Create (settingsBar).To (0.4f, TweenParams.Create ().PositionX (settingsBar.X + settingsBar.Width + MobiDisplay.Get (10f)).Easing (Back.EaseOut));
				
				if (googleBar != null)
					Tween.Create (googleBar).To (0.4f, TweenParams.Create ().PositionX (googleBar.X + googleBar.Width + MobiDisplay.Get (10f)).Easing (Back.EaseOut));
				
				if (smartfaceDisplayer != null)
					smartfaceDisplayer.Close ();
				
				if (overfaceDisplayer != null)
					overfaceDisplayer.Close ();
				
				if (missionDisplayer != null)
					missionDisplayer.Hide ();
				
				if (profitDisplayer != null)
					profitDisplayer.Hide ();
				
				// An empty 0.6 s tween serves as a timer: CloseEndCommand runs after the 0.4 s
				// exit slides have finished.
				Tween.Create (this).To (0.6f, TweenParams.Create ().OnComplete (new CloseEndCommand (this)));
			} else {
				base.Close ();
			}
		}

		/// <summary>
		/// Slides the widgets in with staggered timing: the main bar at once, the settings and
		/// sign-in bars after 0.4 s, and the profit and mission displayers after 0.8 s. Each helper
		/// skips a widget that has not been created yet.
		/// </summary>
		public override void Open ()
		{
			openMainBar ();
			
			// INTERFACES
			openSettingsBar ();

			openGoogleBar ();
			
			openProfitDisplayer ();
			
			openMissionDisplayer ();
		}

		private void openMainBar ()
		{
			if (mainBar != null) {
				// The bar is reset to -90 before it is tweened to 100, so every opening replays
				// the same drop-in. OpenEndCommand runs when this 0.4 s tween ends, which ties the
				// end of the opening to the main bar.
				mainBar.Y = MobiDisplay.Get (-90);
				
				Tween.Create (mainBar).To (0.4f, TweenParams.Create ().PositionY (MobiDisplay.Get (100f)).Easing (Back.EaseOut).OnComplete (new OpenEndCommand (this)));
			}
		}

		private void openProfitDisplayer ()
		{
			if (profitDisplayer != null) {
				// Moves the displayer from its parked start at minus twice its width, set in
				// initProfitDisplayer, to X = 0.
				Tween.Create (profitDisplayer).Delay (0.8f).To (0.4f, TweenParams.Create ().PositionX (0).Easing (Quadratic.EaseOut));
			}
		}

		private void openMissionDisplayer ()
		{
			if (missionDisplayer != null) {
				// Moves the displayer from WIDTH plus twice its width, set in
				// initMissionDisplayer, to X = WIDTH.
				Tween.Create (missionDisplayer).Delay (0.8f).To (0.4f, TweenParams.Create ().PositionX (MainScene.WIDTH).Easing (Quadratic.EaseOut));
			}
		}
		
		/// <summary>
		/// Destroys and clears the smartface and overface displayers. It then removes every
		/// listener this class may have added on any path, including the one-off tutorial
		/// listeners, before calling base.Destroy.
		/// </summary>
		public override void Destroy ()
		{
			if (smartfaceDisplayer != null) {
				smartfaceDisplayer.Destroy ();
				smartfaceDisplayer = null;
			}
			
			if (overfaceDisplayer != null) {
				overfaceDisplayer.Destroy ();
				overfaceDisplayer = null;
			}

			RemoveNotifListener ("mission_cancel", onMissionCancel);
			RemoveNotifListener ("mission_clicked", onMissionClicked);
			RemoveNotifListener ("mission_menu_clicked", onMissionMenuClicked);
			RemoveNotifListener ("mission_achieved", onMissionAchieved);
			RemoveNotifListener ("auto_smartface_ready", onAutoSmartFaceReady);
			RemoveNotifListener ("auto_smartface_closed", onAutoSmartFaceClosed);

			if (smartfaceUI != null) {
				smartfaceUI.RemoveNotifListener ("shared_smartface_closed", onSmartFaceClosed);
			}

			statesManager.RemoveNotifListener ("onEndStateOpen", onEndStateOpened);

			mobistate.RemoveNotifListener ("ON_CARE_NEEDS_CHANGED", onCareChange);
			// The gesture listener was only added when the face UI existed, so both the face UI
			// and its analyser are checked before removal.
			if (this.mobiface != null && this.mobiface.GestureAnalyser != null) {
				this.mobiface.GestureAnalyser.RemoveNotifListener (FaceGestureNotif.GESTURE_DETECTED, onGesture);
			}
			
			if (popupMessageUI != null) {
				popupMessageUI.RemoveNotifListener ("PopupMessageUI_EMPTY", onPurchaseRewardsPopupQueueEmpty);
			}

			// Tuto		
			MainScene.Scene.StatesManager.RemoveNotifListener ("onStartStateClose", onProcess_Mission_Tuto_1_Awakening_Step_2_Ready);
			
			MainScene.Scene.FightsManager.RemoveNotifListener ("onLaunchFightResult", onMission_Tuto_2_FirstFight_Step_1_MainSpeech_FightResult);
			
			// All five mainBar tutorial handlers share the "NTF_CMD_SET_STATE" name. Each one is
			// removed here in case its step never saw the navigation it waits for.
			mainBar.RemoveNotifListener ("NTF_CMD_SET_STATE", onProcess_Mission_Tuto_4_LuckyBubble_NavigateToLuckyBubble);
			mainBar.RemoveNotifListener ("NTF_CMD_SET_STATE", onMission_Tuto_5_SecondFight_Step_1_MainSpeech_NavigateToSearchFight);
			mainBar.RemoveNotifListener ("NTF_CMD_SET_STATE", onMission_Tuto_6_Care_Step_1_MainSpeech_NavigateToCare);
			mainBar.RemoveNotifListener ("NTF_CMD_SET_STATE", onProcess_Mission_Tuto_3_Equipment_Step_1_GotoEquipment_NavigateToSearchFight);
			mainBar.RemoveNotifListener ("NTF_CMD_SET_STATE", onMission_Skin_GotoSkin);

			// Parallel Mission			
			RemoveNotifListener ("mission_menu_clicked", on_Mission_Tuto_7_Missions_Step_1_MainSpeech_MissionMenuClicked);
			RemoveNotifListener ("mission_clicked", on_Mission_Tuto_7_Missions_Step_1_MainSpeech_MissionClicked);
			MainScene.Scene.StatesManager.RemoveNotifListener ("onStartStateClose", on_Mission_Tuto_7_Missions_Step_1_MainSpeech_StateClose);
			
			// Parallel Mission
			RemoveNotifListener ("mission_menu_clicked", on_Main_Tour_End_MissionMenuClicked);
			MainScene.Scene.StatesManager.RemoveNotifListener ("onStartStateClose", on_Main_Tour_End_StateChange);

			MainScene.Scene.DbManager.RemoveNotifListener ("onDbNewSmartDataAvailable", onNewSmartDataAvailable);

			
			base.Destroy ();
		}

		
		/// <summary>
		/// Runs at the end of every state opening. The first call registers the mission, smartface,
		/// gesture and care listeners; when the smartface displayer exists, it also activates it
		/// and asks the server for smart data. Every call made while the current state is "main"
		/// releases the event lock and re-runs the checks, and once the tutorial is complete the
		/// care mood is refreshed. isInit is set last, so SetParams starts checking events only
		/// after this first pass.
		/// </summary>
		private void onEndStateOpened (Notif ntf)
		{
			// S'il n'est pas deja initialise
			if (!isInit) {
				
				AddNotifListener ("mission_cancel", onMissionCancel);
				AddNotifListener ("mission_clicked", onMissionClicked);
				AddNotifListener ("mission_menu_clicked", onMissionMenuClicked);
				AddNotifListener ("mission_achieved", onMissionAchieved);
				AddNotifListener ("auto_smartface_ready", onAutoSmartFaceReady);
				AddNotifListener ("auto_smartface_closed", onAutoSmartFaceClosed);
				
				// No null check here: the shared smartface UI must be registered before the first
				// state finishes opening.
				smartfaceUI.AddNotifListener ("shared_smartface_closed", onSmartFaceClosed);
				
				if (smartfaceDisplayer != null) {
					smartfaceDisplayer.Activate ();
					
					MainScene.Scene.DbManager.AddNotifListener ("onDbNewSmartDataAvailable", onNewSmartDataAvailable);
					
					MainScene.Scene.DbManager.ForceCallServerToGetSmartData ();
				}
				
				// The care-needs listener is tied to the face UI, because checkBonusCare drives
				// the face's behaviours.
				if (this.mobiface != null) {
					this.mobiface.GestureAnalyser.AddNotifListener (FaceGestureNotif.GESTURE_DETECTED, onGesture);
				
					mobistate.AddNotifListener ("ON_CARE_NEEDS_CHANGED", onCareChange);
				}
			}

			debug("onEndStateOpened : "+statesManager.CurrentState);
			
			// Returning to "main", for example when a popup closes, is what releases
			// eventDisplayLock and lets the next pending event show.
			if (statesManager.CurrentState == "main") {
				eventDisplayLock = false;
				checkEventsToDisplay ();
			}
			
			if (MainScene.Scene.MissionsManager.IsTutoPhaseComplete) {
				checkBonusCare ();
			}
			
			isInit = true;
		}
		

		/*EVENEMENT MANAGEMENT */
		public void ___________ForceCheckEventsToDisplay ()
		{
			// Clears the lock before checking, so a pending event can show without the state being
			// reopened; onPurchaseRewardsPopupQueueEmpty relies on this.
			DebugUtils.Channel ("checkmaineventsAlsarex").LogError ("___________ForceCheckEventsToDisplay");
			eventDisplayLock = false;
			checkEventsToDisplay ();
		}
		
		/// <summary>
		/// Runs the event checks in priority order: daily reward, purchase rewards, missions to
		/// collect, level-up, won gold item, then a high-priority smartface. Each check does
		/// nothing while eventDisplayLock is set, and sets it when it shows something. For example,
		/// with both a daily reward and an achieved mission pending, only the daily-reward popup
		/// opens and the mission waits for the next pass. Nothing runs until the tutorial phase is
		/// complete.
		/// </summary>
		private void checkEventsToDisplay ()
		{
			DebugUtils.Channel ("checkmaineventsAlsarex").LogError ("checkEventsToDisplay");


			if (MainScene.Scene.MissionsManager.IsTutoPhaseComplete) {

			checkDailyReward ();
			checkPurchaseRewards ();

			// 1-
			checkMissionToCollect ();

			// 2-
			checkLevelToCollect ();
			
			// 3-
			checkGoldItemToCollect ();
			
			// 4-
			checkHighPrioritySmartFaceToDisplay ();
			}
		}

		/// <summary>
		/// Fires when new smart data arrives after the server request made in onEndStateOpened,
		/// which gives a waiting high-priority smartface a chance to show.
		/// </summary>
		private void onNewSmartDataAvailable (Notif ntf)
		{
			checkHighPrioritySmartFaceToDisplay ();
		}

		/// <summary>
		/// Takes the lock only when the displayer reports that it actually showed a smartface, so
		/// an empty queue leaves later events free to show.
		/// </summary>
		private void checkHighPrioritySmartFaceToDisplay ()
		{
			DebugUtils.Channel ("sfAlsarex").LogError ("MainFaceUI > checkHighPrioritySmartFaceToDisplay");
			if (!eventDisplayLock) {
				if (smartfaceDisplayer.ShowNextHighPrioritySmartFace ()) {
					eventDisplayLock = true;
				}
			}
		}

		/// <summary>
		/// When a purchase reward is pending, takes the lock, listens for the popup queue to empty
		/// and asks the purchase manager to process the next reward. The empty-queue handler then
		/// forces a new pass, so several rewards are worked through one per pass.
		/// </summary>
		private void checkPurchaseRewards ()
		{
			debug ("checkPurchaseRewards");
			if (!eventDisplayLock) {
				bool hasRewardToProcess = MainScene.Scene.PurchaseManager.HasRewardToProcess ();
				
				debug ("checkPurchaseRewards : " + hasRewardToProcess);
				
				if (hasRewardToProcess) {
					eventDisplayLock = true;
					
					if (popupMessageUI != null) {
						// The listener is added before the reward is processed, so it is in place
						// whenever the popup queue empties.
						popupMessageUI.AddNotifListener ("PopupMessageUI_EMPTY", onPurchaseRewardsPopupQueueEmpty);
					}
					
					MainScene.Scene.PurchaseManager.ProcessNextReward ();
				}
			} else {
				debug ("checkDailyReward Not Ready");
			}
		}

		/// <summary>
		/// Removes itself first, so each reward round triggers a single re-check, then forces a
		/// pass with the lock cleared.
		/// </summary>
		private void onPurchaseRewardsPopupQueueEmpty (Notif n)
		{
			popupMessageUI.RemoveNotifListener ("PopupMessageUI_EMPTY", onPurchaseRewardsPopupQueueEmpty);
			
			___________ForceCheckEventsToDisplay ();
		}

		/// <summary>
		/// Opens the daily reward popup through a state change when the database manager reports
		/// one, and takes the lock for this pass.
		/// </summary>
		private void checkDailyReward ()
		{
			debug ("checkDailyReward");
			if (!eventDisplayLock) {
				DebugUtils.Channel ("debugDailyreward").LogError ("checkDailyReward !eventDisplayLock");
				if (MainScene.Scene.DbManager.HasDailyReward) {
					eventDisplayLock = true;
					
					this.DispatchNotif (new SetStateNotif ("NTF_CMD_SET_STATE", "popupdailyreward"));
				}
			} else {
				debug ("checkDailyReward Not Ready");
			}
		}
		
		/// <summary>
		/// Shows the gains popup for the achieved level, passing the level index as the popup's
		/// LevelID string. Unlike the other checks, it dispatches the state change on the scene
		/// rather than on this UI.
		/// </summary>
		private void checkLevelToCollect ()
		{
			debug ("checkLevelToCollect");
			
			DebugUtils.Channel ("debugAlsarex").LogError (UniqueName + " > checkLevelToCollect : HasAchievedLevelToCollect " + mobistate.HasAchievedLevelToCollect);
			DebugUtils.Channel ("debugAlsarex").LogError (UniqueName + " > checkLevelToCollect eventDisplayLock : " + eventDisplayLock);
			
			if (!eventDisplayLock) {
				if (mobistate.HasAchievedLevelToCollect) {
					eventDisplayLock = true;
					
					PopupGainsParam paramG = new PopupGainsParam ();
					
					paramG.LevelID = mobistate.AchievedLevel.Index.ToString ();
					
					MainScene.Scene.DispatchNotif (new SetStateNotif ("NTF_CMD_SET_STATE", "popupgains", paramG));
				}
			} else {
				debug ("checkLevelToCollect Not Ready");
			}
		}
		
		/// <summary>
		/// Only the first achieved running mission is shown. With three achieved missions, the
		/// other two wait for later passes, each pass running after the state returns to "main".
		/// </summary>
		private void checkMissionToCollect ()
		{
			debug ("checkMissionToCollect");
			
			if (!eventDisplayLock) {
				List<IMission> achievedRunningMission = missionManager.GetAchievedRunningMissions ();
				
				if (achievedRunningMission.Count > 0) {
					DebugMM.ALSAREX.LogError ("checkMissionToCollect: "+achievedRunningMission.Count);
					eventDisplayLock = true;
					
					PopupGainsParam paramG = new PopupGainsParam ();
					paramG.MissionID = achievedRunningMission [0].Id;
					
					this.DispatchNotif (new SetStateNotif ("NTF_CMD_SET_STATE", "popupgains", paramG));
				}
			} else {
				debug ("checkMissionToCollect Not Ready");
			}
		}

		private void checkGoldItemToCollect ()
		{
			debug ("checkGoldItemToCollect");
			
			if (!eventDisplayLock) {
				// The item is released from the prompt list before its popup opens, so the next
				// pass moves on to the next won item. AfterCloseStateId sends the player back to
				// "main", where onEndStateOpened runs the checks again.
				if (MainScene.Scene.ItemsManager.HasWonGoldItemToPrompt) {
					string itemId = MainScene.Scene.ItemsManager.NextWonGoldItemToPrompt.Id;
					eventDisplayLock = true;
					
					PopupBuyDetailsParam popupParam = new PopupBuyDetailsParam ();
					popupParam.DetailsType = "PopupBuyDetailsParamTypeItemGold";
					popupParam.AfterCloseStateId = "main";
					popupParam.ItemId = itemId;
					
					MainScene.Scene.ItemsManager.ReleaseWonGoldItemToPrompt (itemId);
					
					this.DispatchNotif (new SetStateNotif ("NTF_CMD_SET_STATE", "popupbuydetails", popupParam));
				}
			} else {
				debug ("checkGoldItemToCollect Not Ready");
			}
		}
		
		#region BONUS CARE
		/// <summary>
		/// Every care-needs change goes to checkBonusCare. The notification itself is not read,
		/// which lets the care tutorial call this handler with null.
		/// </summary>
		private void onCareChange (Notif n)
		{
			DebugUtils.Channel ("debugAlsarex").LogError ("ON CARE CHANGE");
			
			checkBonusCare ();
		}
		
		/// <summary>
		/// Sets the face's idle breathing and plays a one-off reaction based on the care bonus.
		/// Before the care parallel mission is achieved, and while the level index is under 4, the
		/// face simply breathes normally and the stored multiplier is left unchanged. Otherwise a
		/// non-zero CareBonus gives happy breathing and a zero CareBonus gives sad breathing. Every
		/// branch uses this.mobiface without a null check.
		/// </summary>
		private void checkBonusCare ()
		{
			debug ("checkBonusCare");
			
			if (!MainScene.Scene.MobiManager.MobiState.HasAchievedParallelMission ("Mission_P_S4_Care") && MainScene.Scene.MobiManager.MobiState.LevelIndex < 4) {			
				
				this.mobiface.Face.SetBasicBehavior ("breathing", true);			
				
				return;
			}
			
			if (mobistate.CareBonus != 0) {
				debug ("checkBonusCare HAPPY");
				this.mobiface.Face.SetBasicBehavior ("breathing", true);
			} else {
				debug ("checkBonusCare SAD");
				this.mobiface.Face.SetBasicBehavior ("breathing_sad", true);
			}
			
			// The first reading reacts to CareBonus alone; later readings react only to a change
			// in CareBonusMultiplier. With a stored 2, a new 3 plays smile1, a new 1 plays sad,
			// and an unchanged 2 plays nothing.
			if (oldBonusCare == -1) {
				if (mobistate.CareBonus != 0) {
					this.mobiface.Face.PlayBehavior ("smile1");
				} else {
					this.mobiface.Face.PlayBehavior ("sad");
				}
			} else {
				if (mobistate.CareBonusMultiplier > oldBonusCare) {
					this.mobiface.Face.PlayBehavior ("smile1");
				}

				if (mobistate.CareBonusMultiplier < oldBonusCare) {
					this.mobiface.Face.PlayBehavior ("sad");
				}
			}
			
			oldBonusCare = mobistate.CareBonusMultiplier;
		}
		#endregion
		#region GESTURE BEHAVIOR MANAGEMENT
		/// <summary>
		/// Reaction pool for a single poke; getRandomFaceGesturePokeBehavior picks one entry per
		/// poke.
		/// </summary>
		private List<string> faceGesturePokeBehaviors = new List<string>{ "dingo", "wink", "wink_unique", "laugh", "angry" };
		
		/// <summary>
		/// Scales NextDouble, which lies in [0, 1), by the last index and rounds the result. With
		/// five entries the last index is 4: a draw of 0.6 gives 2.4, which rounds to 2 and picks
		/// "laugh", and a draw of 0.9 gives 3.6, which rounds to 4 and picks "angry". A list with
		/// one entry or none returns "dingo" without drawing.
		/// </summary>
		private string getRandomFaceGesturePokeBehavior ()
		{
			int max = faceGesturePokeBehaviors.Count - 1;
			if (max <= 0) {
				return "dingo";
			}
			
			// Math.Round rounds halves to the even neighbour by default, so a product of exactly
			// 2.5 gives 2 and 3.5 gives 4.
			int rand = (int)Math.Round (randomGenerator.NextDouble () * max);
			// The clamp keeps the index inside the list should the rounded value ever pass the
			// last index.
			if (rand > max) {
				rand = max;
			}
			
			return faceGesturePokeBehaviors [rand];
		}
		
		/// <summary>
		/// Maps face gestures to reactions. A poke plays a random reaction and a tickle plays
		/// "laugh", neither of them touching care. A multi-poke or a caress first fetches its
		/// in-game care action and, only when that action exists and is unlocked, registers it with
		/// the care manager and plays "laugh" or "smile2". Other gestures are ignored.
		/// </summary>
		private void onGesture (Notif n)
		{
			FaceGestureNotif gestureNotif = n as FaceGestureNotif;
			
			switch (gestureNotif.Gesture) {
			case "face_gesture_poke": 
				this.mobiface.Face.PlayBehavior (getRandomFaceGesturePokeBehavior ());
				break;
			case "face_gesture_multi_poke": 
				CareActionDto careActionDto = careActionsManager.GetInGameActionDto (CareActionDto.InGameCareActionType.Poke);
				
				if (careActionDto != null && !careActionDto.IsLocked) {
					careActionsManager.RegisterCareAction (careActionDto);
					this.mobiface.Face.PlayBehavior ("laugh");
				}
				break;
			case "face_gesture_caress": 
				CareActionDto ca = careActionsManager.GetInGameActionDto (CareActionDto.InGameCareActionType.Caress);
				
				if (ca != null && !ca.IsLocked) {
					careActionsManager.RegisterCareAction (ca);
					this.mobiface.Face.PlayBehavior ("smile2");
				}
				break;
			case "face_gesture_tickle": 
				this.mobiface.Face.PlayBehavior ("laugh");
				break;
			default:
				
				break;
			}
		}
		#endregion
		#region PROFIT DISPLAYER
		/// <summary>
		/// Adds the displayer straight to this UI and parks it two of its widths left of the
		/// screen, 720 display units down; openProfitDisplayer later slides it to X = 0.
		/// </summary>
		private void initProfitDisplayer ()
		{
			profitDisplayer = new com.nordevo.project.phonefight.view.ui.mainface.profits.MainProfitDisplayer ();
			AddChild (profitDisplayer);
			
			profitDisplayer.X = -profitDisplayer.Width * 2;
			profitDisplayer.Y = MobiDisplay.Get (720f);
		}
		#endregion	
		#region MISSION DISPLAYER
		/// <summary>
		/// Parks the displayer two of its widths past the right edge and 220 display units above
		/// the bottom; openMissionDisplayer later slides it to X = WIDTH.
		/// </summary>
		private void initMissionDisplayer ()
		{
			missionDisplayer = new com.nordevo.project.phonefight.view.ui.mainface.missions.MainMissionDisplayer ();

			AddChild (missionDisplayer);
			
			missionDisplayer.X = MainScene.WIDTH + missionDisplayer.Width * 2;
			missionDisplayer.Y = MainScene.HEIGHT - MobiDisplay.Get (220f);
		}
		
		/// <summary>
		/// Skips the check while a state change is running; the check runs anyway once the next
		/// "main" state opens.
		/// </summary>
		private void onMissionAchieved (Notif n)
		{
			if (!MainScene.Scene.StatesManager.IsRunning) {
				checkMissionToCollect ();
			}
		}
		
		/// <summary>
		/// A mission cancel shows the profit displayer again, undoing the Hide done in
		/// onMissionMenuClicked.
		/// </summary>
		private void onMissionCancel (Notif n)
		{
			profitDisplayer.Show ();
		}
		
		/// <summary>
		/// Blocks a second mission smartface from opening. It is set when a mission with a
		/// smartface is clicked and cleared when the mission menu is clicked.
		/// </summary>
		private bool aMissionIsDisplayed;
		
		/// <summary>
		/// Reacts only to clicks whose target is a MissionItem. A mission with a smartface moves to
		/// the "smartface" state, and the settings and sign-in bars slide away; a mission without
		/// one shows nothing from here. In both cases the mission stops being flagged as new.
		/// </summary>
		private void onMissionClicked (Notif n)
		{
			if (!aMissionIsDisplayed && n.Target is MissionItem) {
				MissionItem item = n.Target as MissionItem;
				
				// Si elle possede un smartface, on l'affiche 
				if (item.mission.SmartFace != null) {
					aMissionIsDisplayed = true;
					
					this.DispatchNotif (new SetStateNotif ("NTF_CMD_SET_STATE", "smartface", item.mission.SmartFace));
					
					closeGoogleBar ();
					closeSettingsBar ();
				} else {
					// rien la mission doit s'afficher toute seule depuis le MAINFACE (ex éveil)
				}
				
				item.mission.IsNew = false;
			}
		}
		
		private void onMissionMenuClicked (Notif n)
		{
			// Asks the scene to check mission progress, then re-arms mission clicks and hides the
			// profit displayer, which a mission cancel shows again.
			MainScene.Scene.DispatchNotif (new CareActionNotif ("NTF_CMD_CHECK_MISSION_PROGRESS"));
			
			aMissionIsDisplayed = false;
			
			profitDisplayer.Hide ();
		}
		#endregion
		#region SMART FACE
		/// <summary>
		/// The displayer receives this UI but is not added as a child; it starts working only after
		/// Activate, called in onEndStateOpened or at the end of the tutorial tour.
		/// </summary>
		private void initSmartFaceDisplayer ()
		{
			smartfaceDisplayer = new com.nordevo.project.phonefight.view.ui.mainface.smartface.MainSmartFaceDisplayer (this);
		}
		
		/// <summary>
		/// Opens the automatic smartface only when the mission panel is closed and the launch
		/// manager is idle; otherwise the displayer is told to hold the smartface and retry.
		/// </summary>
		private void onAutoSmartFaceReady (Notif n)
		{
			debug ("onAutoSmartFaceReady");
			
			if (isReadyForSmartFace) {
				prepareForNextSmartFace (); 
			} else {
				smartfaceDisplayer.HoldOnAndRetry ();
			}
		}
		
		/// <summary>
		/// Reads missionDisplayer.IsOpen directly, so the mission displayer must exist whenever an
		/// automatic smartface becomes ready.
		/// </summary>
		private bool isReadyForSmartFace {
			get {
				return !missionDisplayer.IsOpen && !MainScene.Scene.LaunchManager.IsProcessing;
			}
		}
		
		/// <summary>
		/// Clears the screen before an automatic smartface: hides the profit and mission displayers
		/// and slides the two right-hand bars out. The empty 0.5 s tween on this UI works as a
		/// timer, so AutoSmartFaceOpenedReadyEndCommand runs 0.5 s later, while the bar slides (0.4
		/// s delay plus 0.4 s duration) are still under way.
		/// </summary>
		private void prepareForNextSmartFace ()
		{
			debug ("prepareForNextSmartFace");
			
			if (profitDisplayer != null) {
				profitDisplayer.Hide ();
			}
			
			if (missionDisplayer != null) {
				missionDisplayer.Hide ();
			}
			
			closeSettingsBar ();
			
			closeGoogleBar ();
			
			Tween.Create (this).To (0.5f, TweenParams.Create ().OnComplete (new AutoSmartFaceOpenedReadyEndCommand (this)));
		}
		
		/// <summary>
		/// Restores everything prepareForNextSmartFace took away: shows the displayers that exist
		/// and slides the settings and sign-in bars back in.
		/// </summary>
		private void onAutoSmartFaceClosed (Notif n)
		{
			// S'il y a le profit 
			if (profitDisplayer != null) {
				profitDisplayer.Show ();
			}
			
			// S'il y a les missions 
			if (missionDisplayer != null) {
				missionDisplayer.Show ();
			}
			
			// INTERFACES
			openSettingsBar ();
			
			openGoogleBar ();
		}
		
		/// <summary>
		/// Handles the shared smartface closing the same way as an automatic one.
		/// </summary>
		private void onSmartFaceClosed (Notif n)
		{
			onAutoSmartFaceClosed (n);
			
			// INTERFACES
			openSettingsBar ();
			
			openGoogleBar ();
		}
		#endregion
		#region OVER FACE
		private void initOverFaceDisplayer ()
		{
			overfaceDisplayer = new com.nordevo.project.phonefight.view.ui.mainface.overface.MainOverFaceDisplayer (this);
			AddChild (overfaceDisplayer);
		}
		#endregion
		#region MAIN MENU BAR
		private void initMainBar ()
		{
			mainBar = new MainBar ();
			// The main bar lives in cntInterface and gets its vertical position from openMainBar.
			cntInterface.AddChild (mainBar);
		}
		#endregion
		#region SETTINGS MENU BAR
		private void initSettingsBar ()
		{
			// Parks the settings bar beyond the right edge. With a WIDTH of 640, a bar width of
			// 100 and a margin of 20, X starts at 760; openSettingsBar moves it to 540, flush with
			// the right edge, and closeSettingsBar sends it back to 760.
			settingsBar = new SettingsBar ();
			settingsBar.Y = MobiDisplay.Get (250);
			settingsBar.X = (int)(MainScene.WIDTH + settingsBar.Width + MobiDisplay.Get (20f));
			cntInterface.AddChild (settingsBar);
		}
		
		private void openSettingsBar ()
		{
			if (settingsBar != null) {
				Tween.Create (settingsBar).Delay (0.4f).To (0.4f, TweenParams.Create ().PositionX (MainScene.WIDTH - settingsBar.Width).Easing (Quadratic.EaseOut));
			}
		}
		
		private void closeSettingsBar ()
		{
			if (settingsBar != null) {
				Tween.Create (settingsBar).Delay (0.4f).To (0.4f, TweenParams.Create ().PositionX (MainScene.WIDTH + settingsBar.Width + MobiDisplay.Get (20f)).Easing (Quadratic.EaseOut));
			}
		}
		#endregion

		#region GOOGLE SIGN IN BAR
		private void initGoogleBar ()
		{
			// Creates the sign-in bar only when the config turns it on; otherwise googleBar stays
			// null and every open and close helper skips it. The bar sits 100 display units below
			// the settings bar and uses the same off-screen start.
			if (!MainScene.Scene.Config.IsGooglePlusActivated)
				return;
			googleBar = new GoogleSigningBar ();
			googleBar.X = (int)(MainScene.WIDTH + googleBar.Width + MobiDisplay.Get (20f));
			googleBar.Y = MobiDisplay.Get (350);	
			cntInterface.AddChild (googleBar);			
		}
		
		private void openGoogleBar ()
		{
			if (googleBar != null) {
				Tween.Create (googleBar).Delay (0.4f).To (0.4f, TweenParams.Create ().PositionX (MainScene.WIDTH - googleBar.Width).Easing (Quadratic.EaseOut));
			}
		}

		private void closeGoogleBar ()
		{
			if (googleBar != null) {
				Tween.Create (googleBar).Delay (0.4f).To (0.4f, TweenParams.Create ().PositionX (MainScene.WIDTH + googleBar.Width + MobiDisplay.Get (20f)).Easing (Quadratic.EaseOut));
			}
		}
		#endregion
		#region TUTORIAL

		// __________________________________________________________________________________________________________________MISSION PARALLEL MAIN
		
		public string UniqueName {
			// Fixed identifier that is also used as the prefix in this class's mission debug logs.
			get {
				return "uiMainFace";
			}
		}

		/// <summary>
		/// Entry point for tutorial steps: stores the step, locks the top bar and footer, and
		/// routes on the mission id. An unknown mission id leaves both bars locked and does nothing
		/// else. Of all the step flows, only onParallelMissionEnd dispatches the unlock commands.
		/// </summary>
		public void SetMissionStep (MissionStepNotif ntf)
		{
			currentMissionStepNotif = ntf;
			
			DebugUtils.Channel ("missionAlsarex").LogError (UniqueName + " > SetMissionStep > " + currentMissionStepNotif.StepId);
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_LOCK_TOPBAR"));
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_LOCK_FOOTER"));
			
			switch (currentMissionStepNotif.MissionId) {
			
			case "1": 
				Process_Mission_Tuto_1_Awakening ();
				break;
			
			case "2": 
				Process_Mission_Tuto_2_FirstFight ();
				break;
			
			case "3": 
				Process_Mission_Tuto_3_Equipment ();
				break;
			
			case "4": 
				Process_Mission_Tuto_4_LuckyBubble ();
				break;

			case "5": 
				Process_Mission_Tuto_5_SecondFight ();
				break;

			case "6": 
				Process_Mission_Tuto_6_Care ();
				break;
                
			case "7": 
				Process_Mission_Tuto_7_Missions ();
				break;

			case "Mission_P_Main": 
				ProcessParallelMission ();
				break;

			case "Mission_Tuto_Skin": 
				process_Mission_Skin ();
				break;
			}
		}
		
		/// <summary>
		/// Starts the guided tour of the main screen: all five main bar buttons are locked, and a
		/// non-closable smartface waits for the player, whose OK runs pm_init.
		/// </summary>
		private void ProcessParallelMission ()
		{

			mainBar.btSkin.Lock (true);
			mainBar.btCare.Lock (true);
			mainBar.btFight.Lock (true);
			mainBar.btLuck.Lock (true);
			mainBar.btShop.Lock (true);
			
			
			MainScene.Scene.SendAnalyticsLinearTuto ("MainTourStart");
			
			DebugUtils.Channel ("missionAlsarex").LogError ("ProcessParallelMission");
			
			SmartFaceParam param = new SmartFaceParam ();
			param.Enunciator = "other";
			param.ImgLocalSpriteAssetID = new SpriteAssetID ("shared_pnj_krambo", "shared");
			param.IsClosable = false;
			param.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_PM_MAIN_SF_MESSAGE");
			param.OkTouchText = assetsManager.GetString ("txt_tuto_wording", "TUTO_PM_MAIN_SF_BUTTON");
			param.OkTouchAction = pm_init;
			this.DispatchNotif (new SmartFaceNotif ("NTF_CMD_SMART_FACE", param));
		}

		/// <summary>
		/// Builds the profit, mission, overface and smartface displayers that InitializeUI skipped
		/// during the tutorial, slides the profit and mission panels in, starts the tour at the
		/// care button and unlocks the main bar buttons. The tour then walks through care, fight,
		/// lucky bubble, shop and missions, each step's OK button calling the next, and ends in
		/// pm_focus_end.
		/// </summary>
		private void pm_init ()
		{
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_COVER"));

			// Profits + missions
			initProfitDisplayer ();
			initMissionDisplayer ();
			
			// Smartfaces + overfaces
			initOverFaceDisplayer ();
			initSmartFaceDisplayer ();

			openMissionDisplayer ();
			
			openProfitDisplayer ();

			pm_focus_care ();

			mainBar.btSkin.Lock (false);
			mainBar.btCare.Lock (false);
			mainBar.btFight.Lock (false);
			mainBar.btLuck.Lock (false);
			mainBar.btShop.Lock (false);
		}

		/// <summary>
		/// Builds a tour step for the skin button whose OK leads to pm_focus_care; pm_init starts
		/// the tour at care instead.
		/// </summary>
		private void pm_focus_skin ()
		{
			MainScene.Scene.SendAnalyticsLinearTuto ("MainTourSkin");
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_COVER"));

			TutoSmartFaceParam param;
			
			param = new TutoSmartFaceParam ();
			param.SmartFaceParam = new SmartFaceParam ();
			param.TutoComponentID = "smartfaceSkin";
			param.SmartFaceParam.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_PM_MAIN_SKIN_MESSAGE");		
			param.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID ("shared_pnj_krambo", "shared");
			param.SmartFaceParam.Enunciator = "none";		
			param.SmartFaceParam.OkTouchAction = pm_focus_care;
			param.SmartFaceParam.OkTouchText = MobiString.GetString ("txt_tuto_wording", "TUTO_PM_MAIN_SKIN_BUTTON");
			param.SmartFaceParam.IsClosable = false;
			param.PosX = MobiDisplay.Get (70);
			param.PosY = MobiDisplay.Get (510);		
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", param));
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", new TutoFocusParam (MobiDisplay.Get (132), MobiDisplay.Get (194), "focusSkin")));
		}

		/// <summary>
		/// Each tour step first clears the previous overlay and covers the screen again. It then
		/// adds a non-closable explanation box at (70, 510) and a focus on the button it explains;
		/// the focus id, component id and analytics label change per step.
		/// </summary>
		private void pm_focus_care ()
		{
			MainScene.Scene.SendAnalyticsLinearTuto ("MainTourCare");
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_COVER"));
			
			TutoSmartFaceParam param;
			
			param = new TutoSmartFaceParam ();
			param.SmartFaceParam = new SmartFaceParam ();
			param.TutoComponentID = "smartfaceCare";
			param.SmartFaceParam.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_PM_MAIN_CARE_MESSAGE");		
			param.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID ("shared_pnj_krambo", "shared");
			param.SmartFaceParam.Enunciator = "none";		
			param.SmartFaceParam.OkTouchAction = pm_focus_fight;
			param.SmartFaceParam.OkTouchText = MobiString.GetString ("txt_tuto_wording", "TUTO_PM_MAIN_CARE_BUTTON");
			param.SmartFaceParam.IsClosable = false;
			param.PosX = MobiDisplay.Get (70);
			param.PosY = MobiDisplay.Get (510);		
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", param));

			
			// Focus on the care button. The fight, lucky bubble and shop steps move it along the
			// bar in steps of 124 units: 196, 320, 444, 568.
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", new TutoFocusParam (MobiDisplay.Get (196), MobiDisplay.Get (152), "focusCare")));
		}

		private void pm_focus_fight ()
		{
			MainScene.Scene.SendAnalyticsLinearTuto ("MainTourFight");
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_COVER"));
			
			TutoSmartFaceParam param;
			
			param = new TutoSmartFaceParam ();
			param.SmartFaceParam = new SmartFaceParam ();
			param.TutoComponentID = "smartfaceFight";
			param.SmartFaceParam.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_PM_MAIN_FIGHT_MESSAGE");		
			param.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID ("shared_pnj_krambo", "shared");
			param.SmartFaceParam.Enunciator = "none";		
			param.SmartFaceParam.OkTouchAction = pm_focus_luckybubble;
			param.SmartFaceParam.OkTouchText = MobiString.GetString ("txt_tuto_wording", "TUTO_PM_MAIN_FIGHT_BUTTON");
			param.SmartFaceParam.IsClosable = false;
			param.PosX = MobiDisplay.Get (70);
			param.PosY = MobiDisplay.Get (510);		
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", param));
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", new TutoFocusParam (MobiDisplay.Get (320), MobiDisplay.Get (152), "focusFight")));
		}

		private void pm_focus_luckybubble ()
		{
			MainScene.Scene.SendAnalyticsLinearTuto ("MainTourLuckyBubble");
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_COVER"));
			
			TutoSmartFaceParam param;
			
			param = new TutoSmartFaceParam ();
			param.SmartFaceParam = new SmartFaceParam ();
			param.TutoComponentID = "smartfaceLuckuBubble";
			param.SmartFaceParam.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_PM_MAIN_LUCKYBUBBLE_MESSAGE");		
			param.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID ("shared_pnj_krambo", "shared");
			param.SmartFaceParam.Enunciator = "none";		
			param.SmartFaceParam.OkTouchAction = pm_focus_shop;
			param.SmartFaceParam.OkTouchText = MobiString.GetString ("txt_tuto_wording", "TUTO_PM_MAIN_LUCKYBUBBLE_BUTTON");
			param.SmartFaceParam.IsClosable = false;
			param.PosX = MobiDisplay.Get (70);
			param.PosY = MobiDisplay.Get (510);		
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", param));
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", new TutoFocusParam (MobiDisplay.Get (444), MobiDisplay.Get (152), "focusLuckuBubble")));
		}

		private void pm_focus_shop ()
		{
			MainScene.Scene.SendAnalyticsLinearTuto ("MainTourShop");
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_COVER"));
			
			TutoSmartFaceParam param;
			
			param = new TutoSmartFaceParam ();
			param.SmartFaceParam = new SmartFaceParam ();
			param.TutoComponentID = "smartfaceShop";
			param.SmartFaceParam.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_PM_MAIN_SHOP_MESSAGE");		
			param.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID ("shared_pnj_krambo", "shared");
			param.SmartFaceParam.Enunciator = "none";		
			param.SmartFaceParam.OkTouchAction = pm_focus_missions;
			param.SmartFaceParam.OkTouchText = MobiString.GetString ("txt_tuto_wording", "TUTO_PM_MAIN_SHOP_BUTTON");
			param.SmartFaceParam.IsClosable = false;
			param.PosX = MobiDisplay.Get (70);
			param.PosY = MobiDisplay.Get (510);		
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", param));
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", new TutoFocusParam (MobiDisplay.Get (568), MobiDisplay.Get (152), "focusShop")));
		}

		/// <summary>
		/// Unlike the bar steps, this box sits higher at Y 320, and the focus points at the mission
		/// panel lower on the screen, at (572, 798).
		/// </summary>
		private void pm_focus_missions ()
		{
			MainScene.Scene.SendAnalyticsLinearTuto ("MainTourMissions");
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_COVER"));
			
			TutoSmartFaceParam param;
			
			param = new TutoSmartFaceParam ();
			param.SmartFaceParam = new SmartFaceParam ();
			param.TutoComponentID = "smartfaceMissions";
			param.SmartFaceParam.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_PM_MAIN_MISSIONS_MESSAGE");		
			param.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID ("shared_pnj_krambo", "shared");
			param.SmartFaceParam.Enunciator = "none";		
			param.SmartFaceParam.OkTouchAction = pm_focus_end;
			param.SmartFaceParam.OkTouchText = MobiString.GetString ("txt_tuto_wording", "TUTO_PM_MAIN_MISSIONS_BUTTON");
			param.SmartFaceParam.IsClosable = false;
			param.PosX = MobiDisplay.Get (70);
			param.PosY = MobiDisplay.Get (320);		
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", param));
			
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", new TutoFocusParam (MobiDisplay.Get (572), MobiDisplay.Get (798), "focusMissions")));
		}

		/// <summary>
		/// Clears the overlay without covering the screen again and shows the closing speech; its
		/// OK ends the tour in onParallelMissionEnd.
		/// </summary>
		private void pm_focus_end ()
		{
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
			
			
			SmartFaceParam param = new SmartFaceParam ();
			param.Enunciator = "other";
			param.ImgLocalSpriteAssetID = new SpriteAssetID ("shared_pnj_krambo", "shared");
			param.IsClosable = false;
			param.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_PM_MAIN_END_MESSAGE");
			param.OkTouchText = assetsManager.GetString ("txt_tuto_wording", "TUTO_PM_MAIN_END_BUTTON");
			param.OkTouchAction = onParallelMissionEnd;
			this.DispatchNotif (new SmartFaceNotif ("NTF_CMD_SMART_FACE", param));
		}
		
		/// <summary>
		/// Finishes the tour: creates and slides in the settings and sign-in bars that InitializeUI
		/// skipped, unlocks the top bar and footer, and completes the step. A finger then points at
		/// the mission panel. Whichever comes first, a mission-menu click or a state close to
		/// anything but "smartface", clears the hint and activates the smartface displayer.
		/// </summary>
		private void onParallelMissionEnd ()
		{

			initSettingsBar ();
			initGoogleBar ();
			openSettingsBar ();
			openGoogleBar ();
			
			MainScene.Scene.SendAnalyticsLinearTuto ("MainTourEnd");
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_UNLOCK_TOPBAR"));
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_UNLOCK_FOOTER"));
			this.DispatchNotif (currentMissionStepNotif);
			
			
			TutoFingerParam fparam;
			
			fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger1";
			// The finger is first placed off the left edge at two thirds of the height;
			// NTF_CMD_TUTO_UPDATE then moves it to the panel and animates a click. Every finger
			// hint in this class follows the same place-then-move pattern.
			fparam.PosX = -MobiDisplay.Get (200);
			fparam.PosY = MainScene.HEIGHT / 3 * 2;
			fparam.Action = TutoFingerParam.TutoFingerAction.Place;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", fparam));
			
			fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger1";
			fparam.PosX = MobiDisplay.Get (500);
			fparam.PosY = MobiDisplay.Get (760);
			// The click animation runs from (500, 760) towards a point 100 units to its right, at
			// the same height.
			fparam.TargetX = fparam.PosX + MobiDisplay.Get (100);
			fparam.TargetY = fparam.PosY;
			fparam.Action = TutoFingerParam.TutoFingerAction.Move;
			fparam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_UPDATE", fparam));
			
			
			AddNotifListener ("mission_menu_clicked", on_Main_Tour_End_MissionMenuClicked);
			MainScene.Scene.StatesManager.AddNotifListener ("onStartStateClose", on_Main_Tour_End_StateChange);
		}

		
		/// <summary>
		/// Whichever of this handler and on_Main_Tour_End_StateChange runs first removes both
		/// listeners, so the hint is cleared and the displayer activated a single time.
		/// </summary>
		private void on_Main_Tour_End_MissionMenuClicked (Notif n)
		{
			RemoveNotifListener ("mission_menu_clicked", on_Main_Tour_End_MissionMenuClicked);
			MainScene.Scene.StatesManager.RemoveNotifListener ("onStartStateClose", on_Main_Tour_End_StateChange);
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
			
			if (smartfaceDisplayer != null) {
				smartfaceDisplayer.Activate ();
			}
		}
	
		private void on_Main_Tour_End_StateChange (Notif n)
		{
			// A move to the "smartface" state is ignored, so opening a mission's smartface from
			// the panel keeps the hint; any other next state ends it as a mission-menu click
			// would.
			if (MainScene.Scene.StatesManager.NextState != "smartface") {
				MainScene.Scene.StatesManager.RemoveNotifListener ("onStartStateClose", on_Main_Tour_End_StateChange);
				
				RemoveNotifListener ("mission_menu_clicked", on_Main_Tour_End_MissionMenuClicked);
				
				this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
				
				if (smartfaceDisplayer != null) {
					smartfaceDisplayer.Activate ();
				}
			}
		}

		// __________________________________________________________________________________________________________________SKIN
		
		private void process_Mission_Skin ()
		{
			// Starts the skin mission: locks the top bar and footer, leaves only the skin button
			// usable, and shows a non-closable speech whose OK points a finger at that button.
			MainScene.Scene.SendAnalyticsLinearTuto ("SkinStart");
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_LOCK_TOPBAR"));
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_LOCK_FOOTER"));
			
			mainBar.btSkin.Lock (false);
			mainBar.btCare.Lock (true);
			mainBar.btFight.Lock (true);
			mainBar.btLuck.Lock (true);
			mainBar.btShop.Lock (true);
			
			SmartFaceParam param = new SmartFaceParam ();
			param.Enunciator = "other";
			param.ImgLocalSpriteAssetID = new SpriteAssetID ("shared_pnj_lea", "shared");
			param.IsClosable = false;
			param.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_Mission_Skin_Main_Message");
			param.OkTouchText = assetsManager.GetString ("txt_tuto_wording", "TUTO_Mission_Skin_Main_Button");
			param.OkTouchAction = onMission_Skin_SmartFaceAction;
			this.DispatchNotif (new SmartFaceNotif ("NTF_CMD_SMART_FACE", param));
		}
		
		private void onMission_Skin_SmartFaceAction ()
		{
			MainScene.Scene.SendAnalyticsLinearTuto ("SkinMainSfBt");
			
			TutoFingerParam fparam;
			
			fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger1";
			fparam.PosX = MainScene.WIDTH + MobiDisplay.Get (200);
			fparam.PosY = MainScene.HEIGHT / 2;
			fparam.Action = TutoFingerParam.TutoFingerAction.Place;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", fparam));
			
			fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger1";
			fparam.PosX = MobiDisplay.Get (90);
			fparam.PosY = MobiDisplay.Get (240);
			fparam.TargetX = fparam.PosX - MobiDisplay.Get (20);
			fparam.TargetY = fparam.PosY - MobiDisplay.Get (20);
			fparam.Action = TutoFingerParam.TutoFingerAction.Move;
			fparam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_UPDATE", fparam));

			// Watches the main bar for the next navigation; onMission_Skin_GotoSkin decides
			// whether it completes the step.
			mainBar.AddNotifListener ("NTF_CMD_SET_STATE", onMission_Skin_GotoSkin);
		}
		
		private void onMission_Skin_GotoSkin (Notif n)
		{
			// Any navigation from the main bar clears the hint, but only a move to "skinmenu"
			// completes the step and removes the listener; any other state leaves the listener in
			// place.
			if (n is SetStateNotif) {
				this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
				
				if ((n as SetStateNotif).StateID == "skinmenu") {
					MainScene.Scene.SendAnalyticsLinearTuto ("SkinMainNavBtSkin");
					
					this.DispatchNotif (currentMissionStepNotif);
					
					mainBar.RemoveNotifListener ("NTF_CMD_SET_STATE", onMission_Skin_GotoSkin);
				}
			}
		}

		// __________________________________________________________________________________________________________________FIGHT ROOM 1
		
		private void Process_Mission_Tuto_2_FirstFight ()
		{
			// Handles the first-fight mission by step id through independent ifs; all five main
			// bar buttons stay locked for the whole mission.
			DebugUtils.Channel ("missionAlsarex").LogError (UniqueName + " > Process_Mission_Tuto_2_FirstFight > " + currentMissionStepNotif.StepId);
			
			mainBar.btSkin.Lock (true);
			mainBar.btCare.Lock (true);
			mainBar.btFight.Lock (true);
			mainBar.btLuck.Lock (true);
			mainBar.btShop.Lock (true);
			
			if (currentMissionStepNotif.StepId == "Mission_Tuto_2_FirstFight_Step_1_MainSpeech") {
				MainScene.Scene.SendAnalyticsLinearTuto ("Fight1Start");
				
				onMission_Tuto_2_FirstFight_Step_1_MainSpeech ();
			}
			
			// Listens for the fight result before launching. The scripted local fight gets the
			// first equipped item substituted for {MOBI_ITEM_ID}, so EquipedItemIds must hold at
			// least one id at this point.
			if (currentMissionStepNotif.StepId == "Mission_Tuto_2_FirstFight_Step_1_MainSpeech_Fight") {
				MainScene.Scene.FightsManager.AddNotifListener ("onLaunchFightResult", onMission_Tuto_2_FirstFight_Step_1_MainSpeech_FightResult);
				
				Dictionary<string, string> behaviors = new Dictionary<string, string> ();
				behaviors.Add ("{MOBI_ITEM_ID}", MainScene.Scene.MobiManager.MobiState.EquipedItemIds [0]);
				
				// Once a fight result has been stored, no new fight is launched, and the stored
				// fight is reused.
				if (Mission_Tuto_2_FirstFight_Step_1_MainSpeech_FightUIParam == null) {
					MainScene.Scene.SendAnalyticsLinearTuto ("Fight1BuildFightStart");
					
					// Action energy is filled to its maximum before the scripted fight is
					// launched.
					MainScene.Scene.MobiManager.MobiState.ActionNRJ = MainScene.Scene.MobiManager.MobiState.ActionNRJMax;
					MainScene.Scene.FightsManager.LaunchLocalFight ("fight_tuto_firstfight", behaviors);
				}
			}
			
			if (currentMissionStepNotif.StepId == "Mission_Tuto_2_FirstFight_Step_3_LevelUp") {
				MainScene.Scene.SendAnalyticsLinearTuto ("Fight1LevelUp"); 
				
				// Forces the level bar full. HasAchievedLevelToCollect is read only for the log
				// line; the gains popup for level "1" opens regardless, and the step is completed.
				MainScene.Scene.MobiManager.MobiState.LevelProgress = 1f;
				
				bool hasAchievedLevelToCollect = MainScene.Scene.MobiManager.MobiState.HasAchievedLevelToCollect;
				
				DebugUtils.Channel ("missionAlsarex").LogError (UniqueName + " > _______forceHasAchievedLevelToCollectActivation " + hasAchievedLevelToCollect);

				PopupGainsParam paramG = new PopupGainsParam ();
				paramG.LevelID = "1";
				MainScene.Scene.DispatchNotif (new SetStateNotif ("NTF_CMD_SET_STATE", "popupgains", paramG));
				
				this.DispatchNotif (currentMissionStepNotif);
			}
			
			// The last step has nothing to show here; it only records the analytics event and
			// completes the step.
			if (currentMissionStepNotif.StepId == "Mission_Tuto_2_FirstFight_Step_5") {
				MainScene.Scene.SendAnalyticsLinearTuto ("Fight1End");
				
				this.DispatchNotif (currentMissionStepNotif);
			}
		}
		
		private void onMission_Tuto_2_FirstFight_Step_1_MainSpeech ()
		{
			SmartFaceParam param = new SmartFaceParam ();
			param.Enunciator = "other";
			param.ImgLocalSpriteAssetID = new SpriteAssetID ("shared_pnj_krambo", "shared");
			param.IsClosable = false;
			param.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_Mission_Tuto_2_FirstFight_SmartFace_Message");
			param.OkTouchText = assetsManager.GetString ("txt_tuto_wording", "TUTO_Mission_Tuto_2_FirstFight_SmartFace_Button");
			param.OkTouchAction = onMission_Tuto_2_FirstFight_Step_1_MainSpeech_SmartFaceClicked;
			this.DispatchNotif (new SmartFaceNotif ("NTF_CMD_SMART_FACE", param));
		}
		
		/// <summary>
		/// Grants a random item by dispatching a collectGains notification carrying a single gain
		/// on the IsOwned property of a "random" item, then completes the step.
		/// </summary>
		private void onMission_Tuto_2_FirstFight_Step_1_MainSpeech_SmartFaceClicked ()
		{
			MainScene.Scene.SendAnalyticsLinearTuto ("Fight1Sf1Bt");
			
			GainLossNotif gainLossNotif = new GainLossNotif ("collectGains", true);
			gainLossNotif.Gains = new List<GainLoss> ();
			gainLossNotif.Gains.Add (new GainLoss (GainLossUtilities.TargetPropIds.Item.IsOwned ("random"), GainLossOperation.ASSIGNMENT, false, true));
			MainScene.Scene.DispatchNotif (gainLossNotif);
			
			DispatchNotif (currentMissionStepNotif);
		}
		
		private void onMission_Tuto_2_FirstFight_Step_1_MainSpeech_FightResult (Notif n)
		{
			MainScene.Scene.SendAnalyticsLinearTuto ("Fight1BuildFightEnd"); 
			
			// Removes itself so only one fight result is used, then stores the precalculated fight
			// and the opponent name in the UI param and shows the speech that leads into the
			// fight.
			MainScene.Scene.FightsManager.RemoveNotifListener ("onLaunchFightResult", onMission_Tuto_2_FirstFight_Step_1_MainSpeech_FightResult);
			
			Mission_Tuto_2_FirstFight_Step_1_MainSpeech_FightUIParam = new FightUIParam ();
			Mission_Tuto_2_FirstFight_Step_1_MainSpeech_FightUIParam.SimplePrecalculatedFight = (n as FightNotif).Fight;
			Mission_Tuto_2_FirstFight_Step_1_MainSpeech_FightUIParam.OpponentName = "ELECTRO VIRUS";
			
			SmartFaceParam param = new SmartFaceParam ();
			param.Enunciator = "other";
			param.ImgLocalSpriteAssetID = new SpriteAssetID ("shared_pnj_krambo", "shared");
			param.IsClosable = false;
			param.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_Mission_Tuto_2_FirstFight_GotoFight_Message");
			param.OkTouchText = assetsManager.GetString ("txt_tuto_wording", "TUTO_Mission_Tuto_2_FirstFight_GotoFight_Button");
			param.OkTouchAction = onMission_Tuto_2_FirstFight_Step_1_MainSpeech_Fight_SmartFaceClicked;
			this.DispatchNotif (new SmartFaceNotif ("NTF_CMD_SMART_FACE", param));
		}
		
		private void onMission_Tuto_2_FirstFight_Step_1_MainSpeech_Fight_SmartFaceClicked ()
		{
			MainScene.Scene.SendAnalyticsLinearTuto ("Fight1Sf2Bt");
			
			// The step notification goes out before the move to the "fight" state, which receives
			// the stored param.
			this.DispatchNotif (currentMissionStepNotif);
			
			MainScene.Scene.DispatchNotif (new SetStateNotif ("NTF_CMD_SET_STATE", "fight", Mission_Tuto_2_FirstFight_Step_1_MainSpeech_FightUIParam));
		}

		// __________________________________________________________________________________________________________________MISSION LA
		private void Process_Mission_Tuto_7_Missions ()
		{
			// Shows the missions tutorial speech only for its first step, and only when the skin
			// gift has not just been collected in the care mission.
			if (currentMissionStepNotif.StepId == "Mission_Tuto_7_Missions_Step_1_MainSpeech" && !hasJustFinishedMission_Tuto_6_Care) {
				on_Mission_Tuto_7_Missions_Step_1_MainSpeech_SmartFace ();
			}
		}

		private void on_Mission_Tuto_7_Missions_Step_1_MainSpeech_SmartFace ()
		{
			SmartFaceParam param = new SmartFaceParam ();
			param.Enunciator = "other";
			param.ImgLocalSpriteAssetID = new SpriteAssetID ("shared_pnj_krambo", "shared");
			param.IsClosable = false;
			param.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_Mission_Tuto_7_Missions_Step_1_Main_SmartFace_Message");
			param.OkTouchText = assetsManager.GetString ("txt_tuto_wording", "TUTO_Mission_Tuto_7_Missions_Step_1_Main_SmartFace_Button");
			param.OkTouchAction = on_Mission_Tuto_7_Missions_Step_1_MainSpeech_SmartFaceClicked;
			this.DispatchNotif (new SmartFaceNotif ("NTF_CMD_SMART_FACE", param));
		}
		
		/// <summary>
		/// Points a finger at the missions menu, completes the step, returns to "main" and arms two
		/// listeners: a mission-menu click moves the hint forward, and a state close to anything
		/// but "smartface" clears it.
		/// </summary>
		private void on_Mission_Tuto_7_Missions_Step_1_MainSpeech_SmartFaceClicked ()
		{
			TutoFingerParam fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger1";
			fparam.PosX = -MobiDisplay.Get (200);
			fparam.PosY = MainScene.HEIGHT / 3 * 2;
			fparam.Action = TutoFingerParam.TutoFingerAction.Place;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", fparam));
			
			fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger1";
			fparam.PosX = MobiDisplay.Get (500);
			fparam.PosY = MobiDisplay.Get (730);
			fparam.TargetX = fparam.PosX + MobiDisplay.Get (100);
			fparam.TargetY = fparam.PosY;
			fparam.Action = TutoFingerParam.TutoFingerAction.Move;
			fparam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_UPDATE", fparam));
			
			AddNotifListener ("mission_menu_clicked", on_Mission_Tuto_7_Missions_Step_1_MainSpeech_MissionMenuClicked);
			
			DispatchNotif (currentMissionStepNotif);
			DispatchNotif (new SetStateNotif ("NTF_CMD_SET_STATE", "main"));
			
			MainScene.Scene.StatesManager.AddNotifListener ("onStartStateClose", on_Mission_Tuto_7_Missions_Step_1_MainSpeech_StateClose);
		}
		
		private void on_Mission_Tuto_7_Missions_Step_1_MainSpeech_MissionMenuClicked (Notif n)
		{
			// Moves the hint from the menu to a mission in the opened panel, under a second finger
			// id, and waits for a mission click.
			RemoveNotifListener ("mission_menu_clicked", on_Mission_Tuto_7_Missions_Step_1_MainSpeech_MissionMenuClicked);
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
			
			TutoFingerParam fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger2";
			fparam.PosX = -MobiDisplay.Get (200);
			fparam.PosY = MainScene.HEIGHT / 3 * 2;
			fparam.Action = TutoFingerParam.TutoFingerAction.Place;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", fparam));
			
			fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger2";
			fparam.PosX = MobiDisplay.Get (520);
			fparam.PosY = MobiDisplay.Get (720);
			fparam.TargetX = fparam.PosX + MobiDisplay.Get (100);
			fparam.TargetY = fparam.PosY;
			fparam.Action = TutoFingerParam.TutoFingerAction.Move;
			fparam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_UPDATE", fparam));
			
			AddNotifListener ("mission_clicked", on_Mission_Tuto_7_Missions_Step_1_MainSpeech_MissionClicked);
			
		}
		
		private void on_Mission_Tuto_7_Missions_Step_1_MainSpeech_MissionClicked (Notif n)
		{
			// After the click only a focus remains. onMissionClicked has meanwhile moved to the
			// "smartface" state, which the state-close handler ignores, so the focus stays on
			// screen.
			RemoveNotifListener ("mission_clicked", on_Mission_Tuto_7_Missions_Step_1_MainSpeech_MissionClicked);
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", new TutoFocusParam (MobiDisplay.Get (480), MobiDisplay.Get (930), "focus1")));
		}
		
		private void on_Mission_Tuto_7_Missions_Step_1_MainSpeech_StateClose (Notif n)
		{
			// Clears the hint on a move to anything other than "smartface"; until then it stays
			// registered across smartface openings.
			if (MainScene.Scene.StatesManager.NextState != "smartface") {
				MainScene.Scene.StatesManager.RemoveNotifListener ("onStartStateClose", on_Mission_Tuto_7_Missions_Step_1_MainSpeech_StateClose);
				
				this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
			}
		}

		// __________________________________________________________________________________________________________________MISSION CARE

		private void Process_Mission_Tuto_6_Care ()
		{
			// Two steps of the care mission start on this screen: the opening speech and the skin
			// gift.
			if (currentMissionStepNotif.StepId == "Mission_Tuto_6_Care_Step_1_MainSpeech") {
				onMission_Tuto_6_Care_Step_1_MainSpeech_SmartFace ();
			}
			
			if (currentMissionStepNotif.StepId == "Mission_Tuto_6_Care_Step_8_SkinGift") {
				onMission_Tuto_6_Care_Step_8_SkinGift_SmartFace ();
			}
		}

		private void onMission_Tuto_6_Care_Step_8_SkinGift_SmartFace ()
		{
			SmartFaceParam param = new SmartFaceParam ();
			param.Enunciator = "other";
			param.ImgLocalSpriteAssetID = new SpriteAssetID ("shared_pnj_lea", "shared");
			param.IsClosable = false;
			param.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_Mission_Tuto_6_Care_Step_8_SkinGift_SmartFace_Message");
			param.OkTouchText = assetsManager.GetString ("txt_tuto_wording", "TUTO_Mission_Tuto_6_Care_Step_8_SkinGift_SmartFace_Button");
			param.OkTouchAction = onMission_Tuto_6_Care_Step_8_SkinGift_SmartFaceClicked;
			this.DispatchNotif (new SmartFaceNotif ("NTF_CMD_SMART_FACE", param));
		}
		
		private void onMission_Tuto_6_Care_Step_8_SkinGift_SmartFaceClicked ()
		{
			// Raises hasJustFinishedMission_Tuto_6_Care before completing the step, so a missions
			// tutorial step arriving afterwards skips its speech, and then opens the skin menu.
			hasJustFinishedMission_Tuto_6_Care = true;
			
			DispatchNotif (currentMissionStepNotif);
			MainScene.Scene.DispatchNotif (new SetStateNotif ("NTF_CMD_SET_STATE", "skinmenu"));
		}

		/// <summary>
		/// Shows the care speech with a finger parked off the top-right corner, refreshes the top
		/// bar, and adds a focus at (30, 926).
		/// </summary>
		private void onMission_Tuto_6_Care_Step_1_MainSpeech_SmartFace ()
		{
			SmartFaceParam param = new SmartFaceParam ();
			param.Enunciator = "other";
			param.ImgLocalSpriteAssetID = new SpriteAssetID ("shared_pnj_lea", "shared");
			param.IsClosable = false;
			param.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_Mission_Tuto_6_Care_Step_1_Main_SmartFace_Message");
			param.OkTouchText = assetsManager.GetString ("txt_tuto_wording", "TUTO_Mission_Tuto_6_Care_Step_1_Main_SmartFace_Button");
			param.OkTouchAction = onMission_Tuto_6_Care_Step_1_MainSpeech_SmartFaceClicked;
			this.DispatchNotif (new SmartFaceNotif ("NTF_CMD_SMART_FACE", param));
			
			TutoFingerParam fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger1";
			fparam.PosX = MainScene.WIDTH + MobiDisplay.Get (200);
			fparam.PosY = -MobiDisplay.Get (200);
			fparam.Action = TutoFingerParam.TutoFingerAction.Place;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", fparam));
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_UPDATE_TOPBAR"));
			
			// onCareChange ignores its argument, so calling it with null makes the face's mood
			// match the current care bonus right away.
			onCareChange (null);
			
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", new TutoFocusParam (MobiDisplay.Get (30), MobiDisplay.Get (926), "focus1")));
		}
		
		private void onMission_Tuto_6_Care_Step_1_MainSpeech_SmartFaceClicked ()
		{
			// Removes only the focus and keeps the finger, which then moves from (250, 290) to 200
			// units higher with a click animation before the navigation listener is armed.
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_REMOVE", new TutoFocusParam ("focus1")));
			
			TutoFingerParam fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger1";
			fparam.PosX = MobiDisplay.Get (250);
			fparam.PosY = MobiDisplay.Get (290);
			fparam.TargetX = fparam.PosX;
			fparam.TargetY = fparam.PosY - MobiDisplay.Get (200);
			fparam.Action = TutoFingerParam.TutoFingerAction.Move;
			fparam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_UPDATE", fparam));
			
			
			mainBar.AddNotifListener ("NTF_CMD_SET_STATE", onMission_Tuto_6_Care_Step_1_MainSpeech_NavigateToCare);
		}
		
		
		private void onMission_Tuto_6_Care_Step_1_MainSpeech_NavigateToCare (Notif n)
		{
			// Completes the step only on a move to "care"; any other navigation just clears the
			// hint and keeps the listener.
			if (n is SetStateNotif) {
				this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
				
				if ((n as SetStateNotif).StateID == "care") {
					DispatchNotif (currentMissionStepNotif);
					
					mainBar.RemoveNotifListener ("NTF_CMD_SET_STATE", onMission_Tuto_6_Care_Step_1_MainSpeech_NavigateToCare);
				}
			}
		}

		// __________________________________________________________________________________________________________________MISSION FIGHT 2

		private void Process_Mission_Tuto_5_SecondFight ()
		{
			// Three steps start here: the opening speech leading to the fight search, the second
			// level-up, and the move to care.
			if (currentMissionStepNotif.StepId == "Mission_Tuto_5_SecondFight_Step_1_MainSpeech") {
				onMission_Tuto_5_SecondFight_Step_1_MainSpeech_SmartFace ();
			}
			
			if (currentMissionStepNotif.StepId == "Mission_Tuto_5_SecondFight_Step_4_LevelUp") {
				onMission_Tuto_5_SecondFight_Step_4_LevelUp ();
			}
			
			if (currentMissionStepNotif.StepId == "Mission_Tuto_5_SecondFight_Step_6_GotoCare") {
				onMission_Tuto_5_SecondFight_Step_6_GotoCare ();
			}
		}
		
		private void onMission_Tuto_5_SecondFight_Step_6_GotoCare ()
		{
			// Acts only while the current state is "main": it unlocks the care button and
			// completes the step. In any other state the step stays pending.
			if (MainScene.Scene.StatesManager.CurrentState == "main") {
				mainBar.btCare.Lock (false);
				DispatchNotif (currentMissionStepNotif);
			}
		}
		
		private void onMission_Tuto_5_SecondFight_Step_4_LevelUp ()
		{
			// The same forced level-up as in the first fight, this time opening the gains popup
			// for level "2"; paramG.Level is read for the debug line.
			MainScene.Scene.MobiManager.MobiState.LevelProgress = 1f;
			bool check = MainScene.Scene.MobiManager.MobiState.HasAchievedLevelToCollect;
			
			PopupGainsParam paramG = new PopupGainsParam ();
			
			paramG.LevelID = "2";
			
			MainAlsarex.Debug ("onMission_Tuto_5_SecondFight_Step_4_LevelUp : " + paramG.Level.IsAchieved);
			MainScene.Scene.DispatchNotif (new SetStateNotif ("NTF_CMD_SET_STATE", "popupgains", paramG));
			
			
			DispatchNotif (currentMissionStepNotif);
		}

		private void onMission_Tuto_5_SecondFight_Step_1_MainSpeech_SmartFace ()
		{
			TutoFingerParam fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger1";
			fparam.PosX = MainScene.WIDTH + MobiDisplay.Get (200);
			fparam.PosY = MainScene.HEIGHT / 3 * 2;
			fparam.Action = TutoFingerParam.TutoFingerAction.Place;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", fparam));
			
			SmartFaceParam param = new SmartFaceParam ();
			param.Enunciator = "other";
			param.ImgLocalSpriteAssetID = new SpriteAssetID ("shared_pnj_krambo", "shared");
			param.IsClosable = false;
			param.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_Mission_Tuto_5_SecondFight_SmartFace_Message");
			param.OkTouchText = MobiString.GetString ("txt_tuto_wording", "TUTO_Mission_Tuto_5_SecondFight_SmartFace_Button");
			param.OkTouchAction = onMission_Tuto_5_SecondFight_Step_1_MainSpeech_SmartFaceClicked;
			this.DispatchNotif (new SmartFaceNotif ("NTF_CMD_SMART_FACE", param));
		}
		
		private void onMission_Tuto_5_SecondFight_Step_1_MainSpeech_SmartFaceClicked ()
		{
			// Moves the finger from (370, 290) up by 200 units and then waits for a move to
			// "searchfight".
			TutoFingerParam fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger1";
			fparam.PosX = MobiDisplay.Get (370);
			fparam.PosY = MobiDisplay.Get (290);
			fparam.TargetX = fparam.PosX;
			fparam.TargetY = fparam.PosY - MobiDisplay.Get (200);
			fparam.Action = TutoFingerParam.TutoFingerAction.Move;
			fparam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_UPDATE", fparam));
			
			mainBar.AddNotifListener ("NTF_CMD_SET_STATE", onMission_Tuto_5_SecondFight_Step_1_MainSpeech_NavigateToSearchFight);
		}
		
		private void onMission_Tuto_5_SecondFight_Step_1_MainSpeech_NavigateToSearchFight (Notif n)
		{
			// Completes the step only on "searchfight"; other navigations clear the hint and keep
			// the listener.
			if (n is SetStateNotif) {
				this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
				
				if ((n as SetStateNotif).StateID == "searchfight") {
					DispatchNotif (currentMissionStepNotif);
					
					mainBar.RemoveNotifListener ("NTF_CMD_SET_STATE", onMission_Tuto_5_SecondFight_Step_1_MainSpeech_NavigateToSearchFight);
				}
			}
		}
		
		#region FIGHT 3 - LUCKY BUBBLE

		private void Process_Mission_Tuto_4_LuckyBubble ()
		{
			// The lucky bubble mission shows no speech on this screen: the finger enters from the
			// right, moves to (530, 290) and clicks upward, while the main bar is watched for
			// "luckybubble".
			DebugUtils.Channel ("missionAlsarex").LogError (UniqueName + " > Process_Mission_Tuto_2_FirstFight > " + currentMissionStepNotif.StepId);

			TutoFingerParam fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger1";
			fparam.PosX = MainScene.WIDTH + MobiDisplay.Get (200);
			fparam.PosY = MainScene.HEIGHT / 3 * 2;
			fparam.Action = TutoFingerParam.TutoFingerAction.Place;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", fparam));
			
			fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger1";
			fparam.PosX = MobiDisplay.Get (530);
			fparam.PosY = MobiDisplay.Get (290);
			fparam.TargetX = fparam.PosX;
			fparam.TargetY = fparam.PosY - MobiDisplay.Get (200);
			fparam.Action = TutoFingerParam.TutoFingerAction.Move;
			fparam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_UPDATE", fparam));
			
			mainBar.AddNotifListener ("NTF_CMD_SET_STATE", onProcess_Mission_Tuto_4_LuckyBubble_NavigateToLuckyBubble);
		}
		
		/// <summary>
		/// Runs the same finger hint and listener as Process_Mission_Tuto_4_LuckyBubble.
		/// </summary>
		private void onMission_Tuto_4_LuckyBubble_SmartFace_1_Action ()
		{
			TutoFingerParam fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger1";
			fparam.PosX = MainScene.WIDTH + MobiDisplay.Get (200);
			fparam.PosY = MainScene.HEIGHT / 3 * 2;
			fparam.Action = TutoFingerParam.TutoFingerAction.Place;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", fparam));
			
			fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger1";
			fparam.PosX = MobiDisplay.Get (530);
			fparam.PosY = MobiDisplay.Get (290);
			fparam.TargetX = fparam.PosX;
			fparam.TargetY = fparam.PosY - MobiDisplay.Get (200);
			fparam.Action = TutoFingerParam.TutoFingerAction.Move;
			fparam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_UPDATE", fparam));
			
			mainBar.AddNotifListener ("NTF_CMD_SET_STATE", onProcess_Mission_Tuto_4_LuckyBubble_NavigateToLuckyBubble);
		}
		
		private void onProcess_Mission_Tuto_4_LuckyBubble_NavigateToLuckyBubble (Notif n)
		{
			// Only a move to "luckybubble" completes the step and drops the listener; other
			// navigations just clear the hint.
			if (n is SetStateNotif) {
				this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
				
				if ((n as SetStateNotif).StateID == "luckybubble") {
					DispatchNotif (currentMissionStepNotif);
					
					mainBar.RemoveNotifListener ("NTF_CMD_SET_STATE", onProcess_Mission_Tuto_4_LuckyBubble_NavigateToLuckyBubble);
				}
			}
		}
		#endregion
		
		/// <summary>
		/// The equipment mission's first step starts only when the current state is "main"; in any
		/// other state this call does nothing.
		/// </summary>
		private void Process_Mission_Tuto_3_Equipment ()
		{
			// AFFICHAGE STATE MAIN
			if (currentMissionStepNotif.StepId == "Mission_Tuto_3_Equipment_Step_1_GotoEquipment" && MainScene.Scene.StatesManager.CurrentState == "main") {
				onMission_Tuto_3_Equipment_Step_1_GotoEquipment_SmartFace ();
			}
		}
		
		private void onMission_Tuto_3_Equipment_Step_1_GotoEquipment_SmartFace ()
		{
			SmartFaceParam param = new SmartFaceParam ();
			param.Enunciator = "other";
			param.ImgLocalSpriteAssetID = new SpriteAssetID ("shared_pnj_krambo", "shared");
			param.IsClosable = false;
			param.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_Mission_Tuto_3_Equipment_SmartFace_Message");
			param.OkTouchText = MobiString.GetString ("txt_tuto_wording", "TUTO_Mission_Tuto_3_Equipment_SmartFace_Button");
			param.OkTouchAction = onMission_Tuto_3_Equipment_Step_1_GotoEquipment_SmartFaceClicked;
			this.DispatchNotif (new SmartFaceNotif ("NTF_CMD_SMART_FACE", param));
		}
		
		private void onMission_Tuto_3_Equipment_Step_1_GotoEquipment_SmartFaceClicked ()
		{
			// Unlocks the fight button, then guides the finger from off the left edge to (380,
			// 290) and up by 200 units; completion waits for a move to "searchfight".
			mainBar.btFight.Lock (false);

			TutoFingerParam fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger1";
			fparam.PosX = -MobiDisplay.Get (200);
			fparam.PosY = MainScene.HEIGHT / 3 * 2;
			fparam.Action = TutoFingerParam.TutoFingerAction.Place;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", fparam));
			
			fparam = new TutoFingerParam ();
			fparam.TutoComponentID = "finger1";
			fparam.PosX = MobiDisplay.Get (380);
			fparam.PosY = MobiDisplay.Get (290);
			fparam.TargetX = fparam.PosX;
			fparam.TargetY = fparam.PosY - MobiDisplay.Get (200);
			fparam.Action = TutoFingerParam.TutoFingerAction.Move;
			fparam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_UPDATE", fparam));
			
			mainBar.AddNotifListener ("NTF_CMD_SET_STATE", onProcess_Mission_Tuto_3_Equipment_Step_1_GotoEquipment_NavigateToSearchFight);
		}
		
		private void onProcess_Mission_Tuto_3_Equipment_Step_1_GotoEquipment_NavigateToSearchFight (Notif n)
		{
			// Same rule as the other navigation handlers: every navigation clears the hint, and
			// only "searchfight" completes the step and removes the listener.
			if (n is SetStateNotif) {
				this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
				
				if ((n as SetStateNotif).StateID == "searchfight") {
					DispatchNotif (currentMissionStepNotif);
					
					mainBar.RemoveNotifListener ("NTF_CMD_SET_STATE", onProcess_Mission_Tuto_3_Equipment_Step_1_GotoEquipment_NavigateToSearchFight);
				}
			}
		}
		#endregion	 
		
		#region AWAKENING

		private void Process_Mission_Tuto_1_Awakening ()
		{
			DebugUtils.Channel ("missionAlsarex").LogError (UniqueName + " > Process_Mission_Tuto_1_Awakening > " + currentMissionStepNotif.StepId);
			
			// The awakening step shows a tutorial speech box with the "phone" enunciator at a
			// forced height, plus a finger that moves down from (180, 150) by 200 units with a
			// click animation. Completion is tied to the next state close, not to a specific
			// button.
			if (currentMissionStepNotif.StepId == "Mission_Tuto_1_Awakening_Step_2_Ready") {
				MainScene.Scene.StatesManager.AddNotifListener ("onStartStateClose", onProcess_Mission_Tuto_1_Awakening_Step_2_Ready);
				
				TutoFingerParam fparam = new TutoFingerParam ();
				fparam.TutoComponentID = "finger1";
				fparam.PosX = MainScene.WIDTH + MobiDisplay.Get (200);
				fparam.PosY = MainScene.HEIGHT / 3 * 2;
				fparam.Action = TutoFingerParam.TutoFingerAction.Place;
				this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", fparam));
				
				TutoSmartFaceParam psparam = new TutoSmartFaceParam ();
				psparam.SmartFaceParam = new SmartFaceParam ();
				psparam.SmartFaceParam.Messages = MobiString.GetStringList ("txt_tuto_wording", "TUTO_Mission_Tuto_1_Awakening_Smartface_MainFace_Message");
				psparam.SmartFaceParam.Enunciator = "phone";
				psparam.SmartFaceParam.IsClosable = false;
				psparam.SmartFaceParam.ForcedHeight = MobiDisplay.Get (120);
				psparam.PosX = MobiDisplay.Get (100);
				psparam.PosY = MobiDisplay.Get (290);
				this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_ADD", psparam));
				
				fparam = new TutoFingerParam ();
				fparam.TutoComponentID = "finger1";
				fparam.PosX = MobiDisplay.Get (180);
				fparam.PosY = MobiDisplay.Get (150);
				fparam.TargetX = fparam.PosX;
				fparam.TargetY = fparam.PosY + MobiDisplay.Get (200);
				fparam.Action = TutoFingerParam.TutoFingerAction.Move;
				fparam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
				this.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_UPDATE", fparam));
			}
		}

		private void onProcess_Mission_Tuto_1_Awakening_Step_2_Ready (Notif n)
		{
			// Any state close ends the hint: the step is completed if it is still the ready step,
			// then the listener is removed and the overlay is cleared through the scene rather
			// than through this UI.
			DebugUtils.Channel ("missionAlsarex").LogError (UniqueName + " > onProcess_Mission_Tuto_1_Awakening_Step_2_Ready_GotoSkin > " + currentMissionStepNotif.StepId);
			
			if (currentMissionStepNotif.StepId == "Mission_Tuto_1_Awakening_Step_2_Ready") {
				DispatchNotif (currentMissionStepNotif);
			}
			
			MainScene.Scene.StatesManager.RemoveNotifListener ("onStartStateClose", onProcess_Mission_Tuto_1_Awakening_Step_2_Ready);
			MainScene.Scene.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
		}
		#endregion

		public void InitWithMissionsHistory (List<string> successSbsMissionsIds)
		{
			// Stores the ids of completed step-by-step missions in succededMissionsIds.
			succededMissionsIds = successSbsMissionsIds;
		}
	}
}
