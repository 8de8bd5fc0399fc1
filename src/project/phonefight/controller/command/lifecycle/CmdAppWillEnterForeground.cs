/*
 * Handles the app returning to the foreground. After logging, Android turns background sound
 * volume back on through the SoundManager, while every other environment asks native code through
 * the NativeBridge to show its loader.
 */
namespace com.nordevo.project.phonefight.controller.command.lifecycle
{
	using UnityEngine;
	
    public class CmdAppWillEnterForeground : com.nordevo.fw.unity.controller.command.impl.Command
    {
        // --------------------------------------------------------------------------
        //   Constructor
        // --------------------------------------------------------------------------
        public CmdAppWillEnterForeground ()  {}

        // --------------------------------------------------------------------------
        //   com.nordevo.fw.unity.controller.command.impl.Command implementation
        // --------------------------------------------------------------------------
        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
            base.Execute (n);

            DebugMM.BEN.LogError( "->CmdAppWillEnterForeground" );

            // The branch depends on Env being exactly "android"; any other value, including "dev",
            // takes the native loader path.
            if ( MainScene.Scene.Config.Env == "android" )
            {
                MainScene.Scene.SoundManager.SwitchBgVolOn();
            }
            else
            {
                MainScene.Scene.NativeBridge.CallNative("{\"type\":\"ShowNativeLoader\"}");
            }

            return true;
        }
    }
}
