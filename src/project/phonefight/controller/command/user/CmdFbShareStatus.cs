/*
 * Posts the player's mobi status to the Facebook news feed and registers it as a care action on
 * success. When the session is not connected, Execute shows a connect-incentive popup and waits
 * for a login result; otherwise it posts at once. The publish handler can also receive a request
 * to authorize publishing. In that case openPrepopup shows a second popup and waits for a
 * publish-permission login, whose success calls share again. One login handler serves both kinds
 * of login. The view is locked by the action ID "CmdFbShareStatus" in share and unlocked with the
 * same ID in the publish handler.
 */
using System;
using System.Collections.Generic;
using System.Text;

using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.purchase.helpers;
using com.nordevo.project.phonefight.model.user.dto;

namespace com.nordevo.project.phonefight.controller.command.user
{
    /// <summary>
    /// Command with no fields; all state lives in the scene managers reached through the private
    /// properties and in the registered listeners.
    /// </summary>
    public class CmdFbShareStatus : com.nordevo.fw.unity.controller.command.impl.Command
    {
        #region instance variables
		#endregion
     
        #region constructors
        public CmdFbShareStatus() : base()
        {
        }
		#endregion

        #region public static methods

        #endregion

        #region public properties
        #endregion

        #region public methods
        /// <summary>
        /// Reads nothing from n, accepts any notif type and always returns true.
        /// </summary>
        public override bool Execute(Notif n)
        {
            base.Execute(n);

            // Any state other than connected takes the popup path.
            if (mUser.SessionState != FbSessionState.FbSessionStateConnected)
            {
                PopupMessageParam popup = new PopupMessageParam();
                // The settings key FbFirstConnecionGainSims picks singular or plural sims wording:
                // 1 gives GAIN_LOSS_VALUE_SIM, and 3 gives GAIN_LOSS_VALUE_SIMS with "3"
                // substituted.
                int gain = MainScene.Scene.DbManager.GameSettings.GetInt("FbFirstConnecionGainSims");
                string sGain = MobiString.GetString("txt_shared_wording", gain > 1 ? "GAIN_LOSS_VALUE_SIMS" : "GAIN_LOSS_VALUE_SIM", new string[] { gain.ToString() });
                popup.Message = MobiString.GetString("txt_shared_wording", "POPUP_FB_CONNECT_INCENTIVE_TEXT", new string[] { sGain });
                popup.MessagePictureSpriteAssetID = new com.nordevo.fw.unity.file.SpriteAssetID("popup_message_fb_connect", "popupmessage");

                // The connect button lives in the footer content here, so unlike the fight share
                // no action text or action notif is set.
                popup.MessageFooterContent = new PopupMessageFacebookConnectFooterContent();
                popup.CloseTouchNotif = new Notif("NTF_CMD_FB_ON_USER_DENY_LOGIN");
                popup.HasMobiFace = false;

                // Only the plain login results are awaited here. The publish-permission ones are
                // registered by openPrepopup.
                mUser.AddNotifListener("ON_FB_ERROR_LOGIN", onUserModelLoginResult);
                mUser.AddNotifListener("ON_FB_SUCCESS_LOGIN", onUserModelLoginResult);

                MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popup));

