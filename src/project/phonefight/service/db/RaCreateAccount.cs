/*
 * Requests an authentication token and hands the returned token, uid and mid to
 * DbManager.OnTokenCallResult. It extends RemoteAction directly, so it sends only the device id
 * plus whichever of mobi id, user id and Android udidNew are available. Its empty OnError means
 * error code 30 does not reset the token here.
 */
using System.Collections;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;
using UnityEngine;
namespace com.nordevo.project.phonefight.service.db
{
	public class RaCreateAccount:RemoteAction
	{
		public override Hashtable GetParams ()
		{
			Hashtable p = new Hashtable ();
			MobiDto dto = MainScene.Scene.MobiManager.Dto;
			p.Add ("udid", dto.UDID);
			// mid and uid are left out while null rather than sent as null values.
			if (dto.MobiID != null)
				p.Add ("mid", dto.MobiID);
			com.nordevo.project.phonefight.model.user.dto.User user = MainScene.Scene.UserModel.User;
			if (user.MilID != null)
				p.Add ("uid", user.MilID);
			
            if(MainScene.Scene.Config != null && MainScene.Scene.Config.EnvIsAndroid){

                if (MainScene.Scene.Config.HasVar("udid"))
                     p.Add("udidNew", MainScene.Scene.Config.GetVar("udid"));
            }
            
			return p;
		}
		
		public override void  OnError (com.nordevo.fw.unity.utils.Error error)
		{
		}
		
		public override void  OnResult (object result)
		{
			Hashtable r = (Hashtable)result;
			MainScene.Scene.DbManager.OnTokenCallResult((string)r["token"], (string)r ["uid"], (string)r ["mid"]);
		}
}
}
