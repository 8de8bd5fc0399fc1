/*
 * Uploads the mobi state together with any pending session statistics, then passes the server's
 * state, or the error, to the MobiStateSaver callbacks.
 */
using UnityEngine;
using System.Collections;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.db;

namespace com.nordevo.project.phonefight.service.db
{
	public class RaUpdateMobiState : RaBasic
	{
		private MainScene mainScene { get { return scene as MainScene; } }
		private DbManager dbManager { get { return mainScene.DbManager; } }
		
		#region Requesting Values
		
		public override Hashtable GetParams ()
		{
			Hashtable returnValues = getBasicParams ();
			
			Hashtable state = mainScene.MobiManager.MobiState.ToServerHashtable ();
			// Stamps the device's current UTC time into the state copy before it is sent.
			state.Add ("localUtcDate", DateUtils.DateToString (System.DateTime.UtcNow));
			returnValues.Add ("state", state);
			
			// Session stats are kept in player prefs as a JSON string and are sent only when that
			// key exists.
			if (mainScene.PPHelper.HasKey("stats_sessions")){
				returnValues.Add("stats_sessions",MainScene.Scene.JsonParser.DecodeToHashtable(mainScene.PPHelper.GetStringSafe("stats_sessions", 1)));
			}
			return returnValues;
		}
		
		#endregion
		
		#region Server Response Handlers
		
		public override void OnError (Error error)
		{
			DebugUtils.Channel("jordan").LogError("RaUpdateMobiState : ERROR : " + error.Description);
			base.OnError (error);
			
			dbManager.MobiStateSaver._____onUpdateMobiStateOnServerError (error);
		}
		
		public override void OnResult (object result)
		{
			DebugUtils.Channel("jordan").LogError("RaUpdateMobiState : LIFE IS GOOD !");
			Hashtable ht = (Hashtable)result;
			
			Hashtable jsState = (Hashtable)ht ["state"];
			
			MobiState mobiState = null;
			// Stays null when the reply lacks state. Unlike the DTO and user calls, this one reads
			// the Hashtable directly.
			if (jsState != null) {
				mobiState = new MobiState ();
				mobiState.FromHashtable (jsState);
			}
			// The stored stats are cleared only after a successful reply, so a failed upload keeps
			// them for the next call.
			mainScene.PPHelper.DeleteKey("stats_sessions");
			dbManager.MobiStateSaver._____onUpdateMobiStateOnServerResult (mobiState);
		}
		#endregion
	}
}
