/*
 * Sells and resolves lottery games. PlayLotteryGame fetches the game that matches the player's
 * consecutive-day count and level, asks PurchaseManager to buy it, and turns a successful purchase
 * into three LotteryGameResult entries. A purchase that completes later is tracked through
 * asyncPurchasedGame and two purchase notifications, and its outcome is broadcast as a
 * LotteryResultNotif rather than returned. For the first plays counted per scene, results come
 * from a scripted list; after that they come from weighted random draws on the game's gains.
 * Random item or skin gains are replaced by concrete ones, and per-game exclusion lists keep the
 * same unowned item or skin from being given twice.
 */
namespace com.nordevo.project.phonefight.model.lottery {
	public class LotteryManager : com.nordevo.fw.unity.model.AbstractModel {
        public const string LotteryManagerActorID = "LotteryManager";

        /// <summary>
        /// Game whose asynchronous purchase is pending; null when none is pending or once its
        /// outcome has been handled.
        /// </summary>
        private com.nordevo.project.phonefight.model.lottery.dto.LotteryGame asyncPurchasedGame;
        /// <summary>
        /// Unowned items already awarded during the current calcLotteryResults call; it is
        /// recreated at the start of that call and read by buildCollectableGainWith.
        /// </summary>
        private System.Collections.Generic.List<com.nordevo.project.phonefight.model.item.dto.ItemDto> gainsExclusionItems;
        private System.Collections.Generic.List<com.nordevo.project.phonefight.model.skins.SkinItem> gainsExclusionSkins;

        public LotteryManager(string sceneID)
            : base(LotteryManagerActorID, sceneID) {
            mAssiduity.AddNotifListener("ON_CONSECUTIVE_DAYS_NUM_CHANGED", onAssiduityChanged);
        }

        /// <summary>
        /// Returns null when the purchase fails, the three results when it succeeds at once, and an
        /// empty list when the purchase is pending; in that case the outcome arrives later through
        /// ON_LOTTERY_ASYNC_RESULT or ON_LOTTERY_ASYNC_ERROR.
        /// </summary>
        public System.Collections.Generic.List<com.nordevo.project.phonefight.model.lottery.dto.LotteryGameResult> PlayLotteryGame() {
            com.nordevo.project.phonefight.model.lottery.dto.LotteryGame game = mDb.GetLotteryGame(mAssiduity.ConsecutiveDaysNum, mobiState.Level);

            int resp = mPurchase.Purchase(game);

            if (resp == -1)
            {
                // purchase failed
                return null;
            }
            else if (resp == 1)
            {
                sendAnalytics();
                // purchase success
                return calcLotteryResults(game);
            }
            else
            {
                // asynchronous purchase
                asyncPurchasedGame = game;
                // The game is stored before subscribing, so the handler can match the
                // notification's Purchasable against it by reference.
                mPurchase.AddNotifListener("onAsynchPruchaseErrorNTF", onGamePurchaseResult);
                mPurchase.AddNotifListener("onAsynchPruchaseResultNTF", onGamePurchaseResult);
                return new System.Collections.Generic.List<com.nordevo.project.phonefight.model.lottery.dto.LotteryGameResult>();
            }
        }

        /// <summary>
        /// Both listeners are removed on the first notification received, whichever one it is.
        /// </summary>
        private void onGamePurchaseResult(com.nordevo.fw.unity.notif.Notif n) {
            com.nordevo.project.phonefight.notif.PurchaseNotif offer = n as com.nordevo.project.phonefight.notif.PurchaseNotif;

            mPurchase.RemoveNotifListener("onAsynchPruchaseErrorNTF", onGamePurchaseResult);
            mPurchase.RemoveNotifListener("onAsynchPruchaseResultNTF", onGamePurchaseResult);

            if (asyncPurchasedGame == null) {
                // we've already traited a purchase error or success
                return;
            }
            // This is a reference comparison, so a notification about any other purchasable is
            // ignored.
            if (asyncPurchasedGame != offer.Purchasable) {
                // not our offer
                return;
            }

            if (n.Type == "onAsynchPruchaseErrorNTF") {
                asyncPurchasedGame = null;
                // error
                DispatchNotif(new com.nordevo.project.phonefight.notif.LotteryResultNotif("ON_LOTTERY_ASYNC_ERROR", offer.Error));
                return;
            }

            sendAnalytics();
            // Results are computed from the stored game before the field is cleared; clearing it
            // marks this purchase as handled for any later notification.
            DispatchNotif(new com.nordevo.project.phonefight.notif.LotteryResultNotif("ON_LOTTERY_ASYNC_RESULT", calcLotteryResults(asyncPurchasedGame)));
            asyncPurchasedGame = null;
        }

