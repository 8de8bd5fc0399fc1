/*
 * Reads the server's version for each database type known locally and reports them to
 * DbSynchroManager. It then records any reward ids in the reply and, when Google Plus is
 * activated, forwards gpScore as a leaderboard notification. Types missing from the reply are
 * skipped rather than reported as zero.
 */
using System.Collections;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.db;
using System.Collections.Generic;

using System;
namespace com.nordevo.project.phonefight.service.db
{
	public class RaGetDistantVersions : RaBasic
	{
		MainScene mainScene
		{
			get{
			return this.scene as MainScene;
			}
		}
		
		DbSynchroManager mSynchro
		{
			get { 
				return mainScene.DbSynchroManager;
				}
		}
		
		DbManager dbManager
		{
			get { 
				return mainScene.DbManager;
				}
		}
		
		public override void  OnError (Error error)
		{
			base.OnError (error);
			mSynchro._____onGetDistantVersionsError(error);
		}
		
		public override void  OnResult (object result)
		{
			Hashtable table = (Hashtable)result;
			object valObj;
			Dictionary<string, int> distantVersions = new Dictionary<string,int>();
			
			foreach(DbVersionObject ldbvo in dbManager.GetDbVersionObjectList()){
				valObj = table[ldbvo.type];
				if(valObj == null){
					continue;
				}
				// Values must be JSON numbers decoded as double, so 4.0 becomes 4; a type repeated
				// in the local list would throw on Add.
				distantVersions.Add(ldbvo.type, Convert.ToInt32((Double)valObj));
			}
			mSynchro._____onGetDistantVersionsResult(distantVersions);
			
				ArrayList earnedArray = (ArrayList)table["appRewards"];
				if(earnedArray != null){
					// Each reward id is passed with true; a non-string element would throw at the
					// foreach cast.
					foreach(String earnedObj in earnedArray){
						MainScene.Scene.PurchaseManager._____addPurchasedToRewardList(earnedObj, true);
					}
				}
			
			if(scene.Config.IsGooglePlusActivated){
				//GO Leaderboard
				if(table["gpScore"] != null){
					int endLevel = Convert.ToInt32(table["gpScore"]);
					scene.DispatchNotif(new IntNotif("NTF_CMD_GOOGLE_SET_LEADERBOARD_SCORE", true, endLevel));
				}

			}
			
		}
	}
}
