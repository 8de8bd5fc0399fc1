/*
 * Switches to the state named in a JSON payload and passes its param along. For an item details
 * popup or a fight requested from a webview or SmartFace, it also sends an analytics event naming
 * that source. Returns false only when the payload names no state.
 */
namespace com.nordevo.project.phonefight.controller.command.jsonactions
{
	using System.Collections;

	using com.nordevo.fw.unity.controller.command.impl;
	using com.nordevo.fw.unity.notif;
	using com.nordevo.project.phonefight.notif;

	public class CmdJsonActionSetState : Command 
	{
		public override bool Execute(Notif n) 
		{
			if(!(n is JsonNotif)) return false;
			base.Execute(n);

			string json = (n as JsonNotif).JsonData;
			if(json == null) return false;

			Hashtable ht = MainScene.Scene.JsonParser.DecodeToHashtable(json);
			string state = ht["state"] == null? null : (string)ht["state"];

			if(state != null) 
			{
				Hashtable jsonParam = ht["param"] == null? null : (Hashtable)ht["param"];

				// A top-level fromWebview flag is copied into the param unless the param already
				// has one, so the target state can see the source.
				if(ht["fromWebview"] != null && jsonParam != null && jsonParam["fromWebview"] == null) {
					jsonParam.Add("fromWebview", (bool)ht["fromWebview"]);
				}

				MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", state, jsonParam));

				// Analytics apply only to an item details popup whose PopupBuyDetailsUI table has
				// an ItemId, or to a fight whose param has a FightUI table.
				bool isPopupItem = state == "popupbuydetails" && jsonParam != null && jsonParam["PopupBuyDetailsUI"] is Hashtable;
				Hashtable jsonParamPopup = null;
				if(isPopupItem) 
				{
					jsonParamPopup = (Hashtable)jsonParam["PopupBuyDetailsUI"];
					if(jsonParamPopup["ItemId"] == null) isPopupItem = false;
				}
				bool isFight = state == "fight" && jsonParam != null && jsonParam["FightUI"] is Hashtable;

				if(!isPopupItem && !isFight) return true;
				
				bool isFromWebview = ht["fromWebview"] != null && (bool)ht["fromWebview"];
				bool isFromSmartFace = ht["fromSmartface"] != null && (bool)ht["fromSmartface"];

				// Requests from neither a webview nor SmartFace send no analytics; when both flags
				// are set, the source is reported as Webview.
				if(!isFromWebview && !isFromSmartFace) return true;
				
				if(isPopupItem) 
				{
					MainScene.Scene.DispatchNotif(new AnalyticsItemDetailsNotif(isFromWebview ? "Webview" : "SmartFace", (string)jsonParamPopup["ItemId"]));
				} 
				else 
				{
					MainScene.Scene.DispatchNotif(new AnalyticsTryLaunchFightNotif(isFromWebview ? "Webview" : "SmartFace"));
				}
				return true;
			}
			return false;
		}
	}
}