        private void sendAnalytics() {
        }

        private com.nordevo.project.phonefight.model.db.DbManager dbManager {
            get {
                return MainScene.Scene.DbManager;
            }
        }

        /// <summary>
        /// Wraps gl in a CollectableGain and turns a random item or skin target into a concrete
        /// one. For items, the exact random id chooses the ItemsManager picker: "random" uses gain
        /// items, "randomPack" uses pack items, and any other random id uses shop-visible items.
        /// The original gain is then replaced by an ASSIGNMENT on the chosen target's owned
        /// property.
        /// </summary>
        private com.nordevo.project.phonefight.model.gainandloss.CollectableGain buildCollectableGainWith(com.nordevo.project.phonefight.model.gainandloss.GainLoss gl) {
            com.nordevo.project.phonefight.model.gainandloss.CollectableGain cg = new com.nordevo.project.phonefight.model.gainandloss.CollectableGain();
            cg.Gain = gl;

            // -- substitution si item est random
            if (com.nordevo.project.phonefight.model.gainandloss.GainLossUtilities.TargetPropIds.Item.AllRandoms.Contains(cg.Gain.TargetPropId)) {
                string randItem = com.nordevo.project.phonefight.model.gainandloss.GainLossUtilities.TargetPropIds.Item.IsOwned("random");
                string randPack = com.nordevo.project.phonefight.model.gainandloss.GainLossUtilities.TargetPropIds.Item.IsOwned("randomPack");
                string randShop = com.nordevo.project.phonefight.model.gainandloss.GainLossUtilities.TargetPropIds.Item.IsOwned("randomVisible");
                com.nordevo.project.phonefight.model.item.dto.ItemDto itemTarget = cg.Gain.TargetPropId == randItem ? mItems.GetGainRandomItem(true, gainsExclusionItems)
                    : (cg.Gain.TargetPropId == randPack ? mItems.GetPackRandomItem(gainsExclusionItems)
                    : mItems.GetRandomItemVisibleInShop(gainsExclusionItems));
                // Only unowned picks are excluded, so a later random gain in the same game cannot
                // receive the same new item; an already-owned pick goes through the substitution
                // check below instead.
                if (!itemTarget.IsOwned) {
                    gainsExclusionItems.Add(itemTarget);
                }

                cg.Gain = new com.nordevo.project.phonefight.model.gainandloss.GainLoss(com.nordevo.project.phonefight.model.gainandloss.GainLossUtilities.TargetPropIds.Item.IsOwned(itemTarget.Id), com.nordevo.project.phonefight.model.gainandloss.GainLossOperation.ASSIGNMENT, false, true);
                if (itemTarget.IsOwned) {
                    // substitution
                    DebugMM.BEN.LogWarning("LotteryManager => Item Gain Substitution !");
                    cg.Gain.________________checkSubstitution();
                }
                return cg;
            }
            // -- substitution si skin est random
            else if (com.nordevo.project.phonefight.model.gainandloss.GainLossUtilities.TargetPropIds.Skin.AllRandoms.Contains(cg.Gain.TargetPropId)) {
                // A random skin id that matches none of the cases below leaves skinType null, and
                // it is passed on as null.
                string skinType = null;
                if (cg.Gain.TargetPropId == com.nordevo.project.phonefight.model.gainandloss.GainLossUtilities.TargetPropIds.Skin.IsOwned("randomEyes")) {
                    skinType = "eye";
                }
                else if (cg.Gain.TargetPropId == com.nordevo.project.phonefight.model.gainandloss.GainLossUtilities.TargetPropIds.Skin.IsOwned("randomHair")) {
                    skinType = "hair";
                }
                else if (cg.Gain.TargetPropId == com.nordevo.project.phonefight.model.gainandloss.GainLossUtilities.TargetPropIds.Skin.IsOwned("randomMouth")) {
                    skinType = "mouth";
                }
                else if (cg.Gain.TargetPropId == com.nordevo.project.phonefight.model.gainandloss.GainLossUtilities.TargetPropIds.Skin.IsOwned("randomNose")) {
                    skinType = "nose";
                }
                else if (cg.Gain.TargetPropId == com.nordevo.project.phonefight.model.gainandloss.GainLossUtilities.TargetPropIds.Skin.IsOwned("randomBg")) {
                    skinType = "bg";
                }
                com.nordevo.project.phonefight.model.skins.SkinItem skin = MainScene.Scene.SkinManager.GetRandomSkinInUnlockedAndUnowned(skinType, gainsExclusionSkins);
                if (!skin.IsOwned) {
                    gainsExclusionSkins.Add(skin);
                }
                cg.Gain = new com.nordevo.project.phonefight.model.gainandloss.GainLoss(com.nordevo.project.phonefight.model.gainandloss.GainLossUtilities.TargetPropIds.Skin.IsOwned(skin.Id), com.nordevo.project.phonefight.model.gainandloss.GainLossOperation.ASSIGNMENT, false, true);
                if (skin.IsOwned) {
                    DebugMM.BEN.LogWarning("LotteryManager => Skin Gain Substitution !");
                    cg.Gain.________________checkSubstitution();
                }
            }

            // A gain whose target is not random is returned with gl unchanged inside the wrapper.
            return cg;
        }

