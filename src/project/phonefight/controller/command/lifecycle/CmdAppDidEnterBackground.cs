/*
 * Handles the app moving to the background by logging the event and handing control to the native
 * bridge, with a platform split. Android runs the bridge's Android processing, while other
 * platforms first ask native code to show a loader and then run the iOS processing. The bridge is
 * read from the scene on each use through the mBridge property.
 */
namespace com.nordevo.project.phonefight.controller.command.lifecycle
{
    public class CmdAppDidEnterBackground : com.nordevo.fw.unity.controller.command.impl.Command
    {
        // --------------------------------------------------------------------------
        //   Constructor
        // --------------------------------------------------------------------------
        public CmdAppDidEnterBackground ()  {}

        // --------------------------------------------------------------------------
        //   com.nordevo.fw.unity.controller.command.impl.Command implementation
        // --------------------------------------------------------------------------
        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
            base.Execute (n);

			DebugMM.BEN.LogError( "->CmdAppDidEnterBackground" );

			if ( MainScene.Scene.Config.EnvIsAndroid )
            {
				mBridge.ProcessAndroid();
			}
			else
			{
				// The loader request is sent before ProcessIos, so native code receives it before
				// the iOS processing starts.
				mBridge.CallNative("{\"type\":\"ShowNativeLoader\"}");
				mBridge.ProcessIos();
			}

            return true;
        }


        // --------------------------------------------------------------------------
        //   Properties
        // --------------------------------------------------------------------------

        com.nordevo.fw.unity.model.NativeBridge mBridge
        {
			get { return MainScene.Scene.NativeBridge; }
		}
    }
}
