/*
 * Fills a fight's post-fight push list by rotating through a sequence of push strategies read from
 * the "FightPushedItemsTypesSequence" game setting, a JSON array of FightPushType names. The index
 * that last succeeded is stored in PPHelper. Each run starts one entry past it and walks the whole
 * sequence once, trying each strategy until one fills the fight, then saves that index. The Server
 * strategy loads the server's pushes and always succeeds. The other strategies call
 * SaveServerPushes, set a label, and add up to MAX_PUSH_ALLOWED ids from the items or shop
 * manager. Execute returns false when nothing was filled.
 */
using System;
using System.Text;
using System.Collections;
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

namespace com.nordevo.project.phonefight.controller.command.fight
{
    public class CmdFightFillPushedItems : com.nordevo.fw.unity.controller.command.impl.Command
    {
		#region attributs
		/// <summary>
		/// Upper bound on the number of ids a single strategy adds to a fight.
		/// </summary>
		private const int MAX_PUSH_ALLOWED = 4;
		#endregion
		
		#region ctor & methods
		public CmdFightFillPushedItems() : base( )
		{
		}

        public override bool Execute(Notif n)
        {
            // Non-fight notifs are rejected before base.Execute is called.
            if (!(n is FightNotif))
            {
                return false;
            }

            base.Execute(n);

            Fight fight = ((FightNotif)n).Fight;
            string seqStr = mDb.GameSettings.GetString("FightPushedItemsTypesSequence");
            ArrayList seq = jsParser.DecodeToArrayList(seqStr);
            // The default of seq.Count - 1 makes the first run start at index 0 after the
            // increment and modulo. For example, with 3 entries, a stored 2 gives start 0 and a
            // stored 0 gives start 1. The setting must hold at least one entry, because the modulo
            // needs a non-zero count.
            int startSeqInd = MainScene.Scene.PPHelper.GetInt("MIL_MM_FIGHT_PUSHES_SEQ_LAST_USED_IND", seq.Count - 1);
            startSeqInd++;
            startSeqInd %= seq.Count;

            // Each entry is tried at most once per run, wrapping from the end of the sequence back
            // to its start.
            for (int s = 0; s < seq.Count; ++s)
            {
                DebugMM.BEN.LogError("fight test num = " + s);
                string sPush = (string)seq[startSeqInd];

                FightPushType pushType = FightPushType.None;
                // Names are matched against the enum member names exactly, so an unknown or
                // misspelled name stays None.
                foreach (FightPushType ft in Enum.GetValues(typeof(FightPushType)))
                {
                    if (ft.ToString() == sPush)
                    {
                        pushType = ft;
                        break;
                    }
                }

                // None entries are skipped without saving the index.
                if (pushType == FightPushType.None)
                {
                    startSeqInd = (startSeqInd + 1) % seq.Count;
                    continue;
                }

                switch (pushType)
                {
                    case FightPushType.Server:

                        if (fillServer(fight))
                        {
                            // Only the index of a successful strategy is saved, so the next fight
                            // begins with the entry after it.
                            saveLastUsedSeqInd(startSeqInd);
                            return true;
                        }

                        break;
                    case FightPushType.Unowned:

                        if (fillUnowned(fight))
                        {
                            saveLastUsedSeqInd(startSeqInd);
                            return true;
                        }

                        break;
                    case FightPushType.Promo:

                        if (fillPromo(fight))
                        {
                            saveLastUsedSeqInd(startSeqInd);
                            return true;
                        }

                        break;
                    case FightPushType.ShopPack:

                        if (fillShopPack(fight))
                        {
                            saveLastUsedSeqInd(startSeqInd);
                            return true;
                        }

                        break;
                }

                startSeqInd = (startSeqInd + 1) % seq.Count;
            }

            return false;
        }

        /// <summary>
        /// Persists the index right away so the rotation survives a restart.
        /// </summary>
        private void saveLastUsedSeqInd(int index)
        {
            MainScene.Scene.PPHelper.SetInt("MIL_MM_FIGHT_PUSHES_SEQ_LAST_USED_IND", index);
            MainScene.Scene.PPHelper.Save();
        }

