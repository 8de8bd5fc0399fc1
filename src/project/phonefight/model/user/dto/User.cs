/*
 * Holds a user account: its identity and profile fields, the ids of its mobis, and its Facebook
 * friends split into known and unknown dictionaries that are created lazily on first access.
 * SetFacebookFriends brings both dictionaries in line with new sets, and SetFacebookFriendKnown
 * moves a single friend from unknown to known. UpdateWithFacebookData merges a Facebook profile
 * table into the fields and dispatches a demographics analytics notif when anything changed.
 * Server JSON carries only the scalar fields, while the local JSON also stores the mobis and both
 * friend dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;

namespace com.nordevo.project.phonefight.model.user.dto {
	public class User : ICloneable,IJsonable, IServerJsonable {
		public string MilID;
		public string Nickname;
		public string Email;
		public string Civility;
		public string Firstname;
		public string Lastname;
		public string Birthdate;
		public string FacebookID;
		public string Locale;
		public string LocationId;
		public string LocationName;
		private List<string> mobis;
		private Dictionary<string,FacebookFriend> mmKnownFacebookFriends;
		private Dictionary<string,FacebookFriend> mmUnknownFacebookFriends;


		
		public User() {}
		

		/// <summary>
		/// Goes through the lazy getter, so the dictionary is never null here.
		/// </summary>
		public bool IsFacebookFriendKnown( string fbId ) {
			return KnownFacebookFriendsDict.ContainsKey(fbId);
		}

		/// <summary>
		/// Returns the first non-empty of Firstname, Nickname and Lastname. For example, Firstname
		/// "" and Nickname "Bob" give "Bob". If all three are empty, it returns string.Empty.
		/// </summary>
		public string BestNickName {
			get {
				if (Firstname != null && Firstname.Length > 0) {
					return Firstname;
				} else if (Nickname != null && Nickname.Length > 0) {
					return Nickname;
				} else if (Lastname != null && Lastname.Length > 0) {
					return Lastname;
				} else {
					return string.Empty;
				}
			}
		}
			
		/// <summary>
		/// Creates the list on the first add. Returns false when the id is already present, so no
		/// duplicate is stored.
		/// </summary>
		public bool AddMobi(string mobiID) {
			if (mobis == null) {
				mobis = new List<string>();
			}
			if (mobis.Contains(mobiID)) {
				return false;
			}
			mobis.Add(mobiID);
			return true;
		}
		
		public bool HasMobi(string mobiID) {
			if (mobis == null) {
				return false;
			}
			return mobis.Contains(mobiID);
		}
		
		public List<string> GetMobis() {
			if (mobis == null) {
				return new List<string>();
			}
			return new List<string>(mobis.ToArray());
		}

			
		/// <summary>
		/// The call comes before "|| hasChanged", so the unknown dictionary is always updated even
		/// when the known one already changed.
		/// </summary>
		public bool SetFacebookFriends(Dictionary<string,FacebookFriend> mmKnown,Dictionary<string,FacebookFriend> mmUnknown) {
			bool hasChanged = updateFriendsDict(KnownFacebookFriendsDict,mmKnown);
			hasChanged = updateFriendsDict(UnknownFacebookFriendsDict,mmUnknown) || hasChanged;
	
			return hasChanged;
		}
					
		/// <summary>
		/// Searches known friends first, then unknown ones, and returns null if neither has the id.
		/// If an id is in both, the known entry wins.
		/// </summary>
		public FacebookFriend GetFacebookFriendWithFbID(string fbUserId) {
			FacebookFriend fbf = null;
			//search in known friends first
			if (!KnownFacebookFriendsDict.TryGetValue(fbUserId, out fbf)) {
				//else search in unknown
				UnknownFacebookFriendsDict.TryGetValue(fbUserId, out fbf);
			}
			return fbf;
		}


		public Dictionary<string,FacebookFriend> KnownFacebookFriendsDict {
			get {
				if (mmKnownFacebookFriends == null) { 
					mmKnownFacebookFriends = new Dictionary<string,FacebookFriend>();
				}
				return mmKnownFacebookFriends;
			}
		}
		/// <summary>
		/// Returns a new list sorted by Nickname with String.Compare. A null nickname sorts before
		/// any string.
		/// </summary>
		public List<FacebookFriend> KnownFacebookFriendsList {
			get {
				List<FacebookFriend> fl = new List<FacebookFriend>(KnownFacebookFriendsDict.Values);
				fl.Sort(delegate(FacebookFriend a, FacebookFriend b) {
					return String.Compare(a.Nickname, b.Nickname);
				});
				return fl;
			}
		}

		public Dictionary<string,FacebookFriend> UnknownFacebookFriendsDict {
			get {
				if (mmUnknownFacebookFriends == null) {
					mmUnknownFacebookFriends = new Dictionary<string,FacebookFriend>();
				}
				return mmUnknownFacebookFriends;
			}
		}
		public List<FacebookFriend> UnknownFacebookFriendsList {
			get {
				List<FacebookFriend> fl = new List<FacebookFriend>(UnknownFacebookFriendsDict.Values);
				fl.Sort(delegate(FacebookFriend a, FacebookFriend b) {
					return String.Compare(a.Nickname, b.Nickname);
				});
				return fl;
			}
		}
		
		/// <summary>
		/// Returns false if the friend is already known or is in neither dictionary. Past the first
		/// check, the friend can only come from the unknown dictionary, so this moves it across.
		/// </summary>
		public bool SetFacebookFriendKnown( string fbId ) {
			if (IsFacebookFriendKnown(fbId)) {
				return false;
			}
			FacebookFriend f = GetFacebookFriendWithFbID(fbId);
			if (f == null) {
				return false;
			}
			if (UnknownFacebookFriendsDict.ContainsKey(fbId)) {
				UnknownFacebookFriendsDict.Remove(fbId);
			}
			KnownFacebookFriendsDict.Add(fbId,f);
			
			return true;
		}

		/// <summary>
		/// Brings oldDict's key set in line with newDict in place. A null or empty newDict clears
		/// it. A key in both keeps its old FacebookFriend, so a nickname change is neither copied
		/// nor counted. For example, old {a,b} and new {b,c} remove a, add c, and return true.
		/// </summary>
		private bool updateFriendsDict(System.Collections.Generic.Dictionary<string,FacebookFriend> oldDict,System.Collections.Generic.Dictionary<string,FacebookFriend> newDict) {
			if (newDict == null || newDict.Count == 0) {
				if (oldDict.Count > 0 ) {
					oldDict.Clear();
					return true;
				}
				return false;
			}
			
			bool hasChange = false;
			
			//1- remove items from oldDict that are not in newDict
			List<string> toDeleteKeys0 = new List<string>();
			// Keys are collected first because removing from a Dictionary while enumerating it
			// throws InvalidOperationException.
			foreach (System.Collections.Generic.KeyValuePair<string, FacebookFriend> entry0 in oldDict) {
				if ( !newDict.ContainsKey(entry0.Key) ) {
					//mark for delete
					toDeleteKeys0.Add(entry0.Key);
					continue;
				}
			}
			hasChange = hasChange || toDeleteKeys0.Count > 0;
			//do delete items
			foreach (string k in toDeleteKeys0) {
				oldDict.Remove(k);
			}
			
			//2- add items to oldDict that are in newDict
			List<string> toAddKeys0 = new List<string>();
			foreach (System.Collections.Generic.KeyValuePair<string, FacebookFriend> entry0 in newDict) {
				if ( !oldDict.ContainsKey(entry0.Key) ) {
					//mark for add
					toAddKeys0.Add(entry0.Key);
					continue;
				}
			}
			hasChange = hasChange || toAddKeys0.Count > 0;
			//do add items
			foreach (string k in toAddKeys0) {
				oldDict.Add(k,newDict[k]);
			}
			
			return hasChange;
		}
		
		/// <summary>
		/// Keeps only the friends whose ids are in neither the known nor the unknown dictionary.
		/// </summary>
		public List<FacebookFriend> FilterFbUsersOnlyNewOnes(List<FacebookFriend> toFilter) {
			List<FacebookFriend> l = new List<FacebookFriend>();
			foreach (FacebookFriend g in toFilter) {
				if (
					//filter brand new guys
				   (!KnownFacebookFriendsDict.ContainsKey(g.Id) && !UnknownFacebookFriendsDict.ContainsKey(g.Id))
				) {
					l.Add(g);
				}
			}
			return l;
		}
		
		

		public object Clone() {
			User clone = new User();
			clone.MilID = MilID;
			clone.Nickname = Nickname;
			clone.Email = Email;
			clone.Civility = Civility;
			clone.Firstname = Firstname;
			clone.Lastname = Lastname;
			clone.Birthdate = Birthdate;
			clone.FacebookID = FacebookID;
			if (mobis != null) {
				clone.mobis = GetMobis();
			}
			// Both dictionaries are new, but the FacebookFriend objects in them are shared with
			// the original. Reading through the lazy getters means the clone never holds null
			// dictionaries.
			clone.mmKnownFacebookFriends = new Dictionary<string, FacebookFriend>(KnownFacebookFriendsDict);
			clone.mmUnknownFacebookFriends = new Dictionary<string, FacebookFriend>(UnknownFacebookFriendsDict);
			clone.Locale = Locale;
			clone.LocationId = LocationId;
			clone.LocationName = LocationName;
			return clone;
		}
		
		/// <summary>
		/// Copies the scalar fields and a copy of the mobi list, which is empty if the update has
		/// none. The Facebook friend dictionaries are left as they are.
		/// </summary>
		public void UpdateWithUserFromServer(User userUpdate) {
			MilID = userUpdate.MilID;
			Nickname = userUpdate.Nickname;
			Email = userUpdate.Email;
			Civility = userUpdate.Civility;
			Firstname = userUpdate.Firstname;
			Lastname = userUpdate.Lastname;
			Birthdate = userUpdate.Birthdate;
			FacebookID = userUpdate.FacebookID;
			mobis = userUpdate.GetMobis();
			Locale = userUpdate.Locale;
			LocationId = userUpdate.LocationId;
			LocationName = userUpdate.LocationName;
		}

		/// <summary>
		/// Only keys present with a non-null value overwrite a field, and hasChange is set only
		/// when a value actually differs. "username" takes precedence over "name" for Nickname. For
		/// example, a table with just "name":"Ann" sets Nickname to Ann.
		/// </summary>
		public bool UpdateWithFacebookData(Hashtable js) {
			bool hasChange = false;
			string str;
			Hashtable hsh;
			
			str = (string)js["id"];
			if (str != null) {
				if (FacebookID != str) {
					FacebookID = str;
					hasChange = true;
				}
			}
			str = (string)js["username"];
			if (str != null) {
				//use fb username as nickname
				if (Nickname != str) {
					Nickname = str;
					hasChange = true;
				}
			} else {
				//else use fb name
				str = (string)js["name"];
				if (str != null) {
					//use fb name as nickname
					if (Nickname != str) {
						Nickname = str;
						hasChange = true;
					}
				}
			}
			str = (string)js["gender"];
			if (str != null) {
				if (Civility != str) {
					Civility = str;
					hasChange = true;
				}
			}
			str = (string)js["birthday"];
			if (str != null) {
				if (Birthdate != str) {
					Birthdate = str;
					hasChange = true;
				}
			}
			str = (string)js["email"];
			if (str != null) {
				if (Email != str) {
					Email = str;
					hasChange = true;
				}
			}
			str = (string)js["first_name"];
			if (str != null) {
				if (Firstname != str) {
					Firstname = str;
					hasChange = true;
				}
			}
			str = (string)js["last_name"];
			if (str != null) {
				if (Lastname != str) {
					Lastname = str;
					hasChange = true;
				}
			}
			str = (string)js["locale"];
			if (str != null) {
				if (Locale != str) {
					Locale = str;
					hasChange = true;
				}
			}
			hsh = (Hashtable)js["location"];
			if (hsh != null) {
				str = (string)hsh["id"];
				if (str != null) {
					if (LocationId != str) {
						LocationId = str;
						hasChange = true;
					}
				}
				str = (string)hsh["name"];
				if (str != null) {
					if (LocationName != str) {
						LocationName = str;
						hasChange = true;
					}
				}
			}
			
			if ( hasChange ) {
				//dispatch demographics notif
				AnalyticsNotif an = new AnalyticsNotif();
				// Passes only the birthdate and civility fields; the other arguments are null or
				// zero.
				an.InitDemographicsEvent(null,Birthdate,Civility,null,0.0,0.0);
				MainScene.Scene.DispatchNotif( an );
			}

			return hasChange;
		}

		
		#region IServerJsonable

		public bool FromServerJson(string json) {
			return FromJson(json);
		}

		public bool FromServerHashtable(Hashtable ht) {
			return FromHashtable(ht);
		}

		/// <summary>
		/// The mobis and the friend dictionaries are left out of the server form.
		/// </summary>
		public Hashtable ToServerHashtable() {
			Hashtable ht = new Hashtable();
			ht.Add("MilID", MilID);
			ht.Add("Nickname", Nickname);
			ht.Add("Email", Email);
			ht.Add("Civility", Civility);
			ht.Add("Firstname", Firstname);
			ht.Add("Lastname", Lastname);
			ht.Add("Birthdate", Birthdate);
			ht.Add("FacebookID", FacebookID);
			ht.Add("Locale", Locale);
			ht.Add("LocationId", LocationId);
			ht.Add("LocationName", LocationName);
			return ht;
		}

		public string ToServerJson() {
			return MainScene.Scene.JsonParser.EncodeHashtable(ToServerHashtable());
		}
		#endregion
		#region IJsonable
		public bool FromJson(string json) {
			return FromHashtable(MainScene.Scene.JsonParser.DecodeToHashtable(json));
		}

		/// <summary>
		/// Absent scalar keys become null. Absent "mobis" or friend keys keep the current
		/// collections. Each friend entry must be a Hashtable with "Id" and "Nickname".
		/// </summary>
		public bool FromHashtable(Hashtable ht) {
			MilID = (string)ht["MilID"];
			Nickname = (string)ht["Nickname"];
			Email = (string)ht["Email"];
			Civility = (string)ht["Civility"];
			Firstname = (string)ht["Firstname"];
			Lastname = (string)ht["Lastname"];
			Birthdate = (string)ht["Birthdate"];
			FacebookID = (string)ht["FacebookID"];
			Locale = (string)ht["Locale"];
			LocationId = (string)ht["LocationId"];
			LocationName = (string)ht["LocationName"];
			//next parts are done like this to handle null sets or maps
			ArrayList mobisLst = (ArrayList)ht["mobis"];
			if (mobisLst != null) {
				mobis = mobisLst.ToList<string>();
			}
			Hashtable localHt;
			FacebookFriend localFbf;
			Hashtable ht2 = (Hashtable)ht["mmKnownFacebookFriends"];
			if (ht2 != null) {
				mmKnownFacebookFriends = new Dictionary<string, FacebookFriend>();
				foreach (System.Collections.DictionaryEntry entry in ht2) {
					localHt = (Hashtable)entry.Value;
					localFbf = new FacebookFriend((string)localHt["Id"], (string)localHt["Nickname"]);
					mmKnownFacebookFriends.Add((string)entry.Key, localFbf );
				}
			}
			ht2 = (Hashtable)ht["mmUnknownFacebookFriends"];
			if (ht2 != null) {
				mmUnknownFacebookFriends = new Dictionary<string, FacebookFriend>();
				foreach (System.Collections.DictionaryEntry entry in ht2) {
					localHt = (Hashtable)entry.Value;
					localFbf = new FacebookFriend((string)localHt["Id"], (string)localHt["Nickname"]);
					mmUnknownFacebookFriends.Add((string)entry.Key, localFbf );
				}
			}
			return true;
		}

		public Hashtable ToHashtable() {
			Hashtable ht = ToServerHashtable();
			if (mobis != null) {
				ht.Add("mobis", new ArrayList(mobis.ToArray()));
			}
			Hashtable localht;
			Hashtable ht2 = new Hashtable();
			if (mmKnownFacebookFriends != null) {
				foreach (System.Collections.Generic.KeyValuePair<string, FacebookFriend> entry in mmKnownFacebookFriends) {
					localht = new Hashtable();
					localht.Add("Id", entry.Value.Id);
					localht.Add("Nickname", entry.Value.Nickname);
					ht2.Add(entry.Key, localht );
				}
			}
			// Both friend dictionaries are always written, as empty tables when null, while mobis
			// is left out when null.
			ht.Add("mmKnownFacebookFriends", ht2);
			ht2 = new Hashtable();
			if (mmUnknownFacebookFriends != null) {
				foreach (System.Collections.Generic.KeyValuePair<string, FacebookFriend> entry in mmUnknownFacebookFriends) {
					localht = new Hashtable();
					localht.Add("Id", entry.Value.Id);
					localht.Add("Nickname", entry.Value.Nickname);
					ht2.Add(entry.Key, localht );
				}
			}
			ht.Add("mmUnknownFacebookFriends", ht2);
			return ht;			
		}

		public string ToJson() {
			return MainScene.Scene.JsonParser.EncodeHashtable(ToHashtable());
		}
		#endregion
	}
}
