/*
 * Builds and interprets purchase prices for the game. For prices that are settled by a native call
 * (watching a video or downloading an app), FillAsyncPriceWithPurchasable takes a copy of the
 * price's info table. A filler for care actions, shop packs or helpers then chooses a hook string
 * and adds the description, revenue-type lists, message and identifiers. The table is written back
 * so RevenueTypePrice.Execute can send it to the native bridge. Other methods convert prices to
 * and from hashtables, pick display names and icons, compute rounded promotion percentages, and
 * hand out one cached helper instance per helper type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.prompt;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase.helpers;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using System.Text.RegularExpressions;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.model.purchase
{
    public class PurchaseUtilities
    {
        /// <summary>
        /// Member names are the exact "type" strings that GetPrice reads and GetPriceHashtable
        /// writes, so renaming a member changes the serialized format.
        /// </summary>
        private enum PriceType { gainloss, WatchVideo, DownloadApp, inapp };

        //revtypes
        private const string _CARE_VIDEO_HOOK = "CARE_VIDEO_HOOK";
        /// <summary>
        /// Hook strings are written into the "hook" entry of a price's info table; VIDEO variants
        /// are chosen for WatchVideoPrice and APP variants for other revenue prices.
        /// </summary>
        private const string _FOOTER_VIDEO_HOOK_SIMS = "FOOTER_VIDEO_HOOK_SIMS";
        private const string _FOOTER_VIDEO_HOOK_COINS = "FOOTER_VIDEO_HOOK_COINS";
        private const string _FOOTER_VIDEO_HOOK_SHOP_SIMS = "FOOTER_VIDEO_HOOK_SHOP_SIMS";
        private const string _FOOTER_VIDEO_HOOK_SHOP_COINS = "FOOTER_VIDEO_HOOK_SHOP_COINS";
        private const string _NEC_VIDEO_HOOK = "NEC_VIDEO_HOOK";
        private const string _REWARD_VIDEO_HOOK = "REWARD_VIDEO_HOOK";

        /// <summary>
        /// Used by fillShopPackPrice only for packs whose CategoryId is "sim" or "coin".
        /// </summary>
        private const string _SHOP_PACK_VIDEO_HOOK_SIMS = "SHOP_PACK_VIDEO_HOOK_SIMS";
        private const string _SHOP_PACK_VIDEO_HOOK_COINS = "SHOP_PACK_VIDEO_HOOK_COINS";

        /// <summary>
        /// On Android several paths use this care app hook in place of the reward, NEC or sim-pack
        /// app hook.
        /// </summary>
        private const string _CARE_APP_HOOK = "CARE_APP_HOOK";
        private const string _FOOTER_APP_HOOK_SIMS = "FOOTER_APP_HOOK_SIMS";
        private const string _FOOTER_APP_HOOK_COINS = "FOOTER_APP_HOOK_COINS";
        private const string _FOOTER_APP_HOOK_SHOP_SIMS = "FOOTER_APP_HOOK_SHOP_SIMS";
        private const string _FOOTER_APP_HOOK_SHOP_COINS = "FOOTER_APP_HOOK_SHOP_COINS";
        private const string _NEC_APP_HOOK = "NEC_APP_HOOK";
        private const string _REWARD_APP_HOOK = "REWARD_APP_HOOK";
        
        private const string _SHOP_PACK_APP_HOOK_SIMS = "SHOP_PACK_APP_HOOK_SIMS";
        private const string _SHOP_PACK_APP_HOOK_COINS = "SHOP_PACK_APP_HOOK_COINS";

        /// <summary>
        /// Every member is static, so the class is never instantiated.
        /// </summary>
        private PurchaseUtilities()
        {
            
        }

        /// <summary>
        /// Filled lazily by GetPurchasableHelper and never cleared in this class, so each helper
        /// type maps to one shared instance, together with its cached gain.
        /// </summary>
        private static Dictionary<PurchasableHelperType, InGamePurchasableHelper> dPurchasableHelpers = new Dictionary<PurchasableHelperType, InGamePurchasableHelper>();

        //not really utilities, more functions

        public static GainLoss GetRewardGainForCareAction(CareActionDto ca)
        {
            // Returns the first entry of GainsLaunch, or null when the list is empty; any later
            // gains are ignored.
            GainLoss result = null;
            foreach (GainLoss g in ca.GainsLaunch)
            {
                result = g;
                break;
            }
            return result;
        }

        public static GainLoss GetRewardGainForShopPack(ShopPack sp)
        {
            // Same rule as above: the first entry of Gains, or null when there is none.
            GainLoss result = null;
            foreach (GainLoss g in sp.Gains)
            {
                result = g;
                break;
            }
            return result;
        }

        public static string GetNativeMessageForReward(GainLoss gl)
        {
            // gl must be non-null, so callers that pass a first gain need at least one gain in the
            // list.
            return gl.Desc;
        }

        public static void FillAsyncPriceWithPurchasable(IPurchasable purchasable, bool forceFromRewardFlag)
        {
            // Only RevenueTypePrice prices carry a native info table; any other price is left
            // untouched.
            IPrice p = purchasable.Price;
            if (!(p is RevenueTypePrice)) { return; }
            RevenueTypePrice rtp = (RevenueTypePrice)p;

            // Each filler works on InfoCopy, an independent copy, and the result replaces the
            // stored table in one assignment; a purchasable of any other type leaves info
            // unchanged.
            if (purchasable is CareActionDto)
            {
                rtp._____info = fillCareActionPrice((CareActionDto)purchasable, rtp.InfoCopy, rtp);
            }
            else if (purchasable is ShopPack)
            {
                rtp._____info = fillShopPackPrice((ShopPack)purchasable, rtp.InfoCopy, rtp);
            }
            else if (purchasable is InGamePurchasableHelper)
            {
                rtp._____info = fillHelperPrice((InGamePurchasableHelper)purchasable, rtp.InfoCopy, rtp);
            }
            
            // When the fill must count as a reward, the hook chosen above is overwritten with the
            // reward hook (the care app hook for app downloads on Android), and every other entry
            // is kept; a fresh copy is needed because the setter is write-only.
            if (forceFromRewardFlag && (rtp is WatchVideoPrice || rtp is DownloadAppPrice))
            {
                Hashtable newInfo = rtp.InfoCopy;
                fillInfoWithObject(newInfo, "hook", rtp is WatchVideoPrice ? _REWARD_VIDEO_HOOK : (MainScene.Scene.Config.EnvIsAndroid ? _CARE_APP_HOOK : _REWARD_APP_HOOK));
                rtp._____info = newInfo;
            }
        }

        private static Hashtable fillCareActionPrice(CareActionDto ca, Hashtable info, RevenueTypePrice rtp)
        {
            // Video prices get the care video hook; every other revenue price, including
            // DownloadAppPrice, gets the care app hook.
            fillInfoWithObject(info, "hook", rtp is WatchVideoPrice ? _CARE_VIDEO_HOOK : _CARE_APP_HOOK);
            
            // The description is gathered by dispatching a notification; if no listener sets Desc,
            // mmdata is not written and whatever the copied table already held stays.
            PurchasableStringDesc psd = new PurchasableStringDesc(ca);
            MainScene.Scene.DispatchNotif(new PurchasableStringDescNotif(psd));

            if (psd.Desc != null)
            { fillEncodedInfoWithObjectIfNeeded(info, "mmdata", psd.Desc, rtp); }

            // Both revenue-type orderings are read from the database manager on every fill, so
            // they reflect its state at that moment.
            fillInfoWithObject(info, "sortedRevenueTypes", MainScene.Scene.DbManager.GetSortedVideoRevenueTypes());
            fillInfoWithObject(info, "sortedRevenueTypesDlApp", MainScene.Scene.DbManager.GetSortedDlAppsRevenueTypes());

            // The message is the Desc of the first launch gain.
            fillInfoWithObject(info, "message", GetNativeMessageForReward(GetRewardGainForCareAction(ca)));
            fillInfoWithObject(info, "mid", MainScene.Scene.MobiManager.Dto.MobiID);
            // key is the Base64 of the MobiID followed by the current UTC time as formatted by
            // DateUtils, so it differs between fills.
            fillInfoWithObject(info, "key", StringUtils.ToBase64(MainScene.Scene.MobiManager.Dto.MobiID + DateUtils.DateToString(DateTime.UtcNow)));

            return info;
        }

        private static Hashtable fillShopPackPrice(ShopPack sp, Hashtable info, RevenueTypePrice rtp)
        {
            // A sim pack paid by app download on Android is filled exactly like care action "78",
            // including that action's hook and message; the pack's own gains are not used in that
            // case.
            if (sp.CategoryId == "sim" && rtp is DownloadAppPrice && MainScene.Scene.Config.EnvIsAndroid)
            {
                return fillCareActionPrice(MainScene.Scene.CareActionsManager.GetActionDto("78"), info, rtp);
            }

            // Other packs take their hook from CategoryId: "sim" and "coin" get pack hooks,
            // anything else the NEC hook (the care app hook for app downloads on Android); for
            // example, a "coin" pack with a WatchVideoPrice gets _SHOP_PACK_VIDEO_HOOK_COINS.
            if (sp.CategoryId == "sim")
            {
                fillInfoWithObject(info, "hook", rtp is WatchVideoPrice ? _SHOP_PACK_VIDEO_HOOK_SIMS : _SHOP_PACK_APP_HOOK_SIMS);
            }
            else if (sp.CategoryId == "coin")
            {
                fillInfoWithObject(info, "hook", rtp is WatchVideoPrice ? _SHOP_PACK_VIDEO_HOOK_COINS : _SHOP_PACK_APP_HOOK_COINS);
            }
            else
            {
                fillInfoWithObject(info, "hook", rtp is WatchVideoPrice ? _NEC_VIDEO_HOOK : (MainScene.Scene.Config.EnvIsAndroid ? _CARE_APP_HOOK : _NEC_APP_HOOK));
            }

            
            PurchasableStringDesc psd = new PurchasableStringDesc(sp);
            MainScene.Scene.DispatchNotif(new PurchasableStringDescNotif(psd));

            if (psd.Desc != null)
            { fillEncodedInfoWithObjectIfNeeded(info, "mmdata", psd.Desc, rtp); }

            fillInfoWithObject(info, "sortedRevenueTypes", MainScene.Scene.DbManager.GetSortedVideoRevenueTypes());
            fillInfoWithObject(info, "sortedRevenueTypesDlApp", MainScene.Scene.DbManager.GetSortedDlAppsRevenueTypes());

            // The message comes from the pack's first Gains entry.
            fillInfoWithObject(info, "message", GetNativeMessageForReward(GetRewardGainForShopPack(sp)));
            fillInfoWithObject(info, "mid", MainScene.Scene.MobiManager.Dto.MobiID);
            fillInfoWithObject(info, "key", StringUtils.ToBase64(MainScene.Scene.MobiManager.Dto.MobiID + DateUtils.DateToString(DateTime.UtcNow)));

            return info;
        }

        private static Hashtable fillHelperPrice(InGamePurchasableHelper helper, Hashtable info, RevenueTypePrice rtp)
        {
            // The hook depends on which UIs are open, and a qualifying popup takes priority over
            // the shop and footer choice below.
            string strHook = null;

            List<UI> uis = MainScene.Scene.StatesManager.GetOpenedUIs();
            // The first PopupUI that is neither a message nor an error popup selects the reward
            // hook and ends the scan; message and error popups are skipped.
            foreach (UI ui in uis)
            {
                if (ui is com.nordevo.project.phonefight.view.ui.popup.PopupUI)
                {
                    if (ui is com.nordevo.project.phonefight.view.ui.popup.PopupMessageUI || ui is com.nordevo.project.phonefight.view.ui.popup.PopupErrorUI) { continue; } //redundant, but to be sure..
                    strHook = rtp is WatchVideoPrice ? _REWARD_VIDEO_HOOK : (MainScene.Scene.Config.EnvIsAndroid ? _CARE_APP_HOOK : _REWARD_APP_HOOK);
                    break;
                }
            }

            // Without such a popup, the footer hook follows from three yes/no facts: the price is
            // a video, a ShopUI is open, and the gain targets "state.WeakCurrency". For example, a
            // video helper with a coin gain and no ShopUI open gets _FOOTER_VIDEO_HOOK_COINS,
            // while any gain with another target takes the SIMS variant.
            if (strHook == null)
            {
                bool isInShopUi = false;

                // GetGain builds and caches the helper's gain here if it has not been built yet.
                bool isCoinPack = helper.GetGain().TargetPropId == "state.WeakCurrency";

                foreach (UI ui in uis)
                {
                    if (ui is com.nordevo.project.phonefight.view.ui.shop.ShopUI)
                    {
                        isInShopUi = true;
                        break;
                    }
                }

                if (rtp is WatchVideoPrice)
                {
                    if (isInShopUi)
                    {
                        strHook = isCoinPack ? _FOOTER_VIDEO_HOOK_SHOP_COINS : _FOOTER_VIDEO_HOOK_SHOP_SIMS;
                    }
                    else
                    {
                        strHook = isCoinPack ? _FOOTER_VIDEO_HOOK_COINS : _FOOTER_VIDEO_HOOK_SIMS;
                    }
                }
                else
                {
                    if (isInShopUi)
                    {
                        strHook = isCoinPack ? _FOOTER_APP_HOOK_SHOP_COINS : _FOOTER_APP_HOOK_SHOP_SIMS;
                    }
                    else
                    {
                        strHook = isCoinPack ? _FOOTER_APP_HOOK_COINS : _FOOTER_APP_HOOK_SIMS;
                    }
                }
            }

            // strHook is set on every path above, so it is never null at this point.
            fillInfoWithObject(info, "hook", strHook);
            
            PurchasableStringDesc psd = new PurchasableStringDesc(helper);
            MainScene.Scene.DispatchNotif(new PurchasableStringDescNotif(psd));

            if (psd.Desc != null)
            { fillEncodedInfoWithObjectIfNeeded(info, "mmdata", psd.Desc, rtp); }

            fillInfoWithObject(info, "sortedRevenueTypes", MainScene.Scene.DbManager.GetSortedVideoRevenueTypes());
            fillInfoWithObject(info, "sortedRevenueTypesDlApp", MainScene.Scene.DbManager.GetSortedDlAppsRevenueTypes());

            // The message comes from the helper's cached gain rather than a rebuilt one.
            fillInfoWithObject(info, "message", GetNativeMessageForReward(helper.GetGain()));
            fillInfoWithObject(info, "mid", MainScene.Scene.MobiManager.Dto.MobiID);
            fillInfoWithObject(info, "key", StringUtils.ToBase64(MainScene.Scene.MobiManager.Dto.MobiID + DateUtils.DateToString(DateTime.UtcNow)));

            return info;
        }

        /// <summary>
        /// Only string values for a DownloadAppPrice are Base64-encoded, and every other
        /// combination is stored as is; the same description is stored raw for a video price and as
        /// its Base64 form for an app-download price.
        /// </summary>
        private static void fillEncodedInfoWithObjectIfNeeded(Hashtable info, string key, object val, RevenueTypePrice rtp)
        {
            if (!(rtp is DownloadAppPrice) || !(val is string))
            { fillInfoWithObject(info, key, val); return; }

            string val_s = val as string;
            DebugMM.BEN.LogWarning(val_s);
            fillInfoWithObject(info, key, StringUtils.ToBase64(val_s));
        }

        private static void fillInfoWithObject(Hashtable info, string key, object val)
        {
            // Adds the key or overwrites it, so calling this twice with one key keeps the last
            // value.
            if (info.ContainsKey(key))
            { info[key] = val; }
            else
            { info.Add(key, val); }
        }

        private static IStringToObject jsonParser
        {
            // The scene's shared JSON parser is fetched on each read.
            get { return MainScene.Scene.JsonParser; }
        }

        public static IPrice GetPrice(string jsonString)
        {
            // The JSON text is decoded to a hashtable and handled by the overload below.
            return GetPrice(jsonParser.DecodeToHashtable(jsonString));
        }

        public static IPrice GetPrice(Hashtable ht)
        {
            // WatchVideo and DownloadApp need only "type", while gainloss and inapp also need a
            // "def" hashtable; a null table, an unknown type or a missing def gives null. For
            // example, {"type":"gainloss","def":{...}} yields a GainLoss built from def.
            if (ht == null) { return null; }

            // A "type" value that is present but not a string makes this cast throw
            // InvalidCastException.
            string type = ht["type"] == null ? null : (string)ht["type"];

            if (type == PriceType.WatchVideo.ToString())
            { return new WatchVideoPrice(); }
            else if (type == PriceType.DownloadApp.ToString())
            { return new DownloadAppPrice(); }
            else if (type == PriceType.gainloss.ToString() && ht["def"] != null)
            { return new GainLoss((Hashtable)ht["def"]); }
            else if (type == PriceType.inapp.ToString() && ht["def"] != null)
            { return new InAppPurchasePrice((Hashtable)ht["def"]); }
            else
            { return null; }
        }

        public static string GetPriceName(IPrice p)
        {
            // Video and app prices use localized wording, a GainLoss worth 0 shows the free
            // wording, and every other price uses its own Name.
            if (p is WatchVideoPrice) { return MobiString.GetString("txt_shared_wording", "PRICE_NAME_WATCH_A_VIDEO"); }
            else if (p is DownloadAppPrice) { return MobiString.GetString("txt_shared_wording", "PRICE_NAME_DOWNLOAD_APP"); }
            else if (p is InAppPurchasePrice) { return p.Name; }
            else if ((p is GainLoss) && (p as GainLoss).GainValueToInt == 0) { return MobiString.GetString("txt_shared_wording", "WORD_FREE"); }
            else { return p.Name; } //supposedly a list should be here, but...
        }

        public static SpriteAssetID GetPricePicto(IPrice p)
        {
            // Video and app prices get fixed icons from the shared set; in-app prices and
            // zero-value GainLoss prices return null, which callers must handle as no icon.
            if (p is WatchVideoPrice) { return new SpriteAssetID("shared_icon_video", "shared"); }
            else if (p is DownloadAppPrice) { return new SpriteAssetID("shared_icon_gameapp", "shared"); }
            else if (p is InAppPurchasePrice) { return null; }
            else if ((p is GainLoss) && (p as GainLoss).GainValueToInt == 0) { return null; }
            else { return p.SpriteAssetIdMedium; } //supposedly a list should be here, but...
        }

		public static string GetPromoPriceString(IPurchasable purchasable)
		{
			// int.MinValue signals that no percentage could be computed.
			int val = GetPromoPercent(purchasable);

			// An uncomputable or zero percentage gives an empty string; otherwise the value is
			// shown as a discount, so 20 becomes "-20%".
			if (val == int.MinValue || val == 0)
			{
				return string.Empty;
			}
			return "-" + val + "%";
		}

		public static int GetPromoPercent (IPurchasable purchasable)
		{
			// A null or non-promo purchasable has no percentage.
			if (purchasable == null || !purchasable.IsPromo) 
			{
				return  int.MinValue;
			}

			// double.MinValue marks a side that was never set, which is what remains when the two
			// prices are of different kinds.
			double promo = double.MinValue;
			double price = double.MinValue;

			// A pair of GainLoss prices is compared through their integer gain values.
			if (purchasable.PromoPrice is GainLoss && purchasable.Price is GainLoss)
			{
				GainLoss promoGL = (GainLoss)purchasable.PromoPrice;
				GainLoss priceGL = (GainLoss)purchasable.Price;

				promo = Convert.ToDouble(promoGL.GainValueToInt);
				price = Convert.ToDouble(priceGL.GainValueToInt);
			}

			if (purchasable.PromoPrice is InAppPurchasePrice && purchasable.Price is InAppPurchasePrice)
			{
				string promoStringValue = purchasable.PromoPrice.Name;

				promoStringValue = string.Join(null, Regex.Split(promoStringValue, "[^.\\,\\d]"));
				promoStringValue = promoStringValue.Replace(",", ".");

				string priceStringValue = purchasable.Price.Name;

				priceStringValue = string.Join(null, Regex.Split(priceStringValue, "[^.\\,\\d]"));
				priceStringValue = priceStringValue.Replace(",", ".");

				promo = Convert.ToDouble(promoStringValue);
				price = Convert.ToDouble(priceStringValue);
			}

			// A zero regular price is rejected here, before the division below.
			if (price == double.MinValue || promo == double.MinValue || price == 0)
			{ 
				return int.MinValue;
			}

			// The discount is 100 minus the promo's share of the price: a promo of 7.99 over a
			// price of 9.99 gives about 20.02, which AdjustPromoValue turns into 20.
			return AdjustPromoValue(100 - 100 * (promo / price));
		}

		/// <summary>
		/// Rounds to an int, then snaps the result to a multiple of ten between 10 and 90: below 15
		/// gives 10, 15 to 24 gives 20, and so on up to 75 to 84 giving 80, while 85 or more gives
		/// 90. For example, 33 fails the tests against 15 and 25 but passes against 35, so 30 is
		/// returned; negative values give 10.
		/// </summary>
		public static int AdjustPromoValue (double promoIn)
		{
			// Convert.ToInt32 rounds halves to even, so 14.5 becomes 14 and yields 10.
			int promoInt = Convert.ToInt32 (promoIn);
			int promoOut = 15;

			while (true)
			{
				if (promoInt < promoOut)
				{
					return promoOut - 5;
				}

				// After the test against 85 the bound becomes 95 and the loop ends, falling
				// through to 90.
				promoOut  = promoOut + 10;

				if (promoOut >= 95)
				{
					break;
				}
			}

			return 90;
		}

        public static Hashtable GetPriceHashtable(IPrice p)
        {
            // Writes the "type"/"def" pair that GetPrice reads back; video and app prices store a
            // null def. A price of no listed kind gives an empty table, which GetPrice turns into
            // null.
            Hashtable ht = new Hashtable();
            
            if (p is GainLoss) { ht["type"] = PriceType.gainloss.ToString(); ht["def"] = ((GainLoss)p).ToHashtable(); }
            if (p is WatchVideoPrice) { ht["type"] = PriceType.WatchVideo.ToString(); ht["def"] = null; }
            if (p is DownloadAppPrice) { ht["type"] = PriceType.DownloadApp.ToString(); ht["def"] = null; }
            if (p is InAppPurchasePrice) { ht["type"] = PriceType.inapp.ToString(); ht["def"] = ((InAppPurchasePrice)p).ToHashtable(); }

            return ht;
        }

        public static InGamePurchasableHelper GetPurchasableHelper(PurchasableHelperType helperType)
        {
            // Each helper type is created once and then served from the cache, so callers share
            // one instance; a type with no case below returns null and is not cached.
            InGamePurchasableHelper result = null;

            if (dPurchasableHelpers.TryGetValue(helperType, out result))
            { return result; }

            switch (helperType)
            {
                case PurchasableHelperType.GetCoinsWithDlApp: result = new PurchHelperGetCoinsWithDlApp(); break;
                case PurchasableHelperType.GetCoinsWithFbInviteFriend: result = new PurchHelperGetCoinsWithFbInviteFriend(); break;
                case PurchasableHelperType.GetCoinsWithFbShareFight: result = new PurchHelperGetCoinsWithFbShareFight(); break;
                case PurchasableHelperType.GetCoinsWithVideo: result = new PurchHelperGetCoinsWithVideo(); break;

                case PurchasableHelperType.GetSimsWithDlApp: result = new PurchHelperGetSimsWithDlApp(); break;
                case PurchasableHelperType.GetSimsWithFbFirstConnect: result = new PurchHelperGetSimsWithFbFirstConnect(); break;
                case PurchasableHelperType.GetSimsWithVideo: result = new PurchHelperGetSimsWithVideo(); break;
                case PurchasableHelperType.GetSimsWithRateApp: result = new PurchHelperGetSimsWithRateApp(); break;

                case PurchasableHelperType.GetNrjsWithVideo: result = new PurchHelperGetNrjsWithVideo(); break;

                case PurchasableHelperType.GetSimsWithLikeFbPage: result = new PurchHelperGetSimsWithLikeFbPage(); break;
            }
            if (result != null) { dPurchasableHelpers.Add(helperType, result); }
            return result;
        }

        public static void debug(string m)
        {
            // Messages go to the dev_channel log, prefixed with the class name.
            DebugUtils.Channel("dev_channel").Log("PurchaseUtilities : " + m);
        }
    }

    /// <summary>
    /// A price settled through a native call instead of game currency: the info table filled by
    /// PurchaseUtilities is sent along with nativeCallType when the price runs as a command.
    /// </summary>
    public class RevenueTypePrice : ICommand, IPromptable, IPrice, IAchievable
    {
        /// <summary>
        /// Replaced wholesale through the _____info setter; PurchaseUtilities edits copies taken
        /// from InfoCopy and assigns them back.
        /// </summary>
        protected Hashtable info;
        protected string nativeCallType;

        public RevenueTypePrice(string nativeCallType)
        {
            this.nativeCallType = nativeCallType;
        }

        /// <summary>
        /// Write-only; readers use InfoCopy.
        /// </summary>
        public Hashtable _____info
        {
            set { info = value; }
        }

        public Hashtable InfoCopy
        {
            get
            {
                // Without a table the copy is empty; otherwise the table is encoded to JSON and
                // decoded back, giving a nested copy whose changes do not reach info.
                if (info == null) { return new Hashtable(); }
                return MainScene.Scene.JsonParser.DecodeToHashtable(MainScene.Scene.JsonParser.EncodeHashtable(info)); 
            }
        }
        
        public bool IsAsynchrone()
        {
            return true;
        }

        public virtual bool ShouldBeOnTime()
        {
            return false;
        }

        /// <summary>
        /// Creates the table on first use, then adds or overwrites the key.
        /// </summary>
        protected void fillInfoWithObject(string key, object val)
        {
            if (info == null) { info = new Hashtable(); }
            if (info.ContainsKey(key))
            { info[key] = val; }
            else
            { info.Add(key, val); }
        }

        #region IPromptable

        /// <summary>
        /// The name comes from PurchaseUtilities.GetPriceName, so video and app prices show
        /// localized wording; setting it throws.
        /// </summary>
        public virtual string Name
        {
            get { return PurchaseUtilities.GetPriceName(this); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The remaining display members are not implemented and throw on both get and set.
        /// </summary>
        public virtual string Desc
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public virtual string Subtitle
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public virtual SpriteAssetID SpriteAssetIdBig
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public virtual SpriteAssetID SpriteAssetIdGrouped
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public virtual SpriteAssetID SpriteAssetIdMedium
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        #endregion

        #region IAchievable

        /// <summary>
        /// Revenue prices always report themselves as achievable.
        /// </summary>
        public virtual bool IsAchievable()
        {
        	return true;
        }

        #endregion

        #region ICommand
        
        /// <summary>
        /// Sends {"type": nativeCallType, "param": info as JSON} to the native bridge and returns
        /// success at once, without waiting for the native side's answer.
        /// </summary>
        public virtual bool Execute(com.nordevo.fw.unity.notif.Notif n)
        {
            nb.CallNative("{\"type\":\"" + nativeCallType + "\", \"param\":" + MainScene.Scene.JsonParser.EncodeHashtable(info) + "}");
            return true;
        }

        public bool Cancel(com.nordevo.fw.unity.notif.Notif n)
        {
            // Cancelling is always refused.
            return false;
        }

        #endregion ICommand

        #region helpers

        protected com.nordevo.fw.unity.model.NativeBridge nb
        {
            get { return MainScene.Scene.NativeBridge; }
        }

        #endregion
    }

    /// <summary>
    /// Native call type "WatchVideo"; PurchaseUtilities picks VIDEO hooks for prices of this class.
    /// </summary>
    public class WatchVideoPrice : RevenueTypePrice
    {
        public WatchVideoPrice() : base("WatchVideo") {}
    }
}
