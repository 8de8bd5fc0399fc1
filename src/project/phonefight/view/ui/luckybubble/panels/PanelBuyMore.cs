/*
 * Builds the panel that sells lottery ticket packs and starts one purchase for each press of a
 * price button. PanelBuyMore lays out a background, a header, a close button and a BuyMoreContent,
 * which stacks one BuyMoreEntry for each pack the shop manager returns. When a purchase call
 * returns 0, the entry locks the view under a fixed action id and listens for the asynchronous
 * result or error. Either outcome unlocks the view and removes both listeners. Closing switches
 * the scene to the main state, and Hide slides the panel away and destroys it.
 */
using System;
using System.Collections.Generic;

using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.lottery;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.shared;
using UnityEngine;

using Component = com.nordevo.project.phonefight.view.components.MobiBt;
using String = System.String;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.view.ui.luckybubble.game;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.smartfooter;
using com.nordevo.fw.unity.tween.commands;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;


namespace com.nordevo.project.phonefight.view.ui.luckybubble.panels
{
    public class PanelBuyMore : LuckyBubbleRub
    {
        private LuckyBubbleBackground bg;
        private Shape bgColored;

		private TextField tfHeader;
		private BuyMoreContent content;
		private MobiBt btClose;

        public PanelBuyMore ()
        {
			this.bg = new LuckyBubbleBackground(true, MobiDisplay.Get(660));
			this.bg.Top.ForcedZValue = -800;
			AddChild(this.bg);

			bgColored = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.GREY_GREEN), MainScene.WIDTH, MobiDisplay.Get(558f));
			AddChild(bgColored);

			tfHeader = Pools.TextField.Create("font_tekton_38");
			tfHeader.ForcedZValue = -700;
			tfHeader.Text = MobiString.GetString("txt_shared_wording", "LUCKY_BUBBLE_BUYMORE_TEXT");
			tfHeader.X = MobiDisplay.Get(25f);
			tfHeader.Y = this.bg.Height - tfHeader.Height;
			AddChild(tfHeader);

			content = new BuyMoreContent();
			content.Y = MobiDisplay.Get(108);
			AddChild(content);

