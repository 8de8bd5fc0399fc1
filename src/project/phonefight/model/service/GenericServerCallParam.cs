/*
 * Captures a snapshot of client state to send with a generic server call. The constructor reads
 * database versions, server-facing settings, geolocation, identifiers and Android-only values from
 * MainScene.Scene, then stores the caller's type, body and recipient. ToHashtable and ToJson
 * serialize everything, while FromJson and FromHashtable restore only type, body and recipient.
 * The snapshot fields therefore always come from the live scene at construction, even when built
 * from JSON.
 */
using System.Collections;
using System.Collections.Generic;

using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.geoloc;
using com.nordevo.project.phonefight.model.settings;


namespace com.nordevo.project.phonefight.model.service
{
	public class GenericServerCallParam : IJsonable
	{
		/// <summary>
		/// udid, androidType and gpl stay null off Android, and null values are left out of
		/// ToHashtable.
		/// </summary>
		private string udid = null;
		private string mid = string.Empty;
		private string uid = string.Empty;
		private string l = string.Empty;
		private string c = string.Empty;
		private double lat = 0d;
		private double lon = 0d;
		private bool geoloc = false;
		private Hashtable htDbVersions = null;
		private Hashtable htSettings = null;
		
		private string androidType = null;
		private string gpl = null;
		
		private string type = string.Empty;
		private string body = string.Empty;
		private string recipient = string.Empty;
		
		public GenericServerCallParam(string type, string body, string recipient)
		{
			// htDbVersions
			htDbVersions = new Hashtable();
			
			List<DbVersionObject> dbList = MainScene.Scene.DbManager.GetDbVersionObjectList();
			foreach (DbVersionObject o in dbList)
			{
				 // Hashtable.Add throws on a duplicate key, so each DbVersionObject type must be
				 // unique.
				 htDbVersions.Add(o.type, o.version);
			}
			
			// settings
			htSettings = new Hashtable();
			SettingsManager sm = MainScene.Scene.SettingsManager;
			List<SettingsType> types = SettingsType.ALL;
			foreach (SettingsType t in types)
			{
				// Only settings marked InformServer are sent, and booleans become 1 or 0; for
				// example, an enabled setting is sent as ServerID: 1.
				if (t.InformServer)
					htSettings.Add(t.ServerID, ((sm.GetSettingsValue(t))?1:0));
			}
			
			// geolocation
			lon = MainScene.Scene.GeolocManager.Lon;
			lat = MainScene.Scene.GeolocManager.Lat;
			// Coordinates are copied whatever the status; geoloc tells the server whether they
			// come from an authorized source.
			geoloc = (MainScene.Scene.GeolocManager.Status == GeolocManager.GeoStatus.Authorized);
			
			// identifiers
			mid = MainScene.Scene.MobiManager.Dto.MobiID;
			uid = MainScene.Scene.UserModel.User.MilID;
			l = MainScene.Scene.Config.Language;
			c = MainScene.Scene.Config.CountryCode;
			
			// android specifics
			udid = (MainScene.Scene.Config.EnvIsAndroid && MainScene.Scene.Config.HasVar("udid"))?MainScene.Scene.Config.GetVar("udid"):null;
			androidType = MainScene.Scene.Config.EnvIsAndroid?"release":null;
			gpl = MainScene.Scene.Config.EnvIsAndroid?MainScene.Scene.MobiManager.GPLState:null;
			
			// generic
			this.type = type;
			this.body = body;
			this.recipient = recipient;
		}
		
		/// <summary>
		/// The parameterless form still snapshots scene state but leaves type, body and recipient
		/// null.
		/// </summary>
		public GenericServerCallParam() : this(null, null, null) {}
		
		/// <summary>
		/// Chains through the main constructor, so scene values are captured first and the JSON
		/// then overwrites only the call fields.
		/// </summary>
		public GenericServerCallParam(string json) : this(null, null, null)
		{
			FromJson(json);
		}
		
		/// <summary>
		/// Resolved on each use from the current scene rather than stored.
		/// </summary>
		private IStringToObject jsonParser {get{return MainScene.Scene.JsonParser;}}



		#region IJsonable implementation

		public string ToJson ()
		{
			return jsonParser.EncodeHashtable(ToHashtable());
		}

		public bool FromJson (string json)
		{
			return FromHashtable(jsonParser.DecodeToHashtable(json));
		}
		
		public Hashtable ToHashtable()
		{
			Hashtable ht = new Hashtable();
			// Always-present keys come first, including null call fields; the optional Android
			// keys follow only when set.
			ht.Add("dbVersions", htDbVersions);
			ht.Add("settings", htSettings);
			ht.Add("lon", lon);
			ht.Add("lat", lat);
			ht.Add("l", l);
			ht.Add("c", c);
			ht.Add("geoloc", geoloc);
			
			ht.Add("mid", mid);
			ht.Add("uid", uid);
			
			ht.Add("type",type);
			ht.Add("body",body);
			ht.Add("recipient",recipient);
			
			if (androidType != null)
				ht.Add("andr", androidType);
			
			if (udid != null)
				ht.Add("udidNew", udid);
			
			if (gpl != null)
				ht.Add("gpl",gpl);
			
			return ht;
		}
		
		/// <summary>
		/// Returns false only for a null table; keys that are absent or null keep their current
		/// values.
		/// </summary>
		public bool FromHashtable(Hashtable ht)
		{
			if (ht == null)
				return false;
			
			if(ht["type"]!=null)
				type = (string)ht["type"];

			if(ht["body"]!=null)
				body = (string)ht["body"];

			if(ht["recipient"]!=null)
				recipient = (string)ht["recipient"];
			
			return true;
		}



		#endregion
	}
}
