/*
 * Uploads the local mobi DTO, then passes the server's returned copy, or the error, to the
 * MobiDtoSaver callbacks.
 */
using UnityEngine;
using System.Collections;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.service.db
{
	public class RaUpdateMobiDto : RaBasic
	{
		private MainScene mainScene { get { return scene as MainScene; } }
		private DbManager dbManager { get { return mainScene.DbManager; } }
		
		#region Requesting Values
		
		public override Hashtable GetParams ()
		{
			Hashtable returnValues = getBasicParams ();
			
			// The DTO is serialized to JSON and decoded back into a Hashtable, so it nests as an
			// object in the parameters rather than as a string.
			string json = mainScene.MobiManager.Dto.ToServerJson ();
			returnValues.Add ("mobiDto", mainScene.JsonParser.DecodeToHashtable (json));
			
			return returnValues;
		}
		
		#endregion
		
		#region Server Response Handlers
		
		public override void OnError (Error error)
		{
			base.OnError (error);
			
			dbManager.MobiDtoSaver._____onUpdateMobiDtoOnServerError (error);
		}
		
		public override void OnResult (object result)
		{
			Hashtable ht = (Hashtable)result;
			
			Hashtable jsMobiDto = (Hashtable)ht ["mobiDto"];
			
			// Stays null when the reply has no mobiDto, and the saver then receives null. The
			// Hashtable is re-encoded to JSON because FromJson takes a string.
			MobiDto mobiDto = null;
			if (jsMobiDto != null) {
				mobiDto = new MobiDto ();
				mobiDto.FromJson (mainScene.JsonParser.EncodeHashtable (jsMobiDto));
			}
			
			dbManager.MobiDtoSaver._____onUpdateMobiDtoOnServerResult (mobiDto);
		}
		#endregion
	}
}
