/*
 * Turns a finished purchase into the matching reward popup. Execute rejects notifications that are
 * not purchase notifications, and waits when the UI is in a state that forbids the popup. It then
 * branches on the runtime type of the purchasable to the care action, helper or shop pack
 * handlers. Each handler builds popup parameters and dispatches a notification. Some handlers also
 * park a reward JsonNotif in ntfReward and bind processReward to the popup button, so the reward
 * is only sent when the player presses it. Afterwards the purchasable is marked processed, and if
 * nothing was shown the main face is asked to recheck its events.
 */
using System.Linq;

using UnityEngine;

using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.purchase.helpers;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui.mainface;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.project.phonefight.view.ui.friendslist;

namespace com.nordevo.project.phonefight.controller.command.purchase {
  /// <summary>
  /// Command run for a purchase notification. The bool it returns says whether this command put a
  /// popup or state change on screen.
  /// </summary>
  public class CmdPurchaseSuccess : Command {

    /// <summary>
    /// Reward notification waiting for a popup button press. Handlers that use a button action set
    /// it, processReward sends it and then nulls it, and Execute resets it at the start of each
    /// run.
    /// </summary>
    private Notif ntfReward;

    public CmdPurchaseSuccess() : base() { }

    /// <summary>
    /// Returns false early without calling base.Execute and without marking anything processed.
    /// Otherwise returns whether a handler showed something. When a handler returned false, the
    /// main face event check runs instead.
    /// </summary>
    public override bool Execute (Notif n) {
      if (!(n is PurchaseNotif))
        return false;

      // The UI state is checked before base.Execute, so a refused notification leaves the command
      // and the purchase untouched.
      if (!canOpenRewardPopupNow())
        return false;

      base.Execute(n);

      var needsEventsOrderUpdate = false;

      // Cleared so that a handler that sets no reward, such as the Facebook connect popup, can't
      // leave an earlier reward bound to a later button.
      ntfReward = null;

      var notif = (PurchaseNotif) n;
      var purchasable = notif.Purchasable;

      // The three type tests are separate ifs, not else-ifs. A purchasable matching more than one
      // type would run each matching handler, and the last one's result would be kept.
      if (purchasable is CareActionDto) {
        needsEventsOrderUpdate = this.processCareAction((CareActionDto) purchasable);
      }

      if (purchasable is InGamePurchasableHelper) {
        needsEventsOrderUpdate = this.processPurchasableHelper((InGamePurchasableHelper) purchasable);
      }

      if (purchasable is ShopPack) {
        needsEventsOrderUpdate = this.processShopPack((ShopPack) purchasable);
      }

      // Runs for every notification that passed the checks above, even when no branch matched or
      // every handler returned false.
      MainScene.Scene.PurchaseManager._____setPurchasableRewardProcessed(purchasable);

      // False means no popup or state was shown. In that case the main face, if its UI is
      // currently available, forces a check of events waiting to be shown.
      if (!needsEventsOrderUpdate) {
        var mainFace = (MainFaceUI) MainScene.Scene.StatesManager.GetUI("uiMainFace");
        // Without the main face UI the event check is skipped, and the method still returns false.
        if (mainFace == null)
          return needsEventsOrderUpdate;

        mainFace.___________ForceCheckEventsToDisplay();
      }

      return needsEventsOrderUpdate;
    }

    /// <summary>
    /// Bound as the popup's MessageAction by the handlers that create a reward notification. If
    /// ntfReward is already null, for example after an earlier press consumed it, nothing happens.
    /// </summary>
    private void processReward () {
      if (ntfReward == null)
        return;

      // The purchase manager flag is set right before the dispatch, so that whatever handles the
      // reward notification runs with it already set.
      MainScene.Scene.PurchaseManager.______setFromRewardFlag();

      MainScene.Scene.DispatchNotif(ntfReward);

      // Cleared after sending so that pressing the button again can't dispatch the same reward
      // twice.
      ntfReward = null;
    }

    /// <summary>
    /// A reward popup may open only when StatesManager does not report IsRunning and the current
    /// state is not in the prohibited list. Contains here comes from System.Linq or the list type
    /// itself.
    /// </summary>
    private bool canOpenRewardPopupNow () {
      if (MainScene.Scene.StatesManager.IsRunning)
        return false;

      if (States.PURCHASE_REWARD_PROHIBITED_CURRENT_STATES_LIST.Contains(MainScene.Scene.StatesManager.CurrentState))
        return false;

      return true;
    }

