/*
 * Builds the parameter table shared by most server actions and resets the stored token when the
 * server answers with error code 30. Subclasses call getBasicParams and add their own keys, and
 * call base.OnError so the token reset still happens. The table carries local database versions,
 * server-relevant settings, location, language, country, mobi and user ids, and Android-only
 * device fields.
 */
using System.Collections;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.geoloc;
using com.nordevo.project.phonefight.model.settings;
using com.nordevo.project.phonefight.model.user;
using System.Collections.Generic;
using com.nordevo.project.phonefight.model.item;

namespace com.nordevo.project.phonefight.service
{
		public class RaBasic:RemoteAction
		{

    /// <summary>
    /// Each call builds a fresh table from the current scene state, so the values reflect the
    /// moment the request is prepared.
    /// </summary>
    protected Hashtable getBasicParams()
    {
			Hashtable res = new Hashtable ();
			
			Hashtable dbVersions = new Hashtable ();
			res.Add("dbVersions", dbVersions);
			
			List<DbVersionObject> dbVersionsObjects = MainScene.Scene.DbManager.GetDbVersionObjectList();
			foreach(DbVersionObject dbVersionObject in dbVersionsObjects){
				
				// Hashtable.Add throws on a repeated key, so each database type in the version
				// list must be unique.
				dbVersions.Add(dbVersionObject.type, dbVersionObject.version);
			}
			
			Hashtable settings = new Hashtable ();
			SettingsManager sm = MainScene.Scene.SettingsManager;
			res.Add ("settings", settings);
			List<SettingsType> sTypes = SettingsType.ALL;
			foreach (SettingsType sType in sTypes) {
				// Only settings flagged InformServer are sent, each as 1 for on and 0 for off.
				if (sType.InformServer)
					settings.Add (sType.ServerID, sm.GetSettingsValue (sType) ? 1 : 0);
			}
			
			res.Add("lon", MainScene.Scene.GeolocManager.Lon);
			res.Add("lat", MainScene.Scene.GeolocManager.Lat);
			// True only when the geolocation status is Authorized; lon and lat are sent either
			// way.
			res.Add("geoloc", MainScene.Scene.GeolocManager.Status == GeolocManager.GeoStatus.Authorized);
			
			res.Add("l", MainScene.Scene.Config.Language);
			res.Add("c", MainScene.Scene.Config.CountryCode);
			
			res.Add("mid", MainScene.Scene.MobiManager.Dto.MobiID);
			res.Add("uid", MainScene.Scene.UserModel.User.MilID);

            if (MainScene.Scene.Config.EnvIsAndroid)
            {
                if (MainScene.Scene.Config.HasVar("udid"))
                     res.Add("udidNew", MainScene.Scene.Config.GetVar("udid"));

                res.Add("andr", "release");
                res.Add("gpl", MainScene.Scene.MobiManager.GPLState);
            }

			
			return res;
    }
		public override Hashtable GetParams ()
		{
			return getBasicParams ();
		}
		
		public override void  OnError (com.nordevo.fw.unity.utils.Error error)
		{
			if (error.Code == 30) {
				MainScene.Scene.DbManager.ResetToken ();
			}
    }

}
}
