/*
 * Footer that shows one catalogue item. The constructor reads an "itemId" entry from the footer
 * data's parameter table and looks the item up in the items manager. It then asks the assets
 * manager to load the item's medium sprite under the "uiSmartFooter" UI tag at low priority. When
 * that load reports back, an ItemDisplayer is built and wired for clicks, and a click opens the
 * "popupbuydetails" state for the item and sends an analytics notif. stackAssetsId holds the
 * pending-load id, which Destroy uses to cancel a load that never finished.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using UnityEngine;
using System.Collections.Generic;

using com.nordevo.project.phonefight.model.footer;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.shop;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.ui.popup;

using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;


namespace com.nordevo.project.phonefight.view.ui.smartfooter.footers
{
	public class FooterItem : Footer
	{
		protected ItemDisplayer itemDisplayer;
		protected ItemDto item;
		protected string stackAssetsId;

		/// <summary>
		/// Empty means no item was configured, so the constructor skips the lookup and the asset
		/// load and the footer shows only its default background.
		/// </summary>
		protected string itemID = string.Empty;



        public FooterItem (FooterData data)
        :base(data)
        {
            AddChild (defaultBg);

            // Each link of the chain is checked, so a footer without parameters or without an
            // "itemId" key keeps itemID empty instead of failing.
            if (data != null && data.Param != null && data.ParamHashtable != null && data.ParamHashtable["itemId"] != null)
            {
                itemID = (string)data.ParamHashtable["itemId"];
            }

            if (itemID != string.Empty) {
                item = MainScene.Scene.ItemsManager.GetItem (itemID);

                if (stackAssetsId != null) {
                    assetsManager.CancelStackForUis (stackAssetsId);
                }

                stackAssetsId = assetsManager.StackAssetsForUisAndLoad(new List<string> { item.SpriteAssetIdMedium.AssetID }, new List<string>{ "uiSmartFooter" }, Priority.LOW, onLiveAssetsLoaded);
            }
        }

		private void onLiveAssetsLoaded (Notif n)
		{
			// Cleared first so Destroy no longer tries to cancel a request that has already
			// completed.
			stackAssetsId = null;

			itemDisplayer = new ItemDisplayer (item);
			AddChild (itemDisplayer);
			// Inset 10 units from the footer's corner and sized to an 80-unit square, all scaled
			// through MobiDisplay.
			itemDisplayer.X = MobiDisplay.Get (10f);
			itemDisplayer.Y = MobiDisplay.Get (10f);
			itemDisplayer.Width = MobiDisplay.Get (80);
			itemDisplayer.Height = MobiDisplay.Get (80);
			itemDisplayer.AddNotifListener ("ItemDisplayer_click", onItemTouchUp);
		}

		public void onItemTouchUp (Notif n)
		{
			ShopUIParam p = new ShopUIParam ();
			p.ShopCategId = item.CategoryId;
			DispatchNotif (new SetStateNotif (SetStateNotif.NTF_CMD_SET_STATE, "popupbuydetails", item.Id));
			DispatchNotif (new AnalyticsItemDetailsNotif ("Footer", item.Id));
		}


		override public void Destroy ()
		{
			// A non-null stackAssetsId means the sprite request is still pending, so it is
			// cancelled before the footer is torn down.
			if (stackAssetsId != null) {
				assetsManager.CancelStackForUis (stackAssetsId);
			}

			if (itemDisplayer != null) {
				itemDisplayer.Destroy ();
			}

			base.Destroy ();
		}
	}
}
