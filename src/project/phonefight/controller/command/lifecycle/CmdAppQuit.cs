/*
 * Quits the application once the base command handling has run, by calling Unity's
 * Application.Quit and reporting success.
 */
namespace com.nordevo.project.phonefight.controller.command.lifecycle
{
	using UnityEngine;
	
    public class CmdAppQuit : com.nordevo.fw.unity.controller.command.impl.Command
    {
        // --------------------------------------------------------------------------
        //   Constructor
        // --------------------------------------------------------------------------
        public CmdAppQuit ()  {}

        // --------------------------------------------------------------------------
        //   com.nordevo.fw.unity.controller.command.impl.Command implementation
        // --------------------------------------------------------------------------
        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
            base.Execute (n);

            // In the Unity editor Application.Quit does nothing, so Execute returns true without
            // the app closing.
            Application.Quit();

            return true;
        }
    }
}
