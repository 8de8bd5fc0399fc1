/*
 * Command that decodes a JsonNotif's JSON and stores its result entry as the device identifier in
 * the default scene's config, returning true; any other notification kind returns false.
 */
using System.Collections;

using com.nordevo.fw;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.controller.command.impl;

namespace com.nordevo.fw.unity.controller.command.impl.system
{
/// <summary>
/// CmdSetUniqueDeviceId événement de récupération de l'identifiant unique de l'appareil.
/// </summary>
	public class CmdSetUniqueDeviceId : Command
	{
		public CmdSetUniqueDeviceId(  ) { }
		
		public override bool Execute( Notif n )
		{
			if ((n is JsonNotif) == false) return false;
			
			JsonNotif jsonNotif = n as JsonNotif;
			Hashtable table = StringToObjectFactory.DefaultJsonParser.DecodeToHashtable(jsonNotif.JsonData);
			
			// A missing result key gives null from the Hashtable, which is passed on as the
			// identifier.
			string code = (string) table["result"];

			scene.Config.SetUniqueDeviceId(code);
			
			return true;
		}
		
		private Scene scene
		{
			get { return Scene.DefaultScene; }
		}
	}
}
