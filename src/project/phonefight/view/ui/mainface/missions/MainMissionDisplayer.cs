/*
 * A side panel on the main face that lists running single missions, with a slide-out open button
 * and a messages button that appears only above a level threshold. Mission-manager notifications
 * and a 6-second timer drive UpdateMissions, which merges requests into one next-frame rebuild of
 * the MissionItem rows and the new-mission and smart-event badges. Opening, closing, hiding and
 * showing are tweens whose completion commands report back through EndOpenCloseAnimation and
 * EndShowHideAnimation, and those calls reset the flags that gate further animations. While the
 * panel is open, a scene-wide touch-up closes it unless the touch came from a mission row.
 */
using UnityEngine;

using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;

using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.utils;

using System.Collections.Generic;

using System;
using System.Timers;

using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.notif;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.tween.easing;

using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.collections.pools;


namespace com.nordevo.project.phonefight.view.ui.mainface.missions
{
	public class MainMissionDisplayer : Container
	{
		/// <summary>
		/// Notification names raised by this panel and by MissionItem; this panel also listens for
		/// MISSION_CLICKED so that a tap on a mission row closes it.
		/// </summary>
		public const string MISSION_CANCEL			= "mission_cancel";
		public const string MISSION_CLICKED			= "mission_clicked";
		public const string MISSION_MENU_CLICKED	= "mission_menu_clicked";
		public const string MISSION_ACHIEVED		= "mission_achieved";
		
		private MobiBt btOpenMissions;
		private Container btOpenContainer;
		
		private MobiBt btOpenMessages;
		private Container btOpenMessagesContainer;
		
		private Container missionContainer;
		private List<IMission> achievedMissions;
		private Bullet bulNew;
		private Bullet bulNewMessage;
		
		/// <summary>
		/// Set while a rebuild is queued for the next frame, so several UpdateMissions calls in one
		/// frame queue only one rebuild.
		/// </summary>
		private bool updateDefered;
		private bool isOpen;
		private bool isShown;
		/// <summary>
		/// Both animation flags start true, meaning idle; open, close, Hide and Show clear them,
		/// and the tween completion commands set them back.
		/// </summary>
		private bool isOpenCloseAnimationEnded = true;
		private bool isShowHideAnimationEnded = true;
		
		/// <summary>
		/// Set by a mission click so that the touch-up handled next in onMainUp does not also
		/// dispatch MISSION_CANCEL.
		/// </summary>
		private bool isClickFromMissionBt;
		
		private bool hasNewMissions;
		
		private List<IMission> runningMissions;
		
		/// <summary>
		/// The System.Timers timer raises Elapsed on a thread-pool thread, so its handler only
		/// hands the work to the frame loop.
		/// </summary>
		private Timer timer;
		private ElapsedEventHandler timerHandler;
		
		public MainMissionDisplayer()
		{
			Name = "MainMissionDisplayer";
					
			// These listeners sit on the shared missions manager; Destroy removes each of the four
			// registered here.
			manager.AddNotifListener( "ON_MISSION_SUCCESS", onMissionAchieved );
			manager.AddNotifListener( "ON_MISSION_DESTROYED", onMissionDestroyed );
			
			manager.AddNotifListener( "ON_NEW_MISSION", onNewMission );
			manager.AddNotifListener( "ON_NEW_MISSION_ACCEPTED", onNewMissionAccepted );
			
			
			btOpenContainer = Pools.Container.Create();
			missionContainer = Pools.Container.Create();
			AddChild( missionContainer );
			

			btOpenMissions = new MobiBt( "shared_main_mission_menu_bt" );
			btOpenMissions.AddNotifListener( TouchNotif.UP, onTouchUpBtOpenMission );
			btOpenContainer.AddChild( btOpenMissions );
			btOpenContainer.Name = "btOpenContainer";
			
			
			btOpenMessagesContainer = Pools.Container.Create();
			
			// The messages button is built only once the player's level index reaches the
			// game-setting threshold; otherwise btOpenMessages stays null, and the rebuild skips
			// the message badge.
			if(MainScene.Scene.MobiManager.MobiState.LevelIndex >= MainScene.Scene.DbManager.GameSettings.GetInt("LevelAtWhichWeDisplaySmartEventsMessagesButton"))
			{
				btOpenMessages = new MobiBt( "shared_main_message_menu_bt" );
				btOpenMessages.AddNotifListener( BtNotif.ACTIVATE, onTouchUpBtOpenMessage );
				// Puts the messages button above the mission button: its Y is the mission
				// container's Y minus its own height and a 10-unit scaled gap.
				btOpenMessagesContainer.Y = btOpenContainer.Y - btOpenMessages.Height-MobiDisplay.Get(10);
				btOpenMessagesContainer.AddChild( btOpenMessages );
			}
			
			// Both button containers sit to the left of the panel origin, each offset by its own
			// width plus a 5-unit scaled margin.
			btOpenContainer.X = -btOpenMissions.Width-MobiDisplay.Get(5);
			btOpenMessagesContainer.X = -btOpenMessagesContainer.Width - MobiDisplay.Get(5);

			AddChild( btOpenContainer );
			AddChild( btOpenMessagesContainer );

			// Catches the MISSION_CLICKED that each MissionItem dispatches on touch-up.
			AddNotifListener( MISSION_CLICKED, onMissionClicked, true );		
			
			// Queues the first rebuild, so the rows appear on the next frame rather than during
			// construction.
			UpdateMissions();
			
			timerHandler = new ElapsedEventHandler(onTimer);
			
			timer = new Timer();
			timer.Interval = 6000;
			timer.AutoReset = true;
			timer.Enabled = true;
			timer.Elapsed += timerHandler;
			timer.Start();
			
			isOpen = false;
			isShown = true;
		}

