/*
 * After a won fight, and only when the OPENGRAPH_FIGHT setting is on, publishes a Facebook
 * "win_against" action about the opponent. It may also post a news-feed story to a friend linked
 * to that opponent. The friend comes from the opponent's mobi id or, failing that, from the
 * fight's UnknownFacebookFriend, which marks a sleeper invitation. A user who is not connected
 * sees a connect popup, and sharing waits for the login result notifs. Sharing can be limited to
 * once per playing day per friend. On a successful publish, sleeper invitations are recorded, and
 * a coin helper may run. The ff and sleeperInvitation fields carry state from Execute into these
 * asynchronous callbacks.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using com.nordevo.fw.unity;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.utils;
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
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.model.fights;
using com.nordevo.project.phonefight.model.footer;
using com.nordevo.project.phonefight.model.footer.impl;

namespace com.nordevo.project.phonefight.controller.command.fight
{
    public class CmdOnFightWon : com.nordevo.fw.unity.controller.command.impl.Command
    {
		#region attributs
		/// <summary>
		/// Friend targeted by the share. It is reset on each Execute, read by share and the publish
		/// handler, and cleared after a recorded sleeper invitation.
		/// </summary>
		private FacebookFriend ff;
        /// <summary>
        /// True only when the friend came from the fight's UnknownFacebookFriend rather than from
        /// the opponent's Facebook id.
        /// </summary>
        private bool sleeperInvitation;
		#endregion
		
		#region ctor & methods
		public CmdOnFightWon() : base( )
		{
		}

        /// <summary>
        /// Returns false, without calling base.Execute, for a non-fight notif, a lost fight or a
        /// disabled OPENGRAPH_FIGHT setting.
        /// </summary>
        public override bool Execute(Notif n)
        {
            if (!(n is FightNotif))
            {
                return false;
            }

            FightNotif fN = (FightNotif)n;
            Fight f = fN.Fight;
            if (!f.IsWon)
            {
                return false;
            }

            if (!mSettings.GetSettingsValue(SettingsType.OPENGRAPH_FIGHT))
            {
                return false;
            }

            ff = null;

            // A non-null id means the opponent is a known friend, looked up in the user's own
            // friend list.
            string fbId = MainScene.Scene.MobiManager.Dto.GetFbIdWithFriendMobiId(f.OpponentMID);
            sleeperInvitation = false;
            if (fbId != null)
            {
                ff = mUser.User.GetFacebookFriendWithFbID(fbId);
            }
            else if (f.UnknownFacebookFriend != null)
            {
                sleeperInvitation = true;
                ff = f.UnknownFacebookFriend;
            }

            bool connected = mUser.SessionState == com.nordevo.project.phonefight.model.user.FbSessionState.FbSessionStateConnected;
            // The command continues only if there is a friend to share with or the session is
            // connected.
            if (ff == null && !connected)
            {
                return false;
            }

            base.Execute(n);

            string action = "win_against";
            string mobiUrl = MainScene.Scene.Config.GetVar("ServerUrlFb") + "/mobis/" + f.OpponentMID;
            string param = "mobi";

            // The action is published in every remaining case, with ff possibly null.
            mUser.FbPublishAction(action, mobiUrl, param, ff);

            // With no friend, only the action is published and no news-feed story follows.
            if (ff == null)
            {
                return true;
            }

            // Reaching here means a friend exists but the session is not connected, so login is
            // requested before sharing.
            if (!connected)
			{
			    PopupMessageParam pMsg = new PopupMessageParam();
			    int simAmount = MainScene.Scene.DbManager.GameSettings.GetInt ("FbFirstConnecionGainSims");
				
			    // The plural wording key is chosen when the amount is above 1. For example, 1 uses
			    // GAIN_LOSS_VALUE_SIM and 5 uses GAIN_LOSS_VALUE_SIMS.
			    string strAutresSims = MobiString.GetString( "txt_shared_wording", (simAmount > 1)?"GAIN_LOSS_VALUE_SIMS":"GAIN_LOSS_VALUE_SIM", new string[] {simAmount.ToString() } );
			    pMsg.Message = MobiString.GetString( "txt_shared_wording", "POPUP_FB_CONNECT_INCENTIVE_TEXT", new string[]{strAutresSims});
			    pMsg.MessagePictureSpriteAssetID = new com.nordevo.fw.unity.file.SpriteAssetID("popup_message_fb_connect", "popupmessage");
			    pMsg.MessageFooterContent = new PopupMessageFacebookConnectFooterContent();
			    pMsg.CloseTouchNotif = new com.nordevo.fw.unity.notif.Notif("NTF_CMD_FB_ON_USER_DENY_LOGIN", true);
                pMsg.HasMobiFace = false;
				
				// Listeners are added before the popup is dispatched, so a login result triggered
				// from the popup is caught.
				mUser.AddNotifListener("ON_FB_ERROR_LOGIN", onUserModelLoginResult );
			    mUser.AddNotifListener("ON_FB_SUCCESS_LOGIN", onUserModelLoginResult );
			    MainScene.Scene.DispatchNotif( new PopupMessageNotif("popup_mesage_notif_popup", pMsg ) );
				
				// Records that the connect popup was shown after a fight.
				com.nordevo.fw.unity.notif.AnalyticsNotif anN = new com.nordevo.fw.unity.notif.AnalyticsNotif();
				Dictionary<string, string> par = new Dictionary<string, string>();
				par.Add("From", "PostFight");
				anN.InitSimpleEvent("FbPopupView", par);
				MainScene.Scene.DispatchNotif(anN);

				return true;
			}
			
			share();
            return true;
        }
			
		/// <summary>
		/// Removes both pairs of login listeners, the ones from the connect popup and the ones from
		/// openPrepopup, so each registration fires once. Only a success type leads to share.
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
                default :
                    break;
            }
		}

        private void share()
        {
            // When FbDialogModeToFriend is 1, a per-scene JSON map in PPHelper, keyed by friend
            // id, holds the playing-day number of that friend's last share, and a second share on
            // the same day is skipped.
            if( mDb.GameSettings.GetInt("FbDialogModeToFriend") == 1 )
			{
                int nbDaysPlayed = MainScene.Scene.AssiduityManager.TotalPlayingDaysNum;

                String strShowFbWallDialogCountPerDay = MainScene.Scene.PPHelper.GetString("InviteSleepersShowDialogCountPerDay_" + MainScene.Scene.SceneID, "{}");
                Hashtable hshShowFbWallDialogCountPerDay = MainScene.Scene.JsonParser.DecodeToHashtable(strShowFbWallDialogCountPerDay);

                if (!hshShowFbWallDialogCountPerDay.ContainsKey(ff.Id))
                {
                    // A new friend is seeded with the previous day so the check below passes. For
                    // example, on day 7 the seed is 6, which is not 7, so the share proceeds and
                    // the entry becomes 7; another win that day then returns early.
                    hshShowFbWallDialogCountPerDay.Add(ff.Id, Convert.ToDouble(nbDaysPlayed - 1));
                }

                // New entries are stored as doubles and converted back here for the comparison.
                int nDialogIndex = Convert.ToInt32(hshShowFbWallDialogCountPerDay[ff.Id]);
                if (nDialogIndex == nbDaysPlayed)
                {
                    return;
                }

                hshShowFbWallDialogCountPerDay[ff.Id] = nbDaysPlayed;
                MainScene.Scene.PPHelper.SetString("InviteSleepersShowDialogCountPerDay_" + MainScene.Scene.SceneID, MainScene.Scene.JsonParser.EncodeHashtable(hshShowFbWallDialogCountPerDay));
                MainScene.Scene.PPHelper.Save();
            }

			// All three publish-result listeners are registered before publishing;
			// onUserModelPublishResult removes them together.
			mUser.AddNotifListener("ON_FB_SUCCESS_FRIEND_PUBLISH_NEWSFEED", onUserModelPublishResult );
            mUser.AddNotifListener("ON_FB_ERROR_FRIEND_PUBLISH_NEWSFEED", onUserModelPublishResult);
			
			mUser.AddNotifListener("ON_FB_ERROR_SHOULD_AUTHORIZE_PUBLISH", onUserModelPublishResult);
						
            // The title uses the user's BestNickName when it is non-empty, and the mobi's name
            // otherwise.
            string strFbTitle = mAssets.GetString("txt_shared_wording", "FB_SHARE_SLEEPER_NAME", true, new string[] { ((mUser.User.BestNickName.Length > 0) ? mUser.User.BestNickName : mobiDto.Name) });
            string strFbDescription = mAssets.GetString("txt_shared_wording", "FB_SHARE_SLEEPER_CAPTION");

			// The link points at the player's own mobi page, unlike the action URL in Execute,
			// which uses the opponent's id.
			string strFbLink = MainScene.Scene.Config.GetVar("ServerUrlFb") + "/mobis/" + mobiDto.MobiID;
			string strFbProductType = mAssets.GetString("txt_shared_wording", "FB_SHARE_SLEEPER_DESC");
			string strFbImageUrl = mobiState.Skin.BuildAndGetThumbURI();
			string heroMessage = mAssets.GetString("txt_shared_wording", "FB_SHARE_SLEEPER_MESSAGE");

			mUser.FbPublishNewsFeed(strFbTitle, strFbDescription, strFbProductType, strFbLink, strFbImageUrl, heroMessage, ff);
		}
		
		private void onUserModelPublishResult(Notif n)
		{
			mUser.RemoveNotifListener("ON_FB_SUCCESS_FRIEND_PUBLISH_NEWSFEED", onUserModelPublishResult );
            mUser.RemoveNotifListener("ON_FB_ERROR_FRIEND_PUBLISH_NEWSFEED", onUserModelPublishResult);
			mUser.RemoveNotifListener("ON_FB_ERROR_SHOULD_AUTHORIZE_PUBLISH", onUserModelPublishResult);
			 
			switch (n.Type) {
				case "ON_FB_SUCCESS_FRIEND_PUBLISH_NEWSFEED" :
				    // Only sleeper invitations are recorded, in a per-scene JSON array in which
				    // each friend id is stored once. The coin helper runs only on a friend's first
				    // recording and only in dialog mode 1.
				    if (ff != null && sleeperInvitation) {
                        string strInviteSleepersCount = MainScene.Scene.PPHelper.GetString("InviteSleepersCount_" + MainScene.Scene.SceneID, "[]");
                        ArrayList arrInviteSleepersCount = MainScene.Scene.JsonParser.DecodeToArrayList(strInviteSleepersCount);
                        if (!arrInviteSleepersCount.Contains(ff.Id))
                        {
                            arrInviteSleepersCount.Add(ff.Id);
                            MainScene.Scene.PPHelper.SetString("InviteSleepersCount_" + MainScene.Scene.SceneID, MainScene.Scene.JsonParser.EncodeArrayList(arrInviteSleepersCount));
                            MainScene.Scene.PPHelper.Save();

							if( mDb.GameSettings.GetInt("FbDialogModeToFriend") == 1 )
							{
							    PurchaseUtilities.GetPurchasableHelper(PurchasableHelperType.GetCoinsWithFbInviteFriend).Execute(null);
							}
                        }
                        // The friend is cleared once a sleeper invitation has been handled.
                        ff = null;
				    }
				    break;
				// A publish that needs authorization opens a second popup; its login result
				// returns through onUserModelLoginResult and, on success, calls share again.
				case "ON_FB_ERROR_SHOULD_AUTHORIZE_PUBLISH" :
					openPrepopup();
				    break;
				case "ON_FB_ERROR_FRIEND_PUBLISH_NEWSFEED":
					break;
			}
		}
		
		/// <summary>
		/// Registers the _PUBLISH login listeners that onUserModelLoginResult removes, then
		/// dispatches the popup and its analytics event.
		/// </summary>
		private void openPrepopup()
		{
		    PopupMessageParam pMsg = new PopupMessageParam();
		    pMsg.Message = MobiString.GetString( "txt_shared_wording", "POPUP_FB_PUBLISH_FIGHT_INCENTIVE_TEXT");
		    pMsg.MessagePictureSpriteAssetID = new com.nordevo.fw.unity.file.SpriteAssetID("popup_message_fb_connect", "popupmessage");
		    pMsg.MessageFooterContent = new PopupMessageFacebookConnectFooterContent("popup_message_fb_bt");
		    pMsg.CloseTouchNotif = new com.nordevo.fw.unity.notif.Notif("NTF_CMD_FB_ON_USER_DENY_LOGIN", true);
			pMsg.HasMobiFace = false;
            mUser.AddNotifListener("ON_FB_ERROR_LOGIN_PUBLISH", onUserModelLoginResult );
            mUser.AddNotifListener("ON_FB_SUCCESS_LOGIN_PUBLISH", onUserModelLoginResult );
			MainScene.Scene.DispatchNotif( new PopupMessageNotif("popup_mesage_notif_popup", pMsg ) );
			
			com.nordevo.fw.unity.notif.AnalyticsNotif anN = new com.nordevo.fw.unity.notif.AnalyticsNotif();
			Dictionary<string, string> par = new Dictionary<string, string>();
			par.Add("From", "PostFight");
			anN.InitSimpleEvent("FbPopupPublishView", par);
			MainScene.Scene.DispatchNotif(anN);
        }
		#endregion

		#region GETTER & SETTER
        /// <summary>
        /// Models and managers are resolved through MainScene.Scene on every access.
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

        private SettingsManager mSettings
        {
            get { return MainScene.Scene.SettingsManager; }
        }

        #endregion
    }
}