        /// <summary>
        /// Always produces three results. The per-scene play counter is read, incremented and saved
        /// first, so the first play gets n = 1 and uses scripted entry arr[0], the second play uses
        /// arr[1], and so on while n stays within the scripted list.
        /// </summary>
        private System.Collections.Generic.List<com.nordevo.project.phonefight.model.lottery.dto.LotteryGameResult> calcLotteryResults(com.nordevo.project.phonefight.model.lottery.dto.LotteryGame game) {
            int n = Scene.PPHelper.GetIntSafe("NumLotteryGames_MM_" + Scene.SceneID, 5, 0);
            n++;
            Scene.PPHelper.SetIntSafe("NumLotteryGames_MM_" + Scene.SceneID, n, 5);
            Scene.PPHelper.Save();

            // The exclusion lists are reset for each game, so duplicates are prevented only within
            // one set of three results.
            gainsExclusionItems = new System.Collections.Generic.List<com.nordevo.project.phonefight.model.item.dto.ItemDto>();
            gainsExclusionSkins = new System.Collections.Generic.List<com.nordevo.project.phonefight.model.skins.SkinItem>();

            System.Collections.Generic.List<com.nordevo.project.phonefight.model.lottery.dto.LotteryGameResult> res = new System.Collections.Generic.List<com.nordevo.project.phonefight.model.lottery.dto.LotteryGameResult>();

            com.nordevo.project.phonefight.model.lottery.dto.LotteryGameResult result;

            System.Collections.ArrayList arr = dbManager.GetFirstFakedLotteryGames();

            int numLotteryGames = arr == null ? 0 : arr.Count;

            if (n <= numLotteryGames) {
                System.Collections.ArrayList a = arr[n-1] as System.Collections.ArrayList;

                // A scripted entry is used only when it holds exactly three outcomes; otherwise
                // the random draw below runs.
                if (a.Count == 3) {
                    foreach (System.Collections.Hashtable ht in a) {
                        result = new com.nordevo.project.phonefight.model.lottery.dto.LotteryGameResult();
                        res.Add(result);

                        com.nordevo.project.phonefight.model.gainandloss.GainLoss gl = null;
                        if (ht["type"] != null) {
                            string t = ht["type"] as string;
                            // Bomb and lost outcomes carry no gain, so the loop moves to the next
                            // entry without building one.
                            if (t == "bomb") {
                                result.ResultType = com.nordevo.project.phonefight.model.lottery.dto.LotteryGainType.Bomb;
                                continue;
                            }
                            else if (t == "lost") {
                                result.ResultType = com.nordevo.project.phonefight.model.lottery.dto.LotteryGainType.Lost;
                                continue;
                            }
                            else if (t.Contains("coins")) {
                                // Coins types are resolved by the database for the current
                                // consecutive days and level; if that returns null, the hashtable
                                // itself is parsed as a gain below.
                                gl = dbManager.GetLotteryCoinsGainLoss(mAssiduity.ConsecutiveDaysNum, mobiState.Level, t);
                            }
                        }

                        if (gl == null) {
                            // type == gain && not a coins sequence
                            gl = new com.nordevo.project.phonefight.model.gainandloss.GainLoss(ht);
                        }
                        result.ResultType = com.nordevo.project.phonefight.model.lottery.dto.LotteryGainType.Gain;
                        result.Gain = buildCollectableGainWith(gl);
                    }
                    return res;
                }
            }

            // true random
            int seed = System.Environment.TickCount;
            bool excludeItem = false;
            bool excludeSkin = false;
            // Each pass draws one outcome. rndInt ranges from 0 to 99 and selects a gain by
            // cumulative chance after the game shuffles its list with seed + 23541. The seed then
            // moves on by 87452, so with a start value T the next pass seeds its generator with T
            // + 110993.
            while (res.Count < 3) {
                result = new com.nordevo.project.phonefight.model.lottery.dto.LotteryGameResult();
                res.Add(result);
                System.Random rnd = new System.Random(seed);
                seed += 23541;
                int rndInt = rnd.Next(100);
                com.nordevo.project.phonefight.model.lottery.dto.LotteryGain lg = game.GetGainFromRandom(rndInt, seed, excludeItem, excludeSkin);
                seed += 87452;

                result.ResultType = lg.GainType;
                // After the first item gain, later draws skip item gains, and after the first skin
                // gain they skip skin gains, so at most one of each can be won per game.
                if (result.Won) {
                    // The gain is cloned so that substituting a random target does not alter the
                    // game's own LotteryGain.
                    result.Gain = buildCollectableGainWith(lg.Gain.Clone() as com.nordevo.project.phonefight.model.gainandloss.GainLoss);
                    if (result.Gain.Gain.TargetPropId.IndexOf("item.") == 0) { // si c'est un item on exclut les randomItems
                        excludeItem = true;
                    }
                    else if (result.Gain.Gain.TargetPropId.IndexOf("skin.") == 0) {
                        excludeSkin = true;
                    }
                }
            }

            // Reset only on the random path; the scripted path returns before reaching this line.
            mobiState.LuckyLevelMultiplier = 1d;

            return res;
        }

