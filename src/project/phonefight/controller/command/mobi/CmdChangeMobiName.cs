/*
 * Renames the player's mobi. The text of a StringNotif is written straight to the Name of the
 * MobiDto held by the MobiManager, with no trimming or length check. Any other notif type is
 * refused with false before the base handling runs.
 */
namespace com.nordevo.project.phonefight.controller.command.mobi
{
	using com.nordevo.project.phonefight.model.user.dto;
	
	public class CmdChangeMobiName : com.nordevo.fw.unity.controller.command.impl.Command
    {
        // ------------------------------------------------------------------------------
        // Constructor
        // ------------------------------------------------------------------------------
        public CmdChangeMobiName () {}

        // ------------------------------------------------------------------------------
        // com.nordevo.fw.unity.controller.command.impl.Command implementation
        // ------------------------------------------------------------------------------
        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
			// GUARD
            if (!(n is com.nordevo.fw.unity.notif.StringNotif))
            {
                return false;
            }
            
            base.Execute (n);
            
            // The Dto is fetched from the MobiManager on each access, so the name lands on
            // whichever DTO the manager holds at that moment; a null string is stored as null.
            mobiDto.Name = (n as com.nordevo.fw.unity.notif.StringNotif).TheString;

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
