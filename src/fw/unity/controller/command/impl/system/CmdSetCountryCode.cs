/*
 * Command that decodes a JsonNotif's JSON, reads its result entry as a string and overrides the
 * default scene's country code with it; it returns false even after applying the change.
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
/// CmdSetCountryCode événement de récupération du pays du joueur.
/// </summary>
	public class CmdSetCountryCode : Command
	{
		public CmdSetCountryCode(  ) { }

		public override bool Execute( Notif n )
		{
			if ((n is JsonNotif) == false) return false;

			JsonNotif jsonNotif = n as JsonNotif;
			Hashtable table = StringToObjectFactory.DefaultJsonParser.DecodeToHashtable(jsonNotif.JsonData);

			// A missing result key gives null from the Hashtable, which is passed on as the code.
			string code = (string) table["result"];
			scene.Config.OverrideCountryCode(code);

			return false;
		}

		private Scene scene
		{
			get { return Scene.DefaultScene; }
		}
	}
}