		/// <summary>
		/// Looked up through the scene on every access rather than cached.
		/// </summary>
		private MissionsManager manager
		{
			get { return 	MainScene.Scene.MissionsManager; }
		}
		
		public StatesManager StatesManager
		{
			get { return 	MainScene.Scene.StatesManager; }
		}

		
		private void onTouchUpBtOpenMission( Notif n ) {
			open();
			DispatchNotif( new Notif( MISSION_MENU_CLICKED, true ) );
		}
		
		private void onTouchUpBtOpenMessage( Notif n ) {
			MainScene.Scene.DispatchNotif(new StringNotif("navToUrl",true,MainScene.Scene.DbManager.GetSmartURL("WebViewUrl_events")));
		}

		/// <summary>
		/// Runs on a timer thread and only schedules onTimerDefered for the next frame.
		/// </summary>
		private void onTimer( System.Object source, ElapsedEventArgs e ) {
			MainScene.Scene.Framer.DeferCallForNextFrame( this.onTimerDefered );
		}
		
		private void onTimerDefered( Notif n ) {
			checkNewMissionsForAnim();
		}
		



		
		/// <summary>
		/// Wobbles the open button only when new missions exist and the panel is closed, shown and
		/// not mid-animation. Example: with the button at X, it jumps 50 scaled units left and is
		/// squashed to 0.7 high by 1.3 wide, then springs back to X at scale 1 over 1 s with
		/// elastic easing.
		/// </summary>
		private void checkNewMissionsForAnim() {
			if( hasNewMissions && !isOpen && isShown && isOpenCloseAnimationEnded && isShowHideAnimationEnded ) {
				float x = btOpenContainer.X;
				btOpenContainer.X = x - MobiDisplay.Get(50);
				
				btOpenContainer.ScaleY = 0.7f;
				btOpenContainer.ScaleX = 1.3f;
				
				Tween.Create( btOpenContainer ).To( 1f, TweenParams.Create().PositionX( x ).ScaleX( 1f ).ScaleY( 1f ).Easing( com.nordevo.fw.unity.tween.easing.Elastic.EaseOut ) );
			}
		}
		
		
		private void onNewMissionAccepted( Notif n ) {
			UpdateMissions();
		}
		
		private void onNewMission( Notif n ) {
			UpdateMissions();
		}
		
		private void onMissionDestroyed( Notif n ) {
			UpdateMissions();
		}
		
		private void onMissionProgress( Notif n ) {
			UpdateMissions();
		}
		
		/// <summary>
		/// Only re-dispatches the result as MISSION_ACHIEVED from this panel; the rows are not
		/// rebuilt here.
		/// </summary>
		private void onMissionAchieved( Notif n ) {
			DispatchNotif( new Notif( MISSION_ACHIEVED, true ) );
		}
		/// <summary>
		/// Merges calls: the first call queues deferUpdateMissions for the next frame, and later
		/// calls do nothing until that rebuild clears updateDefered.
		/// </summary>
		public void UpdateMissions() {
			DebugUtils.Channel( "missionDev" ).LogError( "UpdateMissions" );
			if( !updateDefered ) {
				MainScene.Scene.Framer.DeferCallForNextFrame( this.deferUpdateMissions );
				updateDefered = true;
			}
		}
		
