/*
 * Passes the user's yes or no answer about downloading a new app version, read from the answer
 * field of a JsonNotif, to the BundleVersionManager.
 */
namespace com.nordevo.project.phonefight.controller.command.lifecycle
{
	using System.Collections;
	
    public class CmdSetDownloadNewAppUserInGameAnswer : com.nordevo.fw.unity.controller.command.impl.Command
    {
        public CmdSetDownloadNewAppUserInGameAnswer ()  {}

        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
			// GUARD
            if ( ! ( n is com.nordevo.fw.unity.notif.JsonNotif ) )
            {
                return false;
            }
            base.Execute (n);
            
            Hashtable hashData = ( n as com.nordevo.fw.unity.notif.JsonNotif ).HashData;
            // The answer field must hold a boolean; a missing key or a value of another type makes
            // the cast throw.
            bool answer = (bool) hashData [ "answer" ];
            
            MainScene.Scene.BundleVersionManager._____setDownloadNewAppInGameUserAnswer( answer );

            return true;
        }
    }
}
