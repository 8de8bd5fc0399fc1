/*
 * Fetches the databases with only the basic parameters and passes the whole reply table to
 * DbManager. On error, RaBasic's handling runs first, which resets the token for code 30, and then
 * DbManager is told of the failure.
 */
using System.Collections;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.db;

namespace com.nordevo.project.phonefight.service.db
{
	public class RaGetDbs : RaBasic
	{
		MainScene mainScene
		{
			get{
			return this.scene as MainScene;
			}
		}

		DbManager dbManager
		{
			get{
			return mainScene.DbManager;
			}
		}
		
		public override void OnError (Error error)
		{
			base.OnError (error);
			dbManager._____onGetDbsError(error);
		}

		public override void  OnResult (object result)
		{
		    Hashtable resultTable = (Hashtable)result;
			
			dbManager._____onGetDbsResult (resultTable);
		}
	}
}
