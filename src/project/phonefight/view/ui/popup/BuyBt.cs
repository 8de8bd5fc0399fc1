/*
 * A buy button for a shop item: a price displayer centred on a button background and shifted down
 * 6 scaled units. Every press dispatches the "popup_buy_details_try_buy" notif without checking
 * anything.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.shared;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class BuyBt : Container
	{
		public PriceDisplayer pd;
		public MobiBt bar;

		public Bullet promoPrice;
		
		public BuyBt(IShopItem item)
		{
			pd = new PriceDisplayer(item);

			bar = new MobiBt("shared_popup_collect_bt");
			bar.AddNotifListener(BtNotif.ACTIVATE, onBuyUp);
			AddChild(bar);

			AddChild(pd);
			UDisplay.align(pd, bar, DisplayAlign.Center).Y += MobiDisplay.Get(6);
		}

		void onBuyUp(Notif n)
		{
			DispatchNotif(new Notif("popup_buy_details_try_buy", true));
		}

		/// <summary>
		/// Of the fields, only promoPrice is destroyed and cleared here, and only when it is set;
		/// everything else is left to the base Destroy.
		/// </summary>
		public override void Destroy()
		{
			if (promoPrice != null) 
			{
				promoPrice.Destroy();
				promoPrice = null;
			}

			base.Destroy();
		}
	}
}
