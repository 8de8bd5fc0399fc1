/*
 * Drives the lucky bubble screen. It builds a title, an actions container and a top menu, then
 * switches between a tutorial panel, a running game and a buy-more panel based on the lottery
 * ticket count. Menu presses reach menuActivatedHandler, and executeMenuAction routes them to
 * play, buy-more or collect. The game reports back through HARVEST and GAME_OVER, and
 * executeEndGame then picks the next panel. currentBtId filters repeated presses and is reset to
 * NONE whenever the tutorial is shown, while the mission 4 hooks chain NEW_GAME_CREATED and
 * FINISHED listeners to report tutorial progress.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.commands;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.lottery.dto;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.ui.luckybubble.game;
using com.nordevo.project.phonefight.view.ui.luckybubble.panels;
using com.nordevo.project.phonefight.view.ui.mobiface;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui.smartfooter;
using System.Collections.Generic;



namespace com.nordevo.project.phonefight.view.ui.luckybubble {
	/// <summary>
	/// Implements the step-by-step mission interface under the id returned by UniqueName; the game
	/// uses the same id when it stacks assets for this UI.
	/// </summary>
	public class LuckyBubbleUI : MobiMasterUI, INotifDispatcher, IStepByStepMissionAware {

		/// <summary>
		/// Dispatched on this UI by createGame after each new game is attached; only the mission
		/// step 2 handler listens for it.
		/// </summary>
		public const string NEW_GAME_CREATED = "lucky_bubble_new_game_created";

		/// <summary>
		/// Last button routed by executeMenuAction. A press with the same id is ignored until
		/// showTuto resets this to NONE.
		/// </summary>
		private MenuBtId currentBtId = MenuBtId.NONE;

        private LuckyBubbleTitle title;
		private Container cntActions;

		private PanelTuto tuto;
		/// <summary>
		/// Replaced by a fresh instance on every play; killCurrentGame hides the previous one, and
		/// its Hide schedules a DestroyDisplayObjectCommand on itself.
		/// </summary>
		private LuckyBubbleGame game;
		private PanelMenu menu;
		private PanelBuyMore buyMore;

		private LuckyBubbleRub currentRub;



		/**
		 * ==================================================================================\
		 * ======================================================================== INNER ===\
		 * ==================================================================================
		 */

		private void menuActivatedHandler(Notif n) {
			// The action comes from the id the menu currently shows, not from the notif.
			executeMenuAction(menu.BtId);

		}

		private void harvestHandler(Notif n) {
			// One-shot: the game fires HARVEST on its first popped bubble, and the COLLECT button
			// only needs to be shown once per game.
			game.RemoveNotifListener(LuckyBubbleGame.HARVEST, harvestHandler);

			menu.ShowBt(MenuBtId.COLLECT);

		}

		private void gameOverHandler(Notif n) {
			// Removed first, then executeEndGame chooses the tutorial, buy-more or the main state.
			game.RemoveNotifListener(LuckyBubbleGame.GAME_OVER, gameOverHandler);

			executeEndGame();

		}



		private void executeMenuAction(MenuBtId btId) {
			// Pressing PLAY twice starts only one game, because currentBtId stays PLAY until
			// showTuto sets it back to NONE.
			if (currentBtId == btId) return;
			currentBtId = btId;




			switch (btId) {

				case MenuBtId.PLAY: executePlay(); break;
				case MenuBtId.BUYMORE: executeBuyMore(); break;
				case MenuBtId.COLLECT: executeCollect(); break;

			}

			


		}


		private void showTuto() {

			// Detaches the running game's handlers before hiding it, so late HARVEST or GAME_OVER
			// notifs from the old game are not handled.
			killCurrentGame();
            if (buyMore != null)
            {
                buyMore.Hide();
            }
            


			// Reset so the next PLAY or BUYMORE press passes the same-id check in
			// executeMenuAction.
			currentBtId = MenuBtId.NONE;

			// The tutorial panel is created once and reused on later visits.
			if (tuto == null) {
				createTuto();
			}
			tuto.Show(0.55f);
			title.Show(0.55f);

			// With at least one ticket the menu offers PLAY; otherwise it offers BUYMORE.
			if (MainScene.Scene.MobiManager.MobiState.LotteryTickets > 0) {
				menu.ShowBt(MenuBtId.PLAY);
			}else {
				menu.ShowBt(MenuBtId.BUYMORE);
			}

			MainScene.Scene.SoundManager.PlayFX("sound_fx_luckybubble_open");
		}

		private void executePlay() {

			List<LotteryGameResult> results = MainScene.Scene.LotteryManager.PlayLotteryGame();
			// A null or empty result list returns early and leaves the tutorial visible.
			if (results == null || results.Count == 0) {
                return;
            }

			if (tuto != null && tuto.Parent != null) tuto.Hide();
			title.Hide();

			// A new game instance is created for each play; NewGame then gives it the results that
			// decide, in order, what each popped bubble reveals.
			createGame();
			game.Show(0.3f);
			game.NewGame(results);
			menu.HideBt();

		}

		private void killCurrentGame() {
			if (game != null) {
				game.RemoveNotifListener(LuckyBubbleGame.HARVEST, harvestHandler);
				game.RemoveNotifListener(LuckyBubbleGame.GAME_OVER, gameOverHandler);

				game.Hide();
			}
		}


		private void executeBuyMore() {
			// Also called directly from InitializeUI and executeEndGame, where some panels may not
			// exist yet, so each step checks for null.
			killCurrentGame();
			if (menu != null) menu.HideBt();

				if (tuto != null && tuto.Parent != null) tuto.Hide();

			if (title != null) title.Hide();


			createBuyMore();
			buyMore.Show(0.3f);


            // Waits for the ticket count to change. The handler removes itself on the first change
            // and returns to the tutorial only if the count is then above zero; Destroy also
            // removes it in case no change ever arrived.
            MainScene.Scene.MobiManager.MobiState.AddNotifListener("ON_LOTTERY_TICKETS_CHANGED",onTicketsChange);
        }
        private void onTicketsChange(Notif n)
        {
            MainScene.Scene.MobiManager.MobiState.RemoveNotifListener("ON_LOTTERY_TICKETS_CHANGED", onTicketsChange);
            if(MainScene.Scene.MobiManager.MobiState.LotteryTickets>0)
                showTuto();

        }

        private void executeCollect() {
			// Grants the accumulated gains before the end-game branch swaps panels.
			game.Collect(0f);

			executeEndGame();

		}

		private void executeEndGame() {
			// After collecting with 2 tickets left, the tutorial reopens. With 0 tickets, the
			// buy-more panel opens once the tutorial phase is complete; otherwise the UI requests
			// the "main" state.
			if (MainScene.Scene.MobiManager.MobiState.LotteryTickets > 0) {
				showTuto();
			} else {
				if(MainScene.Scene.MissionsManager.IsTutoPhaseComplete)
				    executeBuyMore();
				else
				    DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main", null));
			}
		}


        private void createTuto() {
			tuto = new PanelTuto();
			// Starts its own height above the container origin, like the menu and buy-more panels.
			tuto.Y = -tuto.Height;
			cntActions.AddChild(tuto);
		}

		private void createGame() {
			game = new LuckyBubbleGame();
			// Listeners are attached before NEW_GAME_CREATED is dispatched, so mission hooks
			// reacting to it find a fully wired game.
			game.AddNotifListener(LuckyBubbleGame.HARVEST, harvestHandler);
			game.AddNotifListener(LuckyBubbleGame.GAME_OVER, gameOverHandler);
			game.Y = SmartFooterUI.HEIGHT;

			cntActions.AddChild(game);

			DispatchNotif(new Notif(NEW_GAME_CREATED));
        }

		private void createBuyMore() {
			buyMore = new PanelBuyMore();
			buyMore.Y = -buyMore.Height;
			cntActions.AddChild(buyMore);

			// Every creation of a buy-more panel reports a "NecViewTickets" analytics event.
			AnalyticsNotif analytics = new AnalyticsNotif();
			analytics.InitSimpleEvent("NecViewTickets");
			DispatchNotif(analytics);

		}



		/**
		 * ==================================================================================\
		 * ===================================================================== OVERRIDE ===\
		 * ==================================================================================
		 */
		public override void Open() {
			title.Show();
			// After 0.3 s, slides the menu from its hidden Y to MobiDisplay.Get(10) above the
			// footer height over 0.4 s; OpenEndCommand runs when the tween ends.
			Tween.Create(menu).Delay(0.3f).To(0.4f, TweenParams.Create().PositionY(SmartFooterUI.HEIGHT - MobiDisplay.Get(10))
				.Easing(Back.EaseOut).OnComplete(new OpenEndCommand(this)));
		}

		public override void Close() {
			// Only panels still attached to a parent are hidden, so panels that are already gone
			// are not animated again.
			if (game != null && game.Parent != null) game.Hide();
			if (tuto != null && tuto.Parent != null) tuto.Hide();
			if (title != null && title.Parent != null) title.Hide();
			if (buyMore != null && buyMore.Parent != null) buyMore.Hide();


			// The reverse slide back to -menu.Height; CloseEndCommand runs when it ends.
			Tween.Create(menu).Delay(0.3f).To(0.4f, TweenParams.Create().PositionY(-menu.Height)
				.Easing(Back.EaseOut).OnComplete(new CloseEndCommand(this)));
		}

		public override void InitializeUI() {
			title = new LuckyBubbleTitle();
			title.X = MobiDisplay.Get(110);
			title.Y = MobiDisplay.Get(575);
			AddChild(title);

			// Holds the tutorial, game and buy-more panels, which are created only when first
			// needed.
			cntActions = Pools.Container.Create();
			AddChild(cntActions);

			menu = new PanelMenu();
			menu.Y = -menu.Height;
			menu.AddNotifListener(BtNotif.ACTIVATE, menuActivatedHandler, true);
			AddChild(menu);


			// The first panel shown is the tutorial when tickets are available, and buy-more
			// otherwise.
			if (MainScene.Scene.MobiManager.MobiState.LotteryTickets > 0) {
				showTuto();
			}else {
				executeBuyMore();
			}
		}

		public override void Destroy() {
            // Removes the ticket listener that executeBuyMore may have left waiting.
            MainScene.Scene.MobiManager.MobiState.RemoveNotifListener("ON_LOTTERY_TICKETS_CHANGED", onTicketsChange);
            if (menu != null) menu.Destroy();
			if (title != null) title.Destroy();
			if (tuto != null) tuto.Destroy();
			if (buyMore != null) buyMore.Destroy();
			if (game != null) game.Destroy();
			if (cntActions != null) cntActions.Destroy();

			// Removes the mission step 2 listener in case no game was created after that step
			// began.
			RemoveNotifListener(NEW_GAME_CREATED, onMission_Tuto_4_LuckyBubble_Step_2_Play_GameCreated);

			base.Destroy();
		}



		//
		// Mission
		//
		public string UniqueName { get { return "uiLuckyBubble"; } }

		public void SetMissionStep(MissionStepNotif ntf) {
			// Stored in an inherited field; Mission_Tuto_4_LuckyBubble and both game handlers read
			// it later.
			currentMissionStepNotif = ntf;
			DebugUtils.Channel("missionAlsarex").LogError(UniqueName + " > SetMissionStep > " + currentMissionStepNotif.StepId);

			// Only mission "4" is handled; steps of other missions are stored but trigger nothing
			// here.
			switch (currentMissionStepNotif.MissionId) {
			case "4":
				Mission_Tuto_4_LuckyBubble ();
				break;
			}
		}

		private void Mission_Tuto_4_LuckyBubble() {

			if (currentMissionStepNotif.StepId == "Mission_Tuto_4_LuckyBubble_Step_2_Play") {
				// During the play step the tutorial cannot be closed and the menu cannot collect;
				// step 3 restores both. tuto is only created by showTuto.
				tuto.IsClosable = false;
				menu.IsCollectable = false;
				AddNotifListener (NEW_GAME_CREATED, onMission_Tuto_4_LuckyBubble_Step_2_Play_GameCreated);
			}

			if (currentMissionStepNotif.StepId == "Mission_Tuto_4_LuckyBubble_Step_3_Collect") {
				tuto.IsClosable = true;
				menu.IsCollectable = true;

				// The collect step is re-dispatched at once, unlike step 2, which waits for the
				// game to finish.
				DispatchNotif (currentMissionStepNotif);

			}
				
		}

		private void onMission_Tuto_4_LuckyBubble_Step_2_Play_GameCreated(Notif n) {
			if (game == null)
				return;

			// One-shot, so only the first game created during this step is tracked.
			RemoveNotifListener (NEW_GAME_CREATED, onMission_Tuto_4_LuckyBubble_Step_2_Play_GameCreated);

			// The game fires FINISHED when its last result has been consumed, whatever that result
			// is.
			game.AddNotifListener (LuckyBubbleGame.FINISHED, onMission_Tuto_4_LuckyBubble_Step_2_Play_GameFinished);

		}

		private void onMission_Tuto_4_LuckyBubble_Step_2_Play_GameFinished(Notif n) {
			if (game == null)
				return;

			// Re-dispatches the stored play step once that game runs out of results.
			DispatchNotif (currentMissionStepNotif);

			game.RemoveNotifListener (LuckyBubbleGame.FINISHED, onMission_Tuto_4_LuckyBubble_Step_2_Play_GameFinished);
		}

		public void InitWithMissionsHistory(List<string> successSbsMissionsIds) {
			// Only stored here, in an inherited field.
			succededMissionsIds = successSbsMissionsIds;
			DebugUtils.Channel("missionAlsarex").LogError(UniqueName + " > InitWithMissionsHistory ");
		}

	}
}
