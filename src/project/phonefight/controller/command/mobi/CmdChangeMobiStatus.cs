/*
 * Sets the status text of the player's mobi. The string of a StringNotif is copied into the Status
 * of the MobiDto held by the MobiManager.
 */
namespace com.nordevo.project.phonefight.controller.command.mobi
{
	using com.nordevo.project.phonefight.model.user.dto;
	
	public class CmdChangeMobiStatus : com.nordevo.fw.unity.controller.command.impl.Command
    {
        // ------------------------------------------------------------------------------
        // Constructor
        // ------------------------------------------------------------------------------
        public CmdChangeMobiStatus () { }

        // ------------------------------------------------------------------------------
        // com.nordevo.fw.unity.controller.command.impl.Command implementation
        // ------------------------------------------------------------------------------
        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
			// GUARD
            if (!(n is com.nordevo.fw.unity.notif.StringNotif))
            {
                // The guard returns before base.Execute, so a wrong notif type gets none of the
                // base command's handling.
                return false;
            }
            
            base.Execute (n);
            
            string mobiStatus = (n as com.nordevo.fw.unity.notif.StringNotif).TheString;
            
            // The status text is stored unchanged, so an empty or null string overwrites the
            // previous status.
            mobiDto.Status = mobiStatus;
            
            return true;
        }
        
        // ------------------------------------------------------------------------------
        // Properties
        // ------------------------------------------------------------------------------
		MobiDto mobiDto
        {
            get { return MainScene.Scene.MobiManager.Dto; }
        }
    }
}
