/*
 * Remote call that sends only the shared request parameters and drops the reply: both handlers are
 * empty, so neither a result nor an error reaches any manager.
 */
using UnityEngine;
using System.Collections;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.service.db
{
	public class RaUpdateFacebookFriends : RaBasic
	{
		private MainScene mainScene { get { return scene as MainScene; } }
		private MobiManager mobiManager { get { return mainScene.MobiManager; } }
		private DbManager dbManager { get { return mainScene.DbManager; } }
		
		#region Requesting Values
		
		public override Hashtable GetParams ()
		{
			Hashtable returnValues = getBasicParams ();
			
			return returnValues;
		}
		
		#endregion
		
		#region Server Response Handlers
		
		/// <summary>
		/// Does not call base.OnError, unlike the update calls that sit beside it.
		/// </summary>
		public override void OnError (Error error)
		{
			
		}
		
		public override void OnResult (object result)
		{
			
		}
		#endregion
	}
}
