/*
 * Shares a finished fight to the Facebook news feed and grants a coin reward when the post
 * succeeds. Execute stores the fight from a FightNotif. If the session is connected it posts at
 * once; otherwise it shows a connect popup and waits for a login result from the user model. share
 * builds the post text from the fight outcome, the opponent's or unknown friend's name and the
 * player's own mobi, locks the view, posts and clears the stored fight. onUserModelPublishResult
 * unlocks the view and, on success, runs the coin purchasable helper. Each listener pair is added
 * just before its asynchronous step and removed first thing in the handler that receives it.
 */
using System;
using System.Collections.Generic;
using System.Text;

using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.purchase.helpers;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.controller.command.user
{
    public class CmdFbShareFight : Command
    {
        #region instance variables
        /// <summary>
        /// Fight captured by Execute and read by share, which may run later from the login
        /// callback. share sets it back to null after posting, so a later login success without a
        /// new Execute posts nothing.
        /// </summary>
        private Fight fight;
		#endregion
     
        #region constructors
        public CmdFbShareFight() : base()
        {
        }
		#endregion

        #region public static methods

        #endregion

        #region public properties
        #endregion

        #region public methods
        /// <summary>
        /// Returns false and skips base.Execute for any notif that is not a FightNotif. Otherwise
        /// it returns true, whether the post is made now or deferred until login.
        /// </summary>
        public override bool Execute(Notif n)
        {
            if (!(n is FightNotif))
            {
                return false;
            }
            fight = (n as FightNotif).Fight;

            base.Execute(n);

            // Any session state other than connected, not only a disconnected one, takes the popup
            // path.
            if (mUser.SessionState != FbSessionState.FbSessionStateConnected)
            {
                PopupMessageParam popup = new PopupMessageParam();
                // The reward amount from game settings picks singular or plural wording. A gain of
                // 1 uses GAIN_LOSS_VALUE_COIN, and 5 uses GAIN_LOSS_VALUE_COINS with "5"
                // substituted; 0 or less also falls to the singular key.
                int gain = mDb.GameSettings.GetInt("FbShareFightGainCoins");
                string sGain = MobiString.GetString("txt_shared_wording", gain > 1 ? "GAIN_LOSS_VALUE_COINS" : "GAIN_LOSS_VALUE_COIN", new string[] { gain.ToString() });
                popup.Message = mAssets.GetString("txt_shared_wording", "POPUP_FB_SHARE_FIGHT_TEXT", true, new string[] { sGain });
                popup.MessagePictureSpriteAssetID = new com.nordevo.fw.unity.file.SpriteAssetID("popup_message_fb_connect", "popupmessage");
                popup.MessageActionText = mAssets.GetString("txt_shared_wording", "POPUP_FB_SHARE_FIGHT_BT_TEXT");
                // The action button dispatches NTF_CMD_FB_TRY_LOGIN and closing dispatches
                // NTF_CMD_FB_ON_USER_DENY_LOGIN. This command itself only reacts through the login
                // listeners registered below.
                popup.MessageActionNotif = new Notif("NTF_CMD_FB_TRY_LOGIN");
                popup.CloseTouchNotif = new Notif("NTF_CMD_FB_ON_USER_DENY_LOGIN");
                popup.HasMobiFace = false;

                // Listeners are registered before the popup is dispatched, so they are in place
                // before the user can trigger a login from it.
                mUser.AddNotifListener("ON_FB_ERROR_LOGIN", onUserModelLoginResult);
                mUser.AddNotifListener("ON_FB_SUCCESS_LOGIN", onUserModelLoginResult);

                MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popup));

                // Analytics event FbPopupView tagged with the source PostFight, so this popup can
                // be told apart from the Care one.
                AnalyticsNotif evt = new AnalyticsNotif();
                Dictionary<string, string> eventParams = new Dictionary<string, string> ();
                eventParams .Add ("From", "PostFight");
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
        /// Handles both login outcomes. It removes both listeners first, then posts only on
        /// success. On error the stored fight stays set and nothing else happens.
        /// </summary>
        private void onUserModelLoginResult(Notif n)
        {
            mUser.RemoveNotifListener("ON_FB_ERROR_LOGIN", onUserModelLoginResult);
            mUser.RemoveNotifListener("ON_FB_SUCCESS_LOGIN", onUserModelLoginResult);
            switch (n.Type)
            {
                case "ON_FB_SUCCESS_LOGIN":
                    share();
                    break;

                case "ON_FB_ERROR_LOGIN":
                    break;
            }
        }

        /// <summary>
        /// Returns without posting, locking the view or adding publish listeners when there is no
        /// stored fight or the opponent's details come back null. In that second case the fight
        /// stays stored.
        /// </summary>
        private void share()
        {
            if (fight == null)
                return;
            DistantMobiDescription opponentDto = mMobis.GetMobiDetails(fight.OpponentMID, true);
            if (opponentDto == null)
                return;

            // The publish listeners are added before the lock because the view is only released in
            // onUserModelPublishResult.
            mUser.AddNotifListener("ON_FB_SUCCESS_PUBLISH_NEWSFEED", onUserModelPublishResult);
            mUser.AddNotifListener("ON_FB_ERROR_PUBLISH_NEWSFEED", onUserModelPublishResult);

            MainScene.Scene.LockView(true);

            string wordingKey = fight.IsWon ? "FB_SHARE_FIGHT_NAME_WIN" : "FB_SHARE_FIGHT_NAME_LOOSE";
            // The first format argument is the player's mobi name. The second is the opponent
            // mobi's name, unless the fight carries an UnknownFacebookFriend, whose Nickname is
            // used instead.
            string name = mAssets.GetString("txt_shared_wording", wordingKey, true, new string[] { mobiDto.Name, fight.UnknownFacebookFriend == null ? opponentDto.MobiDto.Name : fight.UnknownFacebookFriend.Nickname });

            string caption = mAssets.GetString("txt_shared_wording", fight.IsWon ? "FB_SHARE_FIGHT_CAPTION_WIN" : "FB_SHARE_FIGHT_CAPTION_LOOSE");

            // Link is the ServerUrlFb config value plus "/fights/" plus the fight ID; for a
            // FightID of 42 it ends in "/fights/42".
            string reqUrl = MainScene.Scene.Config.GetVar("ServerUrlFb") + "/fights/" + fight.FightID;

            string description = mAssets.GetString("txt_shared_wording", "FB_SHARE_FIGHT_DESC");
            // The post picture is the thumbnail URI built from the player's current skin.
            string picture = mobiState.Skin.BuildAndGetThumbURI();
            string message = fight.IsWon ? "Test message : Ouais ! j ai gagne !" : "Test message : Zut ! j ai perdu !";

            mUser.FbPublishNewsFeed(name, caption, description, reqUrl, picture, message, null);


            // Cleared right after posting, so this command instance holds no fight once a post is
            // in flight.
            fight = null;
        }
        /// <summary>
        /// Unlocks the view for either outcome. Only success grants coins, through the
        /// GetCoinsWithFbShareFight purchasable helper executed with a null argument.
        /// </summary>
        private void onUserModelPublishResult(Notif n)
        {
            mUser.RemoveNotifListener("ON_FB_SUCCESS_PUBLISH_NEWSFEED", onUserModelPublishResult);
            mUser.RemoveNotifListener("ON_FB_ERROR_PUBLISH_NEWSFEED", onUserModelPublishResult);

            MainScene.Scene.LockView(false);

            switch (n.Type)
            {
                case "ON_FB_SUCCESS_PUBLISH_NEWSFEED":
                    PurchaseUtilities.GetPurchasableHelper(PurchasableHelperType.GetCoinsWithFbShareFight).Execute(null);
                    break;

                case "ON_FB_ERROR_PUBLISH_NEWSFEED":
                    break;
            }
        }
        #endregion

        #region private properties
        /// <summary>
        /// Each of these properties reads MainScene.Scene afresh on every access, so the command
        /// keeps no manager references of its own.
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
