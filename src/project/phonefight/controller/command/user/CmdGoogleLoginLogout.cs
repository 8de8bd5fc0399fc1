/*
 * Toggles Google sign-in. When the Google session is not connected, Execute registers for both
 * login results and calls GoogleLogin. When it is connected, it calls GoogleLogout without
 * registering for any result. The login handler only unregisters the two listeners; neither
 * outcome triggers further work here.
 */
using System;

using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.controller.command.user
{
    public class CmdGoogleLoginLogout : com.nordevo.fw.unity.controller.command.impl.Command
    {
        #region instance variables
		#endregion
     
        #region constructors
        public CmdGoogleLoginLogout() : base()
        {
        }
		#endregion

        #region public static methods

        #endregion

        #region public properties
        #endregion

        #region public methods
        public override bool Execute(Notif n)
        {
            base.Execute(n);

            // Any state other than connected, not only a disconnected one, starts a login.
            if (mUser.GoogleSessionState != GoogleSessionState.GoogleSessionStateConnected)
            {
                // The listeners are added before GoogleLogin, so a result raised during the call
                // can still reach the handler.
                mUser.AddNotifListener("ON_GOOGLE_ERROR_LOGIN", onUserModelLoginResult);
                mUser.AddNotifListener("ON_GOOGLE_SUCCESS_LOGIN", onUserModelLoginResult);

                mUser.GoogleLogin();
            }
            else
            {
                // Logout has no result listener, so this command does nothing after asking for it.
                mUser.GoogleLogout();
            }
            return true;
        }
        /// <summary>
        /// Removes both listeners on the first result of either kind. A later toggle then starts
        /// with none left over from this login. The switch cases are empty.
        /// </summary>
        private void onUserModelLoginResult(Notif n)
        {
            mUser.RemoveNotifListener("ON_GOOGLE_ERROR_LOGIN", onUserModelLoginResult);
            mUser.RemoveNotifListener("ON_GOOGLE_SUCCESS_LOGIN", onUserModelLoginResult);

            switch (n.Type)
            {
                case "ON_GOOGLE_SUCCESS_LOGIN":
                    break;

                case "ON_GOOGLE_ERROR_LOGIN":
                    break;
            }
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