		/// <summary>
		/// Destroys and rebuilds every row from the manager's running missions, then refreshes both
		/// badges. Each exit path clears updateDefered so that the next UpdateMissions can queue
		/// again.
		/// </summary>
		private void deferUpdateMissions( Notif n ) {
			// Removes at index 0 until the container is empty and destroys each removed row, which
			// also detaches its mission listeners.
			while( missionContainer.NumChildren > 0 ) {
				missionContainer.RemoveChild( 0 ).Destroy();
			}
			
			runningMissions = manager.GetRunningMissions();
			
			int newMissions = 0;
			
			if( runningMissions != null ) {
				DebugMM.ALSAREX.LogError( "UpdateMissions : " + runningMissions.Count );
				
				// An empty list returns early and leaves the badges untouched; the panel hides
				// only once the tutorial phase is complete.
				if( runningMissions.Count <= 0 ) {
					updateDefered = false;
					if(MainScene.Scene.MissionsManager.IsTutoPhaseComplete)
					{
						Hide();
					}
					return;
				}
				
				
				
				MissionItem m;
				int i = 0;
				foreach( IMission missionIt in runningMissions ) {
					// Only MissionSingle entries get a row. Because i counts only placed rows,
					// other mission types leave no gaps: rows 0, 1 and 2 sit at Y 0, -110 and -220
					// scaled units.
					if( missionIt is MissionSingle ) 
					{
						if( missionIt.IsNew ) {
							newMissions++;
						}
						
						m = new MissionItem( missionIt );
						m.Y = i * MobiDisplay.Get(-110);
						// Aligns the row's right edge with the container origin.
						m.X = -m.Width;
						
						missionContainer.AddChild( m );
						
						i++;
					}
				}
			}

			// While closed, the list is kept 1000 scaled units to the right; open() tweens it back
			// to 0.
			if( !isOpen ) {
				missionContainer.X = MobiDisplay.Get( 1000 );
			} else {
				missionContainer.X = MobiDisplay.Get( 0 );
			}

			// The old new-missions badge is always destroyed, so each rebuild creates a fresh
			// badge and replays its pop-in.
			if( bulNew != null ) {
				btOpenContainer.RemoveChild( bulNew );
				bulNew.Destroy();
			    bulNew = null;
			}
			
		    if( newMissions > 0 ) {
				hasNewMissions = true;
				
				// The badge starts at scale 0 and grows to 1 in 0.3 s after a 0.5 s delay, with
				// back easing.
				bulNew = new Bullet();
				bulNew.Y = MobiDisplay.Get(80);
				bulNew.X = MobiDisplay.Get(40);
				bulNew.SetForcedZValues( -700, -800 );
				
				btOpenContainer.AddChild( bulNew );
				bulNew.Scale = 0f;
				bulNew.Text = newMissions.ToString();
				Tween.Create( bulNew ).Delay( 0.5f ).To( 0.3f, TweenParams.Create().Scale( 1 ).Easing( com.nordevo.fw.unity.tween.easing.Back.EaseOut ) );
				
			} 
			else
			{
				hasNewMissions = false;
			}
			
			updateDefered = false;
			// The smart-event badge is created once and reused while the count stays above zero,
			// with its text and position refreshed, and it is destroyed when the count reaches
			// zero.
			if(btOpenMessages != null)
			{
				int sEvent = MainScene.Scene.DbManager.GetSmartEventsNum();
				if(sEvent > 0)
				{
					if(bulNewMessage == null)
					{
						bulNewMessage = new Bullet();
						btOpenMessagesContainer.AddChild( bulNewMessage );
					}
					bulNewMessage.Text = sEvent.ToString();
					bulNewMessage.X = btOpenMessages.X + MobiDisplay.Get(40);
					bulNewMessage.Y = btOpenMessages.Y + btOpenMessages.Height - MobiDisplay.Get(40);
				}
				else
				{
					if(bulNewMessage != null)
					{
						
						bulNewMessage.Destroy();
						bulNewMessage=null;
					}
				}
				
			}
		}

		
		/// <summary>
		/// Marks the click so that onMainUp, which handles the same touch-up, skips the cancel.
		/// </summary>
		private void onMissionClicked( Notif n ) {
			isClickFromMissionBt = true;
			close();
		}
		
