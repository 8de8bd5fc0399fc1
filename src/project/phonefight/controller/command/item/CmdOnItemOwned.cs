/*
 * Reacts to an item becoming owned: the mobi auto-equips it, a purchase stamps the last purchase
 * time, and an ItemOwned analytics event is sent with the item, category and family ids. When the
 * item Open Graph setting is on and the Facebook session is connected, it also publishes a buy or
 * win action for the item's URL.
 */
namespace com.nordevo.project.phonefight.controller.command.item
{
	using System.Collections.Generic;

	using com.nordevo.fw.unity.controller.command.impl;
	using com.nordevo.fw.unity.notif;
	using com.nordevo.project.phonefight.model.item;
	using com.nordevo.project.phonefight.model.item.dto;
	using com.nordevo.project.phonefight.model.settings;
	using com.nordevo.project.phonefight.model.user;
	using com.nordevo.project.phonefight.notif;

	public class CmdOnItemOwned : Command
	{
		public override bool Execute(Notif n) 
		{
			if(!(n is ShopItemNotif)) return false;
			base.Execute(n);
			ShopItemNotif notif = (ShopItemNotif)n;

			ItemDto itemDto = notif.ItemDto;
			if(itemDto == null) return false;

			mobiState.AutoEquipItem(itemDto);
			if(notif.IsPurchasedItem) mItems.SetLastItemPurchaseDateNow();

			Dictionary<string, string> analyticsEventParams = new Dictionary<string, string>();
			analyticsEventParams.Add("ItemId", itemDto.Id);
			analyticsEventParams.Add("Categ", itemDto.CategoryId);
			// Family can be null; it is then sent as an empty string, so the event always carries
			// all three keys.
			analyticsEventParams.Add("Family", itemDto.FamiliyId == null ? string.Empty : itemDto.FamiliyId);

			AnalyticsNotif analytics = new AnalyticsNotif();
			analytics.InitSimpleEvent("ItemOwned", analyticsEventParams);
			MainScene.Scene.DispatchNotif(analytics);

			// Both early exits still return true, because the item handling above has already been
			// done and publishing is optional.
			if(!mSettings.GetSettingsValue(SettingsType.OPENGRAPH_ITEM)) return true;
			if(mUser.SessionState != FbSessionState.FbSessionStateConnected) return true;

			string action = notif.IsPurchasedItem ? "buy" : "win";
			// The URL is the ServerUrlFb config value followed by /items/ and the item id.
			string url = MainScene.Scene.Config.GetVar("ServerUrlFb") + "/items/" + itemDto.Id;
			string otype = "item";
			mUser.FbPublishAction(action, url, otype, null);
			return true;
		}

		private UserModel mUser {get{return MainScene.Scene.UserModel;}}
		private SettingsManager mSettings {get{return MainScene.Scene.SettingsManager;}}
		private ItemsManager mItems {get{return MainScene.Scene.ItemsManager;}}
		private MobiState mobiState {get{return MainScene.Scene.MobiManager.MobiState;}}
	}
}
