/*
 * Tracks the installed app version against the store version and keeps both in encrypted player
 * prefs. The constructor loads saved state. When the configured app_version is higher than the
 * saved current version, it treats this as an update: it clears the force flag, records the
 * initial version once, resets current and store versions to -1 and sets the DbManager flag. Init
 * dispatches the configured version as a setBundleVersion JSON notification. The _____set methods
 * store version results and save them, and ON_STATUS_CHANGED fires only when the force-update flag
 * flips. ShouldShowDownloadNewAppVersionToUser spaces out the in-game update prompt.
 */
using System;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using UnityEngine;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.db;


namespace com.nordevo.project.phonefight.model.app
{
	public class BundleVersionManager : AbstractModel
	{
		public const string ON_STATUS_CHANGED = "onBundleStatusChanged";
		public const string BundleVersionManagerActorID = "BundleVersionManager";
		
		private bool bShouldForceUpdate;
        /// <summary>
        /// -1.0 means unknown; the comparisons in this class treat any negative version as not set.
        /// </summary>
        private double currentBundleVersion = -1.0;
        private string fullCurrentBundleVersionString = "-1.0";
        private double appstoreVersion = -1.0;
        private double initialVersion = -1.0;

		public BundleVersionManager(string sceneId) : base("BundleVersionManager", sceneId)
		{
			loadFromDisk ();
        }

        public void Init() {
            getFromConf ();
        }

		public bool HasUpdatedFromPreviousVersion // did user already updated app of his device
		{
			get{
				// Example: initial 1.2 and current 1.4 give true; right after the constructor
				// resets current to -1 it is false.
				return (CurrentBundleVersion > InitialBundleVersion);
			}
		}

		public double InitialBundleVersion
		{
			get
			{
				// The value is cached only once it is positive, so a stored "-1.0" is read again
				// on every access.
				if (initialVersion > 0)
				{
					return initialVersion;
				}
				
				initialVersion = Convert.ToDouble(Scene.PPHelper.GetStringSafe ("MIL_MM_BundleVersionManager_initialBundleVersion", EncryptionEnum.RC64, "-1.0"));
				return initialVersion;
			}
		}
		
		private void loadFromDisk ()
		{
			bShouldForceUpdate = Scene.PPHelper.GetIntSafe ("MIL_MM_BundleVersionManager_bShouldForceUpdate", EncryptionEnum.RC64, 0) == 1;
			currentBundleVersion = Convert.ToDouble(Scene.PPHelper.GetStringSafe ("MIL_MM_BundleVersionManager_currentBundleVersion", EncryptionEnum.RC64, "-1.0"));
			
			if (currentBundleVersion < 0) { //old data (app_version was in post patch), kicker data management code line
				float oldVersion = Scene.PPHelper.GetFloatSafe ("MIL_MM_BundleVersionManager_currentBundleVersion", EncryptionEnum.RC64, -1);
				if (oldVersion > 0) {
					// A version stored as a float under the same key is converted through its
					// string form into a double.
					currentBundleVersion = Convert.ToDouble(oldVersion.ToString()); 
				}
			}

			appstoreVersion = Convert.ToDouble(Scene.PPHelper.GetStringSafe ("MIL_MM_BundleVersionManager_appstoreVersion", EncryptionEnum.RC64, "-1.0"));

            string appBundleVersion = Scene.Config.GetVar("app_version");
            // Example: config 1.5 against a saved 1.4 takes this path; a first run does too,
            // because the saved default is -1.0.
            if (Convert.ToDouble(appBundleVersion) > currentBundleVersion)
            { // device has updated app from last time -> reset datas
                bShouldForceUpdate = false;

                string kInitialBundleVersion = "MIL_MM_BundleVersionManager_initialBundleVersion";

                // The initial version is written only while its key still holds the default, so
                // later updates never overwrite it; with no saved current version, the config
                // version is used.
                bool isInitialSet = Scene.PPHelper.GetStringSafe(kInitialBundleVersion, EncryptionEnum.RC64, "-1.0") != "-1.0";
                if (!isInitialSet)
                { // first app boot data backup
                    string iString = (currentBundleVersion > 0 ? string.Empty + currentBundleVersion : appBundleVersion);
                    Scene.PPHelper.SetStringSafe(kInitialBundleVersion, iString , EncryptionEnum.RC64);
                    Scene.PPHelper.Save();
                }

                // These resets are not saved here, because saveToDisk only runs from the setters;
                // until those run, ShouldShowDownloadNewAppVersionToUser returns false.
                currentBundleVersion = -1.0;
                appstoreVersion = -1.0;

				MainScene.Scene.DbManager._____justChangedAppVersion = true;
			}
		}
		
		private void saveToDisk ()
		{		
			Scene.PPHelper.SetIntSafe ("MIL_MM_BundleVersionManager_bShouldForceUpdate", bShouldForceUpdate ? 1 : 0, EncryptionEnum.RC64);
			Scene.PPHelper.SetStringSafe ("MIL_MM_BundleVersionManager_currentBundleVersion", string.Empty + currentBundleVersion, EncryptionEnum.RC64);
			Scene.PPHelper.SetStringSafe ("MIL_MM_BundleVersionManager_appstoreVersion", string.Empty + appstoreVersion, EncryptionEnum.RC64);
			Scene.PPHelper.Save ();
		}
		
