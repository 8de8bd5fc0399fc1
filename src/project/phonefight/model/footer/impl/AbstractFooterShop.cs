/*
 * Resolves which shop item or category a footer advertises and turns it into the footer's text,
 * promo, new flag and tap action. Settings come from the "shop" table inside ParamHashtable:
 * itemId, promo, new, promptItemOnFooter, shopVisible and categ. Each public property prefers the
 * explicit param and otherwise falls back on Item. Item tries, in order: an explicit itemId, a
 * random item from a defined category, a random item from ItemsManager, and finally a
 * FooterDataNotif sent to the scene. A randomly chosen item is cached in calcItem until ResetItem.
 */
using System;
using com.nordevo.project.phonefight.model.shop;
using System.Collections;
using com.nordevo.project.phonefight.model.purchase;
using System.Collections.Generic;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui.shop;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.model.footer.impl
{
	public class AbstractFooterShop:FooterData
	{
		/// <summary>
		/// Cached result of Item; it keeps the random pick stable across reads until ResetItem or
		/// the setter below replaces it.
		/// </summary>
		protected IShopItem calcItem = null;
		
		public AbstractFooterShop(FooterType footerType):base (footerType)
		{
		}
		public AbstractFooterShop(Hashtable htJson):base(htJson)
		{
		}

		/// <summary>
		/// True for the four fixed footer types without looking at params; any other type needs a
		/// "shop" table holding an itemId. Item returns null whenever this is false, which is why
		/// discount subclasses override it to true.
		/// </summary>
		protected virtual Boolean isItemDefined{
			get{
				if (this.footerType == FooterType.ITEM_BEST || this.footerType == FooterType.ITEM_PROMO || this.footerType == FooterType.IAP_PROMO || this.footerType == FooterType.SHOP_PROMO) {
					return true;
				}
				if (this.ParamHashtable==null || this.ParamHashtable["shop"]==null) {
					return false;
				}
				Hashtable htShop = (Hashtable)this.ParamHashtable["shop"];
				if (htShop ["itemId"] == null) {
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Null when no itemId is set, and also when the shop manager does not know that id.
		/// </summary>
		protected virtual IShopItem definedItem{
			get{
				if (!this.isItemDefined) {
					return null;
				}
				if (this.ParamHashtable == null) {
					return null;
				}
				Hashtable htShop = (Hashtable)this.ParamHashtable ["shop"];
				if (htShop == null || htShop ["itemId"] == null) {
					return null;
				}
				return this.mShop.GetItem ((String)htShop ["itemId"]);
			}
		}

		public virtual void ResetItem(){
			this.calcItem = null;
		}
		/// <summary>
		/// Writes calcItem directly; Item returns that value as long as definedItem stays null.
		/// </summary>
		public virtual IShopItem __________calcItem{
			set{
				this.calcItem = value;
			}
		}
		/// <summary>
		/// A found definedItem overwrites calcItem on every read. With no category and no
		/// shopVisible flag, calcItem stays null, so each read sends another FooterDataNotif and
		/// returns null.
		/// </summary>
		public virtual IShopItem Item{
			get{
				if (!this.isItemDefined) {
					return null;
				}
				if (this.definedItem == null) {
					if (this.calcItem == null) {
						if (definedCateg != null) {
							// The first query keeps only new, unbought items enabled in the shop;
							// if none remain, the second query drops the New filter.
							List<IShopItem> items = mShop.GetItemsForCateg (
								definedCateg,
								ShopManager.Filter.New | ShopManager.Filter.NOT_BOUGHT | ShopManager.Filter.ENABLED_IN_SHOP,
								ShopManager.Sorter.New);
							if (items.Count < 1) {
								items = mShop.GetItemsForCateg (
									definedCateg,
									ShopManager.Filter.NOT_BOUGHT | ShopManager.Filter.ENABLED_IN_SHOP,
									ShopManager.Sorter.New);
							}
							if (items.Count < 1) {
								return null;
							}
							System.Random rnd = new System.Random ();
							int listSize = items.Count;
							// Counts the leading run of IsNew items so the pick is limited to
							// them. Example: [new, new, new, old] gives lastNew 2 and listSize 3.
							// [new, old, old] gives lastNew 0, the test below fails, and all three
							// stay eligible. With no new items, lastNew stays -1.
							int lastNew = -1;
							while (items.Count > lastNew + 1 && items [lastNew + 1].IsNew) {
								++lastNew;
							}
							if (lastNew > 0) {
								listSize = lastNew + 1;
							}
							this.calcItem = items [rnd.Next (listSize)];
						} else {
							if (this.isShopVisibleDefined) {
								if (this.definedIsShopVisible) {
									this.calcItem = mItems.GetRandomItemVisibleInShop (null);									
								} else {
									// Not visible in the shop: ItemsManager is asked for a random
									// gain item, passing true, null and 1000.
									this.calcItem = mItems.GetGainRandomItem (true, null, 1000);
								}
							} else {
								// No item can be picked here, so the scene is notified with this
								// footer and calcItem is left null.
								MainScene.Scene.DispatchNotif (new FooterDataNotif (this));
							}
						}
					}
				} else {
					this.calcItem = this.definedItem;
				}
				return this.calcItem;
			}
		}

		/// <summary>
		/// Int32.MinValue marks a missing promo. The value is unboxed as double, so a promo stored
		/// as another boxed type throws InvalidCastException.
		/// </summary>
		protected virtual int definedPromo{
			get{
				if (this.ParamHashtable == null || this.ParamHashtable ["shop"] == null) {
					return Int32.MinValue;
				}
				Hashtable htShop = (Hashtable)this.ParamHashtable ["shop"];
				if (htShop ["promo"] == null) {
					return Int32.MinValue;
				}
				return PurchaseUtilities.AdjustPromoValue((double)htShop ["promo"]);
			}
		}
		/// <summary>
		/// Only a positive defined promo wins. Zero, negative values and the MinValue marker fall
		/// back on the percent for Item, which may be null.
		/// </summary>
		public virtual int Promo{
			get {
				if (this.definedPromo > 0) {
					return this.definedPromo;
				}
				return PurchaseUtilities.GetPromoPercent (this.Item);
			}
		}

		/// <summary>
		/// This and the other is…Defined properties report whether a key exists in the "shop"
		/// table; each paired defined… property unboxes it as Boolean or gives false when it is
		/// absent.
		/// </summary>
		protected virtual Boolean isNewDefined{
			get{
				if (this.ParamHashtable==null || this.ParamHashtable["shop"]==null) {
					return false;
				}
				Hashtable htShop = (Hashtable)this.ParamHashtable ["shop"];
				if (htShop ["new"] == null) {
					return false;
				}
				return true;
			}
		}
		protected virtual Boolean definedIsNew{
			get{
				if (!this.isNewDefined) {
					return false;
				}
				Hashtable htShop = (Hashtable)this.ParamHashtable ["shop"];
				return (Boolean)htShop ["new"];
			}
		}
		/// <summary>
		/// An explicit new flag wins even when it is false; otherwise the resolved item's flag is
		/// used, or false when there is no item.
		/// </summary>
		public virtual Boolean IsNew{
			get {
				if (this.isNewDefined) {
					return this.definedIsNew;
				}
				if (this.Item == null) {
					return false;
				}
				return this.Item.IsNew;
			}
		}
		
		protected virtual Boolean isIsItemToPromptOnFooterDefined{
			get{
				if (this.ParamHashtable==null || this.ParamHashtable["shop"]==null) {
					return false;
				}
				Hashtable htShop = (Hashtable)this.ParamHashtable ["shop"];
				if (htShop ["promptItemOnFooter"] == null) {
					return false;
				}
				return true;
			}
		}
		protected virtual Boolean definedIsItemToPromptOnFooter{
			get{
				if (!this.isIsItemToPromptOnFooterDefined) {
					return false;
				}
				Hashtable htShop = (Hashtable)this.ParamHashtable ["shop"];
				return (Boolean)htShop ["promptItemOnFooter"];
			}
		}
		public virtual Boolean IsItemToPromptOnFooter{
			get {
				if (this.isIsItemToPromptOnFooterDefined) {
					return this.definedIsItemToPromptOnFooter;
				}
				if (this.Item == null) {
					return false;
				}
				return true;
			}
		}

		
		protected virtual Boolean isShopVisibleDefined{
			get{
				if (this.ParamHashtable == null || this.ParamHashtable ["shop"] == null) {
					return false;
				}
				Hashtable htShop = (Hashtable)this.ParamHashtable ["shop"];
				if (htShop ["shopVisible"] == null) {
					return false;
				}
				return true;
			}
		}
		protected virtual Boolean definedIsShopVisible{
			get{
				if (!this.isShopVisibleDefined) {
					return false;
				}
				Hashtable htShop = (Hashtable)this.ParamHashtable ["shop"];
				return (Boolean)htShop ["shopVisible"];
			}
		}

		
		/// <summary>
		/// An empty categ string counts as missing, so CategId then falls back on the item's
		/// category.
		/// </summary>
		protected virtual String definedCateg{
			get{
				if (this.ParamHashtable == null || this.ParamHashtable ["shop"] == null) {
					return null;
				}
				Hashtable htShop = (Hashtable)this.ParamHashtable ["shop"];
				if (htShop ["categ"] == null) {
					return null;
				}
				String categId = (String)htShop ["categ"];
				return categId.Length>0?categId:null;
			}
		}
		public virtual String CategId{
			get {
				if (this.definedCateg != null) {
					return this.definedCateg;
				}
				if (this.Item == null) {
					return null;
				}
				return this.Item.CategoryId;
			}
		}

		/// <summary>
		/// Choice order: the base action, then a buy-details popup for the resolved item, then the
		/// shop page for the category. A category the shop does not know, or one with a negative
		/// Ranking, gives no action.
		/// </summary>
		public override Notif ActionNotif {
			get {
				if (base.ActionNotif != null) {
					return base.ActionNotif;
				}
				if (this.Item != null) {
					PopupBuyDetailsParam param = new PopupBuyDetailsParam();
					param.ItemId = this.Item.Id;
					param.ForceGotoContentState = true;
					return new SetStateNotif ("NTF_CMD_SET_STATE", "popupbuydetails", param);
				}
				if (this.CategId != null) {
					ShopCateg categ = this.mShop.GetShopCateg (this.CategId);
					if (categ == null || categ.Ranking < 0) {
						return null;
					}
					ShopUIParam param = new ShopUIParam ();
					param.ShopCategId = this.CategId;
					return new SetStateNotif ("NTF_CMD_SET_STATE", "shop", param);
				}
				return null;
			}
		}

		/// <summary>
		/// Base text wins. Otherwise promo is checked before new, so an item that is both uses
		/// item_promo; the item's name is injected into the wording.
		/// </summary>
		public override string Text {
			get {
				if (base.Text != null) {
					return base.Text;
				}
				if (this.Item != null) {
					if (this.Item.IsPromo) {
						return this.getWording ("item_promo").InjectVars(
							new List<String>(){this.Item.Name}
						);
					}
					if (this.Item.IsNew) {
						return this.getWording ("item_new").InjectVars(
							new List<String>(){this.Item.Name}
						);
					}
					return this.getWording ("item_normal").InjectVars(
						new List<String>(){this.Item.Name}
					);
				}
				return null;
			}
		}

		/// <summary>
		/// A promo item is mapped to a text key by a substring of its Id, checked in the order
		/// shown. Because Contains is used, item_coins_coffre_promo also matches. A missing item, a
		/// non-promo item or an unmatched id uses the base texts.
		/// </summary>
		protected override void fillEnabledTexts ()
		{
			IShopItem item = this.Item;
			if (item!=null && item.IsPromo) {
				if (item.Id.Contains ("item_coins_coffre")) {
					fillEnabledTexts ("discountCoinChest");
				} else
				if (item.Id.Contains ("item_coins_pile")) {
					fillEnabledTexts ("discountCoinPile");
				} else
				if (item.Id.Contains ("item_coins_pluie")) {
					fillEnabledTexts ("discountCoinRain");
				} else
				if (item.Id.Contains ("item_bundle_pack_2")) {
					fillEnabledTexts ("discountPackBooster");
				} else
				if (item.Id.Contains ("item_bundle_pack_1")) {
					fillEnabledTexts ("discountPackMobi");
				} else
				if (item.Id.Contains ("item_bundle_pack_3")) {
					fillEnabledTexts ("discountPackVip");
				} else
				if (item.Id.Contains ("item_sim_coffre")) {
					fillEnabledTexts ("discountSimChest");
				} else
				if (item.Id.Contains ("item_sim_pile")) {
					fillEnabledTexts ("discountSimPile");
				} else
				if (item.Id.Contains ("item_sim_pluie")) {
					fillEnabledTexts ("discountSimRain");
				} else {
					base.fillEnabledTexts ();
				}
			} else {
				base.fillEnabledTexts ();
			}
		}
		
		/// <summary>
		/// The four fixed shop types share the SHOP_ABSTRACT id.
		/// </summary>
		protected override void fillEnabledLocalSAID ()
		{
			if (
				this.footerType == FooterType.ITEM_BEST ||
				this.footerType == FooterType.ITEM_PROMO ||
				this.footerType == FooterType.IAP_PROMO ||
				this.footerType == FooterType.SHOP_PROMO
			) {
				this.fillEnabledLocalSAID (FooterType.SHOP_ABSTRACT.ID);
			} else {
				base.fillEnabledLocalSAID ();
			}
		}

		/// <summary>
		/// Both managers are read from the current scene on each access and are not stored.
		/// </summary>
		protected ShopManager mShop { get { return MainScene.Scene.ShopManager; } }
		protected ItemsManager mItems { get { return MainScene.Scene.ItemsManager; } }
	}
}
