/*
 * Prepares the app for losing focus. In order, it stops the saver timers in the dev environment,
 * lets the launch and push notification managers react, and forces an immediate database save. It
 * then ends the GameSession timed analytics event, hands control to the native bridge for the
 * current platform and, on Android, turns background sound off. The managers are looked up on the
 * scene through the private properties each time they are used.
 */
namespace com.nordevo.project.phonefight.controller.command.lifecycle
{
    using com.nordevo.project.phonefight.model.db;
    using com.nordevo.project.phonefight.model.launch;
    using com.nordevo.project.phonefight.model.pushnotif;
    using com.nordevo.project.phonefight.notif;
    using UnityEngine;
    
    public class CmdAppWillResignActive : com.nordevo.fw.unity.controller.command.impl.Command
    {
        // --------------------------------------------------------------------------------
        //
        //   Constructor
        //
        // --------------------------------------------------------------------------------

        public CmdAppWillResignActive ()  {}


        // --------------------------------------------------------------------------------
        //
        //   com.nordevo.fw.unity.controller.command.impl.Command implementation
        //
        // --------------------------------------------------------------------------------

        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
            base.Execute (n);

            destroyTimersInDevEnvironment();

            mLaunch.AppWillResignActive();
            mPN.AppWillResignActive();
            // The save comes after both managers have had their AppWillResignActive call, so any
            // changes they make at this point are included.
            dbManager.SaveNow();

            // A stored session id above 0 becomes the timed-event id as text, for example 17 gives
            // "17"; 0 or less passes null to InitTimedEventEnd.
            var mmSessionId = MainScene.Scene.PPHelper.GetIntSafe("MIL_MM_SESSION_ID", 2, 0);
            var timedEventId = mmSessionId > 0 ? "" + mmSessionId: null;

            var analyticsNotif = new com.nordevo.fw.unity.notif.AnalyticsNotif();
            analyticsNotif.InitTimedEventEnd( "GameSession", timedEventId );
            MainScene.Scene.DispatchNotif( analyticsNotif );

            // The platform hand-off to the bridge happens only after the save and the analytics
            // notif have been dispatched.
            if ( MainScene.Scene.Config.EnvIsAndroid )
            {
                mBridge.ProcessAndroid();
            }
            else
            {
                mBridge.ProcessIos();
            }

            // Background sound is turned off only when Env is exactly "android", matching the
            // SwitchBgVolOn call made when the app returns to the foreground.
            if ( MainScene.Scene.Config.Env == "android" )
            {
                MainScene.Scene.SoundManager.SwitchBgVolOff();
            }

            return true;
        }

        /// <summary>
        /// Returns at once unless Env is "dev"; there it destroys the timers of the mobi state,
        /// user and mobi DTO savers held by the DbManager.
        /// </summary>
        void destroyTimersInDevEnvironment()
        {
        	if ( MainScene.Scene.Config.Env != "dev" )
            {
                return;
            }
        	
            dbManager.MobiStateSaver.__________destroyTimer();
            dbManager.UserSaver.__________destroyTimer();
            dbManager.MobiDtoSaver.__________destroyTimer();
        }

        // --------------------------------------------------------------------------------
        //
        //   Private properties
        //
        // --------------------------------------------------------------------------------

        LaunchManager mLaunch
        {
            get { return MainScene.Scene.LaunchManager; }
        }

        PushNotifManager mPN
        {
            get { return MainScene.Scene.PushNotifManager; }
        }

        DbManager dbManager
        {
            get { return MainScene.Scene.DbManager; }
        }

        com.nordevo.fw.unity.model.NativeBridge mBridge
        {
            get { return MainScene.Scene.NativeBridge; }
        }
    }
}