		private void getFromConf ()
		{
            // Example: an app_version of 2.3 produces {"result":"2.3"}.
            Scene.DispatchNotif(new JsonNotif("setBundleVersion", true, "{\"result\":\"" + Scene.Config.GetVar("app_version") + "\"}"));
		}
		
		public void _____setCurrentBundleVersion (double version, string versionString)
		{
			currentBundleVersion = version;
            fullCurrentBundleVersionString = versionString;
			
			// Once the current version reaches the store version, the force flag is cleared; no
			// notification is sent from here.
			if (currentBundleVersion >= appstoreVersion)
			{
				bShouldForceUpdate = false;
			}
			
			saveToDisk ();
		}

		public void _____setCheckVersionResult (double version, bool shouldForceUpdate)
		{
			appstoreVersion = version;
			// Forcing survives only if the store version is newer. Example: store 2.0, current 1.9
			// and true give true, while current 2.0 gives false.
			shouldForceUpdate = (shouldForceUpdate && (appstoreVersion > currentBundleVersion));
			
			DebugFW.LOG ("appstore version = " + AppstoreVersion +
			             "; current bundle version = " + CurrentBundleVersion +
			             "; should force update = " + shouldForceUpdate);
			
			// The values are saved even when the flag is unchanged, so the new store version
			// persists; the notification fires only on an actual change.
			if (shouldForceUpdate == bShouldForceUpdate)
			{
				saveToDisk ();
				return;
			}
			
			bShouldForceUpdate = shouldForceUpdate;
			saveToDisk ();
			
			//notifications
			DispatchNotif (new Notif (ON_STATUS_CHANGED));	
		}
		
		public void GoToUpdateApp ()
		{
			Scene.NativeBridge.CallNative ("{\"type\":\"GoToDownloadFromAppStore\"}");
		}

		public double CurrentBundleVersion
		{
			get { return currentBundleVersion; }
		}

        public string CurrentBundleVersionToString
        {
            get
            {
                string sCurBundleVersion = Convert.ToString(CurrentBundleVersion);
                // Insert the dot ".0" in case the version does not have because of the app is recent and do not acknowledges multiple version.
                if (!sCurBundleVersion.Contains("."))
                {
                    sCurBundleVersion += ".0";
                }
                // Keeps one digit after the dot. Example: 1.25 gives "1.2", and 3 becomes "3.0"
                // and stays so.
                sCurBundleVersion = sCurBundleVersion.Substring(0, sCurBundleVersion.IndexOf(".") + 2);
                DebugMM.BEN.LogError("HEYYYYYY => sCurBundleVersion = " + sCurBundleVersion);
                return sCurBundleVersion;
            }
        }

        public string FullCurrentBundleVersionString
        {
            get { return fullCurrentBundleVersionString; }
        }

		public double AppstoreVersion
		{
			get { return appstoreVersion; }
		}

		public bool ShouldForceUpdate
		{
			get { return bShouldForceUpdate; }
		}

		public void _____setDownloadNewAppInGameUserAnswer(bool answer)
		{
			// The answer and its UTC time are read back by ShouldShowDownloadNewAppVersionToUser
			// to pick the re-ask delay.
			Scene.PPHelper.SetIntSafe ("downloadNewAppInGameAnswer", answer ? 1 : 0, EncryptionEnum.RC64);
			string dateString = DateUtils.DateToString (DateTime.UtcNow, true);
			Scene.PPHelper.SetStringSafe ("downloadNewAppInGameAnswerDate", dateString, EncryptionEnum.RC64);
			Scene.PPHelper.Save ();
			
			if (answer)
			{
				GoToUpdateApp ();	
			}
		}
		
		public bool ShouldShowDownloadNewAppVersionToUser()
		{
			if (appstoreVersion < 0 || currentBundleVersion < 0 || appstoreVersion <= currentBundleVersion)
			{
				return false;	// no other version in appstore
			}          

            DbManager dbManager = MainScene.Scene.DbManager;

            // user did not play enough yet
            if (MainScene.Scene.MobiManager.MobiState.LevelIndex < dbManager.GameSettings.GetInt("DownloadNewAppLevelAtWhichWeAsk"))
            {
                return false;
            }

			// has the user already answered ?
			string dateString = Scene.PPHelper.GetStringSafe ("downloadNewAppInGameAnswerDate", EncryptionEnum.RC64, string.Empty);
			if (dateString == string.Empty)
			{
				return true; // did nto yet ask => ask
			}

			DateTime date = DateUtils.DateFromString (dateString);
			bool isYes = (Scene.PPHelper.GetIntSafe ("downloadNewAppInGameAnswer", EncryptionEnum.RC64, 0) == 1);
			// Example: a "no" given 5 days ago with DownloadNewAppDaysBeforeReAskIfNo set to 7
			// gives 5 < 7, so it returns false.
			int delay = dbManager.GameSettings.GetInt (isYes ? "DownloadNewAppDaysBeforeReAskIfYes" : "DownloadNewAppDaysBeforeReAskIfNo");
			DateTime timeNow = DateTime.UtcNow;
			
			if (timeNow.Subtract (date).TotalDays >= Convert.ToDouble(delay))
			{
				return true;
			}
			
			return false;	
		}
		
	}
}
