/*
 * Asks the server for opponents grouped by classification and hands them to MobiManager. The
 * request carries the player's level index and the Facebook ids of known friends that the DTO
 * filter does not already count as mobi friends. The reply's loc, friends and level arrays become
 * Geo, Friend and Level lists of light mobi descriptions, each merged with whatever the cache
 * holds for its mid.
 */
using System.Collections.Generic;
using System.Collections;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;


namespace com.nordevo.project.phonefight.service.fight
{
	public class RaGetClassifiedMobisIDs : RaBasic
	{
		private MainScene mainScene { get { return scene as MainScene; } }
		private MobiManager mobiManager { get { return mainScene.MobiManager; } }
		private UserModel userModel { get { return mainScene.UserModel;} }
		
		#region Requesting Values

		public override Hashtable GetParams ()
		{
			Hashtable returnValues = getBasicParams ();
			returnValues.Add ("level", mobiManager.MobiState.LevelIndex);
			// Only ids that pass the filter are sent, copied into an ArrayList under
			// newFriendsFbIds.
			List<string> listUnknownFriendsFbIds = mobiManager.Dto.FilterFbIdsOnlyNonMobiFriends(userModel.User.KnownFacebookFriendsList);
			ArrayList jsFriendsFbIds = new ArrayList (listUnknownFriendsFbIds.ToArray ());
			returnValues.Add ("newFriendsFbIds", jsFriendsFbIds);
			return returnValues;
		}

		#endregion
		
		#region Server Response Handlers

		/// <summary>
		/// Base handling runs first, then MobiManager learns that the request failed.
		/// </summary>
		public override void OnError (Error error)
		{
			base.OnError (error);
			mobiManager.SetClassifiedMobisIDsError (error);
		}
		
		public override void OnResult (object result)
		{
			Hashtable ht = (Hashtable)result;
			
			Hashtable jsOneMobiDto;
			DistantMobiDescription oneMobi;
			// A classification gets a key only when its array is in the reply. A missing array
			// leaves no key at all, while an empty array yields an empty list.
			Dictionary<MobiManager.MobiClassif, List<DistantMobiDescription>> returnValues = new Dictionary<MobiManager.MobiClassif, List<DistantMobiDescription>> ();

			if (ht ["loc"] != null) {
				int lengthLoc = ((ArrayList)ht ["loc"]).Count;
				int i = 0;
				returnValues.Add (MobiManager.MobiClassif.Geo, new List<DistantMobiDescription> ());
				while (i < lengthLoc) {
					jsOneMobiDto = (Hashtable)((ArrayList)ht ["loc"]) [i++];
					string mid = null;
					string thumb = null;
					string fbid = null;
					// Each of mid, thumb and fbid is optional per entry and stays null when
					// absent.
					if (jsOneMobiDto ["mid"] != null) {
						mid = (string)jsOneMobiDto ["mid"];
					}
					if (jsOneMobiDto ["thumb"] != null) {
						thumb = (string)jsOneMobiDto ["thumb"];
					}
					if (jsOneMobiDto ["fbid"] != null) {
						fbid = (string)jsOneMobiDto ["fbid"];
					}
					
					// The cached description for this mid, if any, is passed to ParseMobiLight
					// together with the three fields from the reply.
					oneMobi = mobiManager.GetCacheDataLightOrFull (mid);
					returnValues [MobiManager.MobiClassif.Geo].Add (MobiJsonParser.ParseMobiLight (mid, thumb, fbid, oneMobi));
				}
			}
			// Same per-entry handling as the loc block, filed under Friend.
			if (ht ["friends"] != null) {
				int lengthFri = ((ArrayList)ht ["friends"]).Count;
				int i = 0;
				returnValues.Add (MobiManager.MobiClassif.Friend, new List<DistantMobiDescription> ());
				while (i < lengthFri) {
					jsOneMobiDto = (Hashtable)((ArrayList)ht ["friends"]) [i++];
					string mid = null;
					string thumb = null;
					string fbid = null;
					if (jsOneMobiDto ["mid"] != null) {
						mid = (string)jsOneMobiDto ["mid"];
					}
					if (jsOneMobiDto ["thumb"] != null) {
						thumb = (string)jsOneMobiDto ["thumb"];
					}
					if (jsOneMobiDto ["fbid"] != null) {
						fbid = (string)jsOneMobiDto ["fbid"];
					}
					
					oneMobi = mobiManager.GetCacheDataLightOrFull (mid);
					returnValues [MobiManager.MobiClassif.Friend].Add (MobiJsonParser.ParseMobiLight (mid, thumb, fbid, oneMobi));
				}
			}
			// Same handling again, filed under Level.
			if (ht ["level"] != null) {
				int lengthLev = ((ArrayList)ht ["level"]).Count;
				int i = 0;
				returnValues.Add (MobiManager.MobiClassif.Level, new List<DistantMobiDescription> ());
				while (i < lengthLev) {
					jsOneMobiDto = (Hashtable)((ArrayList)ht ["level"]) [i++];
					string mid = null;
					string thumb = null;
					string fbid = null;
					if (jsOneMobiDto ["mid"] != null) {
						mid = (string)jsOneMobiDto ["mid"];
					}
					if (jsOneMobiDto ["thumb"] != null) {
						thumb = (string)jsOneMobiDto ["thumb"];
					}
					if (jsOneMobiDto ["fbid"] != null) {
						fbid = (string)jsOneMobiDto ["fbid"];
					}
					
					oneMobi = mobiManager.GetCacheDataLightOrFull (mid);
					returnValues [MobiManager.MobiClassif.Level].Add (MobiJsonParser.ParseMobiLight (mid, thumb, fbid, oneMobi));
				}
			}
			// The dictionary may hold zero to three keys.
			mobiManager.SetClassifiedMobisIDsResult (returnValues);
		}

		#endregion
	}
}
