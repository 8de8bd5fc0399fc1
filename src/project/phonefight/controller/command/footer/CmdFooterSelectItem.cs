/*
 * Chooses the single item a shop footer displays and stores it in the footer's __________calcItem.
 * The footer type selects an ordered fallback list of strategies, which are tried front to back
 * until one reports success. Every list ends with Owned, whose filler returns true whatever item
 * it receives, so a shop footer always gets a selection. The Best, PromoItem and PromoIap
 * strategies randomly pick one entry from at most the first 15 results of their query. PromoShop
 * flips a coin to choose the order in which it tries PromoIap and PromoItem. Footers that are not
 * shop footers make Execute return false.
 */
using System;
using System.Collections.Generic;

using com.nordevo.fw.unity;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.controller.command.impl;

using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.model;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.model.purchase.helpers;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.settings;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.fights;
using com.nordevo.project.phonefight.model.footer;
using com.nordevo.project.phonefight.model.footer.impl;

namespace com.nordevo.project.phonefight.controller.command.footer
{
    public class CmdFooterSelectItem : com.nordevo.fw.unity.controller.command.impl.Command
    {
        /// <summary>
        /// Footer strategies; each one maps to a fill method in the switch in Execute.
        /// </summary>
        enum PushType
        {
            Owned,
            Best,
            PromoItem,
            PromoIap,
            PromoShop
        }
		#region attributs
		
		#endregion
		
		#region ctor & methods
		public CmdFooterSelectItem() : base( )
		{
		}

        public override bool Execute(Notif n)
        {
            if (!(n is FooterDataNotif))
            {
                return false;
            }

            base.Execute(n);

            FooterData fD = ((FooterDataNotif)n).FooterData;
            // Only AbstractFooterShop footers carry a selectable item, so other footer data
            // returns false after base.Execute.
            if (!(fD is AbstractFooterShop))
            {
                return false;
            }

            AbstractFooterShop fDS = (AbstractFooterShop)fD;

            List<PushType> seq;
            // For example, an ITEM_PROMO footer tries a promo item, then a best item, then any
            // owned-mode item; footer types not listed here start directly with Best.
            if (fDS.FooterType == FooterType.ITEM_PROMO)
            {
                seq = new List<PushType>()
                {
                    PushType.PromoItem,
                    PushType.Best,
                    PushType.Owned
                };
            }
            else if (fDS.FooterType == FooterType.IAP_PROMO)
            {
                seq = new List<PushType>()
                {
                    PushType.PromoIap,
                    PushType.PromoItem,
                    PushType.Best,
                    PushType.Owned
                };
            }
            else if (fDS.FooterType == FooterType.SHOP_PROMO)
            {
                seq = new List<PushType>()
                {
                    PushType.PromoShop,
                    PushType.Best,
                    PushType.Owned
                };
            }
            else
            {
                seq = new List<PushType>()
                {
                    PushType.Best,
                    PushType.Owned
                };
            }


            // startSeqInd starts at 0 and advances once per pass, so it always equals s and the
            // list is walked in order without wrapping.
            for (int s = 0, startSeqInd = 0; s < seq.Count; ++s)
            {
                DebugMM.BEN.LogError("footer test num = " + s);
                PushType sPush = seq[startSeqInd];

                switch (sPush)
                {
                    case PushType.Owned:

                        if (fillFooterOwned(fDS))
                        {
                            return true;
                        }

                        break;
                    case PushType.Best:

                        if (fillFooterBest(fDS))
                        {
                            return true;
                        }

                        break;
                    case PushType.PromoItem:

                        if (fillFooterPromoItem(fDS))
                        {
                            return true;
                        }

                        break;
                    case PushType.PromoIap:

                        if (fillFooterPromoIap(fDS))
                        {
                            return true;
                        }

                        break;
                    case PushType.PromoShop:

                        if (fillFooterPromoShop(fDS))
                        {
                            return true;
                        }

                        break;
                }

                startSeqInd = (startSeqInd + 1) % seq.Count;
            }

            return false;
        }

