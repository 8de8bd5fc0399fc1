/*
 * Passes the current mobi's level index to the user model, which checks and sends any Google
 * achievement for that level. It ignores the notif's content and returns true.
 */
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
    public class CmdGoogleOnEndLevelUp : com.nordevo.fw.unity.controller.command.impl.Command
    {
        #region instance variables
		#endregion
     
        #region constructors
        public CmdGoogleOnEndLevelUp() : base()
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

            // LevelIndex is read through mMobis.MobiState at call time, so it is whatever level
            // the mobi manager holds when the notif is handled.
            mUser.GoogleCheckAndSendAchievementForLevelUp(mobiState.LevelIndex);

            return true;
        }
        #endregion

        #region private properties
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
        /// <summary>
        /// Chains through mMobis, so it follows whichever MobiManager the scene currently exposes
        /// rather than a stored instance.
        /// </summary>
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
