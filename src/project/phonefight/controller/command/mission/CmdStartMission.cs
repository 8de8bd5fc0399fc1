/*
 * Marks a mission as no longer new when it is started. The mission id comes from a StringNotif and
 * is looked up in the MissionsManager, and only a found mission whose IsNew flag is set is
 * changed.
 */
namespace com.nordevo.project.phonefight.controller.command.mission
{
    using com.nordevo.fw.unity.notif;
    using com.nordevo.project.phonefight.model.missions;
    
    // --------------------------------------------------------------------------
    //   This command is in charge of marking a mission as no longer new
    // --------------------------------------------------------------------------
    public class CmdStartMission : com.nordevo.fw.unity.controller.command.impl.Command
    {
        public CmdStartMission () {}

        // --------------------------------------------------------------------------
        // com.nordevo.fw.unity.controller.command.impl.Command implementation
        // --------------------------------------------------------------------------
        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
            // Null or non-StringNotif input is refused with false before any lookup.
            if (n == null || !(n is StringNotif))
            {
                return false;
            }
            
            StringNotif stringNotif = n as StringNotif;
            
            // An unknown id gives null and is not treated as an error: Execute still returns true,
            // as it does when the mission was already not new.
            IMission mission = mMissions.GetMission( stringNotif.TheString );
            if ( mission != null && mission.IsNew )
            {
                mission.IsNew = false;
            }

            return true;
        }

        // --------------------------------------------------------------------------
        // Properties
        // --------------------------------------------------------------------------

        MissionsManager mMissions
        {
            get { return MainScene.Scene.MissionsManager; }
        }
    }
}
