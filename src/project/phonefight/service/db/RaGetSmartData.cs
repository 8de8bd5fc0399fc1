/*
 * Requests smart data with the basic parameters plus the HD flags and stores the reply in
 * DbManager. The SmartFaces array is re-encoded to a JSON string for addSmartfacesFromServerJson,
 * and the SmartEvents count is passed on as an int.
 */
using System;
using System.Collections;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.model.skins;

namespace com.nordevo.project.phonefight.service.db{
	public class RaGetSmartData:RaBasic
	{
		
		MainScene mainScene
		{
			get{
			return this.scene as MainScene;
			}
		}
		
		DbManager dbManager
		{
			get { 
				return mainScene.DbManager;
				}
		}
		
		/// <summary>
		/// Shared default JSON encoder, used to turn the decoded SmartFaces list back into text.
		/// </summary>
		IStringToObject jsonParser
		{
			get { return StringToObjectFactory.DefaultJsonParser; }
		}
		
		public override Hashtable GetParams ()
		{
			Hashtable p = getBasicParams();
			p.Add("isHD", scene.Config.ShouldPromptHdAssets);
			p.Add("isHDIPad", scene.Config.IsHdIPad);
			return p;
		}
		
		public override void OnError (Error error)
		{
			DebugUtils.ERROR ("Erreur dans RaGetSmartData");
			debug("OnError : "+error.Description);
			base.OnError (error);
		}
		
		public override void  OnResult (object result){
                Hashtable resultTable = (Hashtable)result;
                // A null reply skips all updates, while a non-Hashtable reply throws at the cast
                // above.
                if (resultTable != null){

                    if (resultTable["SmartFaces"] != null){
                        string json_str = jsonParser.EncodeArrayList((ArrayList)resultTable["SmartFaces"]);
				        dbManager.addSmartfacesFromServerJson(json_str);
                    }
				
					int totEvts = 0;
					// Only a Double count is used, so 3.0 gives 3; a missing or non-numeric value
					// leaves 0, which is still passed to _____setSmartEventsNum.
					if (resultTable["SmartEvents"] != null && resultTable["SmartEvents"] is Double){
						totEvts = Convert.ToInt32((Double)resultTable["SmartEvents"]);
                    }
					
					dbManager._____setSmartEventsNum(totEvts);
				}
		}
		
		/// <summary>
		/// Unlike the helpers of the other requests, this one logs at error level.
		/// </summary>
		public void debug(string m){
			DebugUtils.Channel("devlog").LogError("RaGetSmartData : "+m);
		}
    }
}
