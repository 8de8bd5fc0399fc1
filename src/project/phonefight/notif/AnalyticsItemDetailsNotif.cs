/*
 * Carries the place an item's details were opened from, plus the item id, under the
 * NTF_SEND_ANALYTICS_ITEM_DETAILS type; the FROM_ constants give the origin values used with it.
 */
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.lottery.dto;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.notif {
	public class AnalyticsItemDetailsNotif : Notif {
		/***************************************
		 *   From Where
		 ***************************************/
		public const string FROM_FOCUS_ITEM_IN_SHOP = "Focus";
		public const string FROM_FB = "Facebook";
		public const string FROM_POSTFIGHT = "PostFight";
		public const string FROM_FOOTER = "Footer";
		public const string FROM_SMARTFACE = "SmartFace";
		public const string FROM_SHOP = "Shop";
		public const string FROM_WEBVIEW = "Webview";
		public const string FROM_EQUIPMENT = "Equipment";
		public const string FROM_LEVELUP = "LevelUp";

		/// <summary>
		/// Meant to hold one of the FROM_ values; the constructor stores whatever it is given
		/// without checking.
		/// </summary>
		public string FromWhere;
		public string ItemId;

		public AnalyticsItemDetailsNotif (string fromWhere, string itemId) : base("NTF_SEND_ANALYTICS_ITEM_DETAILS", true) {
			FromWhere = fromWhere;
			ItemId = itemId;
		}

		/*****************************************************
		 * Méthode utilisée lors du dispacth d'une notif. Ici,
		 * on cloone notre Notification personnalisée.
		 * 
		 */
		public override Notif Clone () {
			// Both fields are strings, so the clone shares nothing mutable with this instance; any
			// new field has to be copied here as well.
			return new AnalyticsItemDetailsNotif (FromWhere, ItemId);
		}

	}
}
