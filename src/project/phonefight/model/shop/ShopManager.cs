/*
 * Loads the shop's categories and items (ItemDto or ShopPack) from DbManager's shop data on first
 * use, indexes them by id, category, unlocking level, encrypted id and family, and answers
 * filtered, sorted queries over those indexes. Every public query goes through initData, so the
 * tables are built lazily. A DB_TYPE_SHOP update reloads them in place and dispatches
 * ON_DB_UPDATE. Purchases go to PurchaseManager and a success sets IsOwned. Item notifications
 * (CHANGE, ON_ITEM_NEW_CHANGED) land in onItemChanged, which saves owned and unlocked ids to
 * MobiState, re-dispatches the change and can grant a family's gold item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.shop.dto.nec;
using com.nordevo.project.phonefight.model.user;

namespace com.nordevo.project.phonefight.model.shop
{
	/// <summary>
	/// The shop: items (ItemDto) and packs (ShopPack) from the dbShopItems data, in categories;
	/// filters, sorters, visibility, promos, purchases through PurchaseManager, and the owned,
	/// unlocked and new states (saved in MobiState). dbShopItems is an object
	/// {"categs": [ShopCateg...], "items": [item or pack...]}; a pack has "type":"pack".
	/// </summary>
	public class ShopManager : AbstractModel
	{
		public const string ShopManagerActorID = "ShopManager";

		/// <summary>
		/// Dispatched by onDbUpdate after the shop tables have been reloaded.
		/// </summary>
		public const string ON_DB_UPDATE = "ON_DB_UPDATE";

		/// <summary>
		/// Conditions combined with '|' must all hold, except the kinds FILTER_SKIN (packs) and
		/// FILTER_POWERUP (items), of which one is enough.
		/// </summary>
		[Flags]
		public enum Filter
		{
			/// <summary>
			/// With None, every test in shouldKeepItem passes, so each item is kept.
			/// </summary>
			None = 0,
			Owned = 1 << 0,
			NOT_BOUGHT = 1 << 1,
			Unlocked_Owned = 1 << 2,
			Unlocked_Unowned = 1 << 3,
			Locked_Unowned = 1 << 4,
			NoGold = 1 << 5,
			New = 1 << 6,
			ENABLED_IN_SHOP = 1 << 7,
			// price in an in-game currency
			FOR_PLAY = 1 << 8,
			// visible in the shop, unlocked and not owned
			FOR_BEST = 1 << 9,
			/// <summary>
			/// shouldKeepItem tests these two last, after all other flags have passed; with both
			/// set, the type test passes for any item.
			/// </summary>
			FILTER_SKIN = 1 << 10,
			FILTER_POWERUP = 1 << 11
		}

		/// <summary>
		/// New puts new items first; then Rarity (highest first), BY_STARCOST (cheapest first) or
		/// rank (highest first, the default).
		/// </summary>
		[Flags]
		public enum Sorter
		{
			/// <summary>
			/// SORT_RANK has no test of its own in filterAndSort. Rank order is the fallback
			/// whenever neither Rarity nor BY_STARCOST is set, and if both are set, Rarity wins.
			/// </summary>
			SORT_RANK = 1 << 0,
			New = 1 << 1,
			Rarity = 1 << 2,
			BY_STARCOST = 1 << 3
		}

		/// <summary>
		/// Set by initData once the tables are built; until then every public query triggers a
		/// build.
		/// </summary>
		protected bool isDataInit = false;

		/// <summary>
		/// Master tables: created once and updated in place by reloads, so IShopItem references
		/// already handed out stay the live objects.
		/// </summary>
		protected Dictionary<string, IShopItem> dItemsById;
		/// <summary>
		/// Derived indexes, replaced by new instances on every buildIndexes call; a reference kept
		/// from a previous load keeps its old contents.
		/// </summary>
		protected Dictionary<string, List<IShopItem>> dItemsByCateg;
		protected Dictionary<int, List<IShopItem>> dItemsByUnlockLevel;
		protected List<IShopItem> allItems;
		/// <summary>
		/// Recomputed by updateNewItems to hold the new, unlocked, shop-visible items; read by
		/// GetNewItemsNum.
		/// </summary>
		protected List<IShopItem> _newItems;
		protected Dictionary<string, ItemDto> dItemsDtoByEncryptedId;
		protected Dictionary<string, List<ItemDto>> dItemsDtoByFamily;
		/// <summary>
		/// Families as lists, ordered by their first member's unlocking level; see buildIndexes.
		/// </summary>
		protected List<List<ItemDto>> aSortedFamilies;
		protected Dictionary<string, ShopCateg> dCategsById;
		protected List<ShopCateg> allCategs;

		// the same tables restricted to ItemDto, shared with ItemsManager
		private Dictionary<string, IShopItem> dItemsDtoById;
		private Dictionary<string, List<IShopItem>> dItemsDtoByCateg;
		private Dictionary<int, List<IShopItem>> dItemsDtoByUnlockLevel;
		private List<IShopItem> allItemsDto;
		private List<IShopItem> newItemsDto;

		/// <summary>
		/// Non-null only while onItemPurchased sets IsOwned, so onItemChanged can flag that
		/// ownership change as coming from a purchase.
		/// </summary>
		private IShopItem purchasingItem;
		/// <summary>
		/// The one item whose purchase PurchaseManager reported as pending; a second pending
		/// purchase replaces it.
		/// </summary>
		private IShopItem asyncPurchasedItem;

		public ShopManager(string sceneID) : this(ShopManagerActorID, sceneID)
		{
			// Only this constructor subscribes to DbManager, which is why Destroy unsubscribes
			// only for ShopManagerActorID.
			dbManager.AddNotifListener(DbManager.ON_DB_TYPE_UPDATE, onDbUpdate);
		}

		/// <summary>
		/// For subclasses with their own actor ID; it registers no DbManager listener.
		/// </summary>
		protected ShopManager(string actorID, string sceneID) : base(actorID, sceneID)
		{
		}

		#region items

		/// <summary>
		/// itemId must not be null, because Dictionary lookups throw on a null key; an unknown id
		/// gives null.
		/// </summary>
		public IShopItem GetItem(string itemId)
		{
			initData();
			IShopItem item;
			dItemsById.TryGetValue(itemId, out item);
			return item;
		}

		/// <summary>
		/// Only ItemDto entries with a non-empty EncryptedId are indexed; when two share one, the
		/// later in the data wins.
		/// </summary>
		public IShopItem GetItemFromEncryptedId(string encryptedId)
		{
			initData();
			ItemDto item;
			dItemsDtoByEncryptedId.TryGetValue(encryptedId, out item);
			return item;
		}

		public List<IShopItem> GetAllItems()
		{
			initData();
			// Returns a copy, so callers may change the list without touching the master table.
			return new List<IShopItem>(allItems);
		}

		public List<IShopItem> GetItems(Filter filter)
		{
			return GetItems(filter, Sorter.SORT_RANK);
		}

		public List<IShopItem> GetItems(Sorter sorter)
		{
			return GetItems(Filter.None, sorter);
		}

		public List<IShopItem> GetItems(Filter filter, Sorter sorter)
		{
			initData();
			// With Filter.None everything is kept, so GetItems(sorter) only sorts.
			return filterAndSort(allItems, filter, sorter);
		}

		public List<IShopItem> GetItemsForCateg(string categId)
		{
			return GetItemsForCateg(categId, Filter.None, Sorter.SORT_RANK);
		}

		public List<IShopItem> GetItemsForCateg(string categId, Filter filter)
		{
			return GetItemsForCateg(categId, filter, Sorter.SORT_RANK);
		}

		public List<IShopItem> GetItemsForCateg(string categId, Sorter sorter)
		{
			return GetItemsForCateg(categId, Filter.None, sorter);
		}

		public List<IShopItem> GetItemsForCateg(string categId, Filter filter, Sorter sorter)
		{
			initData();
			List<IShopItem> items;
			// An unknown category gives an empty list, not null.
			if (!dItemsByCateg.TryGetValue(categId, out items))
			{
				return new List<IShopItem>();
			}
			return filterAndSort(items, filter, sorter);
		}

		/// <summary>
		/// Null when no item unlocks at that level.
		/// </summary>
		public List<IShopItem> GetItemsUnlockedAtLevelIndex(int levelIndex, Filter filter, Sorter sorter)
		{
			initData();
			List<IShopItem> items;
			// Unlike GetItemsForCateg, an unknown level gives null, so callers must check.
			if (!dItemsByUnlockLevel.TryGetValue(levelIndex, out items))
			{
				return null;
			}
			return filterAndSort(items, filter, sorter);
		}

		/// <summary>
		/// Categories visible in the shop, in order, each with its visible items (gold items are
		/// never shown); categories left empty are omitted.
		/// </summary>
		public List<KeyValuePair<string, List<IShopItem>>> GetItemsByCateg(Filter filter, Sorter sorter, bool onlyPromoItems, bool onlyPacks)
		{
			List<KeyValuePair<string, List<IShopItem>>> res = new List<KeyValuePair<string, List<IShopItem>>>();
			foreach (ShopCateg categ in GetAllShopCategsVisibleInShop())
			{
				// ENABLED_IN_SHOP is always added, so gold items and items of hidden categories
				// drop out whatever filter is passed.
				List<IShopItem> items = GetItemsForCateg(categ.Id, filter | Filter.ENABLED_IN_SHOP, sorter)
					.Where(i => (!onlyPromoItems || i.IsPromo) && (!onlyPacks || i is ShopPack)).ToList();
				// A category whose items are all filtered out is left out of the result.
				if (items.Count > 0)
				{
					res.Add(new KeyValuePair<string, List<IShopItem>>(categ.Id, items));
				}
			}
			return res;
		}

		public List<IShopItem> GetBestVisibleUnlockedUnownedItems()
		{
			return GetBestVisibleUnlockedUnownedItems(false, false, -1);
		}

		/// <summary>
		/// Items that can be bought now, the most recently unlocked first; a level index of -1
		/// takes every level.
		/// </summary>
		public List<IShopItem> GetBestVisibleUnlockedUnownedItems(bool onlyPromoItems, bool onlyPacks, int particularUnlockingLevelIndex)
		{
			// FOR_BEST keeps visible, unlocked, unowned items. The rank-sorted list is then
			// re-sorted by unlocking level, and because OrderByDescending is stable, items of one
			// level keep their rank order; e.g. levels 2, 5, 5 come out as 5, 5, 2.
			return GetItems(Filter.FOR_BEST, Sorter.SORT_RANK)
				.Where(i => (!onlyPromoItems || i.IsPromo)
					&& (!onlyPacks || i is ShopPack)
					&& (particularUnlockingLevelIndex < 0 || i.UnlockingLevelIndex == particularUnlockingLevelIndex))
				.OrderByDescending(i => i.UnlockingLevelIndex)
				.ToList();
		}

		/// <summary>
		/// Gold items and items of hidden categories (ranking below 0, or unknown) are not shown in
		/// the shop.
		/// </summary>
		public bool IsVisibleInShop(IShopItem item)
		{
			if (item == null)
			{
				return false;
			}
			// Gold ItemDto items are hidden whatever their category.
			if (item is ItemDto && ((ItemDto)item).IsGold)
			{
				return false;
			}
			ShopCateg categ = GetShopCateg(item.CategoryId);
			// A null or unknown CategoryId finds no category, so the item is hidden.
			return categ != null && categ.Ranking >= 0;
		}

		public int GetNewItemsNum()
		{
			initData();
			// Recomputed here because IsNew, IsLocked or category rankings may have changed since
			// the last update.
			updateNewItems();
			return _newItems.Count;
		}

		#endregion

		#region families

		public List<ItemDto> GetItemsForFamily(string familyId)
		{
			initData();
			List<ItemDto> family;
			if (familyId == null || !dItemsDtoByFamily.TryGetValue(familyId, out family))
			{
				return new List<ItemDto>();
			}
			// Returns a copy; a null or unknown family gives an empty list.
			return new List<ItemDto>(family);
		}

		public List<List<ItemDto>> GetSortedFamilies()
		{
			initData();
			// Returns the shared list itself, not a copy. A reload replaces it, so a reference
			// kept from before keeps the old families.
			return aSortedFamilies;
		}

		public bool IsTheOnlyOwnedItemInFamily(string itemId)
		{
			ItemDto dto = GetItem(itemId) as ItemDto;
			// False for unknown, non-ItemDto or unowned items.
			if (dto == null || !dto.IsOwned)
			{
				return false;
			}
			foreach (ItemDto other in GetItemsForFamily(dto.FamiliyId))
			{
				// The item itself is skipped by reference; any other owned member, gold included,
				// makes the answer false.
				if (other != dto && other.IsOwned)
				{
					return false;
				}
			}
			return true;
		}

		#endregion

		#region categories

		public ShopCateg GetShopCateg(string categId)
		{
			initData();
			ShopCateg categ;
			// A null id is checked first because the Dictionary lookup would throw on it.
			if (categId == null || !dCategsById.TryGetValue(categId, out categ))
			{
				return null;
			}
			return categ;
		}

		/// <summary>
		/// Categories with a ranking of 0 or more, the highest ranking first.
		/// </summary>
		public List<ShopCateg> GetAllShopCategsVisibleInShop()
		{
			initData();
			// A negative ranking hides a category. Ties keep the data's order because
			// OrderByDescending is stable.
			return allCategs.Where(c => c.Ranking >= 0).OrderByDescending(c => c.Ranking).ToList();
		}

		public ShopCateg GetDefaultShopCateg()
		{
			// Null when no category is visible.
			return GetAllShopCategsVisibleInShop().FirstOrDefault();
		}

		public List<ShopCateg> GetSortedCategWithValidGainScore()
		{
			initData();
			// Categories with a zero or negative GainScore are left out.
			return allCategs.Where(c => c.GainScore > 0).OrderByDescending(c => c.GainScore).ToList();
		}

		public List<ShopCateg> GetSortedCategWithValidPackScore()
		{
			initData();
			return allCategs.Where(c => c.PackScore > 0).OrderByDescending(c => c.PackScore).ToList();
		}

		#endregion

		#region promos and packs

		/// <summary>
		/// The biggest promo percentage among the category's items that can be bought now; 0 when
		/// none is in promo.
		/// </summary>
		public int GetPromoPercentageForCateg(string categId)
		{
			int res = 0;
			// Only items that can be bought now count (FOR_BEST).
			// PurchaseUtilities.GetPromoPercent gives each item's percentage and the largest is
			// kept; e.g. 10, 25 and 0 give 25.
			foreach (IShopItem item in GetItemsForCateg(categId, Filter.FOR_BEST))
			{
				res = Math.Max(res, PurchaseUtilities.GetPromoPercent(item));
			}
			return res;
		}

		public int GetPromoPercentageForDefaultCateg()
		{
			ShopCateg categ = GetDefaultShopCateg();
			return categ == null ? 0 : GetPromoPercentageForCateg(categ.Id);
		}

		public List<ShopPack> GetLotteryTicketsShopPacks()
		{
			// Only the first gain of each unowned pack is examined: a pack counts when its first
			// gain targets state.LotteryTickets.
			return GetItems(Filter.NOT_BOUGHT, Sorter.SORT_RANK).OfType<ShopPack>()
				.Where(p => p.Gains != null && p.Gains.Count > 0 && p.Gains[0].TargetPropId == "state.LotteryTickets")
				.ToList();
		}

		public ShopPack GetSkillPointsShopPack()
		{
			// No filter is applied here, so the first skill-points pack in rank order is returned
			// even when owned or locked; any of its gains may target state.SkillPoints.
			return GetItems(Sorter.SORT_RANK).OfType<ShopPack>()
				.FirstOrDefault(p => p.Gains != null && p.Gains.Any(g => g.TargetPropId == "state.SkillPoints"));
		}

		public bool IsSkillPointsPackAvailable()
		{
			ShopPack pack = GetSkillPointsShopPack();
			// Available means present and not owned; the lock state is not checked.
			return pack != null && !pack.IsOwned;
		}

		public IPurchasable GetPurchasableWithItunesId(string itunesId)
		{
			initData();
			// A linear scan. Both the normal and the promo price are compared, and only in-app
			// prices yield a product id.
			foreach (IShopItem item in allItems)
			{
				if (itunesProductId(item.Price) == itunesId || itunesProductId(item.PromoPrice) == itunesId)
				{
					return item;
				}
			}
			return null;
		}

		#endregion

		#region not enough cash

		public ShopPack GetNECShopItem(IPurchasable p)
		{
			// Uses the price actually charged: the promo price when the item is in promo.
			return GetNECShopItem(p.IsPromo ? p.PromoPrice : p.Price);
		}

		public ShopPack GetNECShopItem(IPrice p)
		{
			GainLoss gl = p as GainLoss;
			// Only a GainLoss price names a currency. The absolute value is taken, so -300 and 300
			// both ask for 300.
			return gl == null ? null : GetNECShopItem(gl.TargetPropId, Math.Abs(gl.GainValueToInt));
		}

		public ShopPack GetNECShopItem(string necType)
		{
			// A price of 0 is covered by any pack, so the smallest pack giving that currency is
			// returned.
			return GetNECShopItem(necType, 0);
		}

		/// <summary>
		/// Energy: the fixed refill offer. Coins and sims: the smallest pack of the shop giving that
		/// currency which covers the price, else the biggest one; null when there is none.
		/// </summary>
		public ShopPack GetNECShopItem(string necType, int priceValue)
		{
			if (necType == "state.ActionNRJ")
			{
				// Energy gets a new offer object on each call, without looking at the shop data or
				// the price.
				return new ShopItemNecNrj();
			}
			// The candidates are packs that can be bought now and whose first gain targets the
			// currency, ordered by that gain with the smallest first.
			List<ShopPack> packs = GetItems(Filter.FOR_BEST, Sorter.SORT_RANK).OfType<ShopPack>()
				.Where(p => p.Gains != null && p.Gains.Count > 0 && p.Gains[0].TargetPropId == necType)
				.OrderBy(p => p.Gains[0].GainValueToInt)
				.ToList();
			if (packs.Count == 0)
			{
				return null;
			}
			ShopPack enough = packs.FirstOrDefault(p => p.Gains[0].GainValueToInt >= priceValue);
			// E.g. with packs giving 100, 500 and 1200, a price of 300 gives the 500 pack and a
			// price of 2000 gives the 1200 pack, the biggest.
			return enough != null ? enough : packs[packs.Count - 1];
		}

		public ShopPack GetNECShopItemFree(IPurchasable p)
		{
			// Chooses the price the same way as GetNECShopItem(IPurchasable).
			return GetNECShopItemFree(p.IsPromo ? p.PromoPrice : p.Price);
		}

		public ShopPack GetNECShopItemFree(IPrice p)
		{
			GainLoss gl = p as GainLoss;
			// A price that isn't a GainLoss has no free offer.
			return gl == null ? null : GetNECShopItemFree(gl.TargetPropId, Math.Abs(gl.GainValueToInt));
		}

		public ShopPack GetNECShopItemFree(string necType)
		{
			return GetNECShopItemFree(necType, 0);
		}

		/// <summary>
		/// The free (video) offer for the currency; for sims the app download offer replaces it
		/// while videos are hidden. Null when no free offer is available.
		/// </summary>
		public ShopPack GetNECShopItemFree(string necType, int priceValue)
		{
			ShopPack pack = null;
			switch (necType)
			{
				// Each call creates a new offer object; any other currency leaves pack null.
				case "state.ActionNRJ": pack = new ShopItemNecNrjFree(); break;
				case "state.WeakCurrency": pack = new ShopItemNecCoinFree(); break;
				case "state.StrongCurrency": pack = new ShopItemNecSimFree(); break;
			}
			// When the free offer is already owned, sims fall back to the download offer and every
			// other currency gets null.
			if (pack != null && pack.IsOwned)
			{
				pack = necType == "state.StrongCurrency" ? new ShopItemNecSimFreeDlApp() : null;
			}
			return pack;
		}

		#endregion

		#region purchase

		/// <summary>
		/// PurchaseManager's result: 1 bought, 0 pending (the result is re-dispatched here as
		/// onAsynchPruchaseResultNTF or onAsynchPruchaseErrorNTF), -1 refused. A bought item
		/// becomes owned; a bought pack grants its gains.
		/// </summary>
		public virtual int PurchaseItem(IShopItem item)
		{
			// The result code decides the path: 1 marks the item owned now, 0 waits for
			// PurchaseManager's notifications, and any other value changes nothing here.
			int res = purchaseManager.Purchase(item);
			if (res == 1)
			{
				onItemPurchased(item);
			}
			else if (res == 0)
			{
				// Remembered so that onAsynchPurchase can ignore notifications about other
				// purchasables.
				asyncPurchasedItem = item;
				purchaseManager.AddNotifListener(PurchaseNotif.ON_ASYNCH_PURCHASE_RESULT, onAsynchPurchase);
				purchaseManager.AddNotifListener(PurchaseNotif.ON_ASYNCH_PURCHASE_ERROR, onAsynchPurchase);
			}
			return res;
		}

		public virtual int PurchaseItem(string itemId)
		{
			IShopItem item = GetItem(itemId);
			// An unknown id is refused with -1 without calling PurchaseManager.
			return item == null ? -1 : PurchaseItem(item);
		}

		private void onAsynchPurchase(Notif n)
		{
			PurchaseNotif pn = (PurchaseNotif)n;
			IShopItem item = asyncPurchasedItem;
			// Notifications for another purchasable, or arriving with no pending purchase, are
			// ignored and the listeners stay registered.
			if (item == null || pn.Purchasable != item)
			{
				return;
			}
			// The listeners come off before the item is marked owned, so the wait ends once, on
			// success or error alike.
			removePurchaseListeners();
			asyncPurchasedItem = null;
			if (n.Type == PurchaseNotif.ON_ASYNCH_PURCHASE_RESULT)
			{
				onItemPurchased(item);
			}
			// The PurchaseNotif itself is re-dispatched, on error as well as on success, after
			// ownership has been set.
			DispatchNotif(n);
		}

		private void onItemPurchased(IShopItem item)
		{
			// purchasingItem brackets the IsOwned set, so a CHANGE handled during it is flagged as
			// a purchase in ON_ITEM_OWNED; it is cleared right after.
			purchasingItem = item;
			item.IsOwned = true;
			purchasingItem = null;
		}

		private void removePurchaseListeners()
		{
			// Used both when a pending purchase ends and from Destroy.
			purchaseManager.RemoveNotifListener(PurchaseNotif.ON_ASYNCH_PURCHASE_RESULT, onAsynchPurchase);
			purchaseManager.RemoveNotifListener(PurchaseNotif.ON_ASYNCH_PURCHASE_ERROR, onAsynchPurchase);
		}

		#endregion

		#region table getters for ItemsManager

		/// <summary>
		/// These tables are shared with ItemsManager. Each getter builds the data first and returns
		/// the live instance, not a copy; this one also recomputes the new items.
		/// </summary>
		public List<IShopItem> _______newItemsDto { get { initData(); updateNewItems(); return newItemsDto; } }
		public Dictionary<string, IShopItem> _______dItemsDtoById { get { initData(); return dItemsDtoById; } }
		public Dictionary<string, List<IShopItem>> _______dItemsDtoByCateg { get { initData(); return dItemsDtoByCateg; } }
		public Dictionary<int, List<IShopItem>> _______dItemsDtoByUnlockLevel { get { initData(); return dItemsDtoByUnlockLevel; } }
		public List<IShopItem> _______allItemsDto { get { initData(); return allItemsDto; } }
		public Dictionary<string, ItemDto> _______dItemsDtoByEncryptedId { get { initData(); return dItemsDtoByEncryptedId; } }
		public Dictionary<string, List<ItemDto>> _______dItemsDtoByFamily { get { initData(); return dItemsDtoByFamily; } }
		public List<List<ItemDto>> _______aSortedFamilies { get { initData(); return aSortedFamilies; } }
		public Dictionary<string, ShopCateg> _______dCategsById { get { initData(); return dCategsById; } }
		public List<ShopCateg> _______allCategs { get { initData(); return allCategs; } }

		#endregion

		#region internal

		/// <summary>
		/// Flags are tested one by one and the first failing test rejects the item, so combined
		/// flags must all hold; e.g. Owned | NOT_BOUGHT keeps nothing.
		/// </summary>
		protected virtual bool shouldKeepItem(IShopItem item, Filter filter)
		{
			if (has(filter, Filter.Owned) && !item.IsOwned) return false;
			if (has(filter, Filter.NOT_BOUGHT) && item.IsOwned) return false;
			if (has(filter, Filter.Unlocked_Owned) && (item.IsLocked || !item.IsOwned)) return false;
			if (has(filter, Filter.Unlocked_Unowned) && (item.IsLocked || item.IsOwned)) return false;
			if (has(filter, Filter.Locked_Unowned) && (!item.IsLocked || item.IsOwned)) return false;
			if (has(filter, Filter.NoGold) && item is ItemDto && ((ItemDto)item).IsGold) return false;
			if (has(filter, Filter.New) && !item.IsNew) return false;
			if (has(filter, Filter.ENABLED_IN_SHOP) && !IsVisibleInShop(item)) return false;
			// FOR_PLAY checks whether the price actually charged (the promo price when in promo)
			// is a GainLoss.
			if (has(filter, Filter.FOR_PLAY) && !(priceOf(item) is GainLoss)) return false;
			if (has(filter, Filter.FOR_BEST) && (!IsVisibleInShop(item) || item.IsLocked || item.IsOwned)) return false;
			if (has(filter, Filter.FILTER_SKIN) || has(filter, Filter.FILTER_POWERUP))
			{
				// This test is decided last and by type alone: FILTER_SKIN keeps a ShopPack and
				// drops an ItemDto, while both flags together keep either.
				return item is ItemDto ? has(filter, Filter.FILTER_POWERUP) : has(filter, Filter.FILTER_SKIN);
			}
			return true;
		}

		private void initData()
		{
			// Builds only once; later calls return at once.
			initData(false);
		}

		/// <summary>
		/// Builds the tables from DbManager's shop data. A reload updates the known items in place
		/// (references stay valid), adds new ones and rebuilds the indexes. Saved owned and
		/// unlocked states are applied to an item when it is first seen.
		/// </summary>
		protected virtual void initData(bool forceReload)
		{
			if (isDataInit && !forceReload)
			{
				return;
			}
			// The master tables are created only on the first load. A reload keeps them, so
			// existing items and categories are updated rather than replaced.
			if (allItems == null)
			{
				dItemsById = new Dictionary<string, IShopItem>();
				allItems = new List<IShopItem>();
				dCategsById = new Dictionary<string, ShopCateg>();
				allCategs = new List<ShopCateg>();
			}

			Hashtable db = dbManager.GetAllShopItems();

			// The data must hold "categs" and "items" as ArrayLists of Hashtables; the casts throw
			// otherwise.
			foreach (Hashtable htCateg in (ArrayList)db["categs"])
			{
				ShopCateg categ = new ShopCateg(htCateg);
				ShopCateg known;
				// A known category id takes the new values through UpdateWithCateg and keeps the
				// existing ShopCateg object. Entries absent from newer data stay in the tables.
				if (dCategsById.TryGetValue(categ.Id, out known))
				{
					known.UpdateWithCateg(categ);
				}
				else
				{
					dCategsById.Add(categ.Id, categ);
					allCategs.Add(categ);
				}
			}

			MobiState ms = mobiState;
			foreach (Hashtable htItem in (ArrayList)db["items"])
			{
				// Entries whose type is "pack" become ShopPack; everything else becomes ItemDto.
				IShopItem item = "pack".Equals(htItem["type"]) ? (IShopItem)new ShopPack(htItem) : new ItemDto(htItem);
				IShopItem known;
				if (dItemsById.TryGetValue(item.Id, out known))
				{
					// A reloaded item that is already known is updated in place and skipped, so
					// listeners and saved states are not applied twice.
					known.UpdateWithItem(item);
					continue;
				}
				if (ms.UnlockedItems.Contains(item.Id))
				{
					item.IsLocked = false;
				}
				// Saved ownership is applied only to ItemDto items, matching onItemChanged, which
				// saves owned ids only for ItemDto.
				if (item is ItemDto && ms.OwnedItems.Contains(item.Id))
				{
					item.IsOwned = true;
				}
				// Listeners are attached once per item, when it is first added; Destroy removes
				// them.
				item.AddNotifListener(Notif.CHANGE, onItemChanged);
				item.AddNotifListener(ShopItemNotif.ON_ITEM_NEW_CHANGED, onItemChanged);
				dItemsById.Add(item.Id, item);
				allItems.Add(item);
			}

			// The indexes are rebuilt from scratch after each load, because the categories, levels
			// or families of known items may have changed.
			buildIndexes();
			// This flag must be set before updateNewItems runs. updateNewItems calls
			// IsVisibleInShop, which reaches initData through GetShopCateg, and with the flag
			// still false that would start another load without end.
			isDataInit = true;
			updateNewItems();
		}

		private void buildIndexes()
		{
			dItemsByCateg = new Dictionary<string, List<IShopItem>>();
			dItemsByUnlockLevel = new Dictionary<int, List<IShopItem>>();
			dItemsDtoById = new Dictionary<string, IShopItem>();
			dItemsDtoByCateg = new Dictionary<string, List<IShopItem>>();
			dItemsDtoByUnlockLevel = new Dictionary<int, List<IShopItem>>();
			allItemsDto = new List<IShopItem>();
			dItemsDtoByEncryptedId = new Dictionary<string, ItemDto>();
			dItemsDtoByFamily = new Dictionary<string, List<ItemDto>>();

			foreach (IShopItem item in allItems)
			{
				addTo(dItemsByCateg, item.CategoryId, item);
				addTo(dItemsByUnlockLevel, item.UnlockingLevelIndex, item);

				ItemDto dto = item as ItemDto;
				if (dto == null)
				{
					continue;
				}
				// Ids are unique here because dItemsById already kept a single entry per id.
				dItemsDtoById.Add(dto.Id, dto);
				addTo(dItemsDtoByCateg, dto.CategoryId, dto);
				addTo(dItemsDtoByUnlockLevel, dto.UnlockingLevelIndex, dto);
				allItemsDto.Add(dto);
				if (!string.IsNullOrEmpty(dto.EncryptedId))
				{
					// The indexer is used rather than Add, so a repeated encrypted id overwrites
					// the earlier entry instead of throwing.
					dItemsDtoByEncryptedId[dto.EncryptedId] = dto;
				}
				if (dto.FamiliyId != null)
				{
					addTo(dItemsDtoByFamily, dto.FamiliyId, dto);
				}
			}

			// family members by unlocking level, the gold item last; families by their first level
			foreach (string familyId in dItemsDtoByFamily.Keys.ToList())
			{
				// OrderBy(IsGold) puts false first, so the gold item goes last; e.g. members at
				// levels 4 and 2 plus a gold one at level 1 become 2, 4, gold.
				dItemsDtoByFamily[familyId] = dItemsDtoByFamily[familyId]
					.OrderBy(d => d.IsGold).ThenBy(d => d.UnlockingLevelIndex).ToList();
			}
			// f[0] always exists because addTo creates a list only when adding to it. It is the
			// lowest-level non-gold member unless the family is all gold.
			aSortedFamilies = dItemsDtoByFamily.Values
				.OrderBy(f => f[0].UnlockingLevelIndex).ToList();
		}

		/// <summary>
		/// Creates the list for a new key, then appends, so no list in the table is ever empty.
		/// </summary>
		private static void addTo<K, T>(Dictionary<K, List<T>> table, K key, T item)
		{
			List<T> list;
			if (!table.TryGetValue(key, out list))
			{
				table.Add(key, list = new List<T>());
			}
			list.Add(item);
		}

		/// <summary>
		/// New items are the new, unlocked items visible in the shop.
		/// </summary>
		private void updateNewItems()
		{
			// Also runs after each load and on every new-flag change, so the list follows the
			// current states.
			_newItems = allItems.Where(i => i.IsNew && !i.IsLocked && IsVisibleInShop(i)).ToList();
			newItemsDto = _newItems.Where(i => i is ItemDto).ToList();
		}

		/// <summary>
		/// A change on an item is either its ownership (saved, ON_ITEM_OWNED here and on the
		/// scene, gold item of a completed family granted) or its unlocking (saved,
		/// ON_ITEM_UNLOCKED); a new-flag change is re-dispatched as ON_ITEM_NEW_CHANGED.
		/// </summary>
		private void onItemChanged(Notif n)
		{
			// Target is the item that raised the notification; both listened types arrive here.
			IShopItem item = (IShopItem)n.Target;

			if (n.Type == ShopItemNotif.ON_ITEM_NEW_CHANGED)
			{
				updateNewItems();
				DispatchNotif(new ShopItemNotif(ShopItemNotif.ON_ITEM_NEW_CHANGED) { Item = item });
				return;
			}

			// A change on an item that isn't owned is treated as a lock change. The id is saved
			// only when the item is now unlocked, but ON_ITEM_UNLOCKED goes out either way.
			if (!item.IsOwned)
			{
				if (!item.IsLocked)
				{
					mobiState.AddUnlockedItem(item.Id);
				}
				DispatchNotif(new ShopItemNotif(ShopItemNotif.ON_ITEM_UNLOCKED) { Item = item });
				return;
			}

			ItemDto dto = item as ItemDto;
			if (dto != null)
			{
				// Only ItemDto ownership is saved, so owned packs are not restored by initData.
				mobiState.AddOwnedItem(dto.Id);
			}
			// The second argument is true only when the change happened inside onItemPurchased.
			// The same notif goes to this manager's listeners and to the scene.
			ShopItemNotif owned = new ShopItemNotif(ShopItemNotif.ON_ITEM_OWNED, item == purchasingItem) { Item = item };
			DispatchNotif(owned);
			Scene.DispatchNotif(owned);

			if (dto == null)
			{
				return;
			}
			// A gold item ends here, so owning one never triggers another grant.
			if (dto.IsGold)
			{
				DispatchNotif(new ShopItemNotif(ShopItemNotif.ON_ITEM_GOLD_OWNED) { Item = dto });
				return;
			}
			// Owning a regular member may complete its family.
			grantGoldItemIfFamilyComplete(dto.FamiliyId);
		}

		private void grantGoldItemIfFamilyComplete(string familyId)
		{
			List<ItemDto> family;
			if (familyId == null || !dItemsDtoByFamily.TryGetValue(familyId, out family))
			{
				return;
			}
			ItemDto gold = family.FirstOrDefault(d => d.IsGold);
			// Nothing is granted when the family has no gold member, when the gold item is already
			// owned, or while any non-gold member is unowned.
			if (gold == null || gold.IsOwned || family.Any(d => !d.IsGold && !d.IsOwned))
			{
				return;
			}
			// Setting IsOwned here can bring the gold item back through onItemChanged, which then
			// sends ON_ITEM_GOLD_OWNED.
			gold.IsOwned = true;
		}

		private void onDbUpdate(Notif n)
		{
			StringNotif sn = n as StringNotif;
			// Only shop-type updates matter; updates for other DB types are ignored.
			if (sn == null || sn.TheString != DbManager.DB_TYPE_SHOP)
			{
				return;
			}
			// A forced reload updates items in place and rebuilds the indexes before ON_DB_UPDATE
			// goes out.
			initData(true);
			DispatchNotif(new Notif(ON_DB_UPDATE));
		}

		private static bool has(Filter filter, Filter flag)
		{
			// True only when every bit of flag is set in filter.
			return (filter & flag) == flag;
		}

		private static IPrice priceOf(IShopItem item)
		{
			return item.IsPromo ? item.PromoPrice : item.Price;
		}

		private static string itunesProductId(IPrice price)
		{
			InAppPurchasePrice inApp = price as InAppPurchasePrice;
			// The product id is read from the price's hashtable form under iTunesProductId; it is
			// null when absent or not a string.
			return inApp == null ? null : inApp.ToHashtable()["iTunesProductId"] as string;
		}

		private List<IShopItem> filterAndSort(List<IShopItem> items, Filter filter, Sorter sorter)
		{
			IEnumerable<IShopItem> kept = items.Where(i => shouldKeepItem(i, filter));
			// OrderBy(i => 0) gives a constant first key, so a ThenBy can always follow. LINQ
			// sorting is stable, so ties keep the input order. With New, new items (true) come
			// first.
			IOrderedEnumerable<IShopItem> sorted = has(sorter, Sorter.New)
				? kept.OrderByDescending(i => i.IsNew)
				: kept.OrderBy(i => 0);
			// Only one secondary key applies: Rarity, else BY_STARCOST, else Ranking; e.g. Rarity
			// | BY_STARCOST sorts by rarity alone.
			if (has(sorter, Sorter.Rarity))
			{
				sorted = sorted.ThenByDescending(i => i.RarityScore);
			}
			else if (has(sorter, Sorter.BY_STARCOST))
			{
				sorted = sorted.ThenBy(i => starCost(i));
			}
			else
			{
				sorted = sorted.ThenByDescending(i => i.Ranking);
			}
			return sorted.ToList();
		}

		private static bool has(Sorter sorter, Sorter flag)
		{
			return (sorter & flag) == flag;
		}

		/// <summary>
		/// The in-game currency amount of the price; other prices sort last.
		/// </summary>
		private static int starCost(IShopItem item)
		{
			GainLoss gl = priceOf(item) as GainLoss;
			// int.MaxValue puts prices that aren't GainLoss last in the ascending BY_STARCOST
			// order; e.g. costs of -50 and 20 sort as 20, then 50.
			return gl == null ? int.MaxValue : Math.Abs(gl.GainValueToInt);
		}

		/// <summary>
		/// Resolved through MainScene on each access, as are mobiState and purchaseManager.
		/// </summary>
		private DbManager dbManager
		{
			get { return MainScene.Scene.DbManager; }
		}

		protected MobiState mobiState
		{
			get { return MainScene.Scene.MobiManager.MobiState; }
		}

		private PurchaseManager purchaseManager
		{
			get { return MainScene.Scene.PurchaseManager; }
		}

		public override void Destroy()
		{
			// Only an instance built with ShopManagerActorID subscribed to DbManager in its
			// constructor.
			if (ActorID == ShopManagerActorID)
			{
				dbManager.RemoveNotifListener(DbManager.ON_DB_TYPE_UPDATE, onDbUpdate);
				removePurchaseListeners();
				if (allItems != null)
				{
					foreach (IShopItem item in allItems)
					{
						// These listeners were attached to each item in initData and are removed
						// here.
						item.RemoveNotifListener(Notif.CHANGE, onItemChanged);
						item.RemoveNotifListener(ShopItemNotif.ON_ITEM_NEW_CHANGED, onItemChanged);
					}
				}
			}
			base.Destroy();
		}

		#endregion
	}
}