        /// <summary>
        /// Always returns true, so reaching a Server entry ends the search.
        /// </summary>
        private bool fillServer(Fight fight)
        {
            fight.LoadServerPushes();
            fight.PushesLabel = MobiString.GetString("txt_shared_wording", "AFTERFIGHT_PUSH_SERVER");
            return true;
        }

        private bool fillUnowned(Fight fight)
        {
            // SaveServerPushes is called before any of this strategy's ids are added to the fight.
            fight.SaveServerPushes();
            fight.PushesLabel = MobiString.GetString("txt_shared_wording", "AFTERFIGHT_PUSH_UNOWNED");

            List<ItemDto> dtos = mItems.GetBestVisibleUnlockedUnownedItems();

            if (dtos == null || dtos.Count < 1)
            {
                return false;
            }

            System.Random rnd = new System.Random();
            // Knuth shuffle algorithm :: courtesy of Wikipedia :)
            int nBestShownInFight = System.Math.Min(dtos.Count, 10);
            while (nBestShownInFight > 1)
            {
                nBestShownInFight--;
                // k ranges from 0 to nBestShownInFight inclusive, so an entry may stay in place,
                // which the shuffle needs to be uniform.
                int k = rnd.Next(nBestShownInFight + 1);
                ItemDto value = dtos[k];
                dtos[k] = dtos[nBestShownInFight];
                dtos[nBestShownInFight] = value;
            }
            int max2 = System.Math.Min(MAX_PUSH_ALLOWED, dtos.Count);
            for (int i = 0; i < max2; i++)
            {
                fight.AddPush(dtos[i].Id);
            }

            // Success is judged by the fight's resulting push list, not by how many ids were
            // passed to AddPush.
            return fight.Pushes.Count > 0;
        }

        private bool fillPromo(Fight fight)
        {
            fight.SaveServerPushes();
            fight.PushesLabel = MobiString.GetString("txt_shared_wording", "AFTERFIGHT_PUSH_PROMO");

            // Same flow as fillUnowned, but with a different item query (true, false, -1).
            List<ItemDto> dtos = mItems.GetBestVisibleUnlockedUnownedItems(true, false, -1);

            if (dtos == null || dtos.Count < 1)
            {
                return false;
            }

            System.Random rnd = new System.Random();
            // Knuth shuffle algorithm :: courtesy of Wikipedia :)
            int nBestShownInFight = System.Math.Min(dtos.Count, 10);
            while (nBestShownInFight > 1)
            {
                nBestShownInFight--;
                int k = rnd.Next(nBestShownInFight + 1);
                ItemDto value = dtos[k];
                dtos[k] = dtos[nBestShownInFight];
                dtos[nBestShownInFight] = value;
            }
            int max2 = System.Math.Min(MAX_PUSH_ALLOWED, dtos.Count);
            for (int i = 0; i < max2; i++)
            {
                fight.AddPush(dtos[i].Id);
            }

            return fight.Pushes.Count > 0;
        }

        private bool fillShopPack(Fight fight)
        {
            fight.SaveServerPushes();
            fight.PushesLabel = MobiString.GetString("txt_shared_wording", "AFTERFIGHT_PUSH_PACK");

            // Packs are not shuffled: the first MAX_PUSH_ALLOWED in BY_STARCOST order, among those
            // matching FOR_PLAY and FOR_BEST, are added.
            List<IShopItem> items = mShop.GetItemsForCateg("pack", ShopManager.Filter.FOR_PLAY | ShopManager.Filter.FOR_BEST, ShopManager.Sorter.BY_STARCOST);

            if (items == null || items.Count < 1)
            {
                return false;
            }

            int max2 = System.Math.Min(MAX_PUSH_ALLOWED, items.Count);
            for (int i = 0; i < max2; i++)
            {
                fight.AddPush(items[i].Id);
            }

            return fight.Pushes.Count > 0;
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
