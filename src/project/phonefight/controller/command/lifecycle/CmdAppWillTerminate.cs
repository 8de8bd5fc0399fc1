/*
 * Handles app termination with only the base command's handling and always reports success. Unlike
 * the resign-active command, it performs no database save or analytics.
 */
namespace com.nordevo.project.phonefight.controller.command.lifecycle
{
    public class CmdAppWillTerminate : com.nordevo.fw.unity.controller.command.impl.Command
    {
        // --------------------------------------------------------------------------
        //   Constructor
        // --------------------------------------------------------------------------
        public CmdAppWillTerminate ()  {}


        // --------------------------------------------------------------------------
        //   com.nordevo.fw.unity.controller.command.impl.Command implementation
        // --------------------------------------------------------------------------
        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
            base.Execute (n);


            return true;
        }
    }
}