			btClose = new MobiBt("shared_bt_close");
			// Aligned to the background's top-right corner, then moved down by half its own height
			// and 6 scaled units to the left.
			UDisplay.align(btClose, this.bg, DisplayAlign.TopRight).Y += btClose.Height * .5f;
			btClose.X -= MobiDisplay.Get(6);
			btClose.AddNotifListener(BtNotif.ACTIVATE, onCloseBtActivate);
			btClose.ForcedZValue = -900;
			AddChild(btClose);
        }

		private void onCloseBtActivate(Notif n)
		{
			// Closing does not hide the panel itself; it asks the scene to switch to the main
			// state.
			MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main"));
		}

        public override void Show (float delay)
        {
			// Waits a fixed 0.4 s, then slides to the footer height with a slight overshoot.
			Tween.Create(this).Delay(.4f).To(.5f, TweenParams.Create().PositionY(SmartFooterUI.HEIGHT).Easing(Back.EaseOutWith(1.05f)));
        }

		public override void Hide (float delay)
		{
			// Slides up by the panel's own height and destroys the panel when the tween ends, so a
			// hidden panel cannot be shown again.
			Tween.Create(this).To(.5f, TweenParams.Create().PositionY(-Height).Easing(Back.EaseIn).OnComplete(new DestroyDisplayObjectCommand(this)));
		}
    }

	public class BuyMoreContent : Container
	{
		public BuyMoreContent()
		{
			// Entries start at y = 6 and each next one sits below the previous entry plus 5 scaled
			// units; with entries 100 high and Get(5) equal to 5, they sit at 6, 111 and 216.
			List<ShopPack> list = MainScene.Scene.ShopManager.GetLotteryTicketsShopPacks();
			BuyMoreEntry entry;
			float baseY = 6f;
			for (int i = 0, n = list.Count; i < n; i++) 
			{
				entry = new BuyMoreEntry(list[i]);
				entry.X = MobiDisplay.Get(7);
				entry.Y = baseY;
				AddChild(entry);
				baseY += entry.Height + MobiDisplay.Get(5f);
			}
		}
	}

	public class BuyMoreEntry : Container
	{
		private ExpandableBar bg;

		private MobiBt priceBt;
		private PriceDisplayer priceDisplayer;
		private Container priceContainer;


		private GainDisplayer gainDisplayer;
		private Container gainContainer;
		private Shape separator;

		private ShopPack pack;

		public BuyMoreEntry(ShopPack shopPack)
		{
			pack = shopPack;

			this.bg = new ExpandableBar(Color.white, MobiDisplay.Get(634f), "luckybubble_buymore_entrybg");
			this.bg.Left.ForcedZValue = -800;
			AddChild(this.bg);

			gainContainer = Pools.Container.Create();
			AddChild(gainContainer);

			// Only the pack's first gain is displayed, so every listed pack needs at least one
			// gain.
			gainDisplayer = new GainDisplayer(pack.Gains[0]);
			gainContainer.AddChild(gainDisplayer);
			UDisplay.alignV(gainContainer, this.bg, DisplayAlign.Center).X = MobiDisplay.Get(76);

			separator = Pools.Shape.Create("luckybubble_liseret");
			separator.ForcedZValue = -800;
			separator.X = MobiDisplay.Get(288);
			AddChild(separator);

			priceContainer = Pools.Container.Create();
			AddChild(priceContainer);

			priceBt = new MobiBt("luckybubble_btplay");
			priceContainer.AddChild(priceBt);

			priceDisplayer = new PriceDisplayer(pack);
			priceContainer.AddChild(priceDisplayer);
			UDisplay.align(priceDisplayer, priceBt, DisplayAlign.Center).Y += MobiDisplay.Get(4);
			// The gain is centred vertically at x = 76, the separator sits at 288, and the price
			// button, with its price nudged 4 units down, is centred vertically at 330.
			UDisplay.alignV(priceContainer, this.bg, DisplayAlign.Center).X = MobiDisplay.Get(330);

			priceBt.AddNotifListener(BtNotif.ACTIVATE, onPriceBtActivate);
		}

		public override void Destroy ()
		{
			// Removes the purchase listeners in case the entry is destroyed while a purchase is
			// still pending.
			MainScene.Scene.ShopManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", onAsynchPurchaseError);
			MainScene.Scene.ShopManager.RemoveNotifListener("onAsynchPruchaseResultNTF", onAsynchPurchaseResult);
			base.Destroy ();
		}

		private void onPriceBtActivate(Notif n)
		{
			// Only a 0 result is treated as a pending purchase; any other value leaves the view
			// unlocked and adds no listeners.
			int res = MainScene.Scene.ShopManager.PurchaseItem(pack);
			
			if(res == 0)
			{
				// The unlock handlers must use this same action id, or the view stays locked.
				SetStateNotif notif = new SetStateNotif("NTF_CMD_LOCK_VIEW_FOR_ACTION_ID", (object)"LuckyBubbleBuyMore_ITEM_ASYNCH_PURCHASE");
				MainScene.Scene.DispatchNotif(notif);
				
				MainScene.Scene.ShopManager.AddNotifListener("onAsynchPruchaseErrorNTF", onAsynchPurchaseError);
				MainScene.Scene.ShopManager.AddNotifListener("onAsynchPruchaseResultNTF", onAsynchPurchaseResult);
			}
		}

		/// <summary>
		/// Unlocks the view and stops listening for both outcomes, so the next press starts with no
		/// leftover listeners.
		/// </summary>
		private void onAsynchPurchaseError(Notif n)
		{
			SetStateNotif notif = new SetStateNotif("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", (object)"LuckyBubbleBuyMore_ITEM_ASYNCH_PURCHASE");
			MainScene.Scene.DispatchNotif(notif);
			MainScene.Scene.ShopManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", onAsynchPurchaseError);
			MainScene.Scene.ShopManager.RemoveNotifListener("onAsynchPruchaseResultNTF", onAsynchPurchaseResult);
		}
		
		private void onAsynchPurchaseResult(Notif n)
		{
			// Unlocks with the same action id as the error path.
			SetStateNotif notif = new SetStateNotif("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", (object)"LuckyBubbleBuyMore_ITEM_ASYNCH_PURCHASE");
			MainScene.Scene.DispatchNotif(notif);
			MainScene.Scene.ShopManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", onAsynchPurchaseError);
			MainScene.Scene.ShopManager.RemoveNotifListener("onAsynchPruchaseResultNTF", onAsynchPurchaseResult);
		}
	}
}