		/// <summary>
		/// Handles a scene-wide touch-up while the panel is open: any touch that is not a mission
		/// tap dispatches MISSION_CANCEL and closes the panel, and the flag is reset on every call.
		/// </summary>
		private void onMainUp( Notif n ) {
			if( !isClickFromMissionBt ) {
				DispatchNotif( new Notif( MISSION_CANCEL, true ) );
				close();
			}
			isClickFromMissionBt = false;
		}
		
		/// <summary>
		/// Called through EndMissionOpenCommand; the scene touch-up listener is added only after
		/// the open animation finishes, not when open starts.
		/// </summary>
		public void EndOpenCloseAnimation( bool opened ) {
			isOpen = opened;
			if( isOpen ) {
				ListenToClose();
			}
			isOpenCloseAnimationEnded = true;
		}
		
		public void ListenToClose() {
			MainScene.Scene.AddNotifListener( TouchNotif.UP, onMainUp );
		}
		
		public void EndShowHideAnimation( bool shown ) {
			isShown = shown;
			isShowHideAnimationEnded = true;
		}

		/// <summary>
		/// Releases the badges, cancels queued next-frame calls, removes every listener registered
		/// on the manager and the scene, and stops the timer before the base cleanup.
		/// </summary>
		public override void Destroy()
		{
			if( bulNew != null )
			{
				bulNew.Destroy();
				bulNew = null;
			}
			if( bulNewMessage != null )
			{
				bulNewMessage.Destroy();
				bulNewMessage=null;
			}
			
			RemoveNotifListener( MISSION_CLICKED, onMissionClicked, true );
			// Cancelling these keeps a queued rebuild or timer callback from running after
			// destruction.
			MainScene.Scene.Framer.CancelDeferedCall(this.deferUpdateMissions);
			
			MainScene.Scene.RemoveNotifListener( TouchNotif.UP, onMainUp );
			
			manager.RemoveNotifListener( "ON_MISSION_SUCCESS", onMissionAchieved );
			manager.RemoveNotifListener( "ON_NEW_MISSION", onNewMission );
			manager.RemoveNotifListener( "ON_NEW_MISSION_ACCEPTED", onNewMissionAccepted );
			manager.RemoveNotifListener( "ON_MISSION_DESTROYED", onMissionDestroyed );		
			
			if(timer!=null){
				timer.Stop();
				timer.Dispose();
			}
			
			MainScene.Scene.Framer.CancelDeferedCall(this.onTimerDefered);
			
			base.Destroy();
		}
		
		
		/// <summary>
		/// Ignored while an open or close animation is running. The button slides to X 50 in 0.25
		/// s, then the list slides to X 0 in 0.5 s, and EndMissionOpenCommand(true) reports the
		/// end.
		/// </summary>
		private void open() {
			if( isOpenCloseAnimationEnded ) {
				isOpenCloseAnimationEnded = false;
				DebugUtils.Channel( "debugDev" ).LogError( "OPEN" );
				
				// Stays deactivated while the panel is open; close reactivates it.
				btOpenMissions.Deactivate();
				Tween.KillTweensOf( btOpenContainer );
				btOpenContainer.Scale = 1;
				Tween.Create( btOpenContainer ).To( 0.25f, TweenParams.Create().PositionX( 50 ).Easing( Back.EaseIn ) )
										.Chain( missionContainer ).To( 0.5f, TweenParams.Create().PositionX( 0 ).Easing( Back.EaseIn ).OnComplete( new EndMissionOpenCommand( this, true ) ) )
										;
				Tween.KillTweensOf( btOpenMessagesContainer );
				btOpenMessagesContainer.Scale = 1;
				Tween.Create( btOpenMessagesContainer ).To( 0.25f, TweenParams.Create().PositionX( 50 ).Easing( Back.EaseIn ) );
			}
		}
		
