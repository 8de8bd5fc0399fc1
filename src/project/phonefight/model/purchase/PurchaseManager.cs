/*
 * Runs purchases of IPurchasable items. It resolves each item's price, checks that the player can
 * afford it, and then takes one of three paths: prices that are neither on-time nor async are
 * executed at once, time-checked prices go through an "isOnTime" service call first, and
 * asynchronous prices are executed on the next frame as native calls whose outcome arrives on
 * "onRevenueActionResult". The fields asyncPurchasable and onTimePurchasable each hold a single
 * pending purchase. Successful purchases are persisted as string descriptions in a rewards list,
 * and ProcessNextReward turns them into NTF_CMD_PURCHASE_SUCCESS notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;

using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.purchase.helpers;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.model; using com.nordevo.project.phonefight.model.care; using com.nordevo.project.phonefight.model.user; using com.nordevo.project.phonefight.model.user.dto;

namespace com.nordevo.project.phonefight.model.purchase
{

	public class PurchaseManager : AbstractModel {

		public const string PurchaseManagerActorID = "PurchaseManager"; 

		// ================================================================ Init / Constructor
		public PurchaseManager(string sceneID) : base(PurchaseManagerActorID, sceneID) {

			// Must run here, because every reward method reads rewardsToProcess and it stays null
			// until this load fills it from stored preferences.
			loadRewardsToProcess();
		}

		// ================================================================ Properties
		public static IPrice SINGLE_FIGHT_PRICE {
			get {
				// Built lazily, then shared by all instances; getPriceWith gives it to Fight
				// purchasables that have no price of their own.
				if (_SINGLE_FIGHT_PRICE == null) {
					_SINGLE_FIGHT_PRICE = new GainLoss("state.ActionNRJ", GainLossOperation.ADDITION, false, -1);
				}
				return _SINGLE_FIGHT_PRICE;
			}
		}
		private static IPrice _SINGLE_FIGHT_PRICE;

		// ================================================================ 
		public bool CheckPurchasableAchievability(IPurchasable purchasable, bool dispatchIfNot) {

			IPrice price = this.getPriceWith(purchasable);
			// A null price means the item is free, so it always counts as achievable.
			if (price == null) return true;

			if (price.IsAchievable()) return true;

			// With dispatchIfNot false the caller only gets false, and no error notification is
			// sent.
			if (dispatchIfNot == false) return false;

			Error error = new Error(ErrorsConf.GetErrorCodeFromErrorID("INT_ERR_ID__NOT_ENOUGH_CASH"));
			this.dispatchError(error, purchasable, null);

			return false;
		}
		public bool CheckPurchasableAchievability(IPurchasable purchasable) {
			return this.CheckPurchasableAchievability(purchasable, true);
		}

		/// <summary>
		/// Returns -1 when refused (not affordable, or an on-time or async purchase is already
		/// pending), 1 when finished synchronously or free, and 0 when the result will come later
		/// through notifications.
		/// </summary>
		public int Purchase(IPurchasable purchasable) {

			if (this.CheckPurchasableAchievability(purchasable, true) == false) return -1;

			IPrice price = this.getPriceWith(purchasable);
			if (price == null) return 1;
			if (price.ShouldBeOnTime() == false) {
				return this.purchase(purchasable);
			}

			//Need to be online
			if (this.onTimePurchasable != null) return -1;
			// The view lock key "PurchaseManager_OnTimeCheck" is released by
			// _______OnIsOnTimeResult or _______OnIsOnTimeError. The purchasable is stored before
			// the service call so that those callbacks can find it.
			this.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_LOCK_VIEW_FOR_ACTION_ID", "PurchaseManager_OnTimeCheck"));
			this.onTimePurchasable = purchasable;
			this.Scene.DispatchNotif(new ServiceCallNotif("isOnTime", ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow));

			return 0;
		}

		public bool IsPurchasing {
			// Covers only async purchases; a pending on-time check does not count.
			get { return this.asyncPurchasable != null; }
		}

		// =========== Purchase Priv
		private int purchase(IPurchasable purchasable) {

			IPrice price = this.getPriceWith(purchasable);
			// Synchronous prices are executed and reported at once, with shouldStack true so the
			// item is added to the rewards list.
			if (price.IsAsynchrone() == false) {
				price.Execute(null);
				this.dispatchSuccess(purchasable, null, true);
				return 1;
			}
			
			// Only one async purchase may be pending; a second one returns -1 without dispatching
			// any error.
			if (this.asyncPurchasable != null) return -1;
			this.asyncPurchasable = purchasable;

			// The async price receives the current from-reward flag, which is true for two frames
			// after ______setFromRewardFlag.
			PurchaseUtilities.FillAsyncPriceWithPurchasable(purchasable, this._flagFromReward);
			this.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_LOCK_VIEW_FOR_ACTION_ID", "PurchaseManager_AsyncPricePurchase"));

			// Cancelling first leaves at most one deferred executeAsyncPrice queued, even if
			// purchase is called twice in the same frame.
			this.Scene.Framer.CancelDeferedCall(this.executeAsyncPrice);
			this.Scene.Framer.DeferCallForNextFrame(this.executeAsyncPrice);

			return 0;
		}

		// ================================================================ 
		public void ______setFromRewardFlag() {
			// Setting the flag again restarts the countdown. The first deferred call raises the
			// counter to 1 and defers again; the second raises it to 2 and clears the flag.
			this._flagFromReward = true;

			this.Scene.Framer.CancelDeferedCall(this.resetFromRewardFlag);
			this._flagFromRewardCounter = 0;
			this.Scene.Framer.DeferCallForNextFrame(this.resetFromRewardFlag);
		}
		private void resetFromRewardFlag(Notif n) {

			this.Scene.Framer.CancelDeferedCall(this.resetFromRewardFlag);

			this._flagFromRewardCounter++;
			if (this._flagFromRewardCounter < 2) {
				this.Scene.Framer.DeferCallForNextFrame(this.resetFromRewardFlag);
				return;
			}

			this._flagFromReward = false;
		}
		private bool _flagFromReward = false;
		private int _flagFromRewardCounter = 0;

		// ================================================================ 
		private void executeAsyncPrice(Notif n) {

			//Need to do this as a frame is a small timeframe so that some things can change (like the FightScene.IsVisible)
			this.Scene.Framer.CancelDeferedCall(this.executeAsyncPrice);

			if (this.asyncPurchasable == null) return; //May have been cleared if the player wasn't able to buy an item

			IPrice price = this.getPriceWith(this.asyncPurchasable);

			// Real results come from the native bridge on this notification. The early failure
			// paths below call onNativeCallResult directly with a hand-built result in the same
			// JSON shape.
			this.nb.AddNotifListener("onRevenueActionResult", this.onNativeCallResult);

			if (price is WatchVideoPrice) {
				MainScene.Scene.SoundManager.SwitchBgVolOff(); //must switch bg music off, because unity stops the music while playing video
				// Background volume is already off at this point; onNativeCallResult turns it back
				// on, including on this failure path.
				if (MainScene.Scene.VideoCohortsManager.IsVideoAvailable == false) {
					this.onNativeCallResult(new JsonNotif("onRevenueActionResult", false, @"{""success"":false, ""result"":{""id"":""INT_ERR_ID__NOT_ENOUGH_CASH_VIDEO"", ""code"":-1}}"));
					return;
				}
			}
			// App-download prices fail with DEFAULT_ERROR when the server was unreachable at the
			// last check.
			if (price is DownloadAppPrice && this.Scene.ServerChecker.WasReachableAtTheLastCheck == false) {
				this.onNativeCallResult(new JsonNotif("onRevenueActionResult", false, @"{""success"":false, ""result"":{""id"":""DEFAULT_ERROR"", ""code"":-1}}"));
				return;
			}
			
			price.Execute(null);
		}
		/// <summary>
		/// Returning to the foreground while a video purchase is still pending is treated as a
		/// video that did not finish. Only the Price property is checked here, not the promo price.
		/// </summary>
		public void AppDidBecomeActive() {
			if (this.asyncPurchasable == null) return;
			IPrice price = this.asyncPurchasable.Price;
			if ((price is WatchVideoPrice) == false) return;
			this.onNativeCallResult(new JsonNotif("onRevenueActionResult", false, @"{""success"":false, ""result"":{""id"":""INT_ERR_ID__VIDEO_DID_NOT_FINISHED"", ""code"":-1}}"));			
		}
		private void onNativeCallResult(Notif n) {

			// Expects the keys "success", "result" with an "id", and optionally "productId",
			// "receipt", "originalJson" and "sign".
			string jsonData = (n as JsonNotif).JsonData;
			Hashtable ht = MainScene.Scene.JsonParser.DecodeToHashtable(jsonData);

			MainScene.Scene.SoundManager.SwitchBgVolOn();

			this.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", "PurchaseManager_AsyncPricePurchase"));

			// -------- Notif from purchase
			if (this.asyncPurchasable == null && (bool)ht[@"success"] && ht[@"productId"] != null) {
				PurchasableStringDesc psd = new PurchasableStringDesc((string)ht[@"productId"]);
				this.Scene.DispatchNotif(new PurchasableStringDescNotif(psd));
				this.asyncPurchasable = psd.Purchasable;
			}

			IPurchasable purchasable = this.asyncPurchasable;
			// Cleared before handling, so that a new purchase can start and this result is
			// processed only once.
			this.asyncPurchasable = null;

			// -------- If purchase
			if (purchasable == null) return; //May have been cleared if the player wasn't able to buy an item

			if ((bool)ht[@"success"] == false) {
				// A failed Android in-app purchase also drops its stored index and payload
				// entries.
				if (purchasable.Price is InAppPurchasePrice && this.Scene.Config.EnvIsAndroid) {
					this.cleanPpForAndrInApp(ht); //Delete Pref for Andr InAppPurchase purchInd/PL to prevent launching the ANDROID_INAPP_BILLING VALIDATE IAP PROCESS on next Startup
				}

				// The error ID read from result.id is mapped to a code; dispatchError maps it back
				// to decide which notifications to send.
				Error error = new Error(ErrorsConf.GetErrorCodeFromErrorID((string)((Hashtable)ht[@"result"])[@"id"]));
				// WARNING : in this callback, you are going to pass an hashtable, not an JSON string
				this.dispatchError(error, purchasable, ht);

				// Only care action "54" paid by video also triggers a mission-progress check when
				// it fails.
				if (purchasable.Price is WatchVideoPrice && purchasable is CareActionDto && ((CareActionDto)purchasable).ID == "54") {
					CareActionNotif notif = new CareActionNotif("NTF_CMD_CHECK_MISSION_PROGRESS");
					notif.CareActionDto = (CareActionDto)purchasable;
					this.Scene.DispatchNotif(notif);
				}

				return;
			}

			if (purchasable.Price is WatchVideoPrice) {
				MainScene.Scene.VideoCohortsManager.IncrementWatchedVideosNumToday();
				AnalyticsNotif analyticsNotif = new AnalyticsNotif();
				analyticsNotif.InitSimpleEvent("VideoView");
				this.Scene.DispatchNotif(analyticsNotif);
			}

			// -------- Purchase handling
			MobiState ms = MainScene.Scene.MobiManager.MobiState;
			IPrice price = purchasable.Price;
			if (price is InAppPurchasePrice) {
				// Starts as success; only Android runs the checks below. pbError and the JSON
				// report describe the first check that fails.
				bool success = true;
				string pbError = "unknown"; //Do not erase otherwise the Andr Purchase crashed as it doesn't support non serialized error (it sends Exception('Unexpected serialized block length.'))
				string jsonErrorReport = @"{""error"":""" + pbError + @"""}";

				if (this.Scene.Config.EnvIsAndroid) {
					// The do/while(false) is a breakable block: the first failing check sets its
					// error and breaks out. A null MobiManager or Dto breaks out while success is
					// still true.
					do {
						MobiManager m = MainScene.Scene.MobiManager;
						if (m == null) { break; };
						MobiDto mDto = m.Dto;
						if (mDto == null) { break; };

						if (ht[@"productId"] == null) {
							success = false;
							pbError = @"no sku";
							jsonErrorReport = @"{""error"":""" + pbError + @"""}";
							break;
						}
						if (ht[@"receipt"] == null){
							success = false;
							pbError = @"no receipt";								
							jsonErrorReport = @"{""error"":""" + pbError + @""",""sku"":""" + ht[@"productId"] + @"""}";
							break;
						}

						// The stored token is the key used to verify the receipt's signature.
						string token = MainScene.Scene.DbManager.GameSettings.GetString("token");

						if (token == null){
							success = false;
							pbError = @"no token";
							jsonErrorReport = @"{""error"":""" + pbError + @""",""sku"":""" + ht[@"productId"] + @""",""payload"":""" + ht[@"receipt"] + @"""}";
							break;
						}

						// The receipt is base64-encoded JSON holding "sign" and a "data" object
						// with stamp, mid and purchInd. The parser returns purchInd as a double,
						// so it is converted to an int.
						string receiptTotal = (string)ht[@"receipt"];
						string jsonReceipt = StringUtils.FromBase64(receiptTotal);
						Hashtable receiptTotalHt = jsonParser.DecodeToHashtable(jsonReceipt);

						string sign = (string)receiptTotalHt["sign"];

						Hashtable dataHt = (Hashtable)receiptTotalHt["data"];
						string sku = (string)ht[@"productId"];
						string purchTime = (string)dataHt["stamp"];
						string purchMid = (string)dataHt["mid"];
						int purchInd = Convert.ToInt32((double)dataHt["purchInd"]);

						// Rebuilds the signed text in a fixed field order with the SKU in lower
						// case. For example, SKU "Pack_A" with purchInd 3 gives
						// {"sku":"pack_a","stamp":…,"mid":…,"purchInd":3}.
						string signDataJson = @"{""sku"":""" + sku.ToLower() + @""",""stamp"":""" + purchTime + @""",""mid"":""" + purchMid + @""",""purchInd"":" + purchInd + "}" ;
			
						if (MainScene.Scene.Enc.VerifySign(signDataJson, token, sign) == false){
							success = false;
							pbError = @"verify sign";
							jsonErrorReport = @"{""error"":""" + pbError + @""",""sku"":""" + ht[@"productId"] + @""",""payload"":""" + ht[@"receipt"] + @"""}";
							break;
						}
						// Succeeds only if both the index entry and the payload entry were found
						// and removed from preferences.
						success = this.cleanPpForAndrInApp(purchInd, receiptTotal);
						if (success == false){
							pbError = @"check prefs";
							jsonErrorReport = @"{""error"":""" + pbError + @""",""sku"":""" + ht[@"productId"] + @""",""payload"":""" + ht[@"receipt"] + @"""}";								
						}

						break;
					} while (false);
				}
			
				PurchaseNotif notif = new PurchaseNotif("NTF_CMD_ON_INAPP_PURCHASED", purchasable, null);
				// The purchased notification is sent even when a check failed; on Android it then
				// carries the error type.
				if (this.Scene.Config.EnvIsAndroid && success == false) notif.AndrInAppBillingErrorType = pbError;
				this.Scene.DispatchNotif(notif);

				if (this.Scene.Config.EnvIsAndroid) {
					// The receipt record is an empty table on success or the parsed error report
					// on failure. It then gets originalJson or else payload, plus sign when
					// present.
					Hashtable ht2 = success == true ? new Hashtable() : MainScene.Scene.JsonParser.DecodeToHashtable(jsonErrorReport);
					//we add the original json if existing (sended by ios) else we add the payload (which can be null?)
					if (ht[@"originalJson"] != null) { ht2.Add(@"originalJson", ht[@"originalJson"]); } 
					else if (ht[@"receipt"] != null && !ht2.ContainsKey(@"payload")) { ht2.Add(@"payload", ht[@"receipt"]); } //In case of an error which already adds the 'payload' we do not want to duplicate it AddInAppPurchaseReceipt() will add it if not existing
					if (ht[@"sign"] != null) { ht2.Add(@"sign", ht[@"sign"]); }
					ms.AddInAppPurchaseReceipt(ht2);

				} else if (ht[@"receipt"] != null){
					//we base64 the receipt string (which is converted to utf-8 before)
					ms.AddInAppPurchaseReceipt(StringUtils.ToBase64((string)ht[@"receipt"]));
				}

			} else if (price is WatchVideoPrice) {
				// Records on the Mobi state that a video purchase succeeded.
				ms.HasPurchasedVideo = true;

			} else if (price is DownloadAppPrice) {
				// Records on the Mobi state that an app-download purchase succeeded.
				ms.HasPurchasedAppDl = true;
			}

			// -------- Dispatch
			bool shouldStack = true;
			// Helpers paid by video or app download run their effect right away and are not
			// stacked. A ShopPack is never stacked.
			if (purchasable is InGamePurchasableHelper) {
				IPrice p = purchasable.Price;
				if (p is WatchVideoPrice || p is DownloadAppPrice) {
					(purchasable as InGamePurchasableHelper).Execute(null);
					shouldStack = false;
				}
			}
			if (purchasable is ShopPack) shouldStack = false;
			
			this.dispatchSuccess(purchasable, ht, shouldStack);

		}

		/// <summary>
		/// Returns false when there is no receipt. Otherwise it decodes purchInd from the base64
		/// receipt the same way the success path does.
		/// </summary>
		private bool cleanPpForAndrInApp(Hashtable ht){
			if (ht[@"receipt"] == null){ return false; }
			string rec = (string)ht[@"receipt"];
			string jsonReceipt = StringUtils.FromBase64(rec);
			Hashtable receiptTotalHt = jsonParser.DecodeToHashtable(jsonReceipt);
			Hashtable dataHt = (Hashtable)receiptTotalHt["data"];
			int purchInd = Convert.ToInt32((double)dataHt["purchInd"]);
			return this.cleanPpForAndrInApp(purchInd, rec);
		}

		/// <summary>
		/// Removes the first matching entry from "MIL_MM_IAP_CURINDS" and from "MIL_MM_IAP_CURPLS".
		/// For example, with indices [2,5] and purchInd 5, the list is saved as [2]; if the payload
		/// is not found, it returns false.
		/// </summary>
		private bool cleanPpForAndrInApp(int purchInd, string pl){

			int purchIndLoc = -1;
			int rPl = -1;

			bool mustSavePref = false;

			PPHelper ppH = MainScene.Scene.PPHelper;

			string IAP_CURINDS = ppH.GetStringSafe("MIL_MM_IAP_CURINDS", 6, "[]");
			ArrayList cInds = jsonParser.DecodeToArrayList(IAP_CURINDS);
			int cnt = cInds.Count;
			for (int i = 0; i < cnt; i++) { 
				if (Convert.ToInt32((double)cInds[i]) == purchInd){
					purchIndLoc = i;
					break;
				}
			}
			if (purchIndLoc >= 0){
				mustSavePref = true;
				cInds.RemoveAt(purchIndLoc);
				ppH.SetStringSafe("MIL_MM_IAP_CURINDS", jsonParser.EncodeArrayList(cInds), 6);
			}

			string IAP_CURPLS = ppH.GetStringSafe("MIL_MM_IAP_CURPLS", 6, "[]");
			ArrayList cPls = jsonParser.DecodeToArrayList(IAP_CURPLS);
			cnt = cPls.Count;
			for (int i = 0; i < cnt; i++) { 
				if ((string)cPls[i] == pl){
					rPl = i;

					break;
				}
			}
			if (rPl >= 0){
				mustSavePref = true;
				cPls.RemoveAt(rPl);
				ppH.SetStringSafe("MIL_MM_IAP_CURPLS", jsonParser.EncodeArrayList(cPls), 6);
			}

			if (mustSavePref) {
				ppH.Save();
				// True only when both lists had a match; finding one match still saves the
				// preferences but returns false.
				return (purchIndLoc >= 0 && rPl >= 0);
			} else {
				return false;
			}

		}

		/// <summary>
		/// Always sends onAsynchPruchaseErrorNTF on this model, carrying the error and the
		/// purchasable.
		/// </summary>
		private void dispatchError(Error err, IPurchasable purchasable, Hashtable js) {
			err.UserInfo = purchasable;

			string errCodeID = ErrorsConf.GetErrorIDFromErrorCode(err.Code);

			bool errorDispatched = false;
			// Video errors while the server is unreachable are replaced by DEFAULT_ERROR for
			// display.
			if (errCodeID == "INT_ERR_ID__VIDEO_DID_NOT_FINISHED" || errCodeID == "INT_ERR_ID__NOT_ENOUGH_CASH_VIDEO") {
				if (this.Scene.ServerChecker.WasReachableAtTheLastCheck == false) {
					this.Scene.DispatchNotif(new ErrorNotif("NTF_CMD_PROCESS_ERROR", new Error(ErrorsConf.GetErrorCodeFromErrorID("DEFAULT_ERROR"))));
					errorDispatched = true;
				}
			}
			// VIDEO_DID_NOT_FINISHED and NOT_ENOUGH_CASH_INAPPPURCHASE never produce a
			// process-error notification.
			if (errorDispatched == false && errCodeID != "INT_ERR_ID__VIDEO_DID_NOT_FINISHED" && errCodeID != "INT_ERR_ID__NOT_ENOUGH_CASH_INAPPPURCHASE") {
				this.Scene.DispatchNotif(new ErrorNotif("NTF_CMD_PROCESS_ERROR", err));
			}

			PurchaseNotif e = new PurchaseNotif("onAsynchPruchaseErrorNTF", purchasable, js);
			e.Error = err;
			this.DispatchNotif(e);

		}
		private void dispatchSuccess(IPurchasable purchasable, Hashtable js, bool shouldStack) {
			// Currency-use analytics are sent for every success, whether or not the item is
			// stacked.
			this.Scene.DispatchNotif(new AnalyticsUseCurrenciesNotif(purchasable));

			PurchaseNotif e = new PurchaseNotif("onAsynchPruchaseResultNTF", purchasable, js);
			this.DispatchNotif(e);
			if (shouldStack) this.addPurchasableToRewardsList(purchasable, js);
		}
		
		/// <summary>
		/// Price priority is promo price, then the item's own price, then the single fight price
		/// for a Fight. The result is written back to Price, even when it is null for a non-fight.
		/// </summary>
		private IPrice getPriceWith(IPurchasable purchasable) {
			if (purchasable.IsPromo) return purchasable.PromoPrice;
			if (purchasable.Price != null) return purchasable.Price;
			IPrice p = null;
			if (purchasable is Fight) p = PurchaseManager.SINGLE_FIGHT_PRICE;
			purchasable.Price = p;
			return p;
		}

		private NativeBridge nb {
			// Used to register the listener for native purchase results.
			get { return MainScene.Scene.NativeBridge; }
		}
		
		
		// ================================================================ 
		public void _______OnIsOnTimeError(Error err) {
		
			// Releases the lock taken in Purchase and reports the error for the pending
			// purchasable.
			this.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", "PurchaseManager_OnTimeCheck"));

			IPurchasable purchasable = this.onTimePurchasable;
			this.onTimePurchasable = null;

			this.dispatchError(err, purchasable, null);
		}
		/// <summary>
		/// The do/while(false) only wraps the success path. The return code of purchase is
		/// discarded, so any later outcome arrives through notifications.
		/// </summary>
		public void _______OnIsOnTimeResult(bool isOnTime) {

			this.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", "PurchaseManager_OnTimeCheck"));

			IPurchasable purchasable = this.onTimePurchasable;
			this.onTimePurchasable = null;

			if (isOnTime) { do {

				this.purchase(purchasable);
				return;

			} while (false); }

			Error error = new Error(ErrorsConf.GetErrorCodeFromErrorID("INT_ERR_ID__NOT_IN_TIME"));
			this.dispatchError(error, purchasable, null);
		}
		private IPurchasable asyncPurchasable = null;
		private IPurchasable onTimePurchasable = null;


		// =========== Stack Feature
		public void _____addPurchasedToRewardList(string sRewardPurchasableDescription, bool executeGain) {
			// With executeGain, a helper runs at once and is not stacked. A care action is
			// registered and then still stacked.
			if (executeGain) {
				IPurchasable p = this.getPurchasableFromStringDesc(sRewardPurchasableDescription);
				if (p is InGamePurchasableHelper) {
					(p as InGamePurchasableHelper).Execute(null);
					return;
				} if (p is CareActionDto) {
					//because all careaction are models and in this case, they must be purchased not pushed, unless when in interscene (showurgentmessage)
					MainScene.Scene.CareActionsManager.________________________registerCareAction(p as CareActionDto);
				}

			}
			
			// Saved before processing, so the reward survives if processing is interrupted.
			this.rewardsToProcess.Add(sRewardPurchasableDescription);
			this.saveRewardsToProcess();

			this.ProcessNextReward(true);
		}
		public void _____addPurchasedToRewardList(IPurchasable purchasable) {
			this.addPurchasableToRewardsList(purchasable, null);
		}
		/// <summary>
		/// Removes only the first matching description; nothing happens when there is no
		/// description or it is not in the list.
		/// </summary>
		public void _____setPurchasableRewardProcessed(IPurchasable purchasable) {
			string d = this.getStringDescForPurchasable(purchasable);
			if (d == null) return;

			int index = this.rewardsToProcess.IndexOf(d);
			if (index < 0) return;

			this.rewardsToProcess.RemoveAt(index);
			this.saveRewardsToProcess();
		}

		private void addPurchasableToRewardsList(IPurchasable purchasable, Hashtable js) {

			string desc = this.getStringDescForPurchasable(purchasable);
			// Purchasables with no description skip the list and are reported directly, without
			// being persisted.
			if (desc != null) {
				this.rewardsToProcess.Add(desc);
				this.saveRewardsToProcess();

				this.ProcessNextReward(true);

			} else {
				this.Scene.DispatchNotif(new PurchaseNotif("NTF_CMD_PURCHASE_SUCCESS", purchasable, js));

			}

		}

		public bool HasRewardToProcess() {
			return this.rewardsToProcess.Count > 0;
		}

		public bool ProcessNextReward() {
			return this.ProcessNextReward(false);
		}
		public bool ProcessNextReward(bool lastIn) {
			if (this.HasRewardToProcess() == false) return false;

			// lastIn picks the newest entry; otherwise the oldest is picked.
			string rewardDescript = lastIn ? this.rewardsToProcess[this.rewardsToProcess.Count - 1] : this.rewardsToProcess[0];
			//To handle rewards in the right chronological order, the whole stack MUST be processed with lastIn=false

			IPurchasable r = this.getPurchasableFromStringDesc(rewardDescript);

			// The removal is not saved here; it is written with the next saveRewardsToProcess
			// call.
			if (r == null) {
				//Means a reward which is no more handled by the APP => We pass to the next one
				this.rewardsToProcess.Remove(rewardDescript); //No issues, as the process is not befing currently executed (cf process in main presenter)
				return this.ProcessNextReward(lastIn);
			}

			// The reward stays in the list until _____setPurchasableRewardProcessed removes it.
			this.Scene.DispatchNotif(new PurchaseNotif("NTF_CMD_PURCHASE_SUCCESS", r, null));

			return true;
		}


		private List<string> rewardsToProcess;

		private IStringToObject jsonParser {
			get { return MainScene.Scene.JsonParser; }
		}

		private void loadRewardsToProcess() {
			this.rewardsToProcess = new List<string>();
			
			// Stored as a JSON array under a key prefixed with the scene ID, so each scene keeps
			// its own list.
			string rtp = this.Scene.PPHelper.GetStringSafe(this.Scene.SceneID + "_PurchasesRewardsToProcess", 5, "[]");
			ArrayList ht = this.jsonParser.DecodeToArrayList(rtp);

			// Every element is cast to string; a value of any other type would throw.
			foreach (string d in ht) {
				this.rewardsToProcess.Add(d);
			}

		}
		private void saveRewardsToProcess() {
			ArrayList ht = new ArrayList();
			foreach (string d in this.rewardsToProcess) {
				ht.Add(d);
			}

			this.Scene.PPHelper.SetStringSafe(this.Scene.SceneID + "_PurchasesRewardsToProcess", this.jsonParser.EncodeArrayList(ht), 5);
			this.Scene.PPHelper.Save();
		}

		private string getStringDescForPurchasable(IPurchasable purchasable) {
			PurchasableStringDesc psd = new PurchasableStringDesc(purchasable);
			// Listeners fill the description; Desc stays null when no listener handles this
			// purchasable.
			this.Scene.DispatchNotif(new PurchasableStringDescNotif(psd));
			return psd.Desc;
		}
        
		private IPurchasable getPurchasableFromStringDesc(string desc) {
			PurchasableStringDesc psd = new PurchasableStringDesc(desc);
			this.Scene.DispatchNotif(new PurchasableStringDescNotif(psd));
			return psd.Purchasable;
		}


	}

}