    #region CareAction
    /// <summary>
    /// Care actions whose price is not a RevenueTypePrice show an information popup with no reward
    /// button, and only for ShareStatus. Revenue-priced ones show a retry-style popup whose button
    /// sends a "processCareAction" reward carrying the action ID.
    /// </summary>
    private bool processCareAction (CareActionDto ca) {
      var gainLoss = PurchaseUtilities.GetRewardGainForCareAction(ca);
      // The gain description is the only argument passed into each localized message and button
      // text below.
      var gainDesc = gainLoss.Desc;

      PopupMessageParam popupParam;

      if (!(ca.Price is RevenueTypePrice)) {
        // Any non-revenue care action type other than ShareStatus returns false, which makes
        // Execute fall back to the main face event check.
        switch (ca.InGameType) {
          case CareActionDto.InGameCareActionType.ShareStatus:
            popupParam = new PopupMessageParam();

            popupParam.MessageHeaderContent = new PopupMessageGainsHeaderContent(PopupMessageGainsHeaderContent.PopupMessageGainsType.FacebookShare, gainLoss);
            popupParam.Message = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_ACTIONCARE_FB_SHARE_STATUS_MESSAGE", new string[] { gainDesc });

            MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popupParam));
            break;
          default:
            return false;
        }

        return true;
      }

      popupParam = new PopupMessageParam();

      // Inside the revenue branch, any price that is not a WatchVideoPrice gets the download-app
      // header and wording.
      if (ca.Price is WatchVideoPrice) {
        popupParam.MessageHeaderContent = new PopupMessageGainsHeaderContent(PopupMessageGainsHeaderContent.PopupMessageGainsType.WatchVideo, gainLoss);
        popupParam.Message = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_ACTIONCARE_VIDEO_MESSAGE", new string[] { gainDesc });
        popupParam.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_ACTIONCARE_VIDEO_BT_RETRY", new string[] { gainDesc });
      }
      else {
        popupParam.MessageHeaderContent = new PopupMessageGainsHeaderContent(PopupMessageGainsHeaderContent.PopupMessageGainsType.DownloadApp, gainLoss);
        popupParam.Message = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_ACTIONCARE_APP_MESSAGE", new string[] { gainDesc });
        popupParam.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_ACTIONCARE_APP_BT_RETRY", new string[] { gainDesc });
      }

      // The ID is concatenated into a small JSON payload. For example, an ID of 42 gives
      // {"id":"42"}.
      ntfReward = new JsonNotif("processCareAction", true, "{\"id\":\"" + ca.ID + "\"}");
      popupParam.MessageAction = new Action(this.processReward);

      MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popupParam));
      return true;
    }
    #endregion
    #region ShopPack
    /// <summary>
    /// The order of checks matters. In-app priced packs go straight to the buy-details state before
    /// any gain is computed, and skill-point packs get their own flow. Only the four listed target
    /// properties with a RevenueTypePrice price produce the reward popup.
    /// </summary>
    private bool processShopPack (ShopPack sp) {
      if (sp.Price is InAppPurchasePrice)
        return this.processShopPackInApp(sp);

      var gainLoss = PurchaseUtilities.GetRewardGainForShopPack(sp);

      if (gainLoss.TargetPropId == "state.SkillPoints")
        return this.processShopPackSkillPoints(sp);

      // Any other target property returns false, so no popup is shown and the main face rechecks
      // events instead.
      if (gainLoss.TargetPropId != "state.LotteryTickets" && gainLoss.TargetPropId != "state.WeakCurrency" && gainLoss.TargetPropId != "state.StrongCurrency" && gainLoss.TargetPropId != "state.ActionNRJ")
        return false;

      var gainDesc = gainLoss.Desc;

      if (sp.Price is RevenueTypePrice) {
        PopupMessageParam popupParam;

        popupParam = new PopupMessageParam();

        // As with care actions, any revenue price other than WatchVideoPrice uses the download-app
        // wording.
        if (sp.Price is WatchVideoPrice) {
          popupParam.MessageHeaderContent = new PopupMessageGainsHeaderContent(PopupMessageGainsHeaderContent.PopupMessageGainsType.WatchVideo, gainLoss);
          popupParam.Message = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_SHOPPACK_VIDEO_MESSAGE", new string[] { gainDesc });
          popupParam.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_SHOPPACK_VIDEO_BT_RETRY", new string[] { gainDesc });
        }
        else {
          popupParam.MessageHeaderContent = new PopupMessageGainsHeaderContent(PopupMessageGainsHeaderContent.PopupMessageGainsType.DownloadApp, gainLoss);
          popupParam.Message = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_SHOPPACK_APP_MESSAGE", new string[] { gainDesc });
          popupParam.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_SHOPPACK_APP_BT_RETRY", new string[] { gainDesc });
        }

        // The reward is sent under "purchaseShopItem" with the pack's Id, and only after the popup
        // button is pressed.
        ntfReward = new JsonNotif("purchaseShopItem", true, "{\"id\":\"" + sp.Id + "\"}");
        popupParam.MessageAction = new Action(this.processReward);

        MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popupParam));
        return true;
      }

      // Pack prices that are neither in-app nor revenue type end here with nothing shown.
      return false;
    }
    #endregion
    #region PurchaseableHelper
    /// <summary>
    /// Information-only popup: it has no MessageAction or MessageActionNotif and leaves ntfReward
    /// null. The button text takes no gain description argument.
    /// </summary>
    private bool processFbFirstConnect (PurchHelperGetSimsWithFbFirstConnect purchHelper) {
      var gainLoss = purchHelper.GetGain();
      var gainDesc = gainLoss.Desc;

      var popupParam = new PopupMessageParam();

      popupParam.MessageHeaderContent = new PopupMessageGainsHeaderContent(PopupMessageGainsHeaderContent.PopupMessageGainsType.FacebookConnect, gainLoss);
      popupParam.Message = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_FB_CONNECT_MESSAGE", new string[] { gainDesc });
      popupParam.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_FB_CONNECT_BT");

      MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popupParam));
      return true;
    }

    /// <summary>
    /// Instead of a reward notification, the button dispatches a state change to "mobislist" with
    /// the list type set to "friends". The header uses the DownloadApp gains type.
    /// </summary>
    private bool processFbInviteSleeper (PurchHelperGetCoinsWithFbInviteFriend purchHelper) {
      var gainLoss = purchHelper.GetGain();
      var gainDesc = gainLoss.Desc;

      var popupParam = new PopupMessageParam();

      popupParam.MessageHeaderContent = new PopupMessageGainsHeaderContent(PopupMessageGainsHeaderContent.PopupMessageGainsType.DownloadApp, gainLoss);
      popupParam.Message = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_FB_INVITE_MESSAGE", new string[] { gainDesc });
      popupParam.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_FB_INVITE_BT_RETRY");

      var mobisListUIParam = new MobisListUIParam();
      mobisListUIParam.Type = "friends";
      // MessageActionNotif is a ready-made notification dispatched through the popup, unlike
      // MessageAction, which calls back into this command.
      popupParam.MessageActionNotif = new SetStateNotif("NTF_CMD_SET_STATE", "mobislist", mobisListUIParam);

      MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popupParam));
      return true;
    }

    /// <summary>
    /// The popup button changes state to "searchfight", with no parameter object attached.
    /// </summary>
    private bool processFbShareFight (PurchHelperGetCoinsWithFbShareFight purchHelper) {
      var gainLoss = purchHelper.GetGain();
      var gainDesc = gainLoss.Desc;

      var popupParam = new PopupMessageParam();

      popupParam.MessageHeaderContent = new PopupMessageGainsHeaderContent(PopupMessageGainsHeaderContent.PopupMessageGainsType.FacebookShare, gainLoss);
      popupParam.Message = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_FB_SHARE_FIGHT_MESSAGE", new string[] { gainDesc });
      popupParam.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_FB_SHARE_FIGHT_BT_RETRY");
      popupParam.MessageActionNotif = new SetStateNotif("NTF_CMD_SET_STATE", "searchfight", null);

      MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popupParam));
      return true;
    }

    /// <summary>
    /// The reward payload id is whatever HelperType.ToString returns, sent under "purchaseHelper".
    /// The same payload shape is used by the other coin, sim and energy video or app helpers below.
    /// </summary>
    private bool processCoinsWithDlApp (PurchHelperGetCoinsWithDlApp purchHelper) {
      var gainLoss = purchHelper.GetGain();
      var gainDesc = gainLoss.Desc;

      var popupParam = new PopupMessageParam();

      popupParam.MessageHeaderContent = new PopupMessageGainsHeaderContent(PopupMessageGainsHeaderContent.PopupMessageGainsType.DownloadApp, gainLoss);
      popupParam.Message = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_COINS_APP_MESSAGE", new string[] { gainDesc });
      popupParam.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_COINS_APP_BT_RETRY", new string[] { gainDesc });

      // Set before the popup is dispatched so that processReward finds it when the button is
      // pressed.
      ntfReward = new JsonNotif("purchaseHelper", true, "{\"id\":\"" + purchHelper.HelperType.ToString() + "\"}");
      popupParam.MessageAction = new Action(this.processReward);

      MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popupParam));
      return true;
    }

    /// <summary>
    /// Same reward-on-button flow as the download-app coin helper, but with the WatchVideo header
    /// and video wording.
    /// </summary>
    private bool processCoinsWithVideo (PurchHelperGetCoinsWithVideo purchHelper) {
      var gainLoss = purchHelper.GetGain();
      var gainDesc = gainLoss.Desc;

      var popupParam = new PopupMessageParam();

      popupParam.MessageHeaderContent = new PopupMessageGainsHeaderContent(PopupMessageGainsHeaderContent.PopupMessageGainsType.WatchVideo, gainLoss);
      popupParam.Message = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_COINS_VIDEO_MESSAGE", new string[] { gainDesc });
      popupParam.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_COINS_VIDEO_BT_RETRY", new string[] { gainDesc });

      ntfReward = new JsonNotif("purchaseHelper", true, "{\"id\":\"" + purchHelper.HelperType.ToString() + "\"}");
      popupParam.MessageAction = new Action(this.processReward);

      MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popupParam));
      return true;
    }

    /// <summary>
    /// Download-app variant for sims: DownloadApp header, with a reward sent on the button.
    /// </summary>
    private bool processSimsWithDlApp (PurchHelperGetSimsWithDlApp purchHelper) {
      var gainLoss = purchHelper.GetGain();
      var gainDesc = gainLoss.Desc;

      var popupParam = new PopupMessageParam();

      popupParam.MessageHeaderContent = new PopupMessageGainsHeaderContent(PopupMessageGainsHeaderContent.PopupMessageGainsType.DownloadApp, gainLoss);
      popupParam.Message = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_SIMS_APP_MESSAGE", new string[] { gainDesc });
      popupParam.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_SIMS_APP_BT_RETRY", new string[] { gainDesc });

      ntfReward = new JsonNotif("purchaseHelper", true, "{\"id\":\"" + purchHelper.HelperType.ToString() + "\"}");
      popupParam.MessageAction = new Action(this.processReward);

      MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popupParam));
      return true;
    }

    /// <summary>
    /// Video variant for sims: WatchVideo header, with a reward sent on the button.
    /// </summary>
    private bool processSimsWithVideo (PurchHelperGetSimsWithVideo purchHelper) {
      var gainLoss = purchHelper.GetGain();
      var gainDesc = gainLoss.Desc;

      var popupParam = new PopupMessageParam();

      popupParam.MessageHeaderContent = new PopupMessageGainsHeaderContent(PopupMessageGainsHeaderContent.PopupMessageGainsType.WatchVideo, gainLoss);
      popupParam.Message = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_SIMS_VIDEO_MESSAGE", new string[] { gainDesc });
      popupParam.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_SIMS_VIDEO_BT_RETRY", new string[] { gainDesc });

      ntfReward = new JsonNotif("purchaseHelper", true, "{\"id\":\"" + purchHelper.HelperType.ToString() + "\"}");
      popupParam.MessageAction = new Action(this.processReward);

      MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popupParam));
      return true;
    }

    /// <summary>
    /// Information popup with the RateApp header. It has no button action, so no reward
    /// notification is queued here.
    /// </summary>
    private bool processSimsWithRateApp (PurchHelperGetSimsWithRateApp purchHelper) {
      var gainLoss = purchHelper.GetGain();
      var gainDesc = gainLoss.Desc;

      var popupParam = new PopupMessageParam();

      popupParam.MessageHeaderContent = new PopupMessageGainsHeaderContent(PopupMessageGainsHeaderContent.PopupMessageGainsType.RateApp, gainLoss);
      popupParam.Message = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_RATE_APP_MESSAGE", new string[] { gainDesc });
      popupParam.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_RATE_APP_BT");

      MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popupParam));
      return true;
    }

    /// <summary>
    /// Information popup with the FacebookLike header and no button action. ntfReward stays null.
    /// </summary>
    private bool processSimsWithLikeFbPage (PurchHelperGetSimsWithLikeFbPage purchHelper) {
      var gainLoss = purchHelper.GetGain();
      var gainDesc = gainLoss.Desc;

      var popupParam = new PopupMessageParam();

      popupParam.MessageHeaderContent = new PopupMessageGainsHeaderContent(PopupMessageGainsHeaderContent.PopupMessageGainsType.FacebookLike, gainLoss);
      popupParam.Message = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_FB_LIKE_MESSAGE", new string[] { gainDesc });
      popupParam.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_FB_LIKE_BT");

      MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popupParam));
      return true;
    }

    /// <summary>
    /// Energy reward through a video: WatchVideo header, with a "purchaseHelper" reward queued for
    /// the button.
    /// </summary>
    private bool processNrjsWithVideo (PurchHelperGetNrjsWithVideo purchHelper) {
      var gainLoss = purchHelper.GetGain();
      var gainDesc = gainLoss.Desc;

      var popupParam = new PopupMessageParam();

      popupParam.MessageHeaderContent = new PopupMessageGainsHeaderContent(PopupMessageGainsHeaderContent.PopupMessageGainsType.WatchVideo, gainLoss);
      popupParam.Message = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_NRJS_VIDEO_MESSAGE", new string[] { gainDesc });
      popupParam.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_PURCHASE_REWARD_NRJS_VIDEO_BT_RETRY", new string[] { gainDesc });

      ntfReward = new JsonNotif("purchaseHelper", true, "{\"id\":\"" + purchHelper.HelperType.ToString() + "\"}");
      popupParam.MessageAction = new Action(this.processReward);

      MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popupParam));
      return true;
    }
    #endregion

    #region ShopPack
    /// <summary>
    /// Won in-app packs open the "popupbuydetailsbis" state with the pack-won details type. No
    /// reward notification is queued.
    /// </summary>
    private bool processShopPackInApp (ShopPack pack) {
      var newParam = new PopupBuyDetailsParam();
      newParam.DetailsType = "PopupBuyDetailsParamTypePackWon";
      newParam.Item = pack;

      MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupbuydetailsbis", newParam));
      return true;
    }

    /// <summary>
    /// Same details popup as the in-app case, but AfterCloseStateId sends the UI to
    /// "popupskillpoints" once it is closed.
    /// </summary>
    private bool processShopPackSkillPoints (ShopPack pack) {
      var newParam = new PopupBuyDetailsParam();
      newParam.DetailsType = "PopupBuyDetailsParamTypePackWon";
      newParam.Item = pack;
      newParam.AfterCloseStateId = "popupskillpoints";

      MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupbuydetailsbis", newParam));
      return true;
    }
    #endregion

    #region Helpers
    /// <summary>
    /// The first matching helper type wins, in the order listed. A helper matching none of them
    /// returns false, which leads Execute to the main face event check.
    /// </summary>
    private bool processPurchasableHelper (InGamePurchasableHelper purchHelper) {
      if (purchHelper is PurchHelperGetSimsWithFbFirstConnect)
        return this.processFbFirstConnect((PurchHelperGetSimsWithFbFirstConnect) purchHelper);

      if (purchHelper is PurchHelperGetCoinsWithFbInviteFriend)
        return this.processFbInviteSleeper((PurchHelperGetCoinsWithFbInviteFriend) purchHelper);

      if (purchHelper is PurchHelperGetCoinsWithFbShareFight)
        return this.processFbShareFight((PurchHelperGetCoinsWithFbShareFight) purchHelper);

      if (purchHelper is PurchHelperGetCoinsWithDlApp)
        return this.processCoinsWithDlApp((PurchHelperGetCoinsWithDlApp) purchHelper);

      if (purchHelper is PurchHelperGetCoinsWithVideo)
        return this.processCoinsWithVideo((PurchHelperGetCoinsWithVideo) purchHelper);

      if (purchHelper is PurchHelperGetSimsWithDlApp)
        return this.processSimsWithDlApp((PurchHelperGetSimsWithDlApp) purchHelper);

      if (purchHelper is PurchHelperGetSimsWithVideo)
        return this.processSimsWithVideo((PurchHelperGetSimsWithVideo) purchHelper);

      if (purchHelper is PurchHelperGetSimsWithRateApp)
        return this.processSimsWithRateApp((PurchHelperGetSimsWithRateApp) purchHelper);

      if (purchHelper is PurchHelperGetNrjsWithVideo)
        return this.processNrjsWithVideo((PurchHelperGetNrjsWithVideo) purchHelper);

      if (purchHelper is PurchHelperGetSimsWithLikeFbPage)
        return this.processSimsWithLikeFbPage((PurchHelperGetSimsWithLikeFbPage) purchHelper);

      return false;
    }
    #endregion
  }
}
