/*
 * Responds to a low-memory warning with only the base command's handling and then reports success.
 * No memory is released here, so Execute returns true whatever the memory state.
 */
namespace com.nordevo.project.phonefight.controller.command.lifecycle
{
    public class CmdAppDidReceiveMemWarning : com.nordevo.fw.unity.controller.command.impl.Command
    {
        // --------------------------------------------------------------------------
        //   Constructor
        // --------------------------------------------------------------------------
        public CmdAppDidReceiveMemWarning ()  {}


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
