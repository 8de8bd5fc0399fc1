/*
 * Builds one purchase button for a shop pack inside the NEC popup and runs its purchase flow. The
 * constructor lays out the pack image, the first gain's amount and icon, and a price display. When
 * the pack's material is not loaded yet, a loading animation shows until update swaps in the
 * image. Activating the button asks the shop manager to buy the pack: a result of 1 closes the
 * popup at once, while 0 locks the view and waits on the shop manager for an asynchronous result
 * or error. Both of those handlers unlock the view and unsubscribe, and Destroy removes the same
 * listeners.
 */
using UnityEngine;
using com.nordevo.project.phonefight.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class NECBuyBt : Container
	{
		public MobiBt bt;
		public Shape iconBig;
		public Shape iconGains;
		public TextField txtGains;
		public Shape iconPrice;
		public TextField txtPrice;
		public PriceDisplayer pd;
		/// <summary>
		/// The pack this button buys in onActivate; update reads its sprite ids again.
		/// </summary>
		public ShopPack pack;
		public MiniLoaderAnim miniloader;
		public Shape promoBullet;

		public NECBuyBt(ShopPack p)
		{
			pack = p;
			// Only the first gain is displayed, so the pack is expected to have at least one gain.
			GainLoss g = pack.Gains[0];
			IPrice price = pack.Price;
			bt = new MobiBt("popup_nec_bt_buy");
			bt.AddNotifListener(BtNotif.ACTIVATE, onActivate);
			AddChild(bt);
			miniloader = new MiniLoaderAnim();
			iconBig = Pools.Shape.Create();
			// A non-null material means the pack's medium sprite asset is already loaded, so the
			// image is shown at once; otherwise the mini loader stays centred on the button until
			// update runs.
			if (MainScene.Scene.AssetsManager.GetMaterial(pack.SpriteAssetIdMedium.AssetID) != null)
			{
				iconBig.SetSpriteIDAndAssetID(pack.SpriteAssetIdMedium.SpriteID, pack.SpriteAssetIdMedium.AssetID);
				AddChild(iconBig);
				iconBig.align(bt, DisplayAlign.Center);
			}
			else
			{
				miniloader.align(bt, DisplayAlign.Center);
				AddChild(miniloader);
			}
			txtGains = Pools.TextField.Create("font_tekton_38");
			txtGains.Text = g.GainValueToInt.ToString();
			AddChild(txtGains);
			iconGains = Pools.Shape.Create();
			iconGains.SetSpriteIDAndAssetID(g.SpriteAssetIdMedium.SpriteID, g.SpriteAssetIdMedium.AssetID);
			AddChild(iconGains);
			txtGains.X = MobiDisplay.Get(12f);
			txtGains.Y = MobiDisplay.Get(240f);
			// juxt places the gain icon to the right of the amount text and returns the icon, so
			// the extra 6-unit gap is added to the icon's X.
			iconGains.juxt(txtGains, DisplayAlign.Right).X += MobiDisplay.Get(6f);

			pd = new PriceDisplayer();
			pd.Purchasable = pack;
			pd.Y = MobiDisplay.Get(40f);
			// Centres the price display in a 216-unit band that starts 22 units in, e.g. with
			// Get(22) = 22, Get(216) = 216 and a width of 100, X = 22 + (216 - 100) / 2 = 80.
			pd.X = MobiDisplay.Get(22f) + (MobiDisplay.Get(216f) - pd.Width) / 2;
			AddChild(pd);
		}

		private ShopManager shopManager
		{
			get { return MainScene.Scene.ShopManager; }
		}

		/// <summary>
		/// Called once the pack asset has loaded; it re-applies the sprite ids because the material
		/// may not have existed when the constructor ran.
		/// </summary>
		public void update()
		{
			RemoveChild(miniloader);
			iconBig.SetSpriteIDAndAssetID(pack.SpriteAssetIdMedium.SpriteID, pack.SpriteAssetIdMedium.AssetID);
			AddChild(iconBig);
			iconBig.align(bt, DisplayAlign.Center);
		}

		private void onActivate(Notif n)
		{
			// Only results 1 and 0 are handled; any other value leaves the popup open without
			// locking the view.
			int purchaseResult = shopManager.PurchaseItem(pack);
			if (purchaseResult == 1)
			{
				this.DispatchNotif(new Notif("close_popup", true));
			}
			if (purchaseResult == 0)
			{
				//LOCK THE VIEW
				Notif setStateNtfUnlock = new SetStateNotif("NTF_CMD_LOCK_VIEW_FOR_ACTION_ID", "PopupNEC_ITEM_ASYNCH_PURCHASE");
				// The action id must match the one used by the unlock in both async handlers, or
				// the view stays locked.
				MainScene.Scene.DispatchNotif(setStateNtfUnlock);
				MainScene.Scene.ShopManager.AddNotifListener("onAsynchPruchaseErrorNTF", onAsynchPurchaseError);
				MainScene.Scene.ShopManager.AddNotifListener("onAsynchPruchaseResultNTF", onAsynchPurchaseResult);
			}
		}

		private void onAsynchPurchaseError(Notif n)
		{
			Notif setStateNtfUnlock = new SetStateNotif("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", "PopupNEC_ITEM_ASYNCH_PURCHASE");
			MainScene.Scene.DispatchNotif(setStateNtfUnlock);
			MainScene.Scene.ShopManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", onAsynchPurchaseError);
			MainScene.Scene.ShopManager.RemoveNotifListener("onAsynchPruchaseResultNTF", onAsynchPurchaseResult);
		}

		private void onAsynchPurchaseResult(Notif n)
		{
			Notif setStateNtfUnlock = new SetStateNotif("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", "PopupNEC_ITEM_ASYNCH_PURCHASE");
			MainScene.Scene.DispatchNotif(setStateNtfUnlock);
			MainScene.Scene.ShopManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", onAsynchPurchaseError);
			MainScene.Scene.ShopManager.RemoveNotifListener("onAsynchPruchaseResultNTF", onAsynchPurchaseResult);
			// Success closes the popup after unlocking; the error path unlocks but leaves the
			// popup open.
			this.DispatchNotif(new Notif("close_popup", true));
		}

		public override void Destroy()
		{
			if (bt != null)
			{
				bt.RemoveNotifListener(BtNotif.ACTIVATE, onActivate);
				bt.Destroy();
			}
			if (iconBig != null)
			{
				iconBig.Destroy();
			}
			if (iconGains != null)
			{
				iconGains.Destroy();
			}
			if (txtGains != null)
			{
				txtGains.Destroy();
			}
			if (iconPrice != null)
			{
				iconPrice.Destroy();
			}
			if (txtPrice != null)
			{
				txtPrice.Destroy();
			}
			if (pd != null)
			{
				pd.Destroy();
			}
			if (promoBullet != null)
			{
				promoBullet.Destroy();
			}
			if (miniloader != null)
			{
				miniloader.Destroy();
			}
			// Runs even when no purchase was started, so a button destroyed during a pending
			// purchase leaves no handlers on the shared shop manager.
			MainScene.Scene.ShopManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", onAsynchPurchaseError);
			MainScene.Scene.ShopManager.RemoveNotifListener("onAsynchPruchaseResultNTF", onAsynchPurchaseResult);
			base.Destroy();
		}
	}
}
