/*
 * Presents the catalogue of the scene-wide shop manager as ItemDto objects and adds item-specific
 * queries on top. initData takes this model's item and category collections from
 * MainScene.Scene.ShopManager. That manager's notifications drive reloads, new-item tracking and a
 * queue of won gold items awaiting a prompt. The base query methods are hidden by versions that
 * cast their results to ItemDto, and purchases are forwarded to the scene manager. Random picks
 * work in tiers, category by category: unlocked unowned items first, then locked or owned items if
 * the caller allows. Each tier is cut by a rarity threshold before a uniform random choice.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.item.dto;

namespace com.nordevo.project.phonefight.model.item {

    public class ItemsManager : ShopManager {

        public const string ItemsManagerActorID = "ItemsManager";

        /// <summary>
        /// Subscribes to the scene manager, not to this instance: gold wins are queued by
        /// onGoldItemWon, and database updates trigger a forced reload in onDbUpdate.
        /// </summary>
        public ItemsManager(string sceneID)
            : base(ItemsManagerActorID, sceneID) {

            shopManager.AddNotifListener("ON_ITEM_GOLD_OWNED", onGoldItemWon);

            shopManager.AddNotifListener(ON_DB_UPDATE, onDbUpdate);
        }

        /// <summary>
        /// Never returns null: an id the base lookup does not find yields one shared
        /// ItemDtoUnknownDefault, created on the first miss and reused afterwards.
        /// </summary>
        public new ItemDto GetItem(string itemId) {
            ItemDto res = (ItemDto)base.GetItem(itemId);
            if (res == null) {
                if (itemUnknownDefault == null) {
                    itemUnknownDefault = new ItemDtoUnknownDefault();
                }
                return itemUnknownDefault;
            }
            return res;
        }

        /// <summary>
        /// Each wrapper below builds a new List&lt;ItemDto&gt; from the base result, so changes to
        /// it do not touch the base list; Cast throws InvalidCastException at the first element
        /// that is not an ItemDto.
        /// </summary>
        public new List<ItemDto> GetAllItems() {
            return new List<ItemDto>(base.GetAllItems().Cast<ItemDto>());
        }

        public new List<ItemDto> GetItems(ShopManager.Filter filter) {
            return new List<ItemDto>(base.GetItems(filter).Cast<ItemDto>());
        }

        public new List<ItemDto> GetItems(ShopManager.Sorter sorter) {
            return new List<ItemDto>(base.GetItems(sorter).Cast<ItemDto>());
        }

        public new List<ItemDto> GetItems(ShopManager.Filter filter, Sorter sorter) {
            return new List<ItemDto>(base.GetItems(filter, sorter).Cast<ItemDto>());
        }

        public new List<ItemDto> GetItemsForCateg(string categId) {
            return new List<ItemDto>(base.GetItemsForCateg(categId).Cast<ItemDto>());
        }

        public new List<ItemDto> GetItemsForCateg(string categId, ShopManager.Filter filter) {
            return new List<ItemDto>(base.GetItemsForCateg(categId, filter).Cast<ItemDto>());
        }

        public new List<ItemDto> GetItemsForCateg(string categId, ShopManager.Sorter sorter) {
            return new List<ItemDto>(base.GetItemsForCateg(categId, sorter).Cast<ItemDto>());
        }

        public new List<ItemDto> GetItemsForCateg(string categId, ShopManager.Filter filter, ShopManager.Sorter sorter) {
            return new List<ItemDto>(base.GetItemsForCateg(categId, filter, sorter).Cast<ItemDto>());
        }

        /// <summary>
        /// Unlike the plain wrappers, passes a null base result through as null instead of wrapping
        /// it.
        /// </summary>
        public new List<ItemDto> GetItemsUnlockedAtLevelIndex(int levelIndex, ShopManager.Filter filter, Sorter sorter) {
            List<IShopItem> res = base.GetItemsUnlockedAtLevelIndex(levelIndex, filter, sorter);
            if (res == null) {
                return null;
            }
            return new List<ItemDto>(res.Cast<ItemDto>());
        }

        /// <summary>
        /// Purchases go to the scene's ShopManager rather than to this instance's base
        /// implementation, and its int result is returned as is.
        /// </summary>
        public override int PurchaseItem(IShopItem item) {
            return shopManager.PurchaseItem(item);
        }

        public override int PurchaseItem(string itemId) {
            return shopManager.PurchaseItem(itemId);
        }

        /// <summary>
        /// Returns the first item flagged IsGold in the family's list order, or null when the
        /// family has none.
        /// </summary>
        public ItemDto GetGoldItemForFamily(string family) {
            List<ItemDto> familyItems = GetItemsForFamily(family);
            foreach (ItemDto item in familyItems)  {
                if (item.IsGold) {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// False both when the family has no gold item and when its gold item is not owned.
        /// </summary>
        public bool IsGoldItemOwnedForFamily(string family) {
            ItemDto goldItem = GetGoldItemForFamily(family);
            if (goldItem == null) {
                return false;
            }
            return goldItem.IsOwned;
        }

        /** GOLD ITEM NOTIFS **/

        private List<string> wonGoldItemsToPrompt = new List<string>();
        /// <summary>
        /// Won gold item ids form a first-in queue without duplicates. NextWonGoldItemToPrompt only
        /// peeks at the head, and a caller must pass that id to ReleaseWonGoldItemToPrompt to move
        /// on to the next one.
        /// </summary>
        public bool HasWonGoldItemToPrompt {
            get                                 { return wonGoldItemsToPrompt.Count > 0; }
        }
        public ItemDto NextWonGoldItemToPrompt {
            get {
                if (!HasWonGoldItemToPrompt) {
                    return null;
                }
                
                string nextItemId = wonGoldItemsToPrompt[0];
                if (nextItemId == null) {
                    return null;
                }
                // An id with no catalogue entry still yields the ItemDtoUnknownDefault through
                // GetItem.
                return GetItem(nextItemId);
            }
        }
        public bool ReleaseWonGoldItemToPrompt(string goldItemId) {
            int index = wonGoldItemsToPrompt.IndexOf(goldItemId);
            if (index < 0) {
                return false;
            }
            wonGoldItemsToPrompt.RemoveAt(index);
            return true;
        }
        
        /// <summary>
        /// The notification must be a ShopItemNotif, or the cast throws. A repeated win of the same
        /// item is queued once, but the notification is forwarded every time, first to this model's
        /// listeners and then to the whole scene.
        /// </summary>
        private void onGoldItemWon(Notif n) {
            ShopItemNotif shopItemNotif = (ShopItemNotif)n;
            ItemDto wonGoldItemToPrompt = shopItemNotif.ItemDto;
            if (!wonGoldItemsToPrompt.Contains(wonGoldItemToPrompt.Id)) {
                wonGoldItemsToPrompt.Add(wonGoldItemToPrompt.Id);
            }
            DispatchNotif(shopItemNotif);
            Scene.DispatchNotif(shopItemNotif);
        }


        /** RANDOM ACCESS **/

        private ItemDto getRandomItemInUnlockedAndUnowned(bool findOwnedItemIfNeeded, List<ItemDto> toExcludeFromResult, string categId, int forcedChance) {
            // A null categId searches every category. The rarity-sorted list is reversed before
            // selection, and getRandomItemInSelection depends on that order when it cuts the list
            // at the rarity threshold.
            List<ItemDto> sortedListToRandomize = categId == null ?
                GetItems(Filter.Unlocked_Unowned, Sorter.Rarity) :
                GetItemsForCateg(categId, Filter.Unlocked_Unowned, Sorter.Rarity);
            sortedListToRandomize.Reverse();

            ItemDto res = getRandomItemInSelection(sortedListToRandomize, toExcludeFromResult, forcedChance);
            // Only when no unlocked unowned item passes the threshold and the caller allows it,
            // the same search is repeated over unlocked items already owned.
            if (res == null && findOwnedItemIfNeeded) {
                sortedListToRandomize = categId == null ? 
                    GetItems(Filter.Unlocked_Owned, Sorter.Rarity) :
                    GetItemsForCateg(categId, Filter.Unlocked_Owned, Sorter.Rarity);
                sortedListToRandomize.Reverse();
                
                res = getRandomItemInSelection(sortedListToRandomize, toExcludeFromResult, forcedChance);
            }
            return res;
        }

        /// <summary>
        /// Same two-step search as above over different filters: locked unowned items first, then,
        /// if allowed, every item the NoGold filter keeps.
        /// </summary>
        private ItemDto getRandomItemUnowned(bool findOwnedItemIfNeeded, List<ItemDto> toExcludeFromResult, string categId, int forcedChance) {
            List<ItemDto> sortedListToRandomize = categId == null ?
                GetItems(Filter.Locked_Unowned, Sorter.Rarity) :
                GetItemsForCateg(categId, Filter.Locked_Unowned, Sorter.Rarity);
            sortedListToRandomize.Reverse();
            
            ItemDto res = getRandomItemInSelection(sortedListToRandomize, toExcludeFromResult, forcedChance);
            if (res == null && findOwnedItemIfNeeded) {
                sortedListToRandomize = categId == null ?
                    GetItems(Filter.NoGold, Sorter.Rarity) :
                    GetItemsForCateg(categId, Filter.NoGold, Sorter.Rarity);
                sortedListToRandomize.Reverse();
                
                res = getRandomItemInSelection(sortedListToRandomize, toExcludeFromResult, forcedChance);
            }
            return res;
        }
        
        public void SetLastItemPurchaseDateNow() {
            // Purchase timing is counted in playing days, not calendar time: the current
            // TotalPlayingDaysNum is stored in player preferences and saved at once.
            int playingDaysNum = MainScene.Scene.AssiduityManager.TotalPlayingDaysNum;
            Scene.PPHelper.SetInt("MIL_MM_LAST_ITEM_PURCHASE", playingDaysNum);
            Scene.PPHelper.Save();
        }

        public int GetPlayingDaysNumWithoutItemPruchase() {
            int playingDaysNum = MainScene.Scene.AssiduityManager.TotalPlayingDaysNum;
            // With no purchase stored the key reads 0, so the result is the total playing days.
            // For example, 12 playing days with a purchase stored at day 9 gives 3.
            int lastPurchaseDaysNum = Scene.PPHelper.GetInt("MIL_MM_LAST_ITEM_PURCHASE", 0);
            return playingDaysNum - lastPurchaseDaysNum;
        }

        public ItemDto GetRandomItemOfTheDay() {
            // Uses a fixed chance of 1000 instead of the player's TryLuck, and never falls back to
            // owned items.
            return GetGainRandomItem(false, null, 1000);
        }

        public ItemDto GetRandomItemVisibleInShop(List<ItemDto> toExcludeFromResult) {
            return GetRandomItemVisibleInShop(false, toExcludeFromResult);
        }

        public ItemDto GetRandomItemVisibleInShop(bool findLockedIfNeeded, List<ItemDto> toExcludeFromResult) {
            // Unlike the gain and pack searches, this pools the items of every visible category
            // into one list and picks uniformly, with no rarity threshold and no preference
            // between categories.
            List<ShopCateg> gainSortedCategs = GetAllShopCategsVisibleInShop();

            // first attempt with unlocked items
            List<ItemDto> listToRandom = new List<ItemDto>();
            List<ItemDto> itemsForCateg;
            foreach (var categ in gainSortedCategs) {
                itemsForCateg = GetItemsForCateg(categ.Id, Filter.Unlocked_Unowned);
                foreach (var itemForCateg in itemsForCateg) {
                    if (toExcludeFromResult == null || !toExcludeFromResult.Contains(itemForCateg)) {
                        listToRandom.Add(itemForCateg);
                    }
                }
            }

            // second attempt with locked items
            if (listToRandom.Count == 0 && findLockedIfNeeded) {
                foreach (var categ in gainSortedCategs) {
                    itemsForCateg = GetItemsForCateg(categ.Id, Filter.Locked_Unowned);
                    foreach (var itemForCateg in itemsForCateg) {
                        if (toExcludeFromResult == null || !toExcludeFromResult.Contains(itemForCateg)) {
                            listToRandom.Add(itemForCateg);
                        }
                    }
                }
            }

            // third attempt with owned items
            if (listToRandom.Count == 0) {
                // Owned unlocked items form the last tier and are tried whatever the flag; locked
                // owned items are never pooled.
                foreach (var categ in gainSortedCategs) {
                    itemsForCateg = GetItemsForCateg(categ.Id, Filter.Unlocked_Owned);
                    foreach (var itemForCateg in itemsForCateg) {
                        if (toExcludeFromResult == null || !toExcludeFromResult.Contains(itemForCateg)) {
                            listToRandom.Add(itemForCateg);
                        }
                    }
                }
            }

            // random select
            Random r = new Random();
            // Next(0) returns 0, so an empty pool fails the bounds check below and yields null
            // instead of an index error.
            int index = r.Next(listToRandom.Count);
            if (listToRandom.Count <= index) {
                return null;
            }
            return listToRandom[index];
        }

        public List<ItemDto> GetBestVisibleUnlockedUnownedItems() {
            List<IShopItem> res = base.GetBestVisibleUnlockedUnownedItems();
            if (res == null) {
                return null;
            }
            return new List<ItemDto>(res.Cast<ItemDto>());
        }
        public List<ItemDto> GetBestVisibleUnlockedUnownedItems(bool onlyPromoItems, bool onlyPacks, int particularUnlockingLevelIndex) {
            List<IShopItem> res = base.GetBestVisibleUnlockedUnownedItems(onlyPromoItems, onlyPacks, particularUnlockingLevelIndex);
            if (res == null) {
                return null;
            }
            return new List<ItemDto>(res.Cast<ItemDto>());
        }

        public ItemDto GetGainRandomItem(bool findOwnedItemIfNeeded, List<ItemDto> toExcludeFromResult) {
            return GetGainRandomItem(findOwnedItemIfNeeded, toExcludeFromResult, -1);
        }

        /// <summary>
        /// A forcedChance of zero or less, like the -1 passed above, makes selection use
        /// mobiState.TryLuck as the threshold.
        /// </summary>
        public ItemDto GetGainRandomItem(bool findOwnedItemIfNeeded, List<ItemDto> toExcludeFromResult, int forcedChance) {
            return getRandomItemInSortedCategs(findOwnedItemIfNeeded, toExcludeFromResult, GetSortedCategWithValidGainScore(), forcedChance);
        }

        public ItemDto GetPackRandomItem() {
            return GetPackRandomItem(false, null);
        }
        public ItemDto GetPackRandomItem(List<ItemDto> toExcludeFromResult) {
            return GetPackRandomItem(false, toExcludeFromResult);
        }
        public  ItemDto GetPackRandomItem(bool findOwnedItemIfNeeded, List<ItemDto> toExcludeFromResult) {
            return GetPackRandomItem(findOwnedItemIfNeeded, toExcludeFromResult, 1000);
        }
        /// <summary>
        /// Pack picks enable the locked-item tier, and if every tier fails they fall back to any
        /// visible item. That fallback passes no exclusion list, so it can return an item the
        /// caller asked to exclude.
        /// </summary>
        public ItemDto GetPackRandomItem(bool findOwnedItemIfNeeded, List<ItemDto> toExcludeFromResult, int forcedChance) {
            ItemDto res = getRandomItemInSortedCategs(true, findOwnedItemIfNeeded, toExcludeFromResult, GetSortedCategWithValidPackScore(), forcedChance);
            if (res == null) {
                res = GetRandomItemVisibleInShop(true, null);
            }
            return res;
        }

        /// <summary>
        /// Adds the locked unowned counts of the pack-score categories, then those of the
        /// visible-in-shop categories, so a category in both lists counts twice. For example,
        /// category A with 4 such items in both lists and B with 2 only in the visible list gives 4
        /// + 6 = 10.
        /// </summary>
        public int GetPackItemsAvailableNum() {
            int itemNum = 0;

            List<ShopCateg> gainSortedCategs = GetSortedCategWithValidPackScore();
            List<ItemDto> itemsForCateg;
            foreach (var categ in gainSortedCategs) {
                itemsForCateg = GetItemsForCateg(categ.Id, Filter.Locked_Unowned);
                if (itemsForCateg == null) {
                    continue;
                }
                itemNum += itemsForCateg.Count;
            }
            gainSortedCategs = GetAllShopCategsVisibleInShop();
            foreach (var categ in gainSortedCategs) {
                itemsForCateg = GetItemsForCateg(categ.Id, Filter.Locked_Unowned);
                if (itemsForCateg == null) {
                    continue;
                }
                itemNum += itemsForCateg.Count;
            }
            return itemNum;
        }

        private ItemDto getRandomItemInSortedCategs(bool findOwnedItemIfNeeded, List<ItemDto> toExcludeFromResult, List<ShopCateg> categs, int forcedChance) {
            return getRandomItemInSortedCategs(false, findOwnedItemIfNeeded, toExcludeFromResult, categs, forcedChance);
        }

        /// <summary>
        /// Tiers run in order, and each tier stops at the first category in the given list order
        /// that yields an item. First come unlocked unowned items, then locked unowned ones when
        /// findLockedItemIfNeeded is set. Last, the unlocked search runs again with its owned
        /// fallback when findOwnedItemIfNeeded is set. With both flags false, only the first tier
        /// runs.
        /// </summary>
        private ItemDto getRandomItemInSortedCategs(bool findLockedItemIfNeeded, bool findOwnedItemIfNeeded, List<ItemDto> toExcludeFromResult, List<ShopCateg> categs, int forcedChance) {
            ItemDto res = null;
            
            // first attempt with unlocked items
            foreach (ShopCateg shopCateg in categs) {
                res = getRandomItemInUnlockedAndUnowned(false, toExcludeFromResult, shopCateg.Id, forcedChance);
                if (res != null) {
                    break;
                }
            }
            if (!findLockedItemIfNeeded && !findOwnedItemIfNeeded) {
                return res;
            }
            if (res != null) {
                return res;
            }
            
            // second attempt with locked items
            if (findLockedItemIfNeeded) {
                foreach (ShopCateg shopCateg in categs) {
                    res = getRandomItemUnowned(false, toExcludeFromResult, shopCateg.Id, forcedChance);
                    if (res != null) {
                        break;
                    }
                }
            }
            if (!findOwnedItemIfNeeded) {
                return res;
            }
            if (res != null) {
                return res;
            }
            
            // third attempt with owned items
            foreach (ShopCateg shopCateg in categs) {
                // Since findOwnedItemIfNeeded is true here, each category falls back to its owned
                // unlocked items, so an earlier category in the list wins even if it offers only
                // owned items.
                res = getRandomItemInUnlockedAndUnowned(findOwnedItemIfNeeded, toExcludeFromResult, shopCateg.Id, forcedChance);
                if (res != null) {
                    break;
                }
            }
            return res;
        }
        
        /// <summary>
        /// Removes excluded items from sortedSelection itself, so callers pass a freshly built
        /// list.
        /// </summary>
        private ItemDto getRandomItemInSelection(List<ItemDto> sortedSelection, List<ItemDto> toExcludeFromResult, int forcedChance) {
            // remove excluded items from sortedSelection
            if (toExcludeFromResult != null) {
                foreach (ItemDto itemToExcludeFromResult in toExcludeFromResult) {
                    if (sortedSelection.Contains(itemToExcludeFromResult)) {
                        sortedSelection.Remove(itemToExcludeFromResult);
                    }
                }
            }
            // get item
            int chanceToFindItem = forcedChance > 0 ? forcedChance : mobiState.TryLuck;
            int selecrtionCounter = sortedSelection.Count;
            int itemScore = chanceToFindItem + 1;
            // Scans from the end for the last item whose RarityScore does not exceed the chance;
            // the range below keeps everything from index 0 through that item. For example, with
            // chance 1000 and scores [5, 50, 500, 2000], 2000 is skipped, 500 stops the scan, and
            // one of the first three is chosen. An empty list, or one with no score within the
            // chance, returns null.
            while (selecrtionCounter > 0 && itemScore > chanceToFindItem) {
                itemScore = sortedSelection[--selecrtionCounter].RarityScore;
            }
            if (itemScore > chanceToFindItem) {
                return null;
            }
            
            // select one random in selected list
            List<ItemDto> selectionInRange = sortedSelection.GetRange(0, selecrtionCounter + 1);
            Random r = new Random();
            selecrtionCounter = r.Next(selectionInRange.Count);
            if (selectionInRange.Count <= selecrtionCounter) {
                return null;
            }
            return selectionInRange[selecrtionCounter];
        }

        /** INTERNAL **/

        protected override bool shouldKeepItem(IShopItem item, Filter filter) {
            // Any item that is not an ItemDto is rejected whatever the filter; other items follow
            // the base rule.
            if (!(item is ItemDto)) {
                return false;
            }
            return base.shouldKeepItem(item, filter);
        }

        private ItemDtoUnknownDefault itemUnknownDefault;

        private void onDbUpdate(Notif n) {
            // Forces a reload so the collections are taken again from the scene manager, then
            // re-dispatches ON_DB_UPDATE to this model's own listeners.
            initData(true);                                                                   // also has checkNewItemDtos 
            DispatchNotif(new Notif(ON_DB_UPDATE));
        }
        
        private void checkNewItemDtos(Notif n) {
            // Refreshes the new-item list from the scene manager; it runs during initData and
            // whenever that manager sends ON_ITEM_NEW_CHANGED.
            _newItems = shopManager._______newItemsDto;
        }

        /// <summary>
        /// Runs once unless forceReload is set. Instead of loading data itself, it takes each item
        /// and category collection from the matching field of the scene's ShopManager.
        /// </summary>
        protected override void initData(bool forceReload) {
            if (isDataInit && !forceReload) {
                return;
            }

            dItemsById = shopManager._______dItemsDtoById;
            dItemsByCateg = shopManager._______dItemsDtoByCateg;
            dItemsByUnlockLevel = shopManager._______dItemsDtoByUnlockLevel;
            allItems = shopManager._______allItemsDto;
            checkNewItemDtos(null);

            dItemsDtoByEncryptedId = shopManager._______dItemsDtoByEncryptedId;
            dItemsDtoByFamily = shopManager._______dItemsDtoByFamily;
            
            aSortedFamilies = shopManager._______aSortedFamilies;
            
            dCategsById = shopManager._______dCategsById;
            allCategs = shopManager._______allCategs;

            shopManager.AddNotifListener("ON_ITEM_NEW_CHANGED", checkNewItemDtos);
            
            isDataInit = true;
        }

        /// <summary>
        /// Resolved on every access from MainScene.Scene, so it is the scene's manager and not this
        /// instance, even though ItemsManager is itself a ShopManager.
        /// </summary>
        private ShopManager shopManager {
            get                                 { return MainScene.Scene.ShopManager; }
        }
    }
}
