/*
 * Top bar holding the main button and the XP, coins, sims and energy counters; it pushes mobi
 * state values into them whenever a state or care notification arrives. Coin and sim presses open
 * the shop on their category, an energy press opens the popupnec state only below maximum energy,
 * and the main button switches between states. Locking combines uiLock, from mission history or
 * LockUI, with iconsForcedLock, set when a state opens while the webview state is current. The
 * three currency buttons unlock only when both flags are false, while the main button follows
 * uiLock alone. InitializeUI must run before any locking call or Destroy, since it creates the
 * buttons and the lock cover.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using UnityEngine;
using com.nordevo.project.phonefight.utils;
using  com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.ui.shop;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.projet.phonefight.view.display;
using com.nordevo.project.phonefight.view.shared;



namespace com.nordevo.project.phonefight.view.ui.topbar	{

	public class TopBarUI : MobiMasterUI, INotifDispatcher, IStepByStepMissionAware, ILockableUI	{
		public static float HEIGHT = MobiDisplay.Get(83f);
		
		private Shape background;

		private float showY;
		private float hideY;

		private TopBarButtonCoins coinsBt;
		private TopBarButtonSims simsBt;
		private TopBarButtonNrj energyBt;
		private TopBarButtonXp xpBt;
		private TopBarMainButton mainBt;

		private Shape devMode;



		private bool iconsForcedLock;
		private bool uiLock;

		private SimpleLockCover lockCover;

		/// <summary>
		/// The bar starts at hideY, the scene height; InitializeUI later moves it to the same value
		/// as showY.
		/// </summary>
		public TopBarUI()	{
			hideY = Y = MainScene.HEIGHT;
			showY = MainScene.HEIGHT - HEIGHT;
			ForcedZValue = -975;
		}

		private MobiState mobiState {
			get {return MainScene.Scene.MobiManager.MobiState;}
		}

		private void onCoinsUp(Notif n)	{
			ShopUIParam ste = new ShopUIParam();
			ste.ShopCategId = "coin";
			MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "shop", ste));
		}

		private void onSimsUp(Notif n)	{
			ShopUIParam ste = new ShopUIParam();
			ste.ShopCategId = "sim";
			MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "shop", ste));
		}

		private void onNrjUp(Notif n)	{
			// When energy is already at its maximum, the press does nothing.
			if (MainScene.Scene.MobiManager.MobiState.ActionNRJ < MainScene.Scene.MobiManager.MobiState.ActionNRJMax)	{
				PopupNECParam param = new PopupNECParam();
				param.PriceType = "state.ActionNRJ";
				MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupnec", param));
			}
		}
		
		private void onMainUp(Notif n) 
		{
			// Before the tutorial phase is complete the main button always leads to the main
			// state; afterwards it toggles between main and care.
			if (MainScene.Scene.MissionsManager.IsTutoPhaseComplete) {
				if ( MainScene.Scene.StatesManager.CurrentState == "main" )
					MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "care", null));
				else
					MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main", null));
			} else {
				MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main", null));
			}
		}

		private void updateHandler(Notif n)
		{
			update();
		}

		private void update()
		{
			coinsBt.Update(mobiState.WeakCurrency);
			simsBt.Update(mobiState.StrongCurrency);
			energyBt.Update(mobiState.ActionNRJ);
			xpBt.Update(mobiState.XP);
			mainBt.Update();
		}

		public void Update() {
			update();
		}

		public override void InitializeUI()
		{
			lockCover = new SimpleLockCover(MainScene.WIDTH, HEIGHT);
			lockCover.ShowLock(false);
			lockCover.SetAlpha(0.5f);

			background = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.white), MainScene.WIDTH, MobiDisplay.Get(84f));
			AddChild(background);

			mainBt = new TopBarMainButton();
			mainBt.Y = MobiDisplay.Get(4);
			mainBt.AddNotifListener(BtNotif.ACTIVATE, onMainUp);
			AddChild(mainBt);

			xpBt = new TopBarButtonXp(MobiDisplay.Get(200f), MobiDisplay.Get(84f));
			xpBt.X = MobiDisplay.Get(110);
			AddChild(xpBt);
			
			coinsBt = new TopBarButtonCoins(MobiDisplay.Get(70f), MobiDisplay.Get(84f));
			coinsBt.X = MobiDisplay.Get(348);
			coinsBt.AddNotifListener(BtNotif.ACTIVATE, onCoinsUp);
			AddChild(coinsBt);

			simsBt = new TopBarButtonSims(MobiDisplay.Get(70f), MobiDisplay.Get(84f));
			simsBt.X = MobiDisplay.Get(423);
			simsBt.AddNotifListener(BtNotif.ACTIVATE, onSimsUp);
			AddChild(simsBt);
			
			energyBt = new TopBarButtonNrj(MobiDisplay.Get(130f), MobiDisplay.Get(84f));
			energyBt.X = MobiDisplay.Get(506);
			energyBt.AddNotifListener(BtNotif.ACTIVATE, onNrjUp);
			AddChild(energyBt);

			mobiState.AddNotifListener("ON_STRONG_CURRENCY_CHANGED", updateHandler);
			mobiState.AddNotifListener("ON_WEAK_CURRENCY_CHANGED", updateHandler);
			mobiState.AddNotifListener("ON_ACTION_NRJ_CHANGED", updateHandler);
			mobiState.AddNotifListener("ON_XP_CHANGED", updateHandler);
			mobiState.AddNotifListener("ON_LEVEL_UP", updateHandler);
			MainScene.Scene.CareActionsManager.AddNotifListener("ON_CURRENT_PERCENT_CHANGE", updateHandler);

			MainScene.Scene.StatesManager.AddNotifListener("onEndStateOpen", onEndStateOpen);

			// Starts with every button unlocked, since iconsForcedLock is still false here.
			LockWithMissionsHistory(false);

			// The dark green strip on the right edge is created only when the config var serverEnv
			// equals "dev".
			if (MainScene.Scene.Config.GetVar("serverEnv") == "dev") {
				devMode = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.DARK_GREEN), MobiDisplay.Get(6), MobiDisplay.Get(100));
				devMode.X = MainScene.WIDTH - devMode.Width;
				AddChild(devMode);
			}

			Y = MainScene.HEIGHT - HEIGHT;

			// Fills the counters with current values, starting their animations from -1.
			update();
		}

		private void onEndStateOpen(Notif n) {
			if (MainScene.Scene.StatesManager.CurrentState == "webview") {
				ForceLockIcons(true);
			} else {
				ForceLockIcons(false);
			}
		}

		public override void Destroy() {
			// Each listener added in InitializeUI is removed here, and the dev strip is destroyed
			// only if it was created.
			lockCover.Destroy();
			mobiState.RemoveNotifListener("ON_STRONG_CURRENCY_CHANGED", updateHandler);
			mobiState.RemoveNotifListener("ON_WEAK_CURRENCY_CHANGED", updateHandler);
			mobiState.RemoveNotifListener("ON_ACTION_NRJ_CHANGED", updateHandler);
			mobiState.RemoveNotifListener("ON_XP_CHANGED", updateHandler);
			mobiState.RemoveNotifListener("ON_LEVEL_UP", updateHandler);		
			MainScene.Scene.CareActionsManager.RemoveNotifListener("ON_CURRENT_PERCENT_CHANGE", updateHandler);
			MainScene.Scene.StatesManager.RemoveNotifListener("onEndStateOpen", onEndStateOpen);
			if (devMode != null) {
				devMode.Destroy();
				devMode = null;
			}
			base.Destroy();
		}

		#region ILockableUI Members
		
		public void LockUI(bool isLocked)
		{
			LockWithMissionsHistory(isLocked);
		}

		/// <summary>
		/// Shows or hides the half transparent lock cover over the whole bar, apart from the per
		/// button locks.
		/// </summary>
		public void ForceLockUI(bool isLocked) {
			if (isLocked) {
				AddChild(lockCover);
			} else {
				RemoveChild(lockCover);
			}
		}
		
		public void ForceLockIcons (bool isLocked)
		{
			// The flag is stored first so a later LockWithMissionsHistory keeps the icons locked.
			// Unlocking here is skipped while uiLock holds, leaving LockWithMissionsHistory to
			// release the icons.
			iconsForcedLock = isLocked;
			if (isLocked)	{
				coinsBt.Lock(true);
				simsBt.Lock(true);
				energyBt.Lock(true);
			}
			else if (!uiLock)	{
				coinsBt.Lock(false);
				simsBt.Lock(false);
				energyBt.Lock(false);
			}
		}

		private void LockWithMissionsHistory(bool isLocked)
		{
			// All four buttons are locked first and then unlocked as allowed, so the result
			// depends only on isLocked and iconsForcedLock. For example, isLocked false with
			// iconsForcedLock true leaves coins, sims and energy locked but the main button free.
			coinsBt.Lock(true);
			simsBt.Lock(true);
			energyBt.Lock(true);
			mainBt.Lock(true);
			if (!isLocked)	{	
				if (!iconsForcedLock)	{
					coinsBt.Lock(false);
					simsBt.Lock(false);
					energyBt.Lock(false);
				}
				mainBt.Lock(false);
			}
			// uiLock is recorded after the buttons are set so ForceLockIcons(false) knows whether
			// to keep them locked.
			uiLock = isLocked;
		}

		#endregion

		#region IStepByStepMissionAware implementation
		public string UniqueName {
			get {return "uiTopBar";}
		}
		public void SetMissionStep (MissionStepNotif ntf){
			// Only stores the step in the inherited currentMissionStepNotif field.
			currentMissionStepNotif = ntf;
		}
		public void InitWithMissionsHistory(List<string> successSbsMissionsIds)	{
			// Keeps the succeeded mission ids in an inherited field, then unlocks the bar, still
			// subject to the forced icon lock.
			succededMissionsIds = successSbsMissionsIds;
			LockWithMissionsHistory(false);
		}
		#endregion
	}
}