		/// <summary>
		/// Reverses the open animation: the list slides out to 1000 scaled units, then the button
		/// returns to -126 scaled units, with the messages container following after 0.15 s. The
		/// scene listener is removed first, so touches during the close do nothing.
		/// </summary>
		private void close() {
			if( isOpenCloseAnimationEnded ) {
				isOpenCloseAnimationEnded = false;
				DebugUtils.Channel( "debugDev" ).LogError( "CLOSE" );
				
				MainScene.Scene.RemoveNotifListener( TouchNotif.UP, onMainUp );
				Tween.KillTweensOf( btOpenContainer );
				btOpenContainer.Scale = 1;
				btOpenMissions.Activate();
				
				Tween.Create( missionContainer ).To( 0.25f, TweenParams.Create().PositionX( MobiDisplay.Get( 1000 ) ).Easing( Back.EaseIn ) )
										.Chain( btOpenContainer ).To( 0.6f, TweenParams.Create().PositionX( MobiDisplay.Get( -126 ) ).Easing( Back.EaseIn ).OnComplete( new EndMissionOpenCommand( this, false ) ) );
				Tween.KillTweensOf( btOpenMessagesContainer );
				btOpenMessagesContainer.Scale = 1;
				Tween.Create( btOpenMessagesContainer ).Delay(0.15f).To( 0.6f, TweenParams.Create().PositionX( MobiDisplay.Get( -126 ) ).Easing( Back.EaseIn ) );
			}
		}
		
		public bool IsOpen {
			get { return isOpen; }
		}
		
		/// <summary>
		/// Hide and Show clear the show flag before closing, which pauses the timer wobble until
		/// EndMissionShowCommand reports back. Both tween the whole panel's X over 1 s, to 1000 for
		/// Hide and to MainScene.WIDTH for Show; the close inside them is skipped if an open or
		/// close animation is already running.
		/// </summary>
		public void Hide() {
			isShowHideAnimationEnded = false;
			close();
			
			Tween.Create( this ).To( 1f, TweenParams.Create().PositionX( 1000 ).Easing( new EasingFunction(Quadratic.EaseOut) ).OnComplete( new EndMissionShowCommand( this, false ) ) );
		}
		
		public void Show() {
			isShowHideAnimationEnded = false;
			close();
			
			Tween.Create( this ).To( 1f, TweenParams.Create().PositionX( MainScene.WIDTH ).Easing( new EasingFunction(Quadratic.EaseOut) ).OnComplete( new EndMissionShowCommand( this, true ) ) );
		}
	}
	
	
	/// <summary>
	/// One mission row made of pooled background pieces stretched to fit the name, a help button, a
	/// "new" bullet and, for progressive missions, a progress bar and percentage text. It refreshes
	/// when its mission reports progress and dispatches MISSION_CLICKED on touch-up.
	/// </summary>
	public class MissionItem : Container {
		public Shape bg_left;
		public Shape bg_right;
		public Shape bg_size;
		public Shape progress_bar;
		
		
		public MobiBt bt_help;
		
		public TextField txt_name;
		public TextField txt_progress;

		public IMission mission;
		public Bullet bullet;
		
		public MissionItem( IMission m ) {
			mission = m;
			
			mission.AddNotifListener( "ON_MISSION_PROGRESS", onProgress );
			mission.AddNotifListener( "ON_NEW_MISSION_ACCEPTED", onProgress );
			
			
			bg_left = Pools.Shape.Create( "shared_main_mission_item_bg_left" );
			bg_left.Interactive = true;
			bg_right = Pools.Shape.Create( "shared_main_mission_item_bg_right" );
			bg_right.Interactive = true;
			progress_bar = Pools.Shape.Create( "shared_main_mission_item_progress_bar" );

			bullet = new Bullet( MobiString.GetString( "txt_shared_wording", "WORD_NEW" ) );
			bt_help = new MobiBt( "shared_mini_help_bt" );
			
			
			
			txt_name = Pools.TextField.Create( "font_tekton_25_blue" );
			txt_progress = Pools.TextField.Create( "font_tekton_25" );
			txt_name.Text = mission.Name;
			
			// The middle stretch grows by however much the name exceeds 170 scaled units. Example:
			// a left piece 300 wide and a name 200 wide give 300 - 100 + 30 = 230.
			float netWidth = bg_left.Width - MobiDisplay.Get( 100 );
			if( txt_name.Width > MobiDisplay.Get( 170 ) ) {
				netWidth += txt_name.Width - MobiDisplay.Get( 170 );
			}
			
			// A plain white stretch of netWidth by the left piece's height.
			bg_size = Pools.Shape.Create( ColorMaterialManager.GetInstance().GetMaterial( Color.white ), netWidth, bg_left.Height  );
			bg_size.Interactive = true;
			

			progress_bar.X = MobiDisplay.Get(10);
			progress_bar.Y = MobiDisplay.Get(14);
			
			bg_size.X = MobiDisplay.Get(100);
			
			UDisplay.juxt( bg_right, bg_size, DisplayAlign.Right );
			
			UDisplay.align( bt_help, bg_right, DisplayAlign.Center ).X -= MobiDisplay.Get(8);
			
			txt_name.X = MobiDisplay.Get( 112 );
			txt_name.Y = MobiDisplay.Get( 46 );
			
			txt_progress.X = MobiDisplay.Get( 240 );
			txt_progress.Y = MobiDisplay.Get( 16 );

			
			bg_left.Interactive = true;
			bg_size.Interactive = true;
			
			// Progressive rows add the bar before bg_left and bg_right, placing it beneath them in
			// child order; plain rows leave out the bar and the percentage.
			if(!mission.IsProgressiveMission) {
				AddChild( bg_left );
				AddChild( bg_size );
				AddChild( bg_right );
				
				AddChild( txt_name );
				
				AddChild( bt_help );
			} 
			else {
				AddChild( bg_size );
				AddChild( progress_bar );
				AddChild( bg_left );
				AddChild( bg_right );
				
				AddChild( txt_name );
				AddChild( txt_progress );
				
				AddChild( bt_help );
			}
			
			AddNotifListener( TouchNotif.UP, onMissionUp );
			
			Update();
		}
		
