/*
 * Decodes a JSON action sent from another mobi and re-dispatches it as a MobiDistantActionNotif
 * carrying its type, the sender's mobi id and its param.
 */
namespace com.nordevo.project.phonefight.controller.command.jsonactions
{
	using System.Collections;

	using com.nordevo.fw.unity.controller.command.impl;
	using com.nordevo.fw.unity.notif;
	using com.nordevo.project.phonefight.notif;

	public class CmdJsonActionMobiDistantAction : Command 
	{
		public override bool Execute(Notif n) 
		{
			if(!(n is JsonNotif)) return false;

			base.Execute(n);

			string json = (n as JsonNotif).JsonData;
			if(json == null) return false;

			Hashtable ht = MainScene.Scene.JsonParser.DecodeToHashtable(json);
			string type = ht["type"] == null ? null : (string)ht["type"];
			string fromMobi = ht["mobiId"] == null ? null : (string)ht["mobiId"];
			// The param is cast to string, so it must arrive as JSON text rather than a nested
			// object; missing keys give null.
			string jsonParam = ht["param"] == null ? null : (string)ht["param"];
         
			MainScene.Scene.DispatchNotif(new MobiDistantActionNotif(type, fromMobi, jsonParam));
			return true;
		}
	}
}