        /// <summary>
        /// Returns true without checking the result, which makes Owned the final fallback.
        /// </summary>
        private bool fillFooterOwned(AbstractFooterShop footerData)
        {
            footerData.__________calcItem = mItems.GetRandomItemVisibleInShop(true, null);
            
            return true;
        }

        private bool fillFooterBest(AbstractFooterShop footerData)
        {
            List<ItemDto> dtos = mItems.GetBestVisibleUnlockedUnownedItems();

            if (dtos == null || dtos.Count < 1)
            {
                return false;
            }

            System.Random rnd = new System.Random();
            // Knuth shuffle algorithm :: courtesy of Wikipedia :)
            int nBestShownInFight = System.Math.Min(dtos.Count, 15);
            while (nBestShownInFight > 1)
            {
                nBestShownInFight--;
                int k = rnd.Next(nBestShownInFight + 1);
                ItemDto value = dtos[k];
                dtos[k] = dtos[nBestShownInFight];
                dtos[nBestShownInFight] = value;
            }

            footerData.__________calcItem = dtos[0];

            return true;
        }

        private bool fillFooterPromoItem(AbstractFooterShop footerData)
        {
            // Same pick as fillFooterBest, but with a different query (true, false, -1).
            List<ItemDto> dtos = mItems.GetBestVisibleUnlockedUnownedItems(true, false, -1);

            if (dtos == null || dtos.Count < 1)
            {
                return false;
            }

            System.Random rnd = new System.Random();
            // Knuth shuffle algorithm :: courtesy of Wikipedia :)
            int nBestShownInFight = System.Math.Min(dtos.Count, 15);
            while (nBestShownInFight > 1)
            {
                nBestShownInFight--;
                int k = rnd.Next(nBestShownInFight + 1);
                ItemDto value = dtos[k];
                dtos[k] = dtos[nBestShownInFight];
                dtos[nBestShownInFight] = value;
            }

            footerData.__________calcItem = dtos[0];
            return true;
        }

        private bool fillFooterPromoIap(AbstractFooterShop footerData)
        {
            // Draws from the shop manager's IShopItem list rather than from the items manager, and
            // then uses the same random pick from at most the first 15 entries.
            List<IShopItem> items = mShop.GetBestVisibleUnlockedUnownedItems(true, true, -1);

            if (items == null || items.Count < 1)
            {
                return false;
            }

            System.Random rnd = new System.Random();
            // Knuth shuffle algorithm :: courtesy of Wikipedia :)
            int nBestShownInFight = System.Math.Min(items.Count, 15); 
            while (nBestShownInFight > 1)
            {
                nBestShownInFight--;
                int k = rnd.Next(nBestShownInFight + 1);
                IShopItem value = items[k];
                items[k] = items[nBestShownInFight];
                items[nBestShownInFight] = value;
            }

            footerData.__________calcItem = items[0];

            return true;
        }

        private bool fillFooterPromoShop(AbstractFooterShop footerData)
        {
            System.Random rnd = new System.Random();
            // rnd.Next(2) yields 0 or 1. On 0, PromoIap is tried before PromoItem; on 1, the order
            // is reversed. Each filler is tried at most once.
            bool isItemsPrio = rnd.Next(2) == 0;

            if (isItemsPrio)
            {
                if (fillFooterPromoIap(footerData))
                {
                    return true;
                }

                return fillFooterPromoItem(footerData);
            }
            else
            {
                if (fillFooterPromoItem(footerData))
                {
                    return true;
                }

                return fillFooterPromoIap(footerData);
            }
        }
		#endregion

		#region GETTER & SETTER
        /// <summary>
        /// Managers are resolved through MainScene.Scene on every access.
        /// </summary>
        private ItemsManager mItems
        {
            get { return MainScene.Scene.ItemsManager; }
        }

        private ShopManager mShop
        {
            get { return MainScene.Scene.ShopManager; }
        }

        private DbManager mDb
        {
            get { return MainScene.Scene.DbManager; }
        }

        private IStringToObject jsParser
        {
            get { return MainScene.Scene.JsonParser; }
        }

        #endregion
    }
}
