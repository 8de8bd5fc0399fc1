/*
 * Turns an AnalyticsItemDetailsNotif into two "ItemPopupView" analytics events. This only happens
 * for an item the shop manager returns, shows in the shop, and that is neither locked nor owned.
 * The first event's name carries the origin as a suffix. The second uses the plain name with the
 * origin in a "From" parameter.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.shop;

namespace com.nordevo.project.phonefight.controller.command.stats
{
	public class CmdSendAnalyticsItemDetails : Command
	{
		/*//-------------------------------------
		//	PUBLIC
		//-------------------------------------*/
		
		public CmdSendAnalyticsItemDetails()
		{
		}
		
		override public bool Execute(Notif n) {
			if (n is AnalyticsItemDetailsNotif == false) {
				return false;
			}

			// base.Execute runs before the item checks, so each false return below comes after it.
			base.Execute (n);

			string fromWhere = ((AnalyticsItemDetailsNotif)n).FromWhere;
			string itemId = ((AnalyticsItemDetailsNotif)n).ItemId;
			
			/*
			 * On check si l'item est visible...
			 * Si l'item est lock ou d?j? poss?d?
			 */
			
			IShopItem theItem = MainScene.Scene.ShopManager.GetItem(itemId);
			if (theItem == null) {
				return false;
			}
			
			if (! MainScene.Scene.ShopManager.IsVisibleInShop(theItem)) {
				return false;
			}
			
			if (theItem.IsLocked || theItem.IsOwned) {
				return false;
			}
			
			Dictionary<string, string> eventDictParams = new Dictionary<string, string>();
			eventDictParams.Add("ItemId", itemId);
			
			AnalyticsNotif someNotif = new AnalyticsNotif();
			someNotif.InitSimpleEvent("ItemPopupView" + fromWhere, eventDictParams);
			MainScene.Scene.DispatchNotif(someNotif);
			
			// From is added only after the first dispatch. For example, fromWhere "Shop" gives
			// "ItemPopupViewShop" with ItemId, then "ItemPopupView" with ItemId and From.
			eventDictParams.Add("From", fromWhere);
			
			someNotif = new AnalyticsNotif();
			someNotif.InitSimpleEvent("ItemPopupView", eventDictParams);
			MainScene.Scene.DispatchNotif(someNotif);
		    return true;
		}
	}
}
