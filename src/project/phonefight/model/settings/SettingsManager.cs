/*
 * Keeps one boolean per SettingsType, keyed by its ID and persisted as JSON in PPHelper under
 * "SettingsManager_" plus the scene ID. Loading fills every type in SettingsType.ALL and defaults
 * missing entries to true. A switch saves to disk, informs the server when required, updates the
 * sound flags and dispatches ON_SETTINGS_ONE_CHANGED.
 */
using System.Collections;
using System.Collections.Generic;

using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.model.settings
{
	public class SettingsManager : AbstractModel
	{
		public const string SettingsManagerActorID = "SettingsManager";
		
		private Dictionary<string, bool> dSettings;
		
		public SettingsManager(string sceneId) : base(SettingsManagerActorID, sceneId)
		{
			loadFromDisk();
		}
		
		// sets a value only if it differs from the current one
		public bool SetSettingsValue(SettingsType type, bool value)
		{
			// The indexer throws KeyNotFoundException for a type whose ID was not in
			// SettingsType.ALL at load time.
			if (dSettings[type.ID] == value) return false;
			
			SwitchSettingsValue(type);
			
			return true;
		}
		
		public void SwitchSettingsValue(SettingsType type)
		{
			// Every switch rewrites the whole dictionary to disk before the server, sound and
			// notification steps run.
			dSettings[type.ID] = !dSettings[type.ID];

			saveToDisk(false);
			if (type.InformServer) MainScene.Scene.DbManager.InformServerWithSettings(type,dSettings[type.ID]);

			if (type == SettingsType.SOUND_BG)
				MainScene.Scene.SoundManager.IsOnBg = dSettings[type.ID];
			else if (type == SettingsType.SOUND_FX)
				MainScene.Scene.SoundManager.IsOnFx = dSettings[type.ID];
			
			// The notification comes last, so listeners see the saved value and the updated sound
			// flags.
			DispatchNotif(new SettingsNotif("ON_SETTINGS_ONE_CHANGED",type));
		}
		
		public bool GetSettingsValue(SettingsType type)
		{
			return dSettings[type.ID];
		}

		private void loadFromDisk()
		{
			// With nothing stored, "{}" decodes to an empty table and every setting defaults to
			// true.
			string s = Scene.PPHelper.GetString("SettingsManager_" + Scene.SceneID, "{}");
			Hashtable ht = MainScene.Scene.JsonParser.DecodeToHashtable(s);
			
			dSettings = new Dictionary<string, bool>();
			
			foreach (SettingsType type in SettingsType.ALL)
			{
				// For example, a stored false for an ID loads as false, while an ID absent from
				// storage loads as true.
				if (ht[type.ID] != null) dSettings.Add(type.ID,(bool)ht[type.ID]);
				else dSettings.Add(type.ID,true);
			}
			
			DispatchNotif(new SettingsNotif("ON_SETTINGS_ALL_CHANGED"));
		}
		
	    private void saveToDisk(bool bReset)
		{
			// With bReset, "{}" is written and reloaded below, which turns every setting back to
			// true.
			string json = "{}";
			
			if (!bReset)
			{
				Hashtable ht = new Hashtable();
			
				foreach (KeyValuePair<string,bool> kvp in dSettings)
				{
					ht.Add(kvp.Key, kvp.Value);
				}
				
				json = MainScene.Scene.JsonParser.EncodeHashtable(ht);
			}
			
			Scene.PPHelper.SetString("SettingsManager_"+Scene.SceneID,json);
			// Save writes the new string through PPHelper immediately instead of leaving it
			// pending.
			Scene.PPHelper.Save();
			
			if (bReset) loadFromDisk();
		}
	}
}
