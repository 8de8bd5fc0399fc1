/*
 * Builds the main screen's bottom navigation bar: a white strip with a separator, and a container
 * holding five MainBarBt buttons in a row. Activating a button dispatches a "NTF_CMD_SET_STATE"
 * notif naming the screen to open. Each button's count badge follows the skin, care, fight, shop
 * and lottery managers through their change notifs, which all call UpdateBullets. Listeners added
 * in init are removed only in Destroy.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.model.fights;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.ui.care;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.luckybubble;
using com.nordevo.project.phonefight.view.ui.skins;
using com.nordevo.project.phonefight.model.shop;




namespace com.nordevo.project.phonefight.view.ui.mainface
{
	public class MainBar : Container
	{
		public MainBarBt btSkin;
		public MainBarBt btCare;
		public MainBarBt btFight;
		public MainBarBt btLuck;
		public MainBarBt btShop;
		
		private Shape btsBg;
		private Shape btsSeparator;
		private Container btsContainer;

		private MovieClip wipSkin;	
		
		/// <summary>
		/// These accessors read the managers from MainScene.Scene on every use rather than storing
		/// them, so the scene must exist whenever the bar builds, updates or is destroyed.
		/// </summary>
		private SkinManager skinManager{get{return MainScene.Scene.SkinManager;}}
		private ItemsManager itemsManager{get{return MainScene.Scene.ItemsManager;}}
		private ShopManager shopManager{get{return MainScene.Scene.ShopManager;}}
		private FightsManager fightsManager{get{return MainScene.Scene.FightsManager;}}
		private CareActionsManager careActionsManager{get{return MainScene.Scene.CareActionsManager;}}
		private MobiState mobiState{get{return MainScene.Scene.MobiManager.MobiState;}}
		
		public MainBar()
		{
			init();
		}
		
		/// <summary>
		/// All five buttons share this handler, which picks the target state by comparing the
		/// notif's current target with each button field. Only the care state gets a parameter
		/// object, a fresh default CareUIParam.
		/// </summary>
		private void touchUpHandler(Notif ntf)
		{
			if(ntf.CurrentTarget == btSkin)
			{
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "skinmenu", null));
			}
			if(ntf.CurrentTarget == btCare)
			{
				CareUIParam params_a = new CareUIParam();
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "care", params_a));
			}
			if(ntf.CurrentTarget == btFight)
			{
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "searchfight", null));
			}
			if(ntf.CurrentTarget == btLuck)
			{
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "luckybubble", null));
			}
			if(ntf.CurrentTarget == btShop)
			{
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "shop", null));
			}
		}
		
		private void init()
		{
            // The background spans the full scene width and is raised by 10 scaled units, so
            // placing the separator at its height minus the same 10 puts it on the background's
            // bottom edge.
            btsBg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.WHITE), MainScene.WIDTH, MobiDisplay.Get(110));
			btsBg.Y = -MobiDisplay.Get(10);
			AddChild(btsBg);
			
			btsSeparator = Pools.Shape.Create("smartfooter_top_separator");
			btsSeparator.Y = btsBg.Height - MobiDisplay.Get(10);
			AddChild(btsSeparator);

			btsContainer = Pools.Container.Create();
			AddChild(btsContainer);

			initButtons();
			
			
			// if skins are generated, we still show an anim on select skin, incrusted in the bottom bar
			if(skinManager.GeneratingSkinCateg != null){
				// The in-progress animation sits in the button container at X -30, left of the
				// skin button at X 0, and stays until onSkinGenerated or Destroy removes it.
				wipSkin = new MovieClip("shared_work_in_progress_anim_", 1, 2);
				wipSkin.Loop = true;
				wipSkin.Exposition = 8;
				wipSkin.Play(0);
				wipSkin.X = -MobiDisplay.Get(30);
				wipSkin.Y = MobiDisplay.Get(30);;
				btsContainer.AddChild(wipSkin);
				
				skinManager.AddNotifListener("ON_SKIN_ITEM_WON", onSkinGenerated);
			}
			
			UpdateBullets();
			updateShopPromo(null);
			
			careActionsManager.AddNotifListener("ON_CARE_ACTION_NEW_CHANGED", onChangeToUpdateBullets);
			// ON_SKIN_ITEM_WON can have two handlers on this bar: onSkinGenerated, if the
			// animation was added above, and this badge refresh.
			skinManager.AddNotifListener("ON_SKIN_ITEM_WON", onChangeToUpdateBullets);
			fightsManager.AddNotifListener("onTournamentDataResult", onChangeToUpdateBullets);
			mobiState.AddNotifListener("ON_LOTTERY_TICKETS_CHANGED", onChangeToUpdateBullets);
			shopManager.AddNotifListener("ON_ITEM_NEW_CHANGED", onChangeToUpdateBullets);

			shopManager.AddNotifListener("ON_DB_UPDATE", updateShopPromo);

		}

		private void updateShopPromo(Notif n) {
			// Before the tutorial phase is complete the shop button gets no promo badge; the check
			// runs again on each ON_DB_UPDATE.
			if(MainScene.Scene.MissionsManager.IsTutoPhaseComplete) {
				btShop.UpdatePromo(shopManager.GetPromoPercentageForDefaultCateg());
			}
		}

		private void initBg()
		{	
			
		}
		
		private void initButtons()
		{
			// Buttons are spaced one tile apart, so with a tile of 125 scaled units they sit at 0,
			// 125, 250, 375 and 500, and the whole row is then shifted by 74 and 65.
			float tileWidth = MobiDisplay.Get(125);
			float iy = 0.08f;
			float innerPadding = 0.3f;
			
			btSkin = new MainBarBt("shared_main_menu_skin_bt");
			btSkin.AddNotifListener(BtNotif.ACTIVATE, touchUpHandler);
			btSkin.X = 0 * tileWidth;
			btsContainer.AddChild(btSkin);
			
			btCare = new MainBarBt("shared_main_menu_care_bt");
			btCare.AddNotifListener(BtNotif.ACTIVATE, touchUpHandler);
			btCare.X = 1 * tileWidth;
			btsContainer.AddChild(btCare);
			
			btFight = new MainBarBt("shared_main_menu_fight_bt");
			btFight.AddNotifListener(BtNotif.ACTIVATE, touchUpHandler);
			btFight.X = 2 * tileWidth;
			btsContainer.AddChild(btFight);
			
			btLuck = new MainBarBt("shared_main_menu_luckybubble_bt");
			btLuck.AddNotifListener(BtNotif.ACTIVATE, touchUpHandler);
			btLuck.X = 3 * tileWidth;
			btsContainer.AddChild(btLuck);

			btShop = new MainBarBt("shared_main_menu_shop_bt");
			btShop.AddNotifListener(BtNotif.ACTIVATE, touchUpHandler);
			btShop.X = 4 * tileWidth;
			btsContainer.AddChild(btShop);
			
			
			btsContainer.X = MobiDisplay.Get(74);
			btsContainer.Y = MobiDisplay.Get(65);
		}
		
		/// <summary>
		/// Runs at most once per bar: it unsubscribes itself on the first ON_SKIN_ITEM_WON and
		/// removes the in-progress animation if still present.
		/// </summary>
		public void onSkinGenerated(Notif n) {
			
			skinManager.RemoveNotifListener("ON_SKIN_ITEM_WON", onSkinGenerated);
			if(wipSkin != null){
				wipSkin.Destroy();
				wipSkin = null;
			}
		}
		
		/// <summary>
		/// Each badge shows its manager's current count. The lottery badge is refreshed only after
		/// the tutorial phase, so until then it stays as it was.
		/// </summary>
		public void UpdateBullets()
		{
			btSkin.UpdateBullet(skinManager.GetSkinItemsNewCount());
			btCare.UpdateBullet(careActionsManager.GetNewActionsNum());
			btFight.UpdateBullet(fightsManager.GetFightReadyCount());
			btShop.UpdateBullet(shopManager.GetNewItemsNum());
			
			if(MainScene.Scene.MissionsManager.IsTutoPhaseComplete) {
				btLuck.UpdateBullet(mobiState.LotteryTickets);
			}
		}

		private void onChangeToUpdateBullets(Notif n){
			UpdateBullets();
		}
		
		public override void Destroy ()
		{
			// Listeners are removed before base.Destroy so no manager notif reaches the bar after
			// teardown; removing onSkinGenerated covers the case where no skin was won.
			if(wipSkin != null){
				wipSkin.Destroy();
				wipSkin = null;
			}
			skinManager.RemoveNotifListener("ON_SKIN_ITEM_WON", onSkinGenerated);
			skinManager.RemoveNotifListener("ON_SKIN_ITEM_WON", onChangeToUpdateBullets);
			fightsManager.RemoveNotifListener("onTournamentDataResult", onChangeToUpdateBullets);
			mobiState.RemoveNotifListener("ON_LOTTERY_TICKETS_CHANGED", onChangeToUpdateBullets);
			careActionsManager.RemoveNotifListener("ON_CARE_ACTION_NEW_CHANGED", onChangeToUpdateBullets);
			shopManager.RemoveNotifListener("ON_ITEM_NEW_CHANGED", onChangeToUpdateBullets);
			shopManager.RemoveNotifListener("ON_DB_UPDATE", updateShopPromo);
			base.Destroy ();
		}

	}
}
