/*
 * Drives the sleep and wake-up screen and the database synchronization prompts that can open on
 * it. InitializeUI builds a night-tint cover, floating Z symbols, expanding waves, a progress
 * loader and an alarm clock. It then waits for the states manager's "onEndStateOpen" before
 * reacting to uiParam.AwakengingAction or to sleep changes from the time manager. Sleep and wake
 * are applied through showSleeping and showWakeUp. Wake-up either opens a normal prompt or, while
 * step-by-step mission "1" is not achieved, runs the tutorial path that SetMissionStep starts. A
 * content update registers one handler for eight synchronization notifications, shows progress in
 * the loader, and after success routes through endUpdate according to the original action.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using com.nordevo.fw.unity.collections;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.ui.mobiface;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.ui.smartface;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.time;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.view.ui.tuto;
					


namespace com.nordevo.project.phonefight.view.ui.awakening {
	

	internal class AwakeningUI : MobiMasterUI, INotifDispatcher, IStepByStepMissionAware {

		/// <summary>
		/// Holds the four Z shapes that animZs repositions every frame while the sleep visuals are
		/// on.
		/// </summary>
		private Container zzzs;
		/// <summary>
		/// Holds the three wave shapes that animWaves scales every frame while a synchronization is
		/// running.
		/// </summary>
		private Container waves;
		
		private AwakeningLoader loader;
		/// <summary>
		/// Incremented once per animZs frame and never reset. It drives both the vertical cycle and
		/// the horizontal sway phase of the Zs.
		/// </summary>
		private int animZsFrameCounter;
		/// <summary>
		/// Advanced by 0.05 per animWaves frame and never reset. The modulo in animWaves keeps the
		/// wave scales bounded.
		/// </summary>
		private float animWavesFrameCounter;
		private float alphaWaves = 0.75f;
		private AwakeningClock clock;
		/// <summary>
		/// Full-screen interactive tint whose Alpha eases toward alphaNight every frame. It also
		/// receives the wake-up touches handled by onFaceTouch.
		/// </summary>
		private Shape americanNightCover;
		/// <summary>
		/// Target alpha for the night cover: 0.75 from showSleeping and 0 from showWakeUp. The
		/// cover never jumps to it; animAmericanNightCover eases toward it.
		/// </summary>
		private float alphaNight;
		
		
		/// <summary>
		/// One-shot help timer created in the tutorial wake-up step. Its cleanup unsubscribes,
		/// stops, disposes it and cancels the deferred frame call, both on tutorial wake-up and in
		/// Destroy.
		/// </summary>
		private System.Timers.Timer tutoTimer;





		
		private bool isMainOpened;			
		/// <summary>
		/// checkAwakenginAction and endUpdate read AwakengingAction from this without a null check.
		/// InitializeUI and SetParams each create a default instance when none has been set.
		/// </summary>
		protected AwakeningUIParam uiParam;
		
		public AwakeningUI() {
			
		}

		
		

		/// <summary>
		/// Returns null before any parameters exist instead of throwing.
		/// </summary>
		public string AwakengingAction {
			get {
				if (uiParam==null)
					return null;
				return uiParam.AwakengingAction;
			}
		}

		/// <summary>
		/// Actions are not run here. checkAwakenginAction waits until onStateReady sets isInit
		/// after the state finishes opening.
		/// </summary>
		public override void InitializeUI()
		{
			if (uiParam==null)
				uiParam = new AwakeningUIParam();
			init();
			statesManager.AddNotifListener("onEndStateOpen", onStateReady);
		}






		//---------------------------------------
		// INIT
		//---------------------------------------

		protected virtual void init()
		{
			// Children are added in this call order: Zs first, then the night cover, waves, loader
			// and clock.
			createZs();
			createAmericanNightCover();
			createWaves();
			createLoader();
			createClock();
		}







		/// <summary>
		/// The clock's alarm ring is routed through WakeUp, so the force-quit guard there also
		/// applies to it.
		/// </summary>
		private void onAlarm(Notif n)
		{
			WakeUp();
		}
		
		/// <summary>
		/// Lowers the cover alpha by 0.9, from 0.75 to -0.15 unless the setter bounds it.
		/// animAmericanNightCover then eases it back toward alphaNight, giving a short lightening
		/// on each touch.
		/// </summary>
		private void onFaceTouch(Notif n)
		{
			clock.pushWakeUp();
			americanNightCover.Alpha -= 0.9f;
		}

		/// <summary>
		/// Looked up by state name on every access. The `as` cast yields null if that UI is not a
		/// MobiFaceUI, and showSleeping and showWakeUp dereference it directly.
		/// </summary>
		private MobiFaceUI mobiface {
			get {
				return MainScene.Scene.StatesManager.GetUI("uiMobiFace") as MobiFaceUI;
			}
		}

		private MobiState mobistate
		{
			get { return MainScene.Scene.MobiManager.MobiState; }
		}

		private StatesManager statesManager
		{
			get { return MainScene.Scene.StatesManager; }
		}

		private SoundManager soundManager
		{
			get { return MainScene.Scene.SoundManager; }
		}

		private TimeManager timeManager
		{
			get { return MainScene.Scene.TimeManager; }
		}

		private com.nordevo.project.phonefight.model.db.DbSynchroManager dbSynchroManager
		{
			get { return MainScene.Scene.DbSynchroManager; }
		}

		private com.nordevo.project.phonefight.model.launch.LaunchManager launchManager
		{
			get { return MainScene.Scene.LaunchManager; }
		}

		private bool isSleeping
		{
			get { return timeManager.IsSleeping; }
		}







		private void createAmericanNightCover()
		{
			// Sized to MainScene.WIDTH by MainScene.HEIGHT and set Interactive so touches reach
			// onFaceTouch once showSleeping subscribes it.
			americanNightCover = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.BLUE_AMERICAN_NIGHT), MainScene.WIDTH, MainScene.HEIGHT);
			americanNightCover.Alpha = 0;
			americanNightCover.Interactive = true;
			
			// This frame listener stays registered for the whole lifetime of the UI. Only Destroy
			// removes it.
			MainScene.Scene.Framer.AddEnterFrameListener(animAmericanNightCover);
			AddChild(americanNightCover);
		}

		private void animAmericanNightCover(Notif n)
		{
			// Exponential easing: each frame covers a tenth of the remaining gap. From 0 toward
			// 0.75 the alpha goes 0.075, then 0.1425, then about 0.203, and approaches the target
			// without overshoot.
			americanNightCover.Alpha += (alphaNight - americanNightCover.Alpha) / 10f;
		}

		private void createLoader()
		{
			loader = new AwakeningLoader ();
			loader.Text = "0 %";
			// OpendedX places the loader's right edge MobiDisplay.Get(20) past MainScene.WIDTH.
			// The loader starts at X = MobiDisplay.Get(1000) until Open is called.
			loader.OpendedX = MainScene.WIDTH - loader.Width + MobiDisplay.Get(20);
			loader.X = MobiDisplay.Get(1000);
			loader.Y = MobiDisplay.Get(800);
			AddChild (loader);
		}

		private void createClock()
		{
			clock = new AwakeningClock ();
			// The clock's OpendedX puts it flush against the right edge of the scene.
			clock.OpendedX = MainScene.WIDTH - clock.Width;
			clock.X = MobiDisplay.Get (1000);
			clock.Y = MobiDisplay.Get (170);
			clock.AddNotifListener("awakening_clock_alarm_ring", onAlarm);
			AddChild (clock);
		}

		private void createZs()
		{
			zzzs = Pools.Container.Create();
			Shape zz;
			// Four Z symbols. animZs derives their spacing from NumChildren, so changing this
			// count changes the phase offsets automatically.
			for (var i = 0; i < 4; i ++)
			{
				zz = Pools.Shape.Create("awakening_z");
				zzzs.AddChild(zz);
			}
			zzzs.X = MobiDisplay.Get(310);
			zzzs.Y = MobiDisplay.Get(500);
			zzzs.Alpha = 0;
			AddChild (zzzs);
		}

		private void createWaves()
		{
			waves = Pools.Container.Create();
			CenteredContent wave;
			// Three waves. animWaves staggers them evenly using NumChildren.
			for (var i = 0; i < 3; i ++)
			{
				wave = Pools.CenteredContent.Create("awakening_wave");
				waves.AddChild(wave);
			}
			waves.X = 0;
			waves.Y = MainScene.HEIGHT;
			waves.Alpha = 0;
			AddChild (waves);
		}

		/// <summary>
		/// Each frame, Z number i gets Y = (counter + i·Get(90)) mod 700 and p = Y/700 in [0,1).
		/// Scale becomes 2p and alpha 1 - 1.1p, which reaches 0 at p ≈ 0.91. X sways on a cosine of
		/// amplitude Get(75) + Y/Get(10), phase-shifted by i·π/4, and drifts by p·Get(150). Example
		/// with Get as identity, i=1, counter 10: Y=100, p≈0.143, scale≈0.286, alpha≈0.843.
		/// </summary>
		private void animZs(Notif ntf)
		{
			int len = zzzs.NumChildren;
			float maxHeight = 700;
			
			animZsFrameCounter ++;
			Shape zz;
			float offset;
			float c;
			float p;
			for (var i = 0; i < len; i ++)
			{
				zz = (Shape)zzzs.GetChildAt(i);
				
				// calculate offset between each symbol
				offset = (float)(i * Math.PI / len);
				// calculate x pos based on symbol index, current frame
				c = animZsFrameCounter / MobiDisplay.Get(20) + offset;
				
				zz.Y = (animZsFrameCounter + i * MobiDisplay.Get(90)) % maxHeight;
				p = zz.Y / maxHeight;
				zz.X = (float)Math.Cos(c) * (MobiDisplay.Get(75) + zz.Y / MobiDisplay.Get(10)) + p * MobiDisplay.Get(150);
				
				zz.Scale = 2 * p;
				zz.Alpha = 1 - p*1.1f;
			}
		}

		/// <summary>
		/// Scale for wave i is (counter + i·4) mod 12 and alpha is 1 - scale/12. At counter 1 the
		/// scales are 1, 5 and 9, with alphas ≈0.917, 0.583 and 0.25. One full cycle takes 240
		/// frames. Any child that is not a CenteredContent stops the whole pass for that frame.
		/// </summary>
		private void animWaves(Notif ntf)
		{
			if (waves == null){
				return;
			}

			int len = waves.NumChildren;
			// amount of time in pseudo frames before waves die
			float gap = 12;
			
			animWavesFrameCounter += 0.05f;
			CenteredContent wave;
			float p;
			for (var i = 0; i < len; i ++)
			{
				if (!(waves.GetChildAt(i) is CenteredContent))
				{
					return;
				}

				wave = (CenteredContent)waves.GetChildAt(i);

				wave.Scale = (animWavesFrameCounter + i * gap / len) % gap;

				p = wave.Scale / gap;
				wave.Alpha = 1 - p;
			}
		}

		private void startZs()
		{
			
			// Apply forces alpha 0 first, so the fade-in always starts from transparent even if a
			// fade-out was still running.
			Tween.Create(zzzs).Apply(TweenParams.Create().Alpha(0)).To(1, TweenParams.Create().Alpha(1));
			MainScene.Scene.Framer.AddEnterFrameListener(animZs);
		}

		private void stopZs()
		{
			// The frame listener is removed before the fade-out, so the Zs freeze in place while
			// they fade.
			MainScene.Scene.Framer.RemoveEnterFrameListener(animZs);
			Tween.Create(zzzs).To(1, TweenParams.Create().Alpha(0));
		}



		
		private void startWaves(){

			Tween.Create(waves).Apply(TweenParams.Create().Alpha(0)).To (1, TweenParams.Create().Alpha(1));
			MainScene.Scene.Framer.AddEnterFrameListener(animWaves);
		}
		
		private void stopWaves(){
			
			// Same order as stopZs: the waves stop moving, then fade to 0.
			MainScene.Scene.Framer.RemoveEnterFrameListener(animWaves);
			Tween.Create(waves).To(1, TweenParams.Create().Alpha(0));
		}

		










		/// <summary>
		/// A direct AwakeningUIParam is taken first. A Hashtable with an "AwakeningUI" entry builds
		/// a new one. Any other value keeps the existing uiParam, or a default one if none exists.
		/// Before onStateReady has set isInit, the action waits and onStateReady runs it.
		/// </summary>
		public override void SetParams(object param)
		{
			if (param is AwakeningUIParam)
				uiParam = (AwakeningUIParam)param;
			if (param is Hashtable && ((Hashtable)param)["AwakeningUI"]!=null)
				uiParam = new AwakeningUIParam((Hashtable)((Hashtable)param)["AwakeningUI"]);
			if (uiParam==null)
				uiParam = new AwakeningUIParam();

			if (isInit) {
				checkAwakenginAction();	
			}
		}




		private void initTestBts(){
			List<String> bts = new List<String>();
			bts.Add("awakening_wake_up");
			bts.Add("awakening_go_to_sleep");			
			bts.Add("awakening_check_for_update");
			bts.Add("awakening_force_content_update");
			bts.Add("awakening_force_app_update");
			bts.Add("awakening_force_app_quit");
			int numBts = bts.Count;
			AwakeningTestBt bt;
			for (int i=0; i<numBts; i++){
				bt = new AwakeningTestBt(bts[i]);
				bt.X = MobiDisplay.Get(100);
				bt.Y = MobiDisplay.Get(700)-MobiDisplay.Get(60)*i;
				AddChild(bt);
			}
		}


		/// <summary>
		/// Removes itself so it runs once. It then subscribes to sleep-state changes and sets
		/// isInit so later SetParams calls act immediately.
		/// </summary>
		private void onStateReady(Notif n)
		{
			statesManager.RemoveNotifListener("onEndStateOpen", onStateReady);
			isMainOpened = true;
			timeManager.AddNotifListener(Notif.CHANGE, onTimeManagerSleepStateChange);
			isInit = true;
			checkAwakenginAction();
		}
		
		

		
		
		
		/// <summary>
		/// Until step-by-step mission "1" is achieved, every action except
		/// "awakening_force_app_quit" is ignored. A null action or "awakening_check_for_update"
		/// falls to default and does nothing.
		/// </summary>
		private void checkAwakenginAction() {
			if (!mobistate.HasAchievedSbsMission("1") && uiParam.AwakengingAction != "awakening_force_app_quit")
				return;
			
			SmartFaceParam smartFaceParam;
			switch(uiParam.AwakengingAction){
			case "awakening_wake_up":
				GoToIsSleeping();
				break;
				
			case "awakening_go_to_sleep":
				smartFaceParam = new SmartFaceParam ();
				smartFaceParam.Enunciator = "phone";
				smartFaceParam.IsClosable = true;
				// MaxSleepDurationInHours is converted to an integer string and passed to
				// GetStringList with the message key.
				smartFaceParam.Messages = MobiString.GetStringList("txt_shared_wording", "AWAKENING_SMARTFACE_GOTO_SLEEP_MESSAGE", Convert.ToInt32(MainScene.Scene.DbManager.GameSettings.Get("MaxSleepDurationInHours")).ToString());
				smartFaceParam.OkTouchText = MobiString.GetString("txt_shared_wording", "AWAKENING_SMARTFACE_GOTO_SLEEP_BUTTON");
				smartFaceParam.OkTouchAction = SmartFaceActionGoToSleep;
				// Closing this prompt instead of confirming switches the state to "care".
				smartFaceParam.CloseTouchAction = cancelAwakeningAction;
				DispatchNotif(new SmartFaceNotif(SmartFaceNotif.NTF_CMD_SMART_FACE, smartFaceParam));
				break;
				
			case "awakening_force_content_update":
				smartFaceParam = new SmartFaceParam ();
				smartFaceParam.Enunciator = "phone";
				// The prompt cannot be closed; its only button starts the synchronization in
				// tryUpdate.
				smartFaceParam.IsClosable = false;
				smartFaceParam.Messages = MobiString.GetStringList("txt_shared_wording", "AWAKENING_SMARTFACE_SYNCHRO_FORCE_CONTENT_UPDATE_MESSAGE");
				smartFaceParam.OkTouchText = MobiString.GetString("txt_shared_wording", "AWAKENING_SMARTFACE_DOWNLOAD_BUTTON");
				smartFaceParam.OkTouchAction = tryUpdate;
				DispatchNotif(new SmartFaceNotif(SmartFaceNotif.NTF_CMD_SMART_FACE, smartFaceParam));
				break;

			case "awakening_force_app_update":
				smartFaceParam = new SmartFaceParam ();
				smartFaceParam.Enunciator = "phone";
				smartFaceParam.IsClosable = false;
				smartFaceParam.HasToStayOpen = true;
				// The button hands off to BundleVersionManager.GoToUpdateApp.
				smartFaceParam.OkTouchAction = tryUpdateApp;
				smartFaceParam.OkTouchText = MobiString.GetString("txt_shared_wording", "AWAKENING_SMARTFACE_SYNCHRO_FORCE_APP_UPDATE_BUTTON");
				smartFaceParam.Messages = MobiString.GetStringList("txt_shared_wording", "AWAKENING_SMARTFACE_SYNCHRO_FORCE_APP_UPDATE_MESSAGE");
				DispatchNotif(new SmartFaceNotif(SmartFaceNotif.NTF_CMD_SMART_FACE, smartFaceParam));
				break;

			// This is the one action allowed through before mission "1" is achieved. WakeUp and
			// SetMissionStep also return early while it is set.
			case "awakening_force_app_quit":
				smartFaceParam = new SmartFaceParam ();
				smartFaceParam.Enunciator = "phone";
				smartFaceParam.IsClosable = false;
				smartFaceParam.HasToStayOpen = true;
				smartFaceParam.Messages = MobiString.GetStringList("txt_shared_wording", "AWAKENING_SMARTFACE_SYNCHRO_FORCE_APP_QUIT_MESSAGE");
				smartFaceParam.OkTouchText = MobiString.GetString("txt_shared_wording", "AWAKENING_SMARTFACE_SYNCHRO_FORCE_APP_QUIT_BUTTON");
				smartFaceParam.OkTouchAction = tryQuit;
				DispatchNotif(new SmartFaceNotif(SmartFaceNotif.NTF_CMD_SMART_FACE, smartFaceParam));
				break;

			default:
				break;
			}
		}
		
		
		
		
		
		private void cancelAwakeningAction() {
			DispatchNotif(new SetStateNotif(SetStateNotif.NTF_CMD_SET_STATE, "care", null));
		}
		
		private void tryUpdateApp() {
			debug ("try update app");
			MainScene.Scene.BundleVersionManager.GoToUpdateApp();
		}
		/// <summary>
		/// Starts the waves and loader, subscribes one handler to all eight synchronization
		/// notification types, then calls Synchronize. Subscribing first means notifications
		/// dispatched during that call reach the handler. Success and error paths unsubscribe, so
		/// the error prompt can call this again.
		/// </summary>
		private void tryUpdate() {
			debug ("try update");
			StartLoadingAnim();
			dbSynchroManager.AddNotifListener(DbSynchroNotif.ON_PROCESS_START, onDbSynchroNotif);
			dbSynchroManager.AddNotifListener(DbSynchroNotif.ON_PROCESS_END_WITH_SUCCESS, onDbSynchroNotif);
			dbSynchroManager.AddNotifListener(DbSynchroNotif.ON_PROCESS_END_WITH_FATAL_ERROR, onDbSynchroNotif);
			dbSynchroManager.AddNotifListener(DbSynchroNotif.ON_PROCESS_END_WITH_ERROR, onDbSynchroNotif);
			dbSynchroManager.AddNotifListener(DbSynchroNotif.ON_DOWNLOAD_START, onDbSynchroNotif);
			dbSynchroManager.AddNotifListener(DbSynchroNotif.ON_DOWNLOAD_PROGRESS, onDbSynchroNotif);
			dbSynchroManager.AddNotifListener(DbSynchroNotif.ON_DOWNLOAD_SUCCESS, onDbSynchroNotif);
			dbSynchroManager.AddNotifListener(DbSynchroNotif.ON_DOWNLOAD_ERROR, onDbSynchroNotif);
			dbSynchroManager.Synchronize();
		}
		
		private void tryQuit() {
			
			DispatchNotif(new Notif("mobimasterQuit", true));
		}




		
		/// <summary>
		/// Runs when the success prompt's button is pressed and routes by the action that opened
		/// the screen. "awakening_check_for_update", "awakening_force_content_update" and every
		/// other value end in DefaultEndUpdateAction.
		/// </summary>
		private void endUpdate() {
			DebugMM.ALSAREX.LogError("end update");
			switch (uiParam.AwakengingAction) {
			case "awakening_wake_up":
				WakeUp();
				break;
			case "awakening_go_to_sleep":
				SmartFaceActionGoToSleep();
				break;
			case "awakening_check_for_update":
				DefaultEndUpdateAction();
				break;
			case "awakening_force_content_update":
				DefaultEndUpdateAction();
				break;
			default:
				DefaultEndUpdateAction();
				break;
			}		
		}
		
		/// <summary>
		/// Non-DbSynchroNotif notifications are ignored. ON_PROCESS_START, ON_DOWNLOAD_START,
		/// ON_DOWNLOAD_SUCCESS and ON_DOWNLOAD_ERROR lead to no action beyond the debug call.
		/// </summary>
		private void onDbSynchroNotif(Notif ntf) {
			if (!(ntf is DbSynchroNotif))
				return;
			DbSynchroNotif dbSynchroNotif = ntf as DbSynchroNotif;
			debug(dbSynchroNotif.Type);
			
			if (dbSynchroNotif.Type == DbSynchroNotif.ON_PROCESS_START) {
				return;
			} else if (dbSynchroNotif.Type == DbSynchroNotif.ON_PROCESS_END_WITH_SUCCESS) {
				// On success and on error all synchro listeners are removed before the prompt,
				// so a retry through tryUpdate can register them again without duplicates.
				removeAllDbSynchroManagerNotifListeners();
				EndLoadingAnim();
				
				SmartFaceParam smartFaceParam = new SmartFaceParam ();
				smartFaceParam.Enunciator = "phone";
				smartFaceParam.IsClosable = false;
				smartFaceParam.Messages = MobiString.GetStringList("txt_shared_wording", "AWAKENING_SMARTFACE_SYNCHRO_SUCCESS_MESSAGE");
				smartFaceParam.OkTouchText = MobiString.GetString("txt_shared_wording", "AWAKENING_SMARTFACE_SYNCHRO_SUCCESS_BUTTON");
				smartFaceParam.OkTouchAction = endUpdate;
				DispatchNotif(new SmartFaceNotif(SmartFaceNotif.NTF_CMD_SMART_FACE, smartFaceParam));
				
				
			} else if (dbSynchroNotif.Type == DbSynchroNotif.ON_DOWNLOAD_PROGRESS) {
				// Progress is scaled to a percentage and rounded with Math.Round's default to-even
				// rule. For example, 0.456 shows "46 %", while 0.125 gives 12.5 and shows "12 %".
				loader.Text = Math.Round ((double)(dbSynchroNotif.Progress*100)) + " %";
			} else if (dbSynchroNotif.Type == DbSynchroNotif.ON_PROCESS_END_WITH_FATAL_ERROR || dbSynchroNotif.Type == DbSynchroNotif.ON_PROCESS_END_WITH_ERROR) {
				// Fatal and non-fatal errors get the same non-closable prompt, whose button
				// retries through tryUpdate.
				removeAllDbSynchroManagerNotifListeners();
				EndLoadingAnim();
				SmartFaceParam smartFaceParam = new SmartFaceParam ();
				smartFaceParam.Enunciator = "phone";
				smartFaceParam.Messages = MobiString.GetStringList("txt_shared_wording", "AWAKENING_SMARTFACE_SYNCHRO_ERROR_MESSAGE");
				smartFaceParam.OkTouchText = MobiString.GetString("txt_shared_wording", "AWAKENING_SMARTFACE_SYNCHRO_ERROR_BUTTON");
				smartFaceParam.OkTouchAction = tryUpdate;
				smartFaceParam.IsClosable = false;
				DispatchNotif(new SmartFaceNotif(SmartFaceNotif.NTF_CMD_SMART_FACE, smartFaceParam));
			}
		}
		
		/// <summary>
		/// Must list the same eight types that tryUpdate registers. It is called on success, on
		/// error, and from Close and Destroy.
		/// </summary>
		private void removeAllDbSynchroManagerNotifListeners() {
			dbSynchroManager.RemoveNotifListener(DbSynchroNotif.ON_PROCESS_START, onDbSynchroNotif);
			dbSynchroManager.RemoveNotifListener(DbSynchroNotif.ON_PROCESS_END_WITH_SUCCESS, onDbSynchroNotif);
			dbSynchroManager.RemoveNotifListener(DbSynchroNotif.ON_PROCESS_END_WITH_FATAL_ERROR, onDbSynchroNotif);
			dbSynchroManager.RemoveNotifListener(DbSynchroNotif.ON_PROCESS_END_WITH_ERROR, onDbSynchroNotif);
			dbSynchroManager.RemoveNotifListener(DbSynchroNotif.ON_DOWNLOAD_START, onDbSynchroNotif);
			dbSynchroManager.RemoveNotifListener(DbSynchroNotif.ON_DOWNLOAD_PROGRESS, onDbSynchroNotif);
			dbSynchroManager.RemoveNotifListener(DbSynchroNotif.ON_DOWNLOAD_SUCCESS, onDbSynchroNotif);
			dbSynchroManager.RemoveNotifListener(DbSynchroNotif.ON_DOWNLOAD_ERROR, onDbSynchroNotif);
		}



		private void StartLoadingAnim() {
			
			
			startWaves();
			loader.Open();
		}
		
		/// <summary>
		/// Skipped once cleared is set, so a synchronization ending late does not stop the waves or
		/// close the loader.
		/// </summary>
		private void EndLoadingAnim()
		{
			if(!cleared){
				DebugMM.ALSAREX.LogError("AWUI : EndLoadingAnim");
				stopWaves();
				loader.Close();
			}
		}
		/// <summary>
		/// Registers a Sleep care action with the CareActionsManager before asking the time manager
		/// to sleep.
		/// </summary>
		public void SmartFaceActionGoToSleep()
		{
			MainScene.Scene.CareActionsManager.RegisterCareAction(MainScene.Scene.CareActionsManager.GetInGameActionDto(com.nordevo.project.phonefight.model.care.CareActionDto.InGameCareActionType.Sleep));
			GoToSleep();
		}
		
		/// <summary>
		/// When Sleep(true) returns false, the sleep visuals are shown here. Otherwise nothing is
		/// shown here, and showSleeping runs only if the time manager dispatches a CHANGE BoolNotif
		/// with true.
		/// </summary>
		public void GoToSleep() {
			if (!timeManager.Sleep(true)) {
				showSleeping();
			}
		}
		
		/// <summary>
		/// Shows the sleep visuals without changing the time manager's sleep state.
		/// </summary>
		public void GoToIsSleeping() {
			DebugUtils.Channel("alsarex").LogError("GoToIsSleeping");
			showSleeping();
		}
		/// <summary>
		/// Ignored during a forced quit so the quit prompt stays in place. Otherwise it follows
		/// GoToSleep's rule with Sleep(false) and showWakeUp.
		/// </summary>
		public void WakeUp(){
			if(uiParam!=null && uiParam.AwakengingAction == "awakening_force_app_quit"){
				return;
			}
			if (!timeManager.Sleep(false)) {
				showWakeUp();
			}
		}
		
		/// <summary>
		/// The button leads to WakeUpSmartFaceButtonAction, which lets the launch manager choose
		/// the next state.
		/// </summary>
		private void WakeUp_Normal()
		{
			SmartFaceParam smartFaceParam = new SmartFaceParam ();
			smartFaceParam.Enunciator = "phone";
			smartFaceParam.IsClosable = false;
			smartFaceParam.Messages = MobiString.GetStringList("txt_shared_wording", "AWAKENING_SMARTFACE_WAKE_UP_MESSAGE");
			smartFaceParam.OkTouchAction = WakeUpSmartFaceButtonAction;
			smartFaceParam.OkTouchText = MobiString.GetString("txt_shared_wording", "AWAKENING_SMARTFACE_WAKE_UP_BUTTON");
			DispatchNotif(new SmartFaceNotif(smartFaceParam));
		}
		
		/// <summary>
		/// Requires SetMissionStep to have stored currentMissionStepNotif, since its StepId is read
		/// for logging and the notif is dispatched again afterwards. The tutorial overlays are
		/// cleared and the pending help timer and its deferred call are cancelled, so the help
		/// bubble cannot appear after wake-up.
		/// </summary>
		private void WakeUp_Mission_Tuto_1_Awakening()
		{
			SmartFaceParam smartFaceParam = new SmartFaceParam ();
			smartFaceParam.Enunciator = "phone";
			smartFaceParam.IsClosable = false;
			smartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_Mission_Tuto_1_Awakening_Smartface_WakeUp_Message");
			smartFaceParam.OkTouchAction = onWakeUp_Mission_Tuto_1_Awakening_SmartFace_Action;
			smartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_Mission_Tuto_1_Awakening_Smartface_WakeUp_Bt");
			DispatchNotif(new SmartFaceNotif(smartFaceParam));
			
			
			DispatchNotif(new TutoNotif(TutoNotif.NTF_CMD_TUTO_CLEAR));
			
			DebugUtils.Channel("missionAlsarex").LogError(UniqueName + " > WakeUp_Mission_Tuto_1_Awakening > " + currentMissionStepNotif.StepId);
			if (tutoTimer!=null) {
				tutoTimer.Elapsed -= tutoTimerHandler;
				tutoTimer.Stop();
				tutoTimer.Dispose();
				MainScene.Scene.Framer.CancelDeferedCall(tutoTimerHandlerDefered);
			}
			
			DispatchNotif(currentMissionStepNotif);
			
			MainScene.Scene.SendAnalyticsLinearTuto("AwaEnd");
			
		}
		
		/// <summary>
		/// Goes to "main" and sends the "AwaWakeupSfBt" tutorial analytics event.
		/// </summary>
		private void onWakeUp_Mission_Tuto_1_Awakening_SmartFace_Action(){
			DispatchNotif(new SetStateNotif(SetStateNotif.NTF_CMD_SET_STATE, "main", null));
			
			MainScene.Scene.SendAnalyticsLinearTuto("AwaWakeupSfBt");
			
		}
		
		/// <summary>
		/// OpenStateAtTheEnd returns whether launch actions were done. Only when it returns false
		/// is "main" opened here.
		/// </summary>
		public void WakeUpSmartFaceButtonAction() {
			bool hasDoneLaunchActions = launchManager.OpenStateAtTheEnd();
			
			if (!hasDoneLaunchActions) {
				DispatchNotif(new SetStateNotif(SetStateNotif.NTF_CMD_SET_STATE, "main", null));
			}
		}
		
		/// <summary>
		/// Only BoolNotif is handled: true shows the sleep visuals, false shows the wake-up.
		/// </summary>
		private void onTimeManagerSleepStateChange(Notif n) {
			
			if (n is BoolNotif)
				
			{
				BoolNotif boolNotif = n as BoolNotif;
				if(boolNotif.TheBool)
				{
					showSleeping();
					
				}
				else
				{
					showWakeUp();
				}
			}
			
			
		}
		
		/// <summary>
		/// Resets and opens the clock, and switches the face to the sleep behaviors. It starts the
		/// Zs and background sound, sets the cover target to 0.75, and subscribes touch-down on the
		/// cover to onFaceTouch.
		/// </summary>
		private void showSleeping() {
			clock.Reset();
			mobiface.Face.PlayBehavior("sleep_start");
			mobiface.Face.SetBasicBehavior("sleep_repeat");
			
			startZs();
			clock.Open();
			alphaNight = 0.75f;
			soundManager.PlayBackground("sound_bg_sleep");
			americanNightCover.AddNotifListener(TouchNotif.DOWN, onFaceTouch);
		}
		
		
		/// <summary>
		/// Undoes showSleeping's touch subscription, animation and clock. Which wake-up prompt
		/// opens depends on whether step-by-step mission "1" is achieved.
		/// </summary>
		private void showWakeUp() {
			americanNightCover.RemoveNotifListener(TouchNotif.DOWN, onFaceTouch);
			mobiface.Face.PlayBehavior("sleep_end");
			mobiface.Face.SetBasicBehavior("breathing");
			stopZs();
			clock.Close();
			alphaNight = 0;
			if (mobistate.HasAchievedSbsMission("1")) {
				WakeUp_Normal();
			} else {
				WakeUp_Mission_Tuto_1_Awakening();
			}
		}
		
		/// <summary>
		/// Same rule as WakeUpSmartFaceButtonAction: "main" opens only when the launch manager did
		/// no launch actions.
		/// </summary>
		public void DefaultEndUpdateAction() {
			
			bool hasDoneLaunchActions = launchManager.OpenStateAtTheEnd();
			
			if (!hasDoneLaunchActions) {
				DispatchNotif(new SetStateNotif(SetStateNotif.NTF_CMD_SET_STATE, "main", null));
			}
			
		}
		
		/// <summary>
		/// Removes the synchronization listeners before closing, so a synchronization finishing
		/// after Close does not reach onDbSynchroNotif.
		/// </summary>
		public override void Close()
		{
			DebugMM.ALSAREX.LogError("AWUI : Close");
			removeAllDbSynchroManagerNotifListeners();
			base.Close ();
		}
		
		/// <summary>
		/// Unregisters every listener this class adds, then destroys its children. The help timer
		/// gets the same cleanup as the tutorial wake-up before base.Destroy runs.
		/// </summary>
		public override void Destroy()
		{
			removeAllDbSynchroManagerNotifListeners();
			
			timeManager.RemoveNotifListener(Notif.CHANGE, onTimeManagerSleepStateChange);
			MainScene.Scene.Framer.RemoveEnterFrameListener(animZs);
			MainScene.Scene.Framer.RemoveEnterFrameListener(animWaves);
			MainScene.Scene.Framer.RemoveEnterFrameListener(animAmericanNightCover);
			statesManager.RemoveNotifListener("onEndStateOpen", onStateReady);
			americanNightCover.RemoveNotifListener(TouchNotif.UP, onFaceTouch);
			
			clock.RemoveNotifListener("awakening_clock_alarm_ring", onAlarm);
			clock.Destroy();
			waves.Destroy();
			zzzs.Destroy();
			americanNightCover.Destroy();

			if (tutoTimer!=null) {
				tutoTimer.Elapsed -= tutoTimerHandler;
				tutoTimer.Stop();
				tutoTimer.Dispose();
				MainScene.Scene.Framer.CancelDeferedCall(tutoTimerHandlerDefered);
			}
			
			base.Destroy();
		}
		
		
		
		
		
		
		
		
		
		// IStepByStepMissionAware
		
		public string UniqueName{
			// Used as the prefix of this class's mission debug logs.
			get{ return "uiAwakening"; }
		}
		
		
		/// <summary>
		/// Does nothing during a forced quit. Otherwise it stores the step, locks the top bar and
		/// footer, and only mission "1" triggers further processing.
		/// </summary>
		public void SetMissionStep(MissionStepNotif ntf) {
			if(uiParam!=null && uiParam.AwakengingAction == "awakening_force_app_quit"){
				return;
			}
			this.currentMissionStepNotif = ntf;
			
			
			DebugUtils.Channel("missionAlsarex").LogError(UniqueName + " > SetMissionStep > " + currentMissionStepNotif.StepId);
			
			DispatchNotif(new TutoNotif(TutoNotif.NTF_CMD_TUTO_LOCK_TOPBAR));
			DispatchNotif(new TutoNotif(TutoNotif.NTF_CMD_TUTO_LOCK_FOOTER));
			
			switch (currentMissionStepNotif.MissionId) {
				
			case "1":
				Process_Mission_Tuto_1_Awakening();
				break;
			}
		}
		
		/// <summary>
		/// Acts only on step "Mission_Tuto_1_Awakening_Step_1_WakeUp". It shows the sleep visuals,
		/// places finger1, then moves it to tap from the scene center to Get(50) below it, and
		/// starts the help timer.
		/// </summary>
		private void Process_Mission_Tuto_1_Awakening(){
			DebugUtils.Channel("missionAlsarex").LogError(UniqueName + " > Process_Mission_Tuto_1_Awakening > " + currentMissionStepNotif.StepId);
			if (currentMissionStepNotif.StepId == "Mission_Tuto_1_Awakening_Step_1_WakeUp") {
				MainScene.Scene.SendAnalyticsLinearTuto("AwaStart");
				
				GoToIsSleeping();
				
				TutoFingerParam tutoParam = new TutoFingerParam ();
				tutoParam.TutoComponentID = "finger1";
				tutoParam.Action = TutoFingerParam.TutoFingerAction.Place;
				DispatchNotif(new TutoNotif(TutoNotif.NTF_CMD_TUTO_ADD, tutoParam));
				
				tutoParam = new TutoFingerParam ();
				tutoParam.TutoComponentID = "finger1";
				tutoParam.PosX = MainScene.WIDTH/2;
				tutoParam.PosY = MainScene.HEIGHT/2;
				tutoParam.TargetX = MainScene.WIDTH/2;
				tutoParam.TargetY = MainScene.HEIGHT/2 + MobiDisplay.Get(50);
				tutoParam.Animation = TutoFingerParam.TutoFingerAnimation.Tap;
				tutoParam.Action = TutoFingerParam.TutoFingerAction.Move;
				DispatchNotif(new TutoNotif(TutoNotif.NTF_CMD_TUTO_UPDATE, tutoParam));
				// 2000 ms with AutoReset false, so Elapsed fires once.
				tutoTimer = new System.Timers.Timer (2000);
				tutoTimer.AutoReset = false;
				tutoTimer.Elapsed += tutoTimerHandler;
				tutoTimer.Start ();
			}
		}
		
		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread when no SynchronizingObject
		/// is set. The work is therefore deferred to the next frame instead of touching the UI
		/// here.
		/// </summary>
		private void tutoTimerHandler(System.Object source, System.Timers.ElapsedEventArgs e){
			MainScene.Scene.Framer.DeferCallForNextFrame(tutoTimerHandlerDefered);
		}
		
		/// <summary>
		/// Adds a non-closable help bubble with no enunciator at (Get(20), Get(700)), forced to
		/// Get(120) in height, and sends the "AwaHelp" analytics event.
		/// </summary>
		private void tutoTimerHandlerDefered(Notif n){

			TutoSmartFaceParam tutoParams = new TutoSmartFaceParam ();
			tutoParams.SmartFaceParam = new SmartFaceParam();
			tutoParams.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_Mission_Tuto_1_Awakening_Smartface_HowToWakeUp_Message");
			tutoParams.SmartFaceParam.Enunciator = "none";
			tutoParams.SmartFaceParam.IsClosable = false;
			tutoParams.SmartFaceParam.ForcedHeight = MobiDisplay.Get(120);
			tutoParams.PosX = MobiDisplay.Get(20);
			tutoParams.PosY = MobiDisplay.Get(700);
			
			DispatchNotif(new TutoNotif(TutoNotif.NTF_CMD_TUTO_ADD, tutoParams));
			
			MainScene.Scene.SendAnalyticsLinearTuto("AwaHelp");
			
		}

		/// <summary>
		/// Only stores the list; the mission checks in this class query
		/// mobistate.HasAchievedSbsMission instead.
		/// </summary>
		public void InitWithMissionsHistory(List<String> successSbsMissionsIds) {
			DebugUtils.Channel("missionAlsarex").LogError(UniqueName + " > InitWithMissionsHistory");
			this.succededMissionsIds = successSbsMissionsIds;
		}
	}
}
