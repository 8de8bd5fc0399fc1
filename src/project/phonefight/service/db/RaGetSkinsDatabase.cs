/*
 * Requests the skins database with the basic parameters plus the config's HD flags. On error it
 * writes one line to the error output and then applies RaBasic's token handling.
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
	public class RaGetSkinsDatabase:RaBasic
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
		
		public override Hashtable GetParams ()
		{
			Hashtable p = getBasicParams();
			p.Add("isHD", scene.Config.ShouldPromptHdAssets);
			p.Add("isHDIPad", scene.Config.IsHdIPad);
			return p;
		}
		
		public override void OnError (Error error)
		{
			DebugUtils.ERROR ("Error dans RaGetSkinsDatabase");
			base.OnError (error);
		}

		public override void  OnResult (object result)
		{
			try{
			}catch(Exception e){
				DebugUtils.Channel("devlog").LogError("RaGetSkinsDatabase : "+e.Message);
			}
			
		}
		
		/// <summary>
		/// Writes to devlog at normal log level, prefixed with the class name.
		/// </summary>
		public void debug(string m){
			DebugUtils.Channel("devlog").Log("RaGetSkinsDatabase : "+m);
		}
	}
}
