/*
 * Parses a JSON payload of actions and dispatches each one as its own JsonNotif. The payload is a
 * single object or an array of objects, each with a type and an optional param. A type of
 * NTF_CMD_PROCESS_JSON_ACTION re-encodes its param and runs it through Execute again, so action
 * lists can nest.
 */
namespace com.nordevo.project.phonefight.controller.command.jsonactions
{
	using System.Collections;

	using com.nordevo.fw.unity.controller.command.impl;
	using com.nordevo.fw.unity.notif;
	using com.nordevo.fw.unity.utils.parsing;

	public class CmdJsonAction : Command 
	{
		/// <summary>
		/// Set when an incoming notif is marked as coming from SmartFace; processJsonCommand then
		/// adds a fromSmartface flag to each dispatched param.
		/// </summary>
		private bool isFromSmartFace;

		public override bool Execute(Notif n) 
		{
			if(!(n is JsonNotif)) return false;
			
			base.Execute(n);
			
			if((n as JsonNotif).IsFromSmartFace) {
				isFromSmartFace = true;
			}
			
			string jsonData = (n as JsonNotif).JsonData;
			if(jsonData == null) return false;
			
			object parsedJsonData = StringToObjectFactory.DefaultJsonParser.Decode(jsonData);
			if(parsedJsonData == null) return false;
			
			// Each array element is cast to Hashtable, so every element must be a JSON object.
			if(parsedJsonData.GetType() == typeof(ArrayList)) 
			{
				int count = (parsedJsonData as ArrayList).Count;
				for(int i=0; i<count; i++) {
					processJsonCommand((Hashtable)(parsedJsonData as ArrayList)[i]);
				}
			}

			if(parsedJsonData.GetType() == typeof(Hashtable)) 
			processJsonCommand(parsedJsonData as Hashtable);
			
			return true;
		}

		private bool processJsonCommand(Hashtable ht) {
			if(ht == null) return false;
			string type = ht["type"] == null ? null : (string)ht["type"];
			
			if(type == null) return false;
			
			// A nested batch: its param, whether object or array, is turned back into JSON text
			// and handled by a recursive Execute.
			if(type == "NTF_CMD_PROCESS_JSON_ACTION") {
				return Execute(new JsonNotif(type, true, ht["param"] is Hashtable ? MainScene.Scene.JsonParser.EncodeHashtable(ht["param"] as Hashtable) : MainScene.Scene.JsonParser.EncodeArrayList(ht["param"] as ArrayList)));
			}
			
			Hashtable param = ht["param"] == null ? null : (Hashtable)ht["param"];
			JsonNotif notif = new JsonNotif(type, true, param);
			
			param = notif.HashData;
			// Actions without a param get no flag, since there is no table to add it to.
			if(isFromSmartFace && param != null) {
				param.Add("fromSmartface", isFromSmartFace);
			}
			
			notif = new JsonNotif(type, true, param);
			MainScene.Scene.DispatchNotif(notif);
			return true;
		}
		
		private bool processJsonCommand(string json) {
			return processJsonCommand(StringToObjectFactory.DefaultJsonParser.DecodeToHashtable(json));
		}
	}
}