        private void onAssiduityChanged(com.nordevo.fw.unity.notif.Notif n) {
        }

        /// <summary>
        /// These manager accessors resolve through MainScene.Scene on every access instead of
        /// caching references.
        /// </summary>
        private com.nordevo.project.phonefight.model.user.AssiduityManager mAssiduity {
            get {
                return MainScene.Scene.AssiduityManager;
            }
        }

        private com.nordevo.project.phonefight.model.db.DbManager mDb {
            get {
                return MainScene.Scene.DbManager;
            }
        }

        private com.nordevo.project.phonefight.model.purchase.PurchaseManager mPurchase {
            get {
                return MainScene.Scene.PurchaseManager;
            }
        }
        private com.nordevo.project.phonefight.model.user.MobiState mobiState {
            get {
                return MainScene.Scene.MobiManager.MobiState;
            }
        }
        private com.nordevo.project.phonefight.model.item.ItemsManager mItems {
            get {
                return MainScene.Scene.ItemsManager;
            }
        }

        /// <summary>
        /// Unsubscribes from the assiduity notification and both purchase notifications before the
        /// base teardown.
        /// </summary>
        public override void Destroy() {
            mAssiduity.RemoveNotifListener("ON_CONSECUTIVE_DAYS_NUM_CHANGED", onAssiduityChanged);
            mPurchase.RemoveNotifListener("onAsynchPruchaseErrorNTF", onGamePurchaseResult);
            mPurchase.RemoveNotifListener("onAsynchPruchaseResultNTF", onGamePurchaseResult);
            base.Destroy();
        }
    }
}
