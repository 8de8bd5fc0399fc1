using System;
using System.Collections.Generic;					// to use Dictionary<>
using System.Collections;							// to use Hashtable
using System.Text;  								// to use StringBuilder

using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.model.shop;		// to use IShopItem

using com.nordevo.project.phonefight.model.item.dto;	// to use ItemDto

// -----------------------------------------------------------
namespace com.nordevo.project.phonefight.notif {


	/// ---------------------------------------------------
	/// class ShopItemNotif
	/// ---------------------------------------------------
	public class ShopItemNotif : Notif {

		/// Unlocked
		public const string ON_ITEM_UNLOCKED = "ON_ITEM_UNLOCKED";
		
		/// Owned
		public const string ON_ITEM_OWNED = "ON_ITEM_OWNED";

		/// Owned gold
		public const string ON_ITEM_GOLD_OWNED = "ON_ITEM_GOLD_OWNED";

		/// New Changed
		public const string ON_ITEM_NEW_CHANGED = "ON_ITEM_NEW_CHANGED";

		/// Collection Started
		public const string ON_COLLECTION_START = "ON_COLLECTION_START";

		/// <summary>
		/// Fallback item, used by Item only when Target is not an IShopItem.
		/// </summary>
		private IShopItem item = null;

		//	isPurchasedItem = true si l'item venait d'être acheté
		private bool isPurchasedItem = false;


		/// ----------------------------
		/// ShopItemNotif
		/// ----------------------------
		public ShopItemNotif(string type):base(type) {
		}

		/// ----------------------------
		/// ShopItemNotif
		///	
		///	isPurchasedItem = true si l'item venait d'être acheté
		/// ----------------------------
		public ShopItemNotif(string type, bool isPurchasedItem):base(type) {
			this.isPurchasedItem = isPurchasedItem;
		}

		//	isPurchasedItem = true si l'item venait d'être acheté
		public bool IsPurchasedItem {
			get { return this.isPurchasedItem; }
		}

		/// <summary>
		/// Target takes priority over the stored item, so the setter has no effect on the getter
		/// while Target holds an IShopItem.
		/// </summary>
		public IShopItem Item  {
			get {
				if (Target is IShopItem) {
					return (Target as IShopItem);
				}
				return item;
			}
			set {
				item = value;
			}
		}

		public ItemDto ItemDto {
			get {
				// Target is checked first, then the stored item; the result is null when neither
				// is an ItemDto.
				if (Target is ItemDto) {
					return (Target as ItemDto);
				}
				if (item != null && item is ItemDto) {
					return (ItemDto)item;
				}
				return null;
			}
		}

		/// ----------------------------
		/// Clone
		/// ----------------------------
		public override Notif Clone() {
			// The private item field is copied directly, so a copy that loses Target falls back to
			// that stored item.
			return new ShopItemNotif(Type, isPurchasedItem) {item = item};
		}

	} // End of class ShopItemNotif

} // End of namespace
