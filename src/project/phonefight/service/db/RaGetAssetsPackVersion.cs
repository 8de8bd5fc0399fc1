/*
 * Asks the server for the latest assets pack version and hands the version and optional pack
 * description to DbSynchroManager. The local version sent is read back from the dbVersions table
 * that getBasicParams has just filled, so it is null when that table has no dbVersionAssetsPacks
 * entry. Errors go through RaBasic and then to the sync manager.
 */
using System;
using System.Collections;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.service;
using com.nordevo.fw.unity.file;

namespace com.nordevo.project.phonefight.service.db
{
	public class RaGetAssetsPackVersion:RaBasic
	{
		MainScene mainScene
		{
			get{
			return this.scene as MainScene;
			}
		}
		
		DbSynchroManager dbSynchroManager
		{
			get{
			return mainScene.DbSynchroManager;
			}
		}
		
		public override Hashtable GetParams ()
		{
			Hashtable p = getBasicParams();
			p.Add("curLocalVersion", ((Hashtable)p["dbVersions"])["dbVersionAssetsPacks"]);
			p.Add("isHD", scene.Config.ShouldPromptHdAssets);
			p.Add("isHDIPad", scene.Config.IsHdIPad);
			p.Add("debugDoNotUseBundles", false);
			return p;
		}
		
		public override void  OnError (Error error)
		{
			base.OnError (error);
			
			dbSynchroManager._____onGetDistantPackVersionError(error);
		}
		
		public override void  OnResult (object result)
		{
			Hashtable r = (Hashtable)result;
			
			object serverVersionObj = r["serverVersion"];
			int serverVersion;
			// An int server version is used as is; any other value is cast to string and cut at
			// the first dot, so "12.3" becomes 12.
			if(serverVersionObj.GetType() == typeof(int)){
				serverVersion = (int)serverVersionObj;
			}else{
				string version = (string)serverVersionObj;
				if(version.Contains(".")){
					version = version.Substring(0, version.IndexOf("."));
				}
				serverVersion = Convert.ToInt32 (version);
			}

			DistantAssetData data = null;
			// pack is optional; without it the manager receives null data.
			if(r["pack"] != null){
				data = new DistantAssetData();
				data.InitWithJson((Hashtable)r["pack"]);
			}
			
			dbSynchroManager._____onGetDistantPackVersionResult(serverVersion, data);
		}
	}
}
