/*
 * Uploads the current user, then passes the server's returned user, or the error, to the UserSaver
 * callbacks.
 */
using UnityEngine;
using System.Collections;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.service.db
{
	public class RaUpdateUser : RaBasic
	{
		private MainScene mainScene { get { return scene as MainScene; } }
		private DbManager dbManager { get { return mainScene.DbManager; } }
		
		#region Requesting Values
		
		public override Hashtable GetParams ()
		{
			Hashtable returnValues = getBasicParams ();
			
			// Round-tripping through JSON turns the user into a Hashtable that nests under the
			// user key.
			string json = mainScene.UserModel.User.ToServerJson ();
			returnValues.Add ("user", mainScene.JsonParser.DecodeToHashtable (json));
			
			return returnValues;
		}
		
		#endregion
		
		#region Server Response Handlers
		
		public override void OnError (Error error)
		{
			// The base handler runs before the saver is told of the failure.
			base.OnError (error);
			
			dbManager.UserSaver._____onUpdateUserOnServerError (error);
		}
		
		public override void OnResult (object result)
		{
			Hashtable ht = (Hashtable)result;
			
			Hashtable jsUser = (Hashtable)ht ["user"];
			
			// Stays null when the reply omits user; otherwise the Hashtable is re-encoded to JSON
			// for User.FromJson.
			User user = null;
			if (jsUser != null) {
				user = new User ();
				user.FromJson (mainScene.JsonParser.EncodeHashtable (jsUser));
			}
			
			dbManager.UserSaver._____onUpdateUserOnServerResult (user);
		}
		#endregion
	}
}
