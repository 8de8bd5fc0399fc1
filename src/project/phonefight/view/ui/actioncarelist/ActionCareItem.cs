/*
 * One row of a scrolling care-action list, showing an action's icon, name, price and buy button,
 * plus a timer that takes the price's place while the action is unavailable. updateData takes the
 * row's id from its first data model. When that id changes, updateAction fetches the action from
 * the care actions manager, and redraw resets and then rebuilds the row. The manager's applying
 * start and end events slide the price and timer containers closed or open with tweens, and its
 * events also refresh the NEW bullet. Buying does one of three things: it opens the details popup,
 * hands an in-game action to the manager, or registers a purchase that completes either at once or
 * asynchronously.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.nordevo.project.phonefight.model.assets;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.scrolls;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.enums;

namespace com.nordevo.project.phonefight.view.ui.actioncarelist {
	public class ActionCareItem : ScrollerItem {
		public ExpandableBar bg;
		public MobiBt bgBuy;
		public MobiBt bgLink;
		public Container priceContainer;
		public Chrono timer;
		
		public TextField txtTimer;
		public Container timerContainer;
		public Shape bgTimer;

		public Shape iconAction;
		public TextField txtAction;

		public Shape iconLock;
		public TextField txtLock;
		
		public CareActionDto action;
		public PriceDisplayer pd;
		public Bullet newBullet;
		public string id;
		
		/// <summary>
		/// Slide targets: when open, the price is at x 400 and the timer at 150; when closed, the
		/// price moves to 700 and the timer to 400, taking the price's place.
		/// </summary>
		int XPriceClose = MobiDisplay.Get(700);
		int XPriceOpen = MobiDisplay.Get(400);
		int XTimerClose = MobiDisplay.Get(400);
		int XTimerOpen = MobiDisplay.Get(150);
		
		public ActionCareItem() : base() {
			ForcedZValue = -500;
			
			bg = new ExpandableBar(Color.white, MobiDisplay.Get(634f), "actioncarelist_action_bg_ending", ExpandableBar.ExpandableBarEndingSide.Left);
			bg.Interactive = true;

			newBullet = new Bullet(
				MobiString.GetString("txt_shared_wording", "WORD_NEW"),
				Orientation.Right
			);
			newBullet.ForcedZValue = -700;

			priceContainer = Pools.Container.Create();
			pd = new PriceDisplayer ();
			pd.name.ForcedZValue = -600;
			bgBuy = new MobiBt ("actioncarelist_action_buy_bt");
			bgBuy.AddNotifListener(BtNotif.ACTIVATE, onBuyActivate);
			bgBuy.AddNotifListener(TouchNotif.DOWN, onBtDown);
			
			bgLink = new MobiBt ("actioncarelist_action_buy_bt");
			bgLink.AddNotifListener(BtNotif.ACTIVATE, onLinkActivate);
			bgLink.AddNotifListener(TouchNotif.DOWN, onBtDown);

			timerContainer = Pools.Container.Create();
			bgTimer = Pools.Shape.Create("actioncarelist_action_timer_bg", "actioncarelist");
			
			timer = new Chrono("font_tekton_38");
			timer.AddNotifListener("chrono_need_update", onTimerUpdate);
			timer.ForcedZValue = -600;
			
			txtTimer = Pools.TextField.Create("font_tekton_38");
			
			iconAction = Pools.Shape.Create();
			iconAction.Interactive = true;
			// Touching the icon opens the details popup, the same path as the link button.
			iconAction.AddNotifListener(TouchNotif.UP, onHelpUp);
			
			txtAction = Pools.TextField.Create("font_tekton_25_blue");
			txtAction.ForcedZValue = -600;
			txtAction.X = MobiDisplay.Get(140);
			txtAction.Y = bg.Height - MobiDisplay.Get(30);
			
			timerContainer.Y = priceContainer.Y = MobiDisplay.Get(8);

			UDisplay.align (timer, bgTimer, DisplayAlign.Left).X += MobiDisplay.Get(20);
			
			this.AddChild(bg);
			
			this.AddChild(timerContainer);
			timerContainer.AddChild(bgTimer);
			timerContainer.AddChild(timer);
			
			this.AddChild(priceContainer);
			this.AddChild(pd);
			
			this.AddChild(iconAction);
			this.AddChild(txtAction);
			
			// A touch-up anywhere on the row unlocks the scroller that a button press locked.
			AddNotifListener(TouchNotif.UP, onUp);
			
			// Every row listens to every event; onUpdate filters by action id itself.
			manager.AddNotifListener("ON_CARE_ACTION_APPLYING_START", onUpdate);
			manager.AddNotifListener("ON_CARE_ACTION_APPLYING_END", onUpdate);
			manager.AddNotifListener("ON_CARE_ACTION_NEW_CHANGED", onUpdate);
		}

		AssetsManagerMediator assetsMediator { get{return MainScene.Scene.AssetsManagerMediator;}}
		CareActionsManager manager { get{return MainScene.Scene.CareActionsManager;}}
		

		protected void onUpdate (Notif n) {
			// The cast has no null check, so these events must carry a CareActionNotif.
			CareActionNotif nCare = n as CareActionNotif;
			
			string actionId = null;
			if(nCare.CareActionDto != null) {
				actionId = nCare.CareActionDto.ID;
			}
			
			// Only the row showing the affected action slides: start closes the buy area and
			// starts the timer, and end reopens it. The NEW bullet is refreshed on every event,
			// whatever the id.
			if(actionId != null && action != null && actionId == action.ID) {
				if(nCare.Type == "ON_CARE_ACTION_APPLYING_START") {
					CloseBuy();
				}
				if(nCare.Type == "ON_CARE_ACTION_APPLYING_END") {
					OpenBuy();
				}
			}
			updateNewBullet();
		}

		void CloseBuy() {
			DebugMM.ALSAREX.LogWarning("TIME CloseBuy "+ action.ID);
			Tween.Create(priceContainer).To(0.5f, TweenParams.Create().PositionX(XPriceClose).Easing(Back.EaseInOut));
			// The timer slide starts 0.2 s after the price slide, so the two containers move one
			// after the other.
			Tween.Create (timerContainer).Delay(0.2f).To (0.5f, TweenParams.Create().PositionX (XTimerClose).Easing (Back.EaseOut));
			
			startTimer();
		}

		void OpenBuy() {
			DebugMM.ALSAREX.LogWarning("TIME OpenBuy "+ action.ID);
			Tween.Create(priceContainer).To(0.5f, TweenParams.Create().PositionX(XPriceOpen).Easing(Back.EaseInOut));
			Tween.Create (timerContainer).Delay (0.2f).To(0.5f, TweenParams.Create().PositionX(XTimerOpen).Easing(Back.EaseOut));
		}
		
		protected void onHelpUp (Notif n) {
			if(scroller.TouchItemAvailable) {
				if(action.IsNew){
					action.IsNew = false;
				}
				
				// Analytics are sent only for non-direct purchases: a generic CarePopupView event,
				// plus a second one suffixed with the in-game type when that type is not None.
				// Both carry the same data.
				if (!action.IsDirectPurchase) {
					var analytics = new AnalyticsNotif();
					Dictionary<string, string> eventData = new Dictionary<string, string>();
					eventData.Add("Need", action.NeedType.ToString());
					eventData.Add("Id", action.ID);
					eventData.Add("InGameType", action.InGameType.ToString());
					analytics.InitSimpleEvent("CarePopupView", eventData);
					MainScene.Scene.DispatchNotif(analytics);
					if (action.InGameType != CareActionDto.InGameCareActionType.None) {
						analytics = new AnalyticsNotif();
						analytics.InitSimpleEvent("CarePopupView" + action.InGameType.ToString(), eventData);
						MainScene.Scene.DispatchNotif(analytics);
					}
				}
				
				var buyDetailsParam = new PopupBuyDetailsParam ();
				buyDetailsParam.CareActionId = action.ID;
				// Opens the buy-details popup for this action through a state-change notification.
				MainScene.Scene.DispatchNotif(new SetStateNotif ("NTF_CMD_SET_STATE", "popupbuydetails", buyDetailsParam));
			}
		}
		
		protected void onBuyActivate (Notif n) {
			DebugMM.ALSAREX.LogWarning("TIME onBuyActivate");
			// Needs an action loaded by updateAction, and does nothing while the scroller reports
			// touches unavailable.
			if(scroller.TouchItemAvailable && action != null) {
				if(action.IsNew){
					action.IsNew = false;
				}
				
				// Non-direct purchases go to the details popup instead of being bought here.
				if(!action.IsDirectPurchase){
					onHelpUp(null);
					return;
				}
				// In-game actions go to the manager first. A true result ends the handler without
				// registering anything.
				if(action.InGameType != CareActionDto.InGameCareActionType.None){
					var shouldPopup = manager.ProcessInGameCareAction(action.InGameType);
					if(shouldPopup){
						return;
					}
				}

				// Result 1 plays the XP gain at once. Result 0 locks the view and waits for the
				// manager's applying start or error event. Any other value does nothing here.
				var success = manager.RegisterCareAction(action);
				if(success == 1) {
					playXpAnim();
				}
				if(success == 0) {
					var nLockView = new SetStateNotif("NTF_CMD_LOCK_VIEW_FOR_ACTION_ID", "ActionCareItem_CARE_ACTION_ASYNCH_PURCHASE");
					MainScene.Scene.DispatchNotif(nLockView);
					// These listeners are removed by whichever of the two handlers fires first, or
					// by Destroy.
					manager.AddNotifListener("ON_CARE_ACTION_APPLYING_ERROR", onCareActionApplyingError);
					manager.AddNotifListener("ON_CARE_ACTION_APPLYING_START", onCareActionApplyingStart);
				}
			}
		}
		
		protected void onUp(Notif n) {
			DebugMM.ALSAREX.LogError("UP");
			scroller.Locked = false;
		}
		protected void onBtDown(Notif n) {
			DebugMM.ALSAREX.LogError("DOWN");
			// Locks the scroller while a button is pressed; onUp releases it.
			scroller.Locked = true;
		}
		
		void onCareActionApplyingError(Notif notif) {
			var nUnlockView = new SetStateNotif("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", "ActionCareItem_CARE_ACTION_ASYNCH_PURCHASE");
			MainScene.Scene.DispatchNotif(nUnlockView);
			manager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_ERROR", onCareActionApplyingError);
			manager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_START", onCareActionApplyingStart);
		}

		/// <summary>
		/// Runs the same unlock and listener cleanup as the error path, then reloads and redraws
		/// the action and plays the XP gain.
		/// </summary>
		void onCareActionApplyingStart(Notif notif) {
			var nUnlockView = new SetStateNotif("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", "ActionCareItem_CARE_ACTION_ASYNCH_PURCHASE");
			MainScene.Scene.DispatchNotif(nUnlockView);
			manager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_ERROR", onCareActionApplyingError);
			manager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_START", onCareActionApplyingStart);
			updateAction();
			playXpAnim();
		}

		void playXpAnim() {
			if(action != null) {
				int xp = action.WonXP;
				
				if(xp > 0 ) {
					// Animates an XP addition of WonXP starting from the buy button's scene
					// position. Zero or negative XP shows nothing.
					GainLoss gain_xp = new GainLoss("state.XP", GainLossOperation.ADDITION, false, xp);
					MainScene.Scene.DispatchNotif(new GainLossAnimNotif(gain_xp, bgBuy.GetRealScaledX(MainScene.Scene), bgBuy.RealY));
				}
			}
		}
		
		protected void onLinkActivate (Notif n) {
			if(scroller.TouchItemAvailable) {
				onHelpUp(null);
			}
		}
		
		public override void Destroy () {
			manager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_START", onUpdate);
			manager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_END", onUpdate);
			manager.RemoveNotifListener("ON_CARE_ACTION_NEW_CHANGED", onUpdate);
			manager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_ERROR", onCareActionApplyingError);
			manager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_START", onCareActionApplyingStart);
			
			bg.Destroy();
			bgBuy.Destroy();
			bgLink.Destroy();
			bgTimer.Destroy();
			timer.Destroy();
			txtTimer.Destroy();

			iconAction.Destroy();
			txtAction.Destroy();
			
			if(newBullet != null) {
				newBullet.Destroy();
				newBullet = null;
			}
			base.Destroy();
		}


		/// <summary>
		/// Stops the timer, kills any running slides, places both containers next to bg on its
		/// right side and detaches the price content, so draw can rebuild the row from scratch.
		/// </summary>
		void reset() {
			DebugMM.ALSAREX.LogWarning("TIME reset "+ action.ID);
			resetTimer();
			Tween.KillTweensOf(priceContainer);
			Tween.KillTweensOf (timerContainer);
			
			UDisplay.juxtH(timerContainer, bg, DisplayAlign.Right);
			UDisplay.juxtH(priceContainer, bg, DisplayAlign.Right);
			
			priceContainer.RemoveChild(bgLink);
			priceContainer.RemoveChild(bgBuy);
			priceContainer.RemoveChild(pd);
		}
		
		void draw() {
			DebugMM.ALSAREX.LogWarning("TIME draw "+ action.ID);
			DebugMM.ALSAREX.LogError (action.ID);
			
			iconAction.AssetId = action.SpriteAssetID.SpriteID;
			
			txtAction.Text = action.Name.ToUpper();
			// Centers the icon horizontally within the first 124 scaled units of the row.
			UDisplay.align(iconAction, bg, DisplayAlign.Left).X = (MobiDisplay.Get(124)-iconAction.Width)/2;
			
			if(action.Price != null) {
				pd.Price = action.Price;
			}
			
			priceContainer.AddChild(bgBuy);
			priceContainer.AddChild(pd);
			
			// The price label is laid out against bgLink, which uses the same sprite as bgBuy.
			UDisplay.align(pd, bgLink, DisplayAlign.Left).X += MobiDisplay.Get(40);
			priceContainer.X = MobiDisplay.Get(400);
			
			// Available actions start open. Unavailable ones start closed with the timer running.
			// Both branches override the X set just above.
			if(manager.IsCareActionAvailable(id)) {
				priceContainer.X = XPriceOpen;
				timerContainer.X = XTimerOpen;
			} 
			else {
				priceContainer.X = XPriceClose;
				timerContainer.X = XTimerClose;
				startTimer();
			}
			updateNewBullet();
		}

		void updateNewBullet () {
			if(action != null) {
				if(action.IsNew) {
					newBullet.X = txtAction.X + txtAction.Width + MobiDisplay.Get (0);
					newBullet.Y = MobiDisplay.Get (110);
					
					AddChild(newBullet);
				} else {
					RemoveChild(newBullet);
				}
			}
		}
		
		public void redraw () {
			reset();
			draw();
		}

		void startTimer() {
			// Shows an unsigned countdown at half opacity, then calls onTimerUpdate at once so the
			// time shown is current before the first chrono update.
			timer.Sign = Chrono.ChronoSign.None;
			timer.update();
			timer.start();
			timer.Alpha = 0.5f;
			onTimerUpdate(null);
		}
		
		void resetTimer() {
			timer.Alpha = 1;
			timer.reset();
			timer.stop();
			timer.Sign = Chrono.ChronoSign.Positive;
			// While idle, the timer field shows the action's apply percentage instead, for example
			// "+ 10 %".
			timer.Text = "+ " + action.ApplyPercentage.ToString() + " %";
		}

		
		/// <summary>
		/// While the action is unavailable, this sets the remaining time from the running action.
		/// Once the action is available again, it restores the percent label and slides the buy
		/// area open.
		/// </summary>
		protected void onTimerUpdate(Notif n) {
			if(!manager.IsCareActionAvailable(id)) {
				timer.setTime(manager.GetUnavailableRunningCareAction(id).GetUnavailableRemainingTime());
			}
			else {
				resetTimer();
				OpenBuy();
			}
		}
		
		protected override void updateData() {
			// Only the first data model is used. An empty list leaves the row unchanged, and an
			// unchanged id skips the redraw.
			if(data.Count > 0) {
				string i = (data[0] as ActionCareItemModel).ID;
				
				DebugMM.ALSAREX.LogWarning("TIME updateData "+ i);
				
				if(i != id) {
					id = i;
					updateAction();
				}
			}
		}
		
		public void updateAction() {
			DebugMM.ALSAREX.LogWarning("TIME updateAction "+ id);
			
			// A null id does nothing. Otherwise the action is fetched again and fully redrawn,
			// which also happens after an asynchronous purchase starts.
			if(id != null) {
				action = MainScene.Scene.CareActionsManager.GetActionDto(id);
				
				redraw();
			}
		}
	}
}
