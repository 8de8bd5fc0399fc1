/*
 * Starts a Facebook login when the user accepts a Facebook popup, choosing between a basic login
 * and a publish-permission login by the current session state. A disconnected session gets
 * FbLogin, preceded by analytics events that differ while the tutorial phase is incomplete. Any
 * other state gets FbLoginPublish and a publish-accept analytics event. The command does not wait
 * for a result; outcomes arrive as user-model notifications such as those the share commands
 * listen for.
 */
using System.Collections.Generic;

using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view;
using com.nordevo.project.phonefight.utils;
using UnityEngine;

namespace com.nordevo.project.phonefight.controller.command.user
{
    public class CmdFbTryLogin : com.nordevo.fw.unity.controller.command.impl.Command
    {
        #region instance variables
        #endregion
     
        #region constructors
        public CmdFbTryLogin() : base()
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

            // Only the exact disconnected state takes the basic login. Connected or any other
            // state falls through to the publish-permission path.
            if (mUser.SessionState == FbSessionState.FbSessionStateDisconnected)
            {
                // While the tutorial phase is incomplete, two events go out:
                // FbPopupClickYesFirstLaunch and FbPopupClickYes tagged FirstLaunch. Afterwards
                // only an untagged FbPopupClickYes is sent.
                if (!MainScene.Scene.MissionsManager.IsTutoPhaseComplete)
                {
                    AnalyticsNotif evt2 = new AnalyticsNotif();
                    evt2.InitSimpleEvent("FbPopupClickYesFirstLaunch");
                    MainScene.Scene.DispatchNotif(evt2);

                    AnalyticsNotif evt = new AnalyticsNotif();
                    Dictionary<string, string> eventParams = new Dictionary<string, string> ();
                    eventParams .Add ("From", "FirstLaunch");
                    evt.InitSimpleEvent("FbPopupClickYes", eventParams );
                    MainScene.Scene.DispatchNotif(evt);
                }
                else
                {
                    AnalyticsNotif evt = new AnalyticsNotif();
                    evt.InitSimpleEvent("FbPopupClickYes");
                    MainScene.Scene.DispatchNotif(evt);
                }

                // The login starts after the analytics events have been dispatched.
                mUser.FbLogin();
            }
            else
            {
                // A session that is already past the disconnected state is asking for publish
                // permission, so a separate publish-accept event is recorded.
                AnalyticsNotif evt = new AnalyticsNotif();
                evt.InitSimpleEvent("FbPopupPublishClickYes");
                MainScene.Scene.DispatchNotif(evt);

                mUser.FbLoginPublish();
            }
            return true;
        }

        #endregion

        #region private properties
        /// <summary>
        /// Reads the user model from the scene on every access.
        /// </summary>
        private UserModel mUser
        {
            get { return MainScene.Scene.UserModel; }
        }
        #endregion
    }
}
