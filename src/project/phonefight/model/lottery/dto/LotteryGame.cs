/*
 * Describes a lottery game as a purchasable list of weighted outcomes. Assigning Gains or loading
 * from a hashtable merges equal outcomes into one entry whose percentage is their sum, and logs a
 * warning if the total is not 100. GetGainFromRandom shuffles the list in place and returns the
 * outcome whose cumulative percentage first reaches the drawn number, skipping item or skin gains
 * when asked. The price is a fixed GainLoss on the lottery-ticket state, and the promo, ranking
 * and new members return constants with setters that discard the value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.purchase;




namespace com.nordevo.project.phonefight.model.lottery.dto {
    public class LotteryGame : IJsonable, IServerJsonable, INew, IRankable, IPurchasable {

        protected List<LotteryGain> gains;
        protected double luckyLevelMultiplier = 1d;
        protected IPrice price = new com.nordevo.project.phonefight.model.gainandloss.GainLoss("state.LotteryTickets", com.nordevo.project.phonefight.model.gainandloss.GainLossOperation.ADDITION, false, -1);

        public LotteryGame() {
        }

        public List<LotteryGain> Gains {
            get {
                return gains;
            }
            // The assigned list itself is merged in place, so the caller's list loses its
            // duplicate entries.
            set {
                gains = value;
                initGains();
            }
        }

        /// <summary>
        /// Repeatedly finds the first pair of equal outcomes, adds the second's percentage to the
        /// first, removes the second, and restarts the scan until no pair remains. For example,
        /// Lost 20, a coin gain at 50 and Lost 30 become Lost 50 and the coin gain at 50. With
        /// fewer than two entries, only the total is checked.
        /// </summary>
        private void initGains() {
            if (gains == null) return;

            int n = gains.Count;

            if (n < 2) {
                checkPercentage();
                return;
            }

            bool mergedInList = false;
            LotteryGain lg1 = null, lg2 = null;
            int idx2 = -1;
            while (true) {
                mergedInList = false;
                for (int i = 0; i < n; i++) {
                    lg1 = gains[i];
                    for (int j = 0; j < n; j++) {
                        if (j == i) continue;
                        lg2 = gains[j];
                        idx2 = j;
                        if (lg1.Equals(lg2)) {
                            mergedInList = true;
                            break;
                        }
                    }
                    if (mergedInList) break;
                }

                if (!mergedInList) break;

                lg1.MergeWith(lg2, false);
                gains.RemoveAt(idx2);
                n--;
            }

            checkPercentage();
        }

        /// <summary>
        /// A wrong total is only logged; draws still run on the list as it is.
        /// </summary>
        private void checkPercentage() {
            int tot = 0;
            foreach (LotteryGain lg in gains) {
                tot += lg.ChancePercentage;
            }
            if (tot == 100) return;
            DebugUtils.WARN("LotteryGame.checkPercentage error ! total gains chance percentage = " + tot);
        }

        public LotteryGain GetGainFromRandom(int rndGain, bool excludeItem, bool excludeSkin) {
            return this.GetGainFromRandom(rndGain, -1, excludeItem, excludeSkin);
        }

        /// <summary>
        /// A seed of zero or less uses an unseeded generator. For example, if the shuffled list is
        /// A 30, B 70, an rndGain of 30 returns A and 31 returns B. An excluded outcome is skipped,
        /// and the next outcome in shuffled order is returned instead, because the running total
        /// already exceeds rndGain.
        /// </summary>
        public LotteryGain GetGainFromRandom(int rndGain, int seed, bool excludeItem, bool excludeSkin) {
            System.Random rnd = seed > 0 ? new System.Random(seed) : new System.Random();

            // shuffle the list
            int n = gains.Count;
            // A Fisher-Yates shuffle of the stored list, so the new order persists between calls.
            while (n > 1) {
                n--;
                int k = rnd.Next(n + 1);
                LotteryGain value = gains[k];
                gains[k] = gains[n];
                gains[n] = value;
            }

            int tot = 0;
            foreach (LotteryGain lg in gains) {
                tot += lg.ChancePercentage;
                if (rndGain > tot) continue;
                if (excludeItem && lg.GainType == LotteryGainType.Gain && lg.Gain.TargetPropId.IndexOf("item.") == 0) {
                    continue;
                }
                else if (excludeSkin && lg.GainType == LotteryGainType.Gain && lg.Gain.TargetPropId.IndexOf("skin.") == 0) {
                    continue;
                }
                return lg;
            }

            // Reached when every outcome at or past the drawn position is excluded; it falls back
            // to the first entry of the shuffled list.
            DebugMM.BEN.LogWarning("LotteryGame.GetGainFromRandom PROBLEM !! (peut arriver en cas d'excludeItem)");
            return gains[0]; // => se produit si excludeItem=true et que il n'y a qu'un item random
        }

        public double LuckyLevelMultiplier {
            get {
                return luckyLevelMultiplier;
            }
            set {
                luckyLevelMultiplier = value;
            }
        }

        private IStringToObject jsonParser {
            get {
                return MainScene.Scene.JsonParser;
            }
        }

        public bool FromHashtable(System.Collections.Hashtable ht) {
            if (ht == null) return false;
            // The unboxing cast needs a stored double; a missing key or an integer value makes it
            // throw.
            luckyLevelMultiplier = (double)ht["luckyLevelMultiplier"];

            gains = new List<LotteryGain>();
            if (ht["gains"] != null) {
                ArrayList gainsArr = ht["gains"] as ArrayList;
                int n = gainsArr.Count;
                for (int i = 0; i < n; i++) {
                    gains.Add(new LotteryGain(gainsArr[i] as System.Collections.Hashtable));
                }
            }

            initGains();

            return true;
        }

        public System.Collections.Hashtable ToHashtable() {
            Hashtable ht = new Hashtable();
            ht.Add("luckyLevelMultiplier", luckyLevelMultiplier);

            ArrayList gainsArr = new ArrayList();
            if (gains != null) {
                foreach (LotteryGain lg in gains) {
                    gainsArr.Add(lg.ToHashtable());
                }
            }
            ht.Add("gains", gainsArr);

            return ht;
        }

        public bool FromJson(string json) {
            return this.FromHashtable(this.jsonParser.DecodeToHashtable(json));
        }

        public string ToJson() {
            return jsonParser.EncodeHashtable(this.ToHashtable());
        }

        public bool FromServerJson(string json) {
            return this.FromJson(json);
        }

        public bool FromServerHashtable(System.Collections.Hashtable ht) {
            return this.FromHashtable(ht);
        }

        public string ToServerJson() {
            return this.ToJson();
        }

        public System.Collections.Hashtable ToServerHashtable() {
            return this.ToHashtable();
        }

        /// <summary>
        /// The setter ignores its value, so the price stays the ticket GainLoss set when the game
        /// was created.
        /// </summary>
        public IPrice Price {
            get {
                return price;
            }
            set {
            }
        }

        public bool IsNew {
            get {
                return false;
            }
            set {
            }
        }

        /// <summary>
        /// Always false, because PromoPrice always returns null.
        /// </summary>
        public bool IsPromo {
            get {
                return PromoPrice != null;
            }
        }

        public int Ranking {
            get {
                return 0;
            }
            set {
            }
        }

        public IPrice PromoPrice {
            get {
                return null;
            }
            set {
            }
        }

        public string PromoString {
            get {
                return null;
            }
        }

        public bool IsDirectPurchase {
            get {
                return false;
            }
        }
    }
}
