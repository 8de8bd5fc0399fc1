/*
 * Records the app's bundle version from a JSON reply and then asks for an app-update check. The
 * notif's JSON is decoded, and the string under result is cut to its first two dot-separated parts
 * and parsed as a double. That number and the full string are handed to the BundleVersionManager
 * before a checkAppUpdate service call is dispatched with immediate urgency.
 */
namespace com.nordevo.project.phonefight.controller.command.lifecycle
{
	using System.Collections;
	using com.nordevo.fw.unity.model;
	using com.nordevo.fw.unity.utils;
	
    public class CmdAppSetBundleVersion : com.nordevo.fw.unity.controller.command.impl.Command
    {
        // --------------------------------------------------------------------------
        //   Constructor
        // --------------------------------------------------------------------------
        public CmdAppSetBundleVersion ()  {}

        // --------------------------------------------------------------------------
        //   com.nordevo.fw.unity.controller.command.impl.Command implementation
        // --------------------------------------------------------------------------
        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
            base.Execute (n);

            // The cast assumes the notif routed here is a JsonNotif; any other type throws
            // InvalidCastException.
            com.nordevo.fw.unity.notif.JsonNotif jsonNotif = (com.nordevo.fw.unity.notif.JsonNotif) n;
            Hashtable ht =  MainScene.Scene.JsonParser.DecodeToHashtable( jsonNotif.JsonData );

            string version = (string) ht[ "result" ];

            string originalVersion = version;
            string[] splitted = StringUtils.TrimSplit (version, ".");

            // Only the first two parts are kept: "2.3.1" becomes "2.3", which parses to 2.3, while
            // "2.3" or "2" pass through unchanged.
            if (splitted.Length > 2)
            {
                version = splitted[0] + "." + splitted[1];
            }
            // InvariantCulture makes the dot the decimal separator whatever the device locale.
            double currentBundleVersion = System.Convert.ToDouble( version, System.Globalization.CultureInfo.InvariantCulture );

            // originalVersion keeps the uncut string, such as "2.3.1", alongside the parsed
            // number.
            MainScene.Scene.BundleVersionManager._____setCurrentBundleVersion( currentBundleVersion, originalVersion );

            ServerCallsManager.RemoteActionUrgency urgency = ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow;
            MainScene.Scene.DispatchNotif( new com.nordevo.project.phonefight.notif.ServiceCallNotif( "checkAppUpdate", urgency ) );
            return true;
        }
    }
}