                // Analytics event FbPopupView tagged with the source Care.
                AnalyticsNotif evt = new AnalyticsNotif();
                Dictionary<string, string> eventParams = new Dictionary<string, string> ();
                eventParams .Add ("From", "Care");
                evt.InitSimpleEvent("FbPopupView", eventParams );
                MainScene.Scene.DispatchNotif(evt);
            }
            else
            {
                share();
            }
            return true;
        }
        /// <summary>
        /// Removes both the plain and the publish-permission login listeners whichever pair was
        /// added, so a result from either login route leaves none of them behind. Both success
        /// types post through share; both error types end the flow.
        /// </summary>
        private void onUserModelLoginResult(Notif n)
        {
            mUser.RemoveNotifListener("ON_FB_ERROR_LOGIN", onUserModelLoginResult);
            mUser.RemoveNotifListener("ON_FB_SUCCESS_LOGIN", onUserModelLoginResult);
            mUser.RemoveNotifListener("ON_FB_ERROR_LOGIN_PUBLISH", onUserModelLoginResult);
            mUser.RemoveNotifListener("ON_FB_SUCCESS_LOGIN_PUBLISH", onUserModelLoginResult);

            switch (n.Type)
            {
                case "ON_FB_SUCCESS_LOGIN":
                case "ON_FB_SUCCESS_LOGIN_PUBLISH":
                    share();
                    break;

                case "ON_FB_ERROR_LOGIN":
                case "ON_FB_ERROR_LOGIN_PUBLISH":
                    break;
            }
        }

        /// <summary>
        /// Has no guard. It registers three publish listeners, locks the view and posts using the
        /// current mobi's name, ID and skin thumbnail.
        /// </summary>
        private void share()
        {
            mUser.AddNotifListener("ON_FB_SUCCESS_PUBLISH_NEWSFEED", onUserModelPublishResult);
            mUser.AddNotifListener("ON_FB_ERROR_PUBLISH_NEWSFEED", onUserModelPublishResult);
            mUser.AddNotifListener("ON_FB_ERROR_SHOULD_AUTHORIZE_PUBLISH", onUserModelPublishResult);

            // The ID string is cast to object so it travels as the notif's payload. The unlock in
            // onUserModelPublishResult sends the same ID.
            MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_LOCK_VIEW_FOR_ACTION_ID", (System.Object)"CmdFbShareStatus"));

            string name = mAssets.GetString("txt_shared_wording", "FB_SHARE_STATUS_NAME", true, new string[] { mobiDto.Name });

            string caption = mAssets.GetString("txt_shared_wording", "FB_SHARE_STATUS_CAPTION", true, new string[] { mobiDto.Name });

            // Link is the ServerUrlFb config value plus "/mobis/" plus the mobi ID, for example
            // ending in "/mobis/7".
            string reqUrl = MainScene.Scene.Config.GetVar("ServerUrlFb") + "/mobis/" + mobiDto.MobiID;

            string description = mAssets.GetString("txt_shared_wording", "FB_SHARE_STATUS_DESC");
            string picture = mobiState.Skin.BuildAndGetThumbURI();
            string message = mAssets.GetString("txt_shared_wording", "FB_SHARE_STATUS_MESSAGE");

            mUser.FbPublishNewsFeed(name, caption, description, reqUrl, picture, message, null);
        }
        /// <summary>
        /// Removes all three publish listeners and unlocks the view for every outcome, including
        /// the authorize case. That way the prepopup that follows appears with the view unlocked.
        /// </summary>
        private void onUserModelPublishResult(Notif n)
        {
            mUser.RemoveNotifListener("ON_FB_SUCCESS_PUBLISH_NEWSFEED", onUserModelPublishResult);
            mUser.RemoveNotifListener("ON_FB_ERROR_PUBLISH_NEWSFEED", onUserModelPublishResult);
            mUser.RemoveNotifListener("ON_FB_ERROR_SHOULD_AUTHORIZE_PUBLISH", onUserModelPublishResult);

            MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", (System.Object)"CmdFbShareStatus"));

            switch (n.Type)
            {
                case "ON_FB_SUCCESS_PUBLISH_NEWSFEED":
                    // On success the ShareStatus in-game care action is looked up and registered
                    // before the mobi manager call below.
                    CareActionsManager careActionsManager = MainScene.Scene.CareActionsManager;
                    CareActionDto careAction = careActionsManager.GetInGameActionDto(CareActionDto.InGameCareActionType.ShareStatus);
                    careActionsManager.RegisterCareAction(careAction);

                    mMobis._____onStatusSharedSucces();

                    break;

                // A publish that needs authorization opens the prepopup. A later
                // publish-permission login success calls share, which locks and posts again.
                case "ON_FB_ERROR_SHOULD_AUTHORIZE_PUBLISH":
                    openPrepopup();
                    break;

                case "ON_FB_ERROR_PUBLISH_NEWSFEED":
                    break;
            }
        }

        /// <summary>
        /// Registers the publish-permission login listeners, not the plain ones, then shows a popup
        /// whose footer is built with "popup_message_fb_bt". It also sends a FbPopupPublishView
        /// analytics event tagged Care.
        /// </summary>
        private void openPrepopup()
        {
            PopupMessageParam popup = new PopupMessageParam();
            popup.Message = MobiString.GetString("txt_shared_wording", "POPUP_FB_PUBLISH_CARE_INCENTIVE_TEXT");
            popup.MessagePictureSpriteAssetID = new com.nordevo.fw.unity.file.SpriteAssetID("popup_message_fb_connect", "popupmessage");
            popup.MessageFooterContent = new PopupMessageFacebookConnectFooterContent("popup_message_fb_bt");
            popup.CloseTouchNotif = new Notif("NTF_CMD_FB_ON_USER_DENY_LOGIN");
            popup.HasMobiFace = false;

            mUser.AddNotifListener("ON_FB_ERROR_LOGIN_PUBLISH", onUserModelLoginResult);
            mUser.AddNotifListener("ON_FB_SUCCESS_LOGIN_PUBLISH", onUserModelLoginResult);

            MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popup));

            AnalyticsNotif evt = new AnalyticsNotif();
            Dictionary<string, string> eventParams = new Dictionary<string, string> ();
            eventParams .Add ("From", "Care");
            evt.InitSimpleEvent("FbPopupPublishView", eventParams );
            MainScene.Scene.DispatchNotif(evt);
        }
        #endregion

        #region private properties
        /// <summary>
        /// Each property reads MainScene.Scene afresh on every access.
        /// </summary>
        private UserModel mUser
        {
            get { return MainScene.Scene.UserModel; }
        }
        private AssetsManager mAssets
        {
            get { return MainScene.Scene.AssetsManager; }
        }
        private DbManager mDb
        {
            get { return MainScene.Scene.DbManager; }
        }
        private MobiManager mMobis
        {
            get { return MainScene.Scene.MobiManager; }
        }
        private MobiState mobiState
        {
            get { return mMobis.MobiState; }
        }
        private MobiDto mobiDto
        {
            get { return mMobis.Dto; }
        }
        #endregion
    }
}