		/// <summary>
		/// Adds or removes the "new" bullet based on IsNew and, for progressive missions, moves the
		/// bar and sets the text. Example: Progress 0.45 shows "45 %" and moves the bar 45 percent
		/// of 100 scaled units right of its base of 10; Convert.ToInt32 rounds halves to even, so
		/// 0.125 shows "12 %".
		/// </summary>
		public void Update() {
			if( mission.IsNew ) {
				AddChild( bullet );
				UDisplay.align( bullet, bg_left, DisplayAlign.Left ).X += bullet.txt.Width + MobiDisplay.Get(32);
				bullet.Y += MobiDisplay.Get(44);
			} else {
				RemoveChild( bullet );
			}
			
			if( mission.IsProgressiveMission) {
				progress_bar.X = MobiDisplay.Get(10) + Convert.ToInt32( mission.Progress * MobiDisplay.Get(100) );
				if( mission.IsProgressiveMission ) {
					txt_progress.Text = Convert.ToInt32( mission.Progress * 100 ).ToString() + " %";
				}
			}
		}
		
		/// <summary>
		/// Detaches from the mission, which the row does not own, and frees the pieces it created
		/// before the base cleanup.
		/// </summary>
		public override void Destroy() {
			
			RemoveNotifListener( TouchNotif.UP, onMissionUp );
			
			if( bullet != null ) {
				bullet.Destroy();
				bullet = null;
			}
			
			if( progress_bar != null ) {
				progress_bar.Destroy();
				progress_bar = null;
			}
			
			if( txt_progress != null ) {
				txt_progress.Destroy();
				txt_progress = null;
			}
			
			mission.RemoveNotifListener( "ON_MISSION_PROGRESS", onProgress );
			mission.RemoveNotifListener( "ON_NEW_MISSION_ACCEPTED", onProgress );
			
			base.Destroy();
		}
		
		private void onProgress( Notif n ) {
			Update();
		}
		
		private void onMissionUp( Notif n ) {
			DispatchNotif( new Notif( MainMissionDisplayer.MISSION_CLICKED, true ) );
		}
	}
	
	
	/// <summary>
	/// A tween completion command whose work runs in Dispose, passing the opened or closed result
	/// to EndOpenCloseAnimation.
	/// </summary>
	public class EndMissionOpenCommand : TweenCommand {
		private MainMissionDisplayer ui;
		private bool opened;
		public EndMissionOpenCommand( MainMissionDisplayer m, bool o ) {
			ui = m;
			opened = o;
		}
		
		public override void Execute() {
			
		}
		
		public override void Dispose() {
			ui.EndOpenCloseAnimation( opened );
		}
	}
	
	
	/// <summary>
	/// A tween completion command whose work runs in Dispose, passing the shown or hidden result to
	/// EndShowHideAnimation.
	/// </summary>
	public class EndMissionShowCommand : TweenCommand {
		private MainMissionDisplayer ui;
		private bool shown;
		public EndMissionShowCommand( MainMissionDisplayer m, bool s ) {
			ui = m;
			shown = s;
		}
		
		public override void Execute() {
			
		}
		
		public override void Dispose() {
			ui.EndShowHideAnimation( shown );
		}
	}
}
