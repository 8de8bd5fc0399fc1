/*
 * Runs the shop screen: a wheel menu of categories above a scrolling list of the selected
 * category's items. InitializeUI builds the list, fetches items grouped by category, hands the
 * category ids to the wheel and selects the starting category from the screen parameters. Later
 * wheel moves, item ownership changes and parameter changes all go through loadData, which
 * refetches every item, falls back to the default category when needed, refills the list and sends
 * two analytics events. When the parameters name an item, the screen opens that item's category
 * and then its buy-details popup, waiting for any running state transition to end first.
 */
using System;
using System.Collections;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.shop.dto;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.shop.list;
using System.Collections.Generic;
using System.Linq;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.components.scrolls;
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.model.settings;
using com.nordevo.fw.unity.model;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.shop
{
    public class ShopUI : MobiMasterUI
    {
        //props
        private WheelContainer menu;
        /// <summary>
        /// Index last selected on the wheel. Starting at -100 makes the first updateMenu always
        /// select, since any real index is 0 or more.
        /// </summary>
        private int currentCatIntex = -100;

        private ShopList list;

        /// <summary>
        /// Category groups in the order the shop manager returns them. dItemsByCateg holds the same
        /// data keyed by id, and categories holds the ids in wheel order.
        /// </summary>
        private List<KeyValuePair<string, List<IShopItem>>> aItemsByCateg;
        private Dictionary<string, List<IShopItem>> dItemsByCateg;
        private List<string> categories;
        private string currentCategoryID;

        // params
        private ShopUIParam shopParam;

        static Dictionary<string, int> fq;

        //constructor
        public ShopUI() : base() { }

        //methods

        private ShopManager shopManager
        {
            get
            {
                return MainScene.Scene.ShopManager;
            }
        }

        private PurchaseManager purchasemanager
        {
            get
            {
                return MainScene.Scene.PurchaseManager;
            }
        }

        private void navChangeHandler(Notif n)
        {
            onNavChange();
        }

        /// <summary>
        /// Owned gold items and items hidden from the shop are ignored. Any other owned item
        /// reloads the current category so the list reflects the new ownership. This includes a
        /// shop item that is not an ItemDto.
        /// </summary>
        private void onItemOwned(Notif n)
        {
            DebugUtils.Channel("missionAlsarex").LogError("ShopUI onItemOwned");
            if (n is ShopItemNotif)
            {
                ShopItemNotif nsi = n as ShopItemNotif;
                if( nsi.Item is ItemDto) {
                    ItemDto itemdto = nsi.ItemDto;
                    if (itemdto.IsGold || !shopManager.IsVisibleInShop(nsi.Item)) {
                        return;
                    }
                }
                update();
            }
        }

        private void onNavChange()
        {
            // Turns the wheel position into a category index. C#'s % keeps the dividend's sign, so
            // negative results are wrapped by adding Count. Example with 4 categories: CurrentIdx
            // 0 gives -(-1 % 4) = 1, CurrentIdx 1 gives 0, and CurrentIdx 2 gives -1, wrapped to
            // 3.
            int idx = -((this.menu.CurrentIdx - 1)%this.menu.Count);
            if (idx < 0)
            {
                idx = this.menu.Count + idx;
            }
            string categoryID = this.menu.Categories[idx];
            loadData(categoryID);
        }

        private void loadData(string categoryID)
        {
            // A null or empty id means the default category.
            if (categoryID == string.Empty || categoryID == null) { categoryID = shopManager.GetDefaultShopCateg().Id; }
            DebugUtils.Channel("shopfbbugAlsarex").LogError("ShopUI loadData " + categoryID);
            DebugUtils.Channel("missionAlsarex").LogError("ShopUI loadData");

            // Items are refetched on every load, so ownership and visibility changes show up in
            // the list.
            updateShopItemsData();

            // An id that the fresh data no longer knows also falls back to the default. If even
            // that is missing, the list keeps its old contents.
            if ( ! dItemsByCateg.ContainsKey( categoryID ))
            {
                categoryID = shopManager.GetDefaultShopCateg().Id;
            }
            currentCategoryID = categoryID;
            if (dItemsByCateg.ContainsKey(currentCategoryID))
            {
                this.list.CreateNewList(dItemsByCateg[currentCategoryID], typeof(ShopListItemStats));
            }

            // One event is named after the category; the other is generic and carries the category
            // in its Categ field.
            String cateid_firstCharUp = StringUtils.FirstCharToUpper(currentCategoryID);

            AnalyticsNotif ntf_analytics = new AnalyticsNotif();
            ntf_analytics.InitSimpleEvent("ShopView" + cateid_firstCharUp);
            MainScene.Scene.DispatchNotif(ntf_analytics);

            Dictionary<string, string> eventInfo = new Dictionary<string, string>();
            eventInfo.Add("Categ", cateid_firstCharUp);
            ntf_analytics = new AnalyticsNotif();
            ntf_analytics.InitSimpleEvent( "ShopView", eventInfo);
            MainScene.Scene.DispatchNotif(ntf_analytics);
        }

        private void update()
        {
            MainAlsarex.Debug("update");
            loadData(currentCategoryID);
        }

        //----- OVERRIDES

        public override void InitializeUI()
        {
            DebugUtils.Channel("shopfbbugAlsarex").LogError("ShopUI InitializeUI MobiDisplay.Get( 610 ) " + MobiDisplay.Get(610));
            //verify
            if (shopParam == null)
            {
                // Without a prior SetParams, empty parameters are used so that updateMenu can
                // still read ShopCategId.
                shopParam = new ShopUIParam();
            }

            //list
            this.list = new ShopList();
            AddChild(this.list);

            // Must run before the menu is built, because the wheel takes its categories from this
            // data.
            updateShopItemsData();

            //menu
            this.menu = new WheelContainer( "shop" );
            this.menu.Y = MobiDisplay.Get(610);
            this.menu.AddNotifListener(Notif.CHANGE, navChangeHandler);
            this.menu.ForcedZValue = -900;
            this.menu.Categories = categories;
            AddChild(this.menu);

            // Removed again in Destroy.
            shopManager.AddNotifListener("ON_ITEM_OWNED", onItemOwned);

            //nav bar
            string prevState = MainScene.Scene.StatesManager.PrevState;
            // The back button leads to searchfight when the shop was reached from afterfight, and
            // to main from any other state.
            switch (prevState)
            {
                case "afterfight":
                    prevState = "searchfight";
                break;

                default:
                    prevState = "main";
                    break;
            }

            AddChild( new NavigationBar(true, prevState ) );

            // Set before updateMenu. SetParams acts on the open screen only once this is true.
            isInit = true;

            updateMenu();
        }

        /// <summary>
        /// Finds the wheel slot for the requested category, or for the default one when none is
        /// requested, and uses index 0 when the id is not among the categories. The wheel is moved
        /// only when the index changes, and it is given idx - 1.
        /// </summary>
        private void updateMenu()
        {
            int idx = 0;
            String categId = shopParam.ShopCategId;
            if (categId == null)
            {
                categId = shopManager.GetDefaultShopCateg().Id;

            }
            if (categories.Contains(categId))
            {
                idx = categories.IndexOf(categId);
            }

            if (idx != currentCatIntex)
            {
                currentCatIntex = idx;
                this.menu.SelectIdx(currentCatIntex - 1);
            }
        }

        private void updateShopItemsData()
        {
            aItemsByCateg = shopManager.GetItemsByCateg(ShopManager.Filter.FILTER_SKIN | ShopManager.Filter.FILTER_POWERUP, ShopManager.Sorter.SORT_RANK, false, false);
            dItemsByCateg = new Dictionary<string,List<IShopItem>>();

            // Categories seen before stay even when the new data lacks them, now with an empty
            // item list, so a category never vanishes while the screen is open. New ids keep the
            // manager's order, and leftover old ids are appended after them.
            List<String> catIds_old = new List<string>();
            if (categories != null)
            {
                catIds_old.AddRange(categories);

            }

            categories = new List<string>();

            foreach (KeyValuePair<string, List<IShopItem>> pair in aItemsByCateg)
            {
                categories.Add(pair.Key);
                dItemsByCateg.Add(pair.Key, pair.Value);
            }
            foreach (string id in catIds_old)
            {
                if (!categories.Contains(id))
                {
                    categories.Add(id);
                    dItemsByCateg.Add(id, new List<IShopItem>());
                }
            }
        }

        public override void SetParams(object param)
        {
            // Any argument that is not a ShopUIParam, null included, resets to empty parameters.
            shopParam = new ShopUIParam();
            if (param is ShopUIParam)
            {
                shopParam = (ShopUIParam)param;
            }

            if (isInit && shopParam != null)
            {
                // An item id takes precedence: it opens the item's category and its details popup.
                if (shopParam.ItemId != null)
                {
                    focusOnItem(shopParam.ItemId);
                    updateMenu();
                }
                else if (shopParam.ShopCategId != null && (currentCategoryID != shopParam.ShopCategId && shopManager.GetAllShopCategsVisibleInShop().Contains(shopManager.GetShopCateg(shopParam.ShopCategId))))
                {
                    // Only a visible category that differs from the one shown gets loaded. Any
                    // other category leaves the list unchanged.
                    loadData(shopParam.ShopCategId);
                    updateMenu();
                }
            }
        }

        /// <summary>
        /// Loads the item's category if the item is visible in the shop, otherwise the default
        /// category. It then opens the item's buy-details popup, set to return to the shop on
        /// close, and sends a Focus analytics event.
        /// </summary>
        private void focusOnItem(string itemId)
        {
            DebugUtils.Channel("missionAlsarex").LogError("ShopUI focusOnItem");
            IShopItem si = MainScene.Scene.ShopManager.GetItem(itemId);
            if (MainScene.Scene.ShopManager.IsVisibleInShop(si))
            {
                loadData(si.CategoryId);
            }
            else
            {
                // load the default shopCateg
                loadData(string.Empty);
            }

            PopupBuyDetailsParam p = new PopupBuyDetailsParam();
            p.ItemId = itemId;
            p.AfterCloseStateId = "shop";

            MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupbuydetails", p));
            MainScene.Scene.DispatchNotif( new AnalyticsItemDetailsNotif("Focus", itemId) );
        }

        public override void Destroy()
        {
            shopManager.RemoveNotifListener("ON_ITEM_OWNED", onItemOwned);
            // Also drops a deferred focus listener that never fired.
            MainScene.Scene.StatesManager.RemoveNotifListener("onEndStateOpen", onEndStateOpenedFocusItem);
            base.Destroy();
        }

        protected override void setOpened(Notif ntf)
        {
            base.setOpened(ntf);
            // While a state transition is still running, the focus waits for onEndStateOpen,
            // because focusOnItem itself requests a state change.
            if (this.shopParam.ItemId != null)
            {
                if (MainScene.Scene.StatesManager.IsRunning)
                {
                    MainScene.Scene.StatesManager.AddNotifListener("onEndStateOpen", onEndStateOpenedFocusItem);
                }
                else
                {
                    focusOnItem(this.shopParam.ItemId);
                }
            }
        }

        private void onEndStateOpenedFocusItem(Notif n)
        {
            DebugUtils.Channel("missionAlsarex").LogError("ShopUI onEndStateOpenedFocusItem");
            // Unsubscribes first, so the focus happens once per opening.
            MainScene.Scene.StatesManager.RemoveNotifListener("onEndStateOpen", onEndStateOpenedFocusItem);
            focusOnItem(this.shopParam.ItemId);
        }
    }

    public class ShopUIParam : MMUIParam
    {
        private string shopCategId;
        public string ShopCategId 
        {
            get
            {
                // When an item is set, the category always comes from that item and any stored
                // category is ignored. GetItem must find the id.
                if (ItemId != null)
                {
                    return MainScene.Scene.ShopManager.GetItem(ItemId).CategoryId;
                }
                return shopCategId;
            }
            set
            {
                shopCategId = value;
            }
        }

        private string itemId;
        public string ItemId
        {
            get
            {
                return itemId;
            }
            set
            {
                this.itemId = value;
            }
        }

        public ShopUIParam() : base() { }

        public ShopUIParam(string json) { FromJson(json); }

        public ShopUIParam(Hashtable ht) { FromHashtable(ht); }

        public override Hashtable ToHashtable()
        {
            Hashtable ht = new Hashtable();
            // Writes the effective category, which is the item's category whenever ItemId is set.
            ht.Add("ShopCategId", this.ShopCategId);
            ht.Add( "ItemId", this.ItemId );
            return ht;
        }

        public override bool FromHashtable(Hashtable ht)
        {
            if (ht != null)
            {
                // A missing key reads as null and leaves that field unset. The method returns
                // false only for a null table.
                this.ShopCategId = (string)ht["ShopCategId"];
                this.ItemId = (string)ht["ItemId"];

                return true;
            }

            return false;
        }
    }
}
