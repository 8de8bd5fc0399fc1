/*
 * Turns one decoded JSON mobi record into a DistantMobiDescription, or fills a light one from
 * three strings. Both methods reuse the passed-in description and its existing state, skin and dto
 * objects when present, and create only what is missing, so repeated calls update the same objects
 * in place. ParseMobi reads the stats array, equipment, skin, identity fields, uid, distance and
 * fbid. ParseMobiLight sets only the mobi id, thumbnail name and fbid. Every fbid that is set goes
 * through setDmdFbId, which also marks the friend as known on the user model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.skins;
using UnityEngine;

namespace com.nordevo.project.phonefight.service
{
	public class MobiJsonParser
	{
		
		/// <summary>
		/// Expects jsMobi to hold cprailx, equipment, skin, mid, name, status and uid; a missing
		/// uid throws at GetType, while distance and fbid are optional. dmdIn may be null, in which
		/// case a new description is returned.
		/// </summary>
		public static DistantMobiDescription ParseMobi (Hashtable jsMobi, DistantMobiDescription dmdIn)
		{
			DistantMobiDescription dmd = dmdIn == null ? new DistantMobiDescription () : dmdIn;
			
			MobiState ms;
			if (dmd.MobiState != null) {
				ms = dmd.MobiState;
			}else{
				ms = new MobiState ();
				// A freshly created state is initialised with Init before any field or slot is
				// written below.
				ms.Init();
			}
			
			
			// Initialisation de l'état du mobi
			
			
			ms.CareBonus = (float)Convert.ToDouble ((string)((ArrayList)jsMobi ["cprailx"]) [0], CultureInfo.InvariantCulture);
			// Convert.ToInt32 rounds to the nearest integer with ties to even: 7.6 gives 8, 2.5
			// gives 2 and 3.5 gives 4.
			ms.RealPower			= Convert.ToInt32 ((double)((ArrayList)jsMobi ["cprailx"]) [1]);
			ms.RealResistance	= Convert.ToInt32 ((double)((ArrayList)jsMobi ["cprailx"]) [2]);
			ms.RealAgility		= Convert.ToInt32 ((double)((ArrayList)jsMobi ["cprailx"]) [3]);
			ms.RealIntelligence	= Convert.ToInt32 ((double)((ArrayList)jsMobi ["cprailx"]) [4]);
			ms.LevelIndex			= Convert.ToInt32 ((double)((ArrayList)jsMobi ["cprailx"]) [5]);
			ms.XP					= Convert.ToInt32 ((double)((ArrayList)jsMobi ["cprailx"]) [6]);
			
					
			int slotsLength = ((ArrayList)jsMobi ["equipment"]).Count;
			List<ItemSlot> slots = ms.EquipmentSlots;
			// Writes item ids into the existing slots by position, so the state must already have
			// at least as many slots as the JSON array has entries, or the indexer throws; slots
			// beyond the array keep their previous ids.
			for (int i = 0; i < slotsLength; i ++) {
					slots [i].ItemID = (string)((ArrayList)jsMobi ["equipment"]) [i];
			}
			
			SkinDescription skin = ms.Skin == null ? new SkinDescription() : ms.Skin;
			skin.InitWithJsonHashtable ((Hashtable)jsMobi ["skin"]);
			
			MobiDto myDto = dmd.MobiDto == null ? new MobiDto () : dmd.MobiDto;
			myDto.MobiID = (string)jsMobi ["mid"];
			myDto.Name = (string)jsMobi["name"];
			myDto.Status = (string)jsMobi["status"];
			
			
			dmd.MobiDto = myDto;
			dmd.MobiState = ms;
			
			
			object uidObj = jsMobi["uid"];
			// The uid can come as a JSON number or a string; a number such as 1234.0 becomes
			// "1234", so UserID is stored as text in both branches.
			if( uidObj.GetType() == typeof(double) ){// avant, c'était un nombre, on convertit en chaine.
				dmd.UserID = Convert.ToInt32 ((double)jsMobi ["uid"]).ToString ();				
			}else{
				dmd.UserID = (string)jsMobi ["uid"];
			}
			
			if(jsMobi["distance"] != null){
				// A non-string or unparsable distance is swallowed here and leaves the previous
				// Distance unchanged.
				try{
					dmd.Distance = Convert.ToDouble((String)jsMobi["distance"], CultureInfo.InvariantCulture);
				}catch(Exception){}
			}
			
			object fbIdObj = jsMobi["fbid"];
			// Only a string fbid is used; a null or numeric one leaves FbUserID as it was.
			if(fbIdObj != null && fbIdObj.GetType() == typeof(string)){
				setDmdFbId(dmd, (string)fbIdObj);
			}
			
			ms.Skin = skin;
			
			return dmd;
		}
		
		/// <summary>
		/// Null thumbName or fbId leave the existing values untouched, while mid is always written,
		/// even when null.
		/// </summary>
		public static DistantMobiDescription ParseMobiLight(string mid, string thumbName, string fbId, DistantMobiDescription dmdIn){
			DistantMobiDescription dmd = dmdIn == null ? new DistantMobiDescription () : dmdIn;
			
			if(fbId != null){
				setDmdFbId(dmd, fbId);
			}
			
			MobiState ms;
			if (dmd.MobiState != null) {
				ms = dmd.MobiState;
			}else{
				ms = new MobiState ();
				ms.Init();
			}
			
			SkinDescription skin = ms.Skin == null ? new SkinDescription() : ms.Skin;
			
			if(thumbName != null){
				skin._________ThumbName = thumbName;
			}
			
			MobiDto myDto = dmd.MobiDto == null ? new MobiDto () : dmd.MobiDto;
			myDto.MobiID = mid;
			
			dmd.MobiDto = myDto;
			dmd.MobiState = ms;
			
			ms.Skin = skin;
			
			return dmd;
		}
		
		/// <summary>
		/// Marks the friend as known on the global user model before storing the id, so both
		/// parsers update that model whenever they set FbUserID.
		/// </summary>
		private static void setDmdFbId(DistantMobiDescription dmd, string fbId){
			MainScene.Scene.UserModel.SetFacebookFriendKnown(fbId);
			dmd.FbUserID = fbId;
		}
	}
}
