/*
 * Sends a leaderboard score carried by an IntNotif to the user model. A negative number asks for
 * an increment; zero or more is saved as the score itself.
 */
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.popup;

namespace com.nordevo.project.phonefight.controller.command.user
{
    public class CmdGoogleSetLeaderboardScore : com.nordevo.fw.unity.controller.command.impl.Command
    {
        #region instance variables
		#endregion
     
        #region constructors
        public CmdGoogleSetLeaderboardScore() : base()
        {
        }
		#endregion

        #region public static methods

        #endregion

        #region public properties
        #endregion

        #region public methods
        /// <summary>
        /// Returns false without calling base.Execute for any notif that is not an IntNotif;
        /// otherwise it returns true.
        /// </summary>
        public override bool Execute(Notif n)
        {
            if (!(n is IntNotif))
            {
                return false;
            }

            base.Execute(n);

            int value = (n as IntNotif).TheInt;

            // Example: -1 and -50 both call GoogleIncrementLeaderboardScore with no argument, so
            // the magnitude is ignored. 0 and 1500 are passed unchanged to
            // GoogleSaveLoaderboardScore.
            if (value < 0)
            {
                mUser.GoogleIncrementLeaderboardScore();
            }
            else
            {
                mUser.GoogleSaveLoaderboardScore(value);
            }

            return true;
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
