/*
 * Holds the profile of a mobi on this device: ids, push token, name and status, plus the mobi ids
 * of its friends and two maps that link a friend's mobi id and Facebook id in both directions. The
 * Name and Status getters fall back to the device name or a localized default when the stored
 * value is blank. Their setters notify only when the value the getter shows changes. The local
 * hashtable adds the friend list and the forward Facebook map to the server fields. On load, the
 * reverse map is rebuilt from the forward map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using UnityEngine;
namespace com.nordevo.project.phonefight.model.user.dto {
	public class MobiDto : NotifDispatcher, ICloneable,IJsonable, IServerJsonable {
		
		public const string DEFAULT_MOBI_ID = "default_mobi_id";
		public const string ON_FRIENDS_CHANGED = "onFriendsChanged";
		public const string ON_NAME_CHANGED = "onNameChanged";
		public const string ON_STATUS_CHANGED = "onStatusChanged";
		
		public string UDID;
		public string MobiID;
		public string DeviceToken;
		
		private string status = string.Empty;
		private string name;
		
		//the mobi ids of my friends
		private List<string> friends;
		//a map with fb ids for enriching these friends
		private Dictionary<string,string> fbIdsByMobiIds = new Dictionary<string, string>();
		//a map with mobi ids for finding them from fb ids
		private Dictionary<string,string> mobiIdsByFbId = new Dictionary<string, string>();

		
		public MobiDto() {}

		/// <summary>
		/// Uses the device name, and falls back to the device model when Unity reports
		/// "&lt;unknown&gt;".
		/// </summary>
		public static string DEFAULT_MOBI_NAME {
			get { 
				string s = SystemInfo.deviceName;
				if (s == "<unknown>") {
					s = SystemInfo.deviceModel;
				}
				return s;
			}
		}

		public string MobiIdOrDefaultIfNull {
			get {
				if (MobiID == null) {
					return DEFAULT_MOBI_ID;
				} else {
					return MobiID;
				}
			}
		}
		public string DefaultMobiName {
			get {				
				return DEFAULT_MOBI_NAME;
			}
		}
		public string DefaultMobiStatus {
			get {
				return MainScene.Scene.AssetsManager.GetString("txt_shared_wording", "DEFAULT_MOBI_STATUS");
			}
		}
		
		/// <summary>
		/// A null or whitespace-only stored name reads as the device default.
		/// </summary>
		public string Name {
			get {
				return (name == null || name.Trim().Length == 0) ? DefaultMobiName : name;
			}
			set {
				if (name == value) {
					return;
				}
				// The old value is compared as the getter shows it. For example, changing the
				// stored name from null to "  " resolves to the device default both times, so no
				// notif is sent.
				string oldValue = Name;
				name = value;
				if (Name != oldValue) {
					DispatchNotif( new Notif(ON_NAME_CHANGED) );
				}
			}
		}
		public string Status {
			get {
				return (status == null || status.Trim().Length == 0) ? DefaultMobiStatus : status;
			}
			set {
				if (status == value) {
					return;
				}
				string oldValue = Status ;
				status = value;
				if (Status != oldValue) {
					DispatchNotif( new Notif(ON_STATUS_CHANGED) );
				}
			}
		}
		public bool IsDefaultStatus {
			get {
				return Status == DefaultMobiStatus;
			}
		}
		public bool IsDefaultName {
			get {
				return Name == DefaultMobiName;
			}
		}
		
		/// <summary>
		/// The setters above may already have dispatched these notifs. The explicit dispatches then
		/// fire both again without condition, so a listener can receive one twice. Friends and maps
		/// are not copied.
		/// </summary>
		public void UpdateWithMobiFromServer(MobiDto dto) {
			MobiID = dto.MobiID;
			Name = dto.Name;
			Status = dto.Status;
			DispatchNotif( new Notif(ON_STATUS_CHANGED) );
			DispatchNotif( new Notif(ON_NAME_CHANGED) );
		}
		
		/// <summary>
		/// The friend list and both maps are assigned by reference, so this instance and dto share
		/// them afterward. An edit made through either one shows in both.
		/// </summary>
		public void UpdateWithMobi(MobiDto dto) {
			MobiID = dto.MobiID;
			Name = dto.Name;
			Status = dto.Status;
			
			friends = dto.friends;
			fbIdsByMobiIds = dto.fbIdsByMobiIds;
			mobiIdsByFbId = dto.mobiIdsByFbId;
			
			DispatchNotif( new Notif(ON_FRIENDS_CHANGED) );
			DispatchNotif( new Notif(ON_STATUS_CHANGED) );
			DispatchNotif( new Notif(ON_NAME_CHANGED) );
		}
		
		/// <summary>
		/// Returns false if the mobi id is already a friend. A friend with no Facebook id is added
		/// without any notif. Otherwise both maps are written, overwriting any earlier entry, and
		/// ON_FRIENDS_CHANGED is dispatched.
		/// </summary>
		public bool SetMobiFriend(model.user.dto.DistantMobiDescription dmd) {
			if (friends == null) {
				friends = new List<string>();
			}
			if (fbIdsByMobiIds == null) {
				fbIdsByMobiIds = new Dictionary<string,string>();
			}
			string mobiId = dmd.MobiDto.MobiID;
			if (friends.Contains(mobiId)) {
				//already friends with this mobi
				return false;
			}
			friends.Add(mobiId);
			
			if (dmd.FbUserID == null) {
				//anonymous mobi
				return true;
			}
			
			//enrich new mobi with fb info
			if (fbIdsByMobiIds.ContainsKey(mobiId)) {
				fbIdsByMobiIds[mobiId] = dmd.FbUserID;
			} else {
				fbIdsByMobiIds.Add( mobiId, dmd.FbUserID );
			}
			if (mobiIdsByFbId.ContainsKey(dmd.FbUserID)) {
				mobiIdsByFbId[dmd.FbUserID] = mobiId;
			} else {
				mobiIdsByFbId.Add( dmd.FbUserID, mobiId );
			}
			
			DispatchNotif( new Notif(ON_FRIENDS_CHANGED) );
			
			return true;
		}
		
		/// <summary>
		/// Returns the ids of Facebook friends that are not yet mapped to any mobi friend.
		/// ContainsValue scans the whole map for each friend in the list.
		/// </summary>
		public List<string> FilterFbIdsOnlyNonMobiFriends(List<FacebookFriend> toFilter) {
			List<string> l = new List<string>();
			foreach (FacebookFriend g in toFilter) {
				if (!fbIdsByMobiIds.ContainsValue(g.Id)) {
					//filter brand new guys
					l.Add(g.Id);
				}
			}
			return l;
		}

		public bool HasMobiFriend(string mobiID) {
			if (friends == null) {
				return false;
			}
			return friends.Contains(mobiID);
		}
		public bool HasFbFriend(string fbID) {
			if (fbIdsByMobiIds == null) {
				return false;
			}
			return fbIdsByMobiIds.ContainsValue(fbID);
		}
		
		public List<string> GetFriends() {
			if (friends == null) {
				return new List<string>();
			}
			// Returns a copy, so a caller's edits do not reach the internal list.
			return new List<string>(friends.ToArray());
		}
		
		public string GetFbIdWithFriendMobiId(string friendMobiId) {
			if (fbIdsByMobiIds == null) {
				return null;
			}
			string fbId = null;
			fbIdsByMobiIds.TryGetValue(friendMobiId, out fbId);
			return fbId;
		}
		
		public string GetMobiIdWithFriendFbId(string friendFbId) {
			if (mobiIdsByFbId == null) {
				return null;
			}
			string mobiId = null;
			mobiIdsByFbId.TryGetValue(friendFbId, out mobiId);
			return mobiId;
		}
		
		public int NumFriends {
			get { 
				return (friends == null) ? 0 : friends.Count;
			}
		}
		
		/// <summary>
		/// Name and Status are copied through their getters, so a blank source name is stored in
		/// the clone as the resolved device name. A null friend list stays null in the clone. The
		/// maps are new dictionaries.
		/// </summary>
		public object Clone() {
			MobiDto clone = new MobiDto();
			clone.UDID = UDID;
			clone.MobiID = MobiID;
			clone.DeviceToken = DeviceToken;
			clone.Name = Name;
			clone.Status = Status;
			if (friends != null) {
				clone.friends = GetFriends();
			}
			if (fbIdsByMobiIds != null) {
				clone.fbIdsByMobiIds = new Dictionary<string, string>(fbIdsByMobiIds);
			}
			if (mobiIdsByFbId != null) {
				clone.mobiIdsByFbId = new Dictionary<string, string>(mobiIdsByFbId);
			}
			return clone;
		}
		
		#region IServerJsonable
		public bool FromServerJson(string json) {
			return FromServerHashtable(MainScene.Scene.JsonParser.DecodeToHashtable(json));
		}
		public bool FromServerHashtable(Hashtable ht) {
			return FromHashtable(ht);
		}
		public string ToServerJson() {
			return MainScene.Scene.JsonParser.EncodeHashtable(ToServerHashtable());
		}
		public Hashtable ToServerHashtable() {
			Hashtable ht = new Hashtable();
			ht.Add("UDID", UDID);
			ht.Add("MobiID", MobiID);
			ht.Add("DeviceToken", DeviceToken);
			// The name is sent through its getter, so the device default goes out when no name is
			// set.
			ht.Add("name", Name);
			// A status equal to the localized default is sent as empty, so the default text is
			// never stored on the server.
			ht.Add("status", IsDefaultStatus ? string.Empty : Status);
			return ht;
		}

		#endregion
		#region IJsonable
		public bool FromJson(string json) {
			return FromHashtable(MainScene.Scene.JsonParser.DecodeToHashtable(json));
		}

		/// <summary>
		/// Assigns the backing fields directly, so loading dispatches no notifs. Absent friend or
		/// map keys leave the current collections untouched.
		/// </summary>
		public bool FromHashtable(Hashtable ht) {
			UDID = (string)ht["UDID"];
			MobiID = (string)ht["MobiID"];
			DeviceToken = (string)ht["DeviceToken"];
			name = (string)ht["name"];
			status = (string)ht["status"];
			//next parts are done like this to handle null sets or maps
			var friendsData = (ArrayList)ht["friends"];
			if (friendsData != null) {
				friends = friendsData.ToList<string>();
			}
			var fbIdsByMobiIdsData = (Hashtable)ht["fbIdsByMobiIds"];
			if (fbIdsByMobiIdsData != null) {
				fbIdsByMobiIds = fbIdsByMobiIdsData.ToDictionary<string,string>();
				mobiIdsByFbId = new Dictionary<string, string>();
				// When two mobi ids share a Facebook id, the last one enumerated wins in the
				// reverse map.
				foreach (KeyValuePair<string, string> entr in fbIdsByMobiIds) {
					if (mobiIdsByFbId.ContainsKey(entr.Value)) {
						mobiIdsByFbId[entr.Value] = entr.Key;
					} else {
						mobiIdsByFbId.Add( entr.Value, entr.Key );
					}
				}
			}
			return true;
		}

		public string ToJson() {
			return MainScene.Scene.JsonParser.EncodeHashtable(ToHashtable());
		}

		public Hashtable ToHashtable() {
			// Only the forward map is written, because FromHashtable derives the reverse one.
			Hashtable ht = ToServerHashtable();
			if (friends != null) {
				ht.Add("friends", new ArrayList(friends.ToArray()));
			}
			if (fbIdsByMobiIds != null) {
				Hashtable fbtoMobihash = new Hashtable();
				ht.Add("fbIdsByMobiIds", fbtoMobihash);
				foreach (KeyValuePair<string, string> entr in fbIdsByMobiIds) {
					fbtoMobihash.Add(entr.Key,entr.Value);
				}
			}			
			return ht;			
		}
		#endregion
	}
}
