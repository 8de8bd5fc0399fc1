/*
 * Keeps the game's local databases on disk and in memory: game settings, levels, care actions,
 * skills, shop items, skins, lottery games, smart faces, sleep periods and pending fight gains,
 * plus the savers for mobi state, user, mobi DTO, missions, fake mobis, video cohorts, footers and
 * fight data. The constructor loads settings first, because they hold the per-type version numbers
 * that decide which tables must be rebuilt from the bundled assets. Each loader then reads its
 * JSON from a file under the resources path, or rewrites that file from the bundle or from a
 * server update and reads it again. A per-frame listener flushes dirty data to disk and to the
 * server on frame-count cycles. Server DB updates arrive through _____onGetDbsResult, which stores
 * each new version, routes each value to its table writer and raises notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.utils;

using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.footer;
using com.nordevo.project.phonefight.model.time;
using com.nordevo.project.phonefight.model.skills;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.lottery;
using com.nordevo.project.phonefight.model.lottery.dto;
using com.nordevo.project.phonefight.view.ui.smartface;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.settings;

using System.Security.Cryptography;
using System.Text;

using com.nordevo.project.phonefight.model.db;

namespace com.nordevo.project.phonefight.model.db
{
    /// <summary>
    /// Model actor that owns every local table and the shared queue of DB types that must be
    /// rebuilt from the bundle. The constructor, and then Init, must run before any table is read.
    /// </summary>
    public class DbManager : AbstractModel
    {
        public const bool SER_SEC = true;
		
        /// <summary>
        /// The DB_TYPE_* strings do two jobs: each one is the settings key that stores that table's
        /// version, and it is also the "type" value matched in server DB updates.
        /// </summary>
        public const string DB_TYPE_SETTINGS = "dbVersionGameSettings";
        public const string DB_TYPE_ASSETS = "dbVersionAssetsPacks";
        public const string DB_TYPE_CARE = "dbVersionCareActions";
        public const string DB_TYPE_SHOP = "dbVersionShopItems";
        public const string DB_TYPE_SKIN = "dbVersionSkins";
        public const string DB_TYPE_LEVELS = "dbVersionLevels";
        public const string DB_TYPE_LOTTERY_GAMES = "dbVersionLotteryGames";
        public const string DB_TYPE_MISSIONS = "dbVersionMissions";
        public const string DB_TYPE_FAKE_MOBIS = "dbVersionFakeMobis";
        public const string DB_TYPE_SKILLS = "dbVersionSkills";
        public const string DB_TYPE_VIDEO_COHORTS = "dbVersionVideoCohorts";
        public const string DB_TYPE_FOOTERS = "dbVersionFooters";
        public const string DB_TYPE_FIGHT = "dbVersionFight";


        public const string ON_USER_CHANGED = "onUserChanged";
        public const string ON_MOBI_DTO_CHANGED = "onMobiDtoChanged";

        /// <summary>
        /// Raised with the DB type as payload after each table is refreshed, either by a server
        /// update or by Init for bundle-upgraded types. ON_DB_GLOBAL_UPDATE follows once after a
        /// batch, and ON_DB_UPDATE_ERROR carries the error when a batch is rejected.
        /// </summary>
        public const string ON_DB_TYPE_UPDATE = "onDbTypeUpdate";
        public const string ON_DB_GLOBAL_UPDATE = "onDbGlobalUpdate";
        public const string ON_DB_UPDATE_ERROR = "onDbGlobalUpdateError";
		
		public const string ON_DB_NEW_SMARTDATA_AVAILABLE = "onDbNewSmartDataAvailable";
        
        public const string DbManagerActorID = "DbManager";

        private const string levelsDatabaseFile = "levels.mob";
        private const string actionCareDatabaseFile = "careactions.mob";
        private const string skillsDatabaseFile = "skills.mob";
        private const string itemDatabaseFile = "items.mob";
        private const string skinsDatabaseFile = "skins.mob";
        private const string lotteryGamesDatabaseFile = "lotteryGames.mob";
        private const string smartfacesDatabaseFile = "smartfaces.mob";
        private const string fightGainsDatabaseFile = "fightgains.mob";
		
        /// <summary>
        /// Picks which half of a [seconds, price] pair in "SkinGenerationDurationAndPrice"
        /// getDataForSkinGeneration returns: Duration is index 0, Price is index 1.
        /// </summary>
        enum SkinDataType {
			 Duration,
			 Price
		}

        /// <summary>
        /// DB types whose bundled version was newer than the stored one when settings were
        /// initialised. Each loader that finds its type here skips the file on disk, rebuilds it
        /// from the bundle, and removes the type so the rebuild happens once.
        /// </summary>
        private List<string> _aDbTypesToUpdateFromBundle = new List<string>();
        /// <summary>
        /// Subset of the bundle-upgraded types that Init announces with notifications. Only
        /// DB_TYPE_MISSIONS is ever added, and Init empties the list afterwards.
        /// </summary>
        private List<string> _aCopyDbTypesToUpdateFromBundle = new List<string>();

        /// <summary>
        /// Order matters here. The switched URL is re-applied before anything else so the server
        /// caller points at the right host. Settings are loaded next, which also fills the
        /// bundle-update queues. The save cycle reads its frame limits from those settings, so it
        /// must start last.
        /// </summary>
        public DbManager(string sceneID) : base(DbManagerActorID, sceneID)
        {
            debug(DbManagerActorID);
            // Reading currentSwitchedUrl loads it from player prefs. Writing it back through the
            // setter re-saves it and sets the server caller URI.
            if (hasCurrentSwitchedUrl)
            {
                _________currentSwitchedUrl = currentSwitchedUrl;
            }
            forceMobiTest = false;
            loadGameSettings();
            initDbSaveCycle();
        }

        /// <summary>
        /// Sends one ON_DB_TYPE_UPDATE per queued copy type, then a single ON_DB_GLOBAL_UPDATE, but
        /// only when the queue is non-empty. The list is then replaced, so a second call sends
        /// nothing.
        /// </summary>
        public void Init()
        {
            if (_aCopyDbTypesToUpdateFromBundle.Count > 0)
            {
                foreach (string dbType in _aCopyDbTypesToUpdateFromBundle)
                {
                    DispatchNotif(new StringNotif(ON_DB_TYPE_UPDATE, false, dbType));
                }
                DispatchNotif(new Notif(ON_DB_GLOBAL_UPDATE));
            }
            _aCopyDbTypesToUpdateFromBundle = new List<string>();
        }

        //game settings
        private const string gameSettingsFile = "settings.mob";
		
		/// <summary>
		/// Guards settings saves. saveGameSettings locks on it and uses its isSafe flag to refuse a
		/// save that starts while another is still writing.
		/// </summary>
		private ThreadSafeChecker gameSettingsDbSavingThreadSafeChecker = new ThreadSafeChecker(true);
		
        /// USER
        private com.nordevo.project.phonefight.model.user.dto.User memUser;
        /// <summary>
        /// When ForceMobiTest is set it is returned as is. The constructor resets it to false on
        /// every start.
        /// </summary>
        private bool forceMobiTest = false;
        public com.nordevo.project.phonefight.model.user.dto.User getMemUser()
        {
            return memUser;
        }
        public bool ForceMobiTest
        {
            get
            {
                return forceMobiTest;
            }
            set
            {
                forceMobiTest = value;
            }
        }

        private string language
        {
            get
            {
                return MainScene.Scene.Config.Language;
            }
        }
        private ServerCallsManager callsManager
        {
            get
            {
                return MainScene.Scene.ServerCaller;
            }
        }
        private string resourcesPath
        {
            get
            {
				return MainScene.Scene.Config.GetVar("SettingsAppResourcesPath");
            }
        }
        private IStringToObject jsonParser
        {
            get
            {
                return MainScene.Scene.JsonParser;
            }
        }
        private SkinManager skinManager
        {
            get
            {
                return MainScene.Scene.SkinManager;
            }
        }

        //game settings
        private GameSettings gameSettings;
        private bool needGameSettingsDbSave;
        /// <summary>
        /// Lazy accessor. If the settings object is null it reloads from disk (or from defaults)
        /// first, so callers should use this rather than the field.
        /// </summary>
        public GameSettings GameSettings
        {
            get
            {
                if (gameSettings == null)
                {
                    loadGameSettings();
                }
                return gameSettings;
            }
        }
		
		public void UpdateSetting(string key, object value)
		{
			GameSettings.Update(key, value);
		}
		
		public object GetSetting(string key)
		{
			return GameSettings.Get(key);
		}
		
        /// <summary>
        /// Expands runtime placeholders in a URL stored in settings. For the leaderboard URL with a
        /// switched server, "{ServerUrlFb}" becomes "{ServerUrlFbSwitch}" before expansion, and any
        /// "[[0]]" left afterwards is replaced by the switched URL. Every other id is only expanded
        /// with MobiString.RuntimeString.
        /// </summary>
        public string GetSmartURL(string urlId)
        {
            if (urlId == "WebViewUrl_leaderboard" && hasCurrentSwitchedUrl)
            {
                string settingsUrl = GameSettings.GetString(urlId);
                settingsUrl = settingsUrl.Replace("{ServerUrlFb}", "{ServerUrlFbSwitch}");
                settingsUrl = MobiString.RuntimeString(settingsUrl);
                return settingsUrl.Replace("[[0]]", currentSwitchedUrl);
            }
            return MobiString.RuntimeString
			(
			    GameSettings.GetString(urlId)
			);
        }

        /// <summary>
        /// Builds settings from scratch: a new object, the bundled versions and defaults, then an
        /// immediate save so the next loadGameSettings finds a file.
        /// </summary>
        private void initGameSettings()
        {
            debug("initGameSettings");
            gameSettings = new GameSettings();
            initGameSettingsValues();
            saveGameSettings();
        }

        /// <summary>
        /// Runs after every settings load as well as on first creation. It compares each table's
        /// bundled version with the stored one and queues the types that need a bundle rebuild. It
        /// writes the default values only when the stored settings version is not newer than the
        /// bundled one.
        /// </summary>
        private void initGameSettingsValues()
        {
            // Bundled version of each table. Any value compared here must match the JSON shipped
            // in the assets, or tables will be rebuilt needlessly or not at all.
            const int BUNDLE_DB_SETTINGS_VERSION = 50;
            const int BUNDLE_DB_CARE_VERSION = 47;
            const int BUNDLE_DB_SHOP_VERSION = 91;
            const int BUNDLE_DB_SKIN_VERSION = 21;
            const int BUNDLE_DB_LEVELS_VERSION = 26;
            const int BUNDLE_DB_MISSIONS_VERSION = 41;
            const int BUNDLE_DB_FAKE_MOBIS_VERSION = 15;
            const int BUNDLE_DB_LOTTERY_GAMES_VERSION = 25;
            const int BUNDLE_DB_SKILLS_VERSION = 20;
            const int BUNDLE_DB_ASSETS_VERSION = 20;
            const int BUNDLE_DB_VIDEO_COHORTS_VERSION = 15;
            const int BUNDLE_DB_FOOTERS_VERSION = 17;
            const int BUNDLE_DB_FIGHT_VERSION = 15;

            int dbVersionSettings = BUNDLE_DB_SETTINGS_VERSION;
            int gameSettingsVersion = gameSettings.GetInt(DB_TYPE_SETTINGS);
            // A stored settings version below 1 is clamped to 1, so a missing or zero value still
            // counts as older than the bundled 50.
            if (gameSettingsVersion < 1)
            {
                gameSettingsVersion = 1;
            }
            
            // Both queues are rebuilt on every call, so a reload drops any type still pending from
            // an earlier pass.
            _aDbTypesToUpdateFromBundle = new List<string>();
            _aCopyDbTypesToUpdateFromBundle = new List<string>();

            // True only when the server has pushed a settings version above the bundled one.
            // Example: bundled 50 and stored 52 gives true, so the server values are kept and the
            // defaults below are skipped. With stored 50, or 1 after clamping, the defaults
            // overwrite the matching keys.
            bool isInitialised = (dbVersionSettings < gameSettingsVersion);

            // The settings and assets versions are updated but never queued, because they have no
            // table file of their own to rebuild.
            gameSettings.UpdateIfGreater(DB_TYPE_SETTINGS, dbVersionSettings);

            gameSettings.UpdateIfGreater(DB_TYPE_ASSETS, BUNDLE_DB_ASSETS_VERSION);

            // A true result from UpdateIfGreater is the signal that this table must be rewritten
            // from the bundle on its next load.
            if (gameSettings.UpdateIfGreater(DB_TYPE_CARE, BUNDLE_DB_CARE_VERSION))
            {
                _aDbTypesToUpdateFromBundle.Add(DB_TYPE_CARE);
            }

            if (gameSettings.UpdateIfGreater(DB_TYPE_SHOP, BUNDLE_DB_SHOP_VERSION))
            {
                _aDbTypesToUpdateFromBundle.Add(DB_TYPE_SHOP);
            }
            if (gameSettings.UpdateIfGreater(DB_TYPE_SKIN, BUNDLE_DB_SKIN_VERSION))
            {
                _aDbTypesToUpdateFromBundle.Add(DB_TYPE_SKIN);
            }
            if (gameSettings.UpdateIfGreater(DB_TYPE_LEVELS, BUNDLE_DB_LEVELS_VERSION))
            {
                _aDbTypesToUpdateFromBundle.Add(DB_TYPE_LEVELS);
            }
            // Missions are the only type also put in the copy queue, so Init announces their
            // refresh with notifications. The other types are refreshed silently when next loaded.
            if (gameSettings.UpdateIfGreater(DB_TYPE_MISSIONS, BUNDLE_DB_MISSIONS_VERSION))
            {
                _aDbTypesToUpdateFromBundle.Add(DB_TYPE_MISSIONS);
                _aCopyDbTypesToUpdateFromBundle.Add(DB_TYPE_MISSIONS);
            }
            if (gameSettings.UpdateIfGreater(DB_TYPE_FAKE_MOBIS, BUNDLE_DB_FAKE_MOBIS_VERSION))
            {
                _aDbTypesToUpdateFromBundle.Add(DB_TYPE_FAKE_MOBIS);
            }
            if (gameSettings.UpdateIfGreater(DB_TYPE_LOTTERY_GAMES, BUNDLE_DB_LOTTERY_GAMES_VERSION))
            {
                _aDbTypesToUpdateFromBundle.Add(DB_TYPE_LOTTERY_GAMES);
            }
            if (gameSettings.UpdateIfGreater(DB_TYPE_SKILLS, BUNDLE_DB_SKILLS_VERSION))
            {
                _aDbTypesToUpdateFromBundle.Add(DB_TYPE_SKILLS);
            }
            if (gameSettings.UpdateIfGreater(DB_TYPE_VIDEO_COHORTS, BUNDLE_DB_VIDEO_COHORTS_VERSION))
            {
                _aDbTypesToUpdateFromBundle.Add(DB_TYPE_VIDEO_COHORTS);
            }
            if (gameSettings.UpdateIfGreater(DB_TYPE_FOOTERS, BUNDLE_DB_FOOTERS_VERSION))
            {
                _aDbTypesToUpdateFromBundle.Add(DB_TYPE_FOOTERS);
            }
            if (gameSettings.UpdateIfGreater(DB_TYPE_FIGHT, BUNDLE_DB_FIGHT_VERSION))
            {
                _aDbTypesToUpdateFromBundle.Add(DB_TYPE_FIGHT);
            }

            // Set only when absent, so the first-run time origin survives later settings rebuilds.
            // GetTimeOrigin parses it back using the same format string.
            gameSettings.UpdateIfNonExistent("TimeOrigin",
                DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
            // The start value -1000 cannot equal a real consecutive-day count, so HasDailyReward
            // reports a reward on the first day after the first.
            gameSettings.UpdateIfNonExistent("DailyRewardLastAssiduity", -1000);

            // When server-sent settings are newer, the defaults below are not written, so server
            // values are not replaced by bundled ones.
            if (isInitialised)
            {
                return;
            }

            // onNeedSaveTimer checks for a disk save after this many frames (more than 500, so
            // every 501 frames). ServerSaveCycleCountMax sets the same kind of period, in frames,
            // for server saves.
            gameSettings.Update("dbSaveCycleFrameCountMax", 500);//frame per frame
            gameSettings.Update("MobiStateLocalSaveIntervalInSeconds", 20);//seconds
            gameSettings.Update("UserLocalSaveIntervalInSeconds", 30);//seconds
            gameSettings.Update("MobiDtoLocalSaveIntervalInSeconds", 25);//seconds
            gameSettings.Update("ServerSaveCycleCountMax", 1000);
            gameSettings.Update("RaGetSmartDataFreq", 60);//seconds
            gameSettings.Update("MaxSleepDurationInHours", 6.0);
            gameSettings.Update("BgDurationToConsiderLaunchFlow", 60.0);
            gameSettings.Update("DistantMobiCacheValidityPeriod", int.MaxValue);
            gameSettings.Update("RateMobiMasterGainSims", 1);
            gameSettings.Update("FbFirstConnecionGainSims", 2);
            gameSettings.Update("FbInviteFriendGainCoins", 200);
            gameSettings.Update("FbShareFightGainCoins", 200);
            gameSettings.Update("FbShareStatusGainCoins", 500);
            gameSettings.Update("FbLikeMobiMasterGainSims", 1);
            gameSettings.Update("FbDialogModeToFriend", 1);
            gameSettings.Update("FbDialogModeToMe", 0);
            gameSettings.Update("FbExtendedPermissions", "[\"publish_stream\"]");
            gameSettings.Update("FbLevelAtWhichAutoOpenPrepopup", 3);
			gameSettings.Update("WatchVideoGainSims", 1);
			gameSettings.Update("WatchVideoGainCoins", 500);
			gameSettings.Update("WatchVideoGainNrjs", 1);
			gameSettings.Update("DownloadAppGainSims", 2);
			gameSettings.Update("DownloadAppGainCoins", 2500);
            gameSettings.Update("AutoSmartFaceFreq", 6);
            gameSettings.Update("AutoSmartFaceRetryFreq", 2);
            gameSettings.Update("AutoSmartFaceTouchCancelDuration", 4);
            gameSettings.Update("SmartFace_sfWakeUpAFriend_Freq_Day", 3);
            gameSettings.Update("SmartFace_sfNewMission_ActivationLevel", 4);
            gameSettings.Update("SmartFace_sfNewMission_NumSessions", 6);
			gameSettings.Update("SmartFace_HelperFingerTimerInSeconds", 4);
			// JSON array indexed by the number of skins gained through generation. Each entry is
			// [duration in seconds, sim price]. getDataForSkinGeneration picks an entry and clamps
			// the index to the last one.
			gameSettings.Update("SkinGenerationDurationAndPrice", "[[30,1],[60,1],[300,2],[600,3],[1200,5],[1800,5],[3600,5],[10800,10],[21600,10],[21600,10],[21600,10],[21600,10],[32400,15],[32400,15],[32400,15],[32400,15],[43200,20],[43200,20],[43200,20],[43200,20],[86400,25]]");
			gameSettings.Update("SkinGenerationXpWon", 0);
			gameSettings.Update("MinLuckyLevel", 2);
            gameSettings.Update("LuckFormulaGlobalMultplier", 100);
            gameSettings.Update("FooterDurationInSeconds", 40);
            gameSettings.Update("FooterActivationLevel", 4);
            gameSettings.Update("FooterNumPlayinsDaysIncentiveToItems", 4);
			gameSettings.Update("ActionNrjMax", 5);
			gameSettings.Update("NrjRecoveryDelay", 300);
			gameSettings.Update("VideoRevenueTypes_PriorityScore_flurry", 10.0);
			gameSettings.Update("VideoRevenueTypes_PriorityScore_adcolonyVC", -1.0);
			gameSettings.Update("VideoRevenueTypes_PriorityScore_adcolony", -1.0);
			gameSettings.Update("DlAppRevenueTypes_PriorityScore_chartboost", -1.0);
			gameSettings.Update("DlAppRevenueTypes_PriorityScore_flurry", 5.0);
			gameSettings.Update("DlAppRevenueTypes_PriorityScore_sponsorpay", 10.0);
            gameSettings.Update("NecFreeGainNrj", 1);
            gameSettings.Update("NecFreeGainSim", 1);
            gameSettings.Update("NecFreeGainCoin", 500);
            gameSettings.Update("NecSimsNumLevelsAfterCareForDlApp", 3);


            // The URL templates keep their {...} placeholders. GetSmartURL fills them in at
            // runtime through MobiString.RuntimeString.
            gameSettings.Update("WebViewUrl_leaderboard", "{ServerUrlFb}/mobis/{MOBI_ID}/leaderboard?lang={l}");
            gameSettings.Update("WebViewUrl_mobi", "{ServerUrlFb}/mobis/{MOBI_ID}?lang={l}&ref={MOBI_ID}");
            gameSettings.Update("WebViewUrl_events", "{ServerUrlAssets}/web/events/events_{l}.html");
            gameSettings.Update("WebViewUrl_faq", "{ServerUrlAssets}/web/faq/faq_{l}.html");
            gameSettings.Update("WebViewUrl_forum", "http://www.facebook.com/PhoneFight");
            gameSettings.Update("WebViewUrl_facebook_like", "http://www.facebook.com/PhoneFight");
            gameSettings.Update("mailFeedback", "support@phonefight.example");

            gameSettings.Update("CrashReportingUrlAndroid", "{PingUri}/acra/postReport");

            gameSettings.Update("ApnsLevelAtWhichWeAsk", 6);
            gameSettings.Update("ApnsDaysBeforeReAskIfNo", 1);
            gameSettings.Update("ApnsDaysBeforeReAskIfYes", 3);
            gameSettings.Update("PnBackInGameGains", "[{\"t\":\"state.WeakCurrency\",\"o\":\"add\",\"v\":500}]");
            gameSettings.Update("PnBackInGameNumDaysAtWhichWeWin", 3);
            gameSettings.Update("DownloadNewAppLevelAtWhichWeAsk", 1);
            gameSettings.Update("DownloadNewAppDaysBeforeReAskIfNo", 1);
            gameSettings.Update("DownloadNewAppDaysBeforeReAskIfYes", 1);
            gameSettings.Update("LevelProgressDuringWhichItIsNew", 1.0);
			gameSettings.Update("LevelUpPushesTypesSequence", "[\"Item\",\"Skin\",\"Care\"]");
			
			gameSettings.Update("DelayDuringWhichGeolocPopupIsNotPromptedInDays", 1000);
			gameSettings.Update("VeryCloseDistanceInMeters", 500);
			
			gameSettings.Update("MilCmdOn", 1);
			gameSettings.Update("MaxPercentForTotalSeconds", 100);
			
			gameSettings.Update("FightPushedItemsTypesSequence", "[\"Server\",\"Unowned\",\"Promo\",\"ShopPack\"]");
			gameSettings.Update("TopbarLevelAtWhichWeDisplayPromos", 6);
			gameSettings.Update("LevelAtWhichWeDisplaySmartEventsMessagesButton", 5);
			gameSettings.Update("LevelAtWhichWeCanBuySkillPoints", 1);
			gameSettings.Update("MaxLoaderDisplayTimeSeconds", 20);
			gameSettings.Update("LevelAtWhichChartboostPostFight", 5);
        }

        /// <summary>
        /// Only marks settings as dirty. The next disk-save cycle in updateOnDiskIfNeeded writes
        /// them.
        /// </summary>
        private void onGameSettingsChanged(Notif e)
        {
            debug("onGameSettingsChanged");
            needGameSettingsDbSave = true;
        }
        
        /// <summary>
        /// Reports the version currently stored in settings for each of the 13 DB types, in a fixed
        /// order, with one DbVersionObject per type.
        /// </summary>
        public List<DbVersionObject> GetDbVersionObjectList()
        {
            return new List<DbVersionObject>
            {
                new DbVersionObject(
					DB_TYPE_SETTINGS,
					GameSettings.GetInt(DB_TYPE_SETTINGS)),
                new DbVersionObject(
					DB_TYPE_ASSETS,
					GameSettings.GetInt(DB_TYPE_ASSETS)),
                new DbVersionObject(
					DB_TYPE_CARE,
					GameSettings.GetInt(DB_TYPE_CARE)),
                new DbVersionObject(
					DB_TYPE_SHOP,
					GameSettings.GetInt(DB_TYPE_SHOP)),
                new DbVersionObject(
					DB_TYPE_SKIN,
					GameSettings.GetInt(DB_TYPE_SKIN)),
                new DbVersionObject(
					DB_TYPE_LEVELS,
					GameSettings.GetInt(DB_TYPE_LEVELS)),
                new DbVersionObject(
					DB_TYPE_LOTTERY_GAMES,
					GameSettings.GetInt(DB_TYPE_LOTTERY_GAMES)),
                new DbVersionObject(
					DB_TYPE_MISSIONS,
					GameSettings.GetInt(DB_TYPE_MISSIONS)),
                new DbVersionObject(
					DB_TYPE_FAKE_MOBIS,
					GameSettings.GetInt(DB_TYPE_FAKE_MOBIS)),
                new DbVersionObject(
					DB_TYPE_SKILLS,
					GameSettings.GetInt(DB_TYPE_SKILLS)),
                new DbVersionObject(
					DB_TYPE_VIDEO_COHORTS,
					GameSettings.GetInt(DB_TYPE_VIDEO_COHORTS)),
                new DbVersionObject(
					DB_TYPE_FOOTERS,
					GameSettings.GetInt(DB_TYPE_FOOTERS)),
                new DbVersionObject(
					DB_TYPE_FIGHT,
					GameSettings.GetInt(DB_TYPE_FIGHT)) 
			};
        }
        /// <summary>
        /// Merges a settings JSON into the existing settings object. Nothing is saved here; the
        /// change reaches disk on the next settings save.
        /// </summary>
        private void addGameSettingsFromServer(string json)
        {
            debug("addGameSettingsFromServer");
            GameSettings.FromJson(json);
        }
        /// <summary>
        /// Reads settings from the resources path. If the file is missing or its JSON fails to
        /// parse, defaults are created, saved and read again by recursion. After that save the file
        /// exists, so the second pass normally succeeds.
        /// </summary>
        private void loadGameSettings()
        {
            debug("loadGameSettings");
            bool isLoaded = false;
            string filePath = (resourcesPath + "/" + gameSettingsFile);
            // FileUtils.DeserializeFile yields the stored JSON string, or null when nothing could
            // be read, which sends the code down the rebuild path.
            string jsonRes = FileUtils.DeserializeFile(filePath);
            isLoaded = (jsonRes != null);
            if (isLoaded)
            {
                try
                {
                    // An existing settings object is reused and its values are overwritten from
                    // the file rather than replaced.
                    if (gameSettings == null)
                    {
                        gameSettings = new GameSettings();
                    }
                    gameSettings.FromJson(jsonRes); 
                    // Runs the version comparison again after every load, so the bundle-update
                    // queues reflect the stored versions.
                    initGameSettingsValues();
                }
                catch (System.Exception e)
                {
                    debug("loadGameSettings : Exception : " + e.ToString());
                    isLoaded = false;
                }
            }

            if (!isLoaded)
            {
                initGameSettings();
                loadGameSettings();
            }

        }
        /// <summary>
        /// Writes the settings JSON to disk and clears the dirty flag. It returns false without
        /// writing when another settings save holds the checker's flag. Every table writer in this
        /// class uses the same lock-and-flag pattern.
        /// </summary>
        private bool saveGameSettings()
        {
            debug("saveGameSettings");
			lock (gameSettingsDbSavingThreadSafeChecker)
			{
	            if (!gameSettingsDbSavingThreadSafeChecker.isSafe)
	            {
                    return false;
	            }

				// The flag is cleared before the file is opened and set again only after a
				// successful write. A second call that arrives meanwhile sees false and returns
				// early.
				gameSettingsDbSavingThreadSafeChecker.isSafe = false;

	            string filePath = (resourcesPath + "/" + gameSettingsFile);
	            // FileMode.Create truncates any existing file, so each save fully replaces the
	            // previous content.
	            Stream stream = File.Open(filePath, FileMode.Create);
	
	            BinaryFormatter formatter = new BinaryFormatter();
	            // The JSON is wrapped in a versioned JsonSerializedObjectSec and written with
	            // BinaryFormatter. The loaders read it back through FileUtils.DeserializeFile.
	            IJsonSerializedObject json_serialized = new JsonSerializedObjectSec();
	            
	            json_serialized.Version = 1;
	            json_serialized.SerializedObject = GameSettings.ToJson();
	            
	            formatter.Serialize(stream, json_serialized);
	            stream.Close();

	            this.needGameSettingsDbSave = false;
				
	            gameSettingsDbSavingThreadSafeChecker.isSafe = true;
            }
			
            return true;
        }
		/// <summary>
		/// Public entry for the settings save. It returns false when a save is already in progress.
		/// </summary>
		public bool GameSettingsDbSave()
		{
			return saveGameSettings();
		}
        
		
		/// <summary>
		/// True when a non-empty switched server URL is stored. Reading it triggers the lazy load
		/// in currentSwitchedUrl.
		/// </summary>
		private bool hasCurrentSwitchedUrl
        {
            get
            {
                return currentSwitchedUrl != null;
            }
        }
		
		/// <summary>
		/// Cached switched URL. bCurSwitchedUrlLoaded records that the cache is valid, even when
		/// the cached value is null.
		/// </summary>
		private string sCurSwitchedUrl;
        private bool bCurSwitchedUrlLoaded;
		private string currentSwitchedUrl
        {
            get
            {
                if (bCurSwitchedUrlLoaded)
                {
                    return sCurSwitchedUrl;
                }
				
				// Stored in player prefs under SWITCH_SERVER_URL_PF_KEY. An empty string means no
				// switch, and the getter normalises it to null.
				sCurSwitchedUrl = Scene.PPHelper.GetStringSafe(SWITCH_SERVER_URL_PF_KEY, 4, string.Empty);
				
                if (sCurSwitchedUrl.Length <= 0)
                {
                    sCurSwitchedUrl = null;
                }
				
                bCurSwitchedUrlLoaded = true;
				
                return sCurSwitchedUrl;
            }
        }
        /// <summary>
        /// Setting a null or empty value clears the switch. Either way the value is persisted at
        /// once and the server caller URI is recomputed.
        /// </summary>
        public string _________currentSwitchedUrl
        {
            set
            {
                // Null and empty both become null in memory, so hasCurrentSwitchedUrl stays false
                // for both.
                sCurSwitchedUrl = value == null || value.Length <= 0 ? null : value;
                bCurSwitchedUrlLoaded = true;
                
                // An empty string is stored in place of null, matching the default the getter
                // reads back.
                Scene.PPHelper.SetStringSafe(SWITCH_SERVER_URL_PF_KEY, value != null ? value : string.Empty, 4);
                Scene.PPHelper.Save();
                
                // With no switch, the normal server calls URI is used. Otherwise the
                // "ServerCallsUriSwitch" template has its "[[0]]" replaced by the switched URL.
                string uri = sCurSwitchedUrl == null ? MainScene.Scene.getServerCallsUri() : MainScene.Scene.Config.GetVar("ServerCallsUriSwitch").Replace("[[0]]", sCurSwitchedUrl);
                MainScene.Scene.ServerCaller.__________________________uri = uri;
            }
        }
		public const string SWITCH_SERVER_URL_PF_KEY = "SWITCH_SERVER_URL_PF_KEY";

        /// <summary>
        /// Frame counters for the two save cycles. Their limits are read from settings once, in
        /// initDbSaveCycle.
        /// </summary>
        private int dbSaveCycleFrameCount;
        private int dbSaveCycleFrameCountMax;
        private int distantSaveCycleCount;
        private int distantSaveCycleCountMax;

        /// <summary>
        /// Creates the per-domain savers and registers the frame listener. The savers must exist
        /// before anything calls SaveNow or the getters that use them.
        /// </summary>
        private void initDbSaveCycle()
        {
            dbSaveCycleFrameCount = 0;
            dbSaveCycleFrameCountMax = GameSettings.GetInt("dbSaveCycleFrameCountMax");

            distantSaveCycleCount = 0;
            distantSaveCycleCountMax = GameSettings.GetInt("ServerSaveCycleCountMax");
			
			mobiStateSaver = new MobiStateSaver();
			userSaver = new UserSaver();
			mobiDtoSaver = new MobiDtoSaver();

            missionsSaver = new MissionsSaver();
            fakeMobisSaver = new FakeMobisSaver();
            videoCohortsSaver = new VideoCohortsSaver();
            footersSaver = new FootersSaver();
            fightDataSaver = new FightDataSaver();
            
            // onNeedSaveTimer runs on every frame from here on. Both save cycles are counted in
            // frames, not seconds.
            MainScene.Scene.Framer.AddEnterFrameListener(
                onNeedSaveTimer);
        }

        /// <summary>
        /// Runs every frame. After more than dbSaveCycleFrameCountMax frames (500 by default) it
        /// writes dirty settings to disk and resets the counter. After more than
        /// distantSaveCycleCountMax frames it runs the server save, which resets its own counter.
        /// </summary>
        private void onNeedSaveTimer(Notif n)
        {
            dbSaveCycleFrameCount++;
            if (dbSaveCycleFrameCount > dbSaveCycleFrameCountMax)
            {
                updateOnDiskIfNeeded();
                dbSaveCycleFrameCount = 0;
            }

            distantSaveCycleCount++;
            if (distantSaveCycleCount > distantSaveCycleCountMax)
            {
                distantSave();
            }
        }

        /// <summary>
        /// Only settings are handled on the disk cycle. The mobi state, user and mobi DTO savers
        /// are only flushed by SaveNow and distantSave.
        /// </summary>
        private void updateOnDiskIfNeeded()
        {
            if (needGameSettingsDbSave)
            {
                GameSettingsDbSave();
            }
        }

        /// <summary>
        /// Writes any ISerializable with BinaryFormatter, replacing the file. Unlike the table
        /// writers, it takes no lock.
        /// </summary>
        private void saveTable(string filePath, ISerializable table)
        {
            Stream stream = File.Open(filePath, FileMode.Create);
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, table);
            stream.Close();
        }

        /// <summary>
        /// Flushes every saver and the locally held tables to disk at once. The smart-face,
        /// sleep-period and settings writers each return early if a save of the same kind is
        /// already running.
        /// </summary>
        public void SaveNow()
        {
            mobiStateSaver.SaveNow();
            userSaver.SaveNow();
            mobiDtoSaver.SaveNow();
            SmartFacesDbSave();
            SleepPeriodsDbSave();
            GameSettingsDbSave();
        }

        /// <summary>
        /// Calls SaveNow(true) on the three main savers and then resets the server-save frame
        /// counter.
        /// </summary>
        private void distantSave()
        {
            mobiStateSaver.SaveNow(true);
            userSaver.SaveNow(true);
            mobiDtoSaver.SaveNow(true);
            distantSaveCycleCount = 0;
        }

        /// <summary>
        /// Applies a server DB batch found under "dbUpdates". Each entry has type, version and
        /// value. Entries are checked and applied in order. The first invalid entry dispatches
        /// ON_DB_UPDATE_ERROR and returns false, and entries before it stay applied and saved.
        /// </summary>
        public bool _____onGetDbsResult(Hashtable json)
        {
            ArrayList dbUpdates = (ArrayList)json["dbUpdates"];
            int dbUpdatesCount = dbUpdates.Count;
            // An empty batch is treated as an error for the whole update, so callers get the error
            // notification rather than a silent success.
            if (dbUpdatesCount <= 0)
            {
                DebugMM.BEN.LogError("DB UPDATE ERROR: GLOBAL");
                _____onGetDbsError(new Error("Server DbValue is not valid for 'GLOBAL'"));
                return false;
            }

            for (int i = 0; i < dbUpdatesCount; i++)
            {
                Hashtable dbUpdate = (Hashtable)dbUpdates[i];
                string dbType = (string)dbUpdate["type"];
                // The version can arrive as any numeric type, so it is converted rather than cast.
                int dbVersion = Convert.ToInt32(dbUpdate["version"]);
                object dbValue = dbUpdate["value"];

                if (!checkDbValueValidity(dbType, dbValue))
                {
                    DebugMM.BEN.LogError("DB UPDATE ERROR: " + dbType);
                    _____onGetDbsError(new Error("Server DbValue is not valid for '" + dbType + "'"));
                    return false;
                }

                // The new version is stored in settings before the table is written.
                // GetDbVersionObjectList then reports it, even if a later entry in the batch
                // fails.
                UpdateSetting(dbType, dbVersion);

                // Tables kept in this class are re-encoded to JSON and passed to their writers.
                // Domain savers receive the decoded Hashtable or ArrayList directly.
                // DB_TYPE_SETTINGS is merged into settings in place.
                switch (dbType)
                {
                    case DB_TYPE_SETTINGS:
                        GameSettings.Update((Hashtable)dbValue);
                        break;
                    case DB_TYPE_CARE:
                        addCareActionsFromServerJson(jsonParser.EncodeArrayList((ArrayList)dbValue));
                        break;
                    case DB_TYPE_SHOP:
                        addItemsFromServerJson(jsonParser.EncodeHashtable((Hashtable)dbValue));
                        break;
                    case DB_TYPE_LEVELS:
                        addLevelsFromServerJson(jsonParser.EncodeArrayList((ArrayList)dbValue));
                        break;
                    case DB_TYPE_SKIN:
                        addSkinsFromServerJson(jsonParser.EncodeArrayList((ArrayList)dbValue));
                        break;
                    case DB_TYPE_LOTTERY_GAMES:
                        addLotteryGamesFromServerJson(jsonParser.EncodeHashtable((Hashtable)dbValue));
                        break;
                    case DB_TYPE_MISSIONS:
                        missionsSaver.OnMissionsUpdateFromServer((ArrayList)dbValue);
                        break;
                    case DB_TYPE_FAKE_MOBIS:
                        fakeMobisSaver.OnUpdateFromServer((Hashtable)dbValue);
                        break;
                    case DB_TYPE_SKILLS:
                        addSkillsFromServerJson(jsonParser.EncodeArrayList((ArrayList)dbValue));
                        break;
                    case DB_TYPE_VIDEO_COHORTS:
                        videoCohortsSaver.OnUpdateFromServer((Hashtable)dbValue);
                        break;
                    case DB_TYPE_FOOTERS:
                        footersSaver.OnUpdateFromServer((Hashtable)dbValue);
                        break;
                    case DB_TYPE_FIGHT:
                        fightDataSaver.OnUpdateFromServer((Hashtable)dbValue);
                        break;
                }

                // Sent for every accepted entry, after its data has been stored.
                DispatchNotif(new StringNotif(ON_DB_TYPE_UPDATE, false, dbType));
            }

            DispatchNotif(new Notif(ON_DB_GLOBAL_UPDATE));
            return true;
        }

        /// <summary>
        /// Wraps the error in an ErrorNotif so listeners of ON_DB_UPDATE_ERROR receive it.
        /// </summary>
        public void _____onGetDbsError(Error error)
        {
            DispatchNotif(new ErrorNotif(ON_DB_UPDATE_ERROR, error));
        }

        /// <summary>
        /// Checks the shape of a server value before it is cast. Object-shaped tables need a
        /// non-empty Hashtable and list-shaped tables a non-empty ArrayList.
        /// </summary>
        private bool checkDbValueValidity(string dbType, object dbValue)
        {
            switch (dbType)
            {
                case DB_TYPE_SETTINGS:
                case DB_TYPE_SHOP:
                case DB_TYPE_LOTTERY_GAMES:
                case DB_TYPE_FAKE_MOBIS:
                case DB_TYPE_VIDEO_COHORTS:
                case DB_TYPE_FOOTERS:
                case DB_TYPE_FIGHT:
                    return dbValue is Hashtable && ((Hashtable)dbValue).Count > 0;
                case DB_TYPE_CARE:
                case DB_TYPE_LEVELS:
                case DB_TYPE_SKIN:
                case DB_TYPE_MISSIONS:
                    return dbValue is ArrayList && ((ArrayList)dbValue).Count > 0;
                // Skills accept an empty list, so the server can clear all skills.
                case DB_TYPE_SKILLS:
                    return dbValue is ArrayList;
                // Any type not listed, DB_TYPE_ASSETS included, fails here and aborts the batch.
                default:
                    return false;
            }
        }
        
        /// USER
        
		private MobiDtoSaver mobiDtoSaver;
		
        UserSaver userSaver;
        
		/// <summary>
		/// One-shot flag set from outside through _____justChangedAppVersion. GetMobiState reads it
		/// and clears it on its next call.
		/// </summary>
		private bool _bJustChangedAppVersion;
        public bool _____justChangedAppVersion
        {
            set
            {
                _bJustChangedAppVersion = value;
            }
        }
        
		
        MobiStateSaver mobiStateSaver;
        public MobiStateSaver MobiStateSaver
        {
            get
            {
                return mobiStateSaver;
            }
        }

        public void UpdateMobiState()
        {
            mobiStateSaver.SetNeedsSave();
        }

        /// <summary>
        /// On a normal call it loads the mobi state with LoadMobiState(false). On the first call
        /// after the flag is set it loads once and checks for a running MissionSingle in any slot.
        /// If one is found, every id in MissionConstants.ORDERED_IDS is added as achieved and that
        /// state is returned. Otherwise the state is loaded again with LoadMobiState(true). The
        /// mobiID argument is not used in loading.
        /// </summary>
        public MobiState GetMobiState(string mobiID)
        {
            if (_bJustChangedAppVersion)
            {
                _bJustChangedAppVersion = false;
                
                
                MobiState ms = mobiStateSaver.LoadMobiState(false);
                
                
                bool hasRunningMissionMission = false;
                foreach (MissionSlot ms2 in ms.MissionSlots)
                {
                    if (ms2.RunningMission != null && ms2.RunningMission as MissionSingle != null)
                    {
                        hasRunningMissionMission = true;
                    }
                }
                if (hasRunningMissionMission)
                {
                    // Adds every ordered id to the achieved set, whichever missions had actually
                    // been completed.
                    foreach (string id in MissionConstants.ORDERED_IDS)
                    {
                        ms.AddAchievedSbsMission(id);
                    }
                    
                    return initMobiState(ms);
                }
                
                return initMobiState(mobiStateSaver.LoadMobiState(true));
            }
            else
            {
                return initMobiState(mobiStateSaver.LoadMobiState(false));
            }
        }

        /// <summary>
        /// Every mobi state returned by GetMobiState passes through here so its level analytics are
        /// initialised.
        /// </summary>
        private MobiState initMobiState(MobiState ms)
        {
            ms.InitForLevelAnalytics();
		
            return ms;
        }

        public UserSaver UserSaver
        {
            get
            {
                return userSaver;
            }
        }

        /// <summary>
        /// Registered means three values are all non-null: the token in settings, the mobi id in
        /// the mobi DTO, and the user's MilID. Clearing any one of them, for example through
        /// ResetToken, makes this false.
        /// </summary>
        public bool IsRegistered()
        {
            if
            (
				(GameSettings.Get("token") == null)
            	|| (MainScene.Scene.MobiManager.Dto.MobiID == null)
				|| (MainScene.Scene.UserModel.User.MilID == null)
			)
            {
                debug("Mobi NOT registered");
                return false;
            }
            else
            {
                debug("Mobi registered");
                return true;
            }
        }

        /// <summary>
        /// Loads the user through the user saver. The mobiID argument is not used.
        /// </summary>
        public User GetUser(string mobiID)
        {
            return userSaver.LoadUser();
        }
        
        public void UpdateUser()
        {
			userSaver.SetNeedsSave();
        }
        
        public void UpdateUserFacebookFriends(List<FacebookFriend> newFbFriends)
        {
        }
		
		/// MOBI DTO
		
		public MobiDtoSaver MobiDtoSaver
		{
			get
			{
				return mobiDtoSaver;
			}
		}

        public MobiDto GetMobiDto(string UDID, string defaultMobiName)
        {
            return mobiDtoSaver.LoadMobiDto(UDID, defaultMobiName);
        }

        public void UpdateMobiDto()
        {
            mobiDtoSaver.SetNeedsSave();
        }
        
        /// <summary>
        /// Applies a token call result. It stores the token in settings, sets the user's MilID,
        /// adds the mobi to the user, sends a demographics analytics event and sets the DTO's mobi
        /// id. It passes the mobi id to the native crash-report bridge as a JSON command. The user
        /// and mobi DTO are only marked dirty, so they are saved on the next save cycle.
        /// </summary>
        public void OnTokenCallResult(string token, string userId, string mobiId)
        {
            DebugUtils.ERROR("Get token result");
            
            // The settings change is not written to disk here; it is written by the next settings
            // save.
            UpdateSetting("token", token);
            
            User user = MainScene.Scene.UserModel.User;
            user.MilID = userId;
            user.AddMobi(mobiId);
            
            userSaver.SetNeedsSave();
			
			
			AnalyticsNotif demographicNotif = new AnalyticsNotif();
			demographicNotif.InitDemographicsEvent(userId, null, null, null, 0, 0);
			MainScene.Scene.DispatchNotif(demographicNotif);
			
            MobiDto mobiDto = MainScene.Scene.MobiManager.Dto;
            mobiDto.MobiID = mobiId;
			
			// Builds {"type":"CrashReportSetParams","param":{"mid":"<mobiId>"}} by string
			// concatenation, without escaping mobiId.
			string paramToCrashReport = "{\"type\":\"CrashReportSetParams\",\"param\":{\"mid\":\""
				+ mobiId + "\"}}";
			
			Scene.NativeBridge.CallNative(paramToCrashReport);
			
            mobiDtoSaver.SetNeedsSave();
        }
        
        /// <summary>
        /// Writes to the field directly, so settings must already be loaded. Afterwards
        /// IsRegistered returns false.
        /// </summary>
        public void ResetToken()
        {
            gameSettings.Update("token", null);
        }
        
        /// SLEEP PERIODS
        
        string sleepPeriodsDatabaseFile = "sleeps.mob";
        
        /// <summary>
        /// Lazily loaded by the public sleep-period methods. Null means not yet loaded; an empty
        /// list means loaded with no entries.
        /// </summary>
        private List<SleepPeriod> sleepPeriods;
        
        private ThreadSafeChecker sleepPeriodsDbSavingThreadSafeChecker = new ThreadSafeChecker(true);
        
        /// <summary>
        /// Reads sleep periods from disk. A missing file creates an empty one and reads again. Any
        /// exception leaves an empty list in memory and does not touch the file.
        /// </summary>
        private void loadSleepPeriods()
        {
            debug("loadSleepPeriods");
            string filePath = resourcesPath + "/" + sleepPeriodsDatabaseFile;
            
            try
            {
                // The file is only opened when it exists, so a first launch goes through
                // initSleepPeriods rather than the catch block.
                if (File.Exists(filePath))
                {
                    Stream stream = File.Open(filePath, FileMode.Open);
                    
                    BinaryFormatter formatter = new BinaryFormatter();
                    JsonSerializedObject json_serialized = (JsonSerializedObject)formatter.Deserialize(stream);
                    stream.Close();
                    
                    ArrayList jsonSleepPeriods = jsonParser.DecodeToArrayList(json_serialized.SerializedObject);
                    
                    int jsonSleepPeriodsCount = jsonSleepPeriods.Count;
                    sleepPeriods = new List<SleepPeriod>();
                    for (int i = 0; i < jsonSleepPeriodsCount; i++)
                    {
                        sleepPeriods.Add(new SleepPeriod((Hashtable)jsonSleepPeriods[i]));
                    }
                }
                else
                {
                    initSleepPeriods();
                    loadSleepPeriods();
                }
            }
            catch (System.Exception e)
            {
                debug("loadSleepPeriods : Exception : " + e.Message);
                sleepPeriods = new List<SleepPeriod>();
            }
        }
        
        /// <summary>
        /// Starts with an empty list and writes it at once, so the file exists for the next load.
        /// </summary>
        public void initSleepPeriods()
        {
            debug("createSleepPeriodsFile");
            
            sleepPeriods = new List<SleepPeriod>();
            
            saveSleepPeriods();
        }
        /// <summary>
        /// Writes each sleep period as a hashtable inside a JSON array, wrapped in a
        /// JsonSerializedObject. Like the other writers, it returns false if a sleep-period save is
        /// already in progress.
        /// </summary>
        private bool saveSleepPeriods()
        {
            debug("saveSleepPeriods");
			lock (sleepPeriodsDbSavingThreadSafeChecker)
			{
	            if (!sleepPeriodsDbSavingThreadSafeChecker.isSafe)
	            {
                    return false;
	            }
				
				sleepPeriodsDbSavingThreadSafeChecker.isSafe = false;
				
	            string filePath = resourcesPath + "/" + sleepPeriodsDatabaseFile;
	            Stream stream = File.Open(filePath, FileMode.Create);
				
	            BinaryFormatter formatter = new BinaryFormatter();
	            JsonSerializedObject json_serialized = new JsonSerializedObject();
				
	            int sleepPeriodsCount = sleepPeriods.Count;
	            ArrayList jsonSleepPeriods = new ArrayList();
	            for (int i = 0; i < sleepPeriodsCount; i++)
	            {
	                jsonSleepPeriods.Add(sleepPeriods[i].ToHashtable());
	            }
	            
	            json_serialized.Version = 1;
	            json_serialized.SerializedObject = jsonParser.EncodeArrayList(jsonSleepPeriods);
				
	            formatter.Serialize(stream, json_serialized);
	            stream.Close();
				
				sleepPeriodsDbSavingThreadSafeChecker.isSafe = true;
			}

            return true;
        }
		
		public bool SleepPeriodsDbSave()
		{
			return saveSleepPeriods();
		}


        /// <summary>
        /// Returns the first-run time stored in settings, parsed with the same fixed format used to
        /// write it. When none is stored, the fallback is 30 months before now.
        /// </summary>
        public DateTime GetTimeOrigin()
        {
            string sTimeOrigin = null;
            if ((sTimeOrigin = (string) GameSettings.Get("TimeOrigin")) != null)
            {
                return DateTime.ParseExact(sTimeOrigin, "yyyy-MM-dd HH:mm:ss",
                    null);
            }
            return DateTime.UtcNow.AddMonths(-30);
        }

        /// <summary>
        /// Returns the period with the latest Start that is strictly before fromDate, or null if
        /// there is none. Example: starts at 8:00, 10:00 and 12:00 with fromDate 11:00 return the
        /// 10:00 period.
        /// </summary>
        public SleepPeriod GetLastSleepPeriod(DateTime fromDate)
        {
            if (sleepPeriods == null)
            {
                loadSleepPeriods();
            }

            SleepPeriod sp = null;
            SleepPeriod lastSp = null;
            for (int i = 0, c = sleepPeriods.Count; i < c; i++)
            {
                sp = sleepPeriods[i];
                // The first period that started before fromDate becomes the candidate. Later
                // periods replace it only if they also started before fromDate and started after
                // it.
                if (lastSp == null)
                {
                    if (sp.Start < fromDate)//while we never found a candidate that has started
                    {
                        lastSp = sp;//we're on the right track
                    }
                }
                else if (sp.Start < fromDate && sp.Start > lastSp.Start)//if we found a better candidate "ishortly"
                {
                    lastSp = sp;//then update our current candidate with this better one
                }
            }

            return lastSp;
        }

        /// <summary>
        /// Returns every period whose End is strictly after date, in stored order. A period that
        /// ends exactly at date is excluded.
        /// </summary>
        public List<SleepPeriod> GetSleepPeriodsSince(DateTime date)
        {
            if (sleepPeriods == null)
            {
                loadSleepPeriods();
            }

            List<SleepPeriod> res = new List<SleepPeriod>();
            SleepPeriod sp = null;

            for (int i = 0, c = sleepPeriods.Count; i < c; i++)
            {
                sp = sleepPeriods[i];
                if (sp.End > date)
                {
                    res.Add(sp);
                }
            }
            return res;
        }

        /// <summary>
        /// The new period's ID is the current count as a string, so IDs run "0", "1", "2"... as
        /// long as nothing is removed. The list is saved at once so the start time survives a
        /// crash.
        /// </summary>
        public SleepPeriod GetNewSleepPeriod()
        {
            if (sleepPeriods == null)
            {
                loadSleepPeriods();
            }

            SleepPeriod sp
                = new SleepPeriod(sleepPeriods.Count.ToString(), DateUtils.NearestSecondUtcNow);

            sleepPeriods.Add(sp);

            saveSleepPeriods();

            return sp;
        }

        /// <summary>
        /// Merges the given period into every stored period with the same ID, then saves. If no ID
        /// matches, nothing changes, but the file is still rewritten.
        /// </summary>
        public void UpdateSleepPeriod(SleepPeriod sp)
        {
            if (sleepPeriods == null) 
            {
                loadSleepPeriods();
            }
            int c = sleepPeriods.Count;
            SleepPeriod aSp;
            for (int i = 0 ; i < c; i++)
            {
                aSp = sleepPeriods[i];
                if (aSp.ID == sp.ID)
                {
                    aSp.UpdateWidthSleepPeriod(sp);
                }
            }
            saveSleepPeriods();
        }
        
        // ITEMS
		
		private ShopManager mShop
		{
			get
			{
				return MainScene.Scene.ShopManager;
			}
		}

        /// <summary>
        /// The GetNECShopItem and GetNECShopItemFree overloads pass straight through to the
        /// ShopManager on the main scene.
        /// </summary>
        public ShopPack GetNECShopItem(IPurchasable p)
        {
            return mShop.GetNECShopItem(p);
        }
        
        public ShopPack GetNECShopItem(IPrice p)
        {
            return mShop.GetNECShopItem(p);
        }
        
        public ShopPack GetNECShopItem(string necType)
        {
            return mShop.GetNECShopItem(necType);
        }
        
        public ShopPack GetNECShopItem(string necType, int priceValue)
        {
            return mShop.GetNECShopItem(necType, priceValue);
        }
        public ShopPack GetNECShopItemFree(IPurchasable p)
        {
            return mShop.GetNECShopItemFree(p);
        }

        public ShopPack GetNECShopItemFree(IPrice p)
        {
            return mShop.GetNECShopItemFree(p);
        }

        public ShopPack GetNECShopItemFree(string necType)
        {
            return mShop.GetNECShopItemFree(necType);
        }

        public ShopPack GetNECShopItemFree(string necType, int priceValue)
        {
            return mShop.GetNECShopItemFree(necType, priceValue);
        }



        // LEVELS
		
		private Dictionary<int, Hashtable> hashtableLevels;
		/// <summary>
		/// Level objects built on demand from hashtableLevels by instanciateLevel, keyed by level
		/// index. Both dictionaries are dropped whenever the levels table is saved again.
		/// </summary>
		private Dictionary<int, Level> instantiatedLevels;
		/// <summary>
		/// True while GetLevel is running. It stops saveLevels from resetting the mobi state's
		/// level instances when a rebuild happens inside GetLevel.
		/// </summary>
		private bool bAskingLevel;

        /// <summary>
        /// Returns the cached Level for the index, or builds it from its hashtable. It returns null
        /// when the table has no entry for that index.
        /// </summary>
        public Level GetLevel(int levelInd)
        {
            debug("DB>GetLevel : " + levelInd);

			// Set before any load so that a bundle rebuild triggered here does not reset the
			// levels held by the mobi state.
			bAskingLevel = true;
			
            if (instantiatedLevels == null || hashtableLevels == null)
            {
                loadLevels();
            }
            if (instantiatedLevels.ContainsKey(levelInd))
            {
				bAskingLevel = false;
                return instantiatedLevels[levelInd];
            }
            else
            {
                instanciateLevel(levelInd);
            }
			
			bAskingLevel = false;
			
            if (instantiatedLevels.ContainsKey(levelInd))
            {
                return instantiatedLevels[levelInd];
            }
            return null;
        }
        /// <summary>
        /// Parses the levels JSON into hashtableLevels keyed by "Index" and resets the Level cache.
        /// If the type is queued for a bundle rebuild, or the file is missing or unreadable, the
        /// file is rewritten from the bundled asset and read again.
        /// </summary>
        public void loadLevels()
        {
            debug("loadLevels");
            bool isLoaded = false;
            string textPath = resourcesPath + "/levels.mob";
			
            if (!_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_LEVELS))
            {
                string jsonRes = FileUtils.DeserializeFile(textPath);
                isLoaded = (jsonRes != null);
                if (isLoaded)
                {

                    try
                    {
                        ArrayList data = jsonParser.DecodeToArrayList(
                            jsonRes);
                        int dataLength = data.Count;
                        hashtableLevels = new Dictionary<int, Hashtable>();
                        instantiatedLevels = new Dictionary<int, Level>();
                        Hashtable tmpHashtable;
                        int levelIndex;
                        for (int i = 0; i < dataLength; i++)
                        {
                            tmpHashtable = (Hashtable)data[i];
                            // Entries without an "Index" are skipped. A repeated index keeps the
                            // last entry seen.
                            if (tmpHashtable["Index"] != null)
                            {
                                levelIndex = Convert.ToInt32(
                                    tmpHashtable["Index"]);
                                // Localize is applied to each entry before storing it, so its text
                                // is already localised when a Level is built from it.
                                tmpHashtable.Localize();
                                hashtableLevels[levelIndex] = tmpHashtable;
                            }
                        }
                    }
                    catch(System.Exception e)
                    {
                        debug("loadLevels : Exception : " + e.Message);
                        isLoaded = false;
                    }
                }
            }
			
            // Removing the type from the queue first stops the recursive call from rebuilding
            // again, so the second pass reads the newly written file.
            if (!isLoaded)
            {
                if (_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_LEVELS))
                {
                    _aDbTypesToUpdateFromBundle.Remove(DB_TYPE_LEVELS);
                }
                initLevels();
                loadLevels();
            }
        }

        /// <summary>
        /// Cached highest contiguous level index. A value of -1 means it must be recomputed.
        /// saveLevels resets it whenever the table is rewritten.
        /// </summary>
        private int lastLevelIndex = -1;

        /// <summary>
        /// Counts up from level 1 until an index is missing and returns the last one present.
        /// Example: levels 1 to 26 give 26; indexes 1, 2 and 4 give 2. A table without level 1
        /// gives 0, which is not cached, so it is recomputed on every call.
        /// </summary>
        public int GetLastLevelIndex()
        {
            if (lastLevelIndex > 0)
            {
                return lastLevelIndex;
            }
			
            if (instantiatedLevels == null || hashtableLevels == null)
            {
                loadLevels();
            }

            lastLevelIndex = 1;
            while (hashtableLevels.ContainsKey(lastLevelIndex))
            {
                lastLevelIndex++;
            }

            return --lastLevelIndex;
        }
        
        /// <summary>
        /// Does nothing when the index is not in the table, which leads GetLevel to return null.
        /// </summary>
        private void instanciateLevel(int idx)
        {
            if (hashtableLevels.ContainsKey(idx))
            {
                Hashtable previousLevelHash = hashtableLevels[idx];
                Level level = new Level();
                level.FromServerHashtable(previousLevelHash);
                instantiatedLevels.Add(
                    idx, level);
            }
        }

		private ThreadSafeChecker levelsDbSavingThreadSafeChecker = new ThreadSafeChecker();
		
        /// <summary>
        /// Rewrites the levels file from the JSON bundled under "dbLevels".
        /// </summary>
        public void initLevels()
        {
            debug("initLevels");

            string json = MainScene.Scene.AssetsManager.GetString("dbLevels", "/");

            addLevelsFromServerJson(json);
        }
        public void addLevelsFromServerJson(string jsonString)
        {
            debug("addLevelsFromServerJson");
            saveLevels(jsonString);

        }
        /// <summary>
        /// Writes the levels JSON and then clears every in-memory level cache, so the next GetLevel
        /// or GetLastLevelIndex reparses the new file.
        /// </summary>
        private bool saveLevels(string json)
        {
            debug("saveLevels");
			lock (levelsDbSavingThreadSafeChecker)
			{
                if (!levelsDbSavingThreadSafeChecker.isSafe)
	            {
                    return false;
	            }
				
				levelsDbSavingThreadSafeChecker.isSafe = false;
				
	            string filePath = resourcesPath + "/levels.mob";
	            Stream stream = File.Open(filePath, FileMode.Create);
				
	            BinaryFormatter formatter = new BinaryFormatter();
	            IJsonSerializedObject json_serialized = new JsonSerializedObjectSec();
				
	            json_serialized.Version = 1;
	            json_serialized.SerializedObject = json;
				
	            formatter.Serialize(stream, json_serialized);
	            stream.Close();
				
				levelsDbSavingThreadSafeChecker.isSafe = true;
			}

            // The caches are cleared even when the write was refused because another levels save
            // was running.
            hashtableLevels = null;
            instantiatedLevels = null;
            lastLevelIndex = -1;
			
			// Outside GetLevel, the mobi state drops the Level objects it holds so they are
			// rebuilt from the new data.
			if (!bAskingLevel)
			{
	            MainScene.Scene.MobiManager.MobiState.ResetInstanciatedLevels();
			}
			
            return true;
        }

        // CARE ACTIONS
        public void initCareActions()
        {
            debug("initCareActionsFile");

            string json = MainScene.Scene.AssetsManager.GetString(
                "dbCareActions", "/");

            addCareActionsFromServerJson(json);
        }

        private void addCareActionsFromServerJson(string json)
        {
            debug("addCareActionsFromServerJson");

            saveCareActions(json);
        }

		private ThreadSafeChecker careActionsDbSavingThreadSafeChecker = new ThreadSafeChecker(true);

        /// <summary>
        /// Writes the care actions JSON as given. Callers get the parsed list only through
        /// loadCareActions, which reads the file again on every call.
        /// </summary>
        private bool saveCareActions(string json)
        {
            debug("saveCareActions");
			
			lock (careActionsDbSavingThreadSafeChecker)
			{
	            if (!careActionsDbSavingThreadSafeChecker.isSafe)
	            {
                    return false;
	            }
				
				careActionsDbSavingThreadSafeChecker.isSafe = false;
				
	            string filePath = resourcesPath + "/careactions.mob";
	            Stream stream = File.Open(filePath, FileMode.Create);
				
	            BinaryFormatter formatter = new BinaryFormatter();
	            IJsonSerializedObject json_serialized = new JsonSerializedObjectSec();
				
	            json_serialized.Version = 1;
	            json_serialized.SerializedObject = json;
				
	            formatter.Serialize(stream, json_serialized);
	            stream.Close();
				
				careActionsDbSavingThreadSafeChecker.isSafe = true;
			}

            return true;
        }
		
		private string tmpTestCareAction(string stringJson)
		{
			return stringJson;
		}
		
        /// <summary>
        /// Returns the care actions as a fresh ArrayList parsed from disk on each call, nothing
        /// cached. A pending bundle rebuild, a missing file or a parse failure leads to a rebuild
        /// from the bundle and one more read.
        /// </summary>
        public ArrayList loadCareActions()
        {
            debug("loadCareActions");
            bool isLoaded = false;
            string filePath = resourcesPath + "/careactions.mob";

            if (!_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_CARE))
            {
                string jsonRes = FileUtils.DeserializeFile(filePath);
                isLoaded = (jsonRes != null);
                if(isLoaded)
                {
                
                    try
                    {
                        // Runtime placeholders in the stored JSON are expanded before parsing, so
                        // the saved file keeps them in template form.
                        return jsonParser.DecodeToArrayList(
                            MobiString.RuntimeString(jsonRes));
                    }
                    catch (System.Exception e)
                    {
                        debug("loadCareActions : Exception : " + e.ToString());
                        isLoaded = false;
                    }
                }
            }

            

            if (!isLoaded)
            {
                if (_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_CARE))
                {
                    _aDbTypesToUpdateFromBundle.Remove(DB_TYPE_CARE);
                }
                initCareActions();
                return loadCareActions();
            }
            return null;
        }

        /// <summary>
        /// Reads and parses the care actions file on every call.
        /// </summary>
        public ArrayList GetAllCareActions()
        {
            debug("GetAllCareActions");
            return loadCareActions();
        }

        List<CareActionDto> careActionsList;




        List<SkillDto> skillsList;
        // SKILLS
        public List<SkillDto> loadSkills()
        {

            // Reads skills from disk into SkillDto objects. A pending bundle rebuild or a missing
            // file rewrites the file from the bundle and reads again. An exception returns null.
            debug("loadSkills");
            string filePath = resourcesPath + "/skills.mob";

            try
            {
                // The queue is checked on every load. Once loadSkills removes the type, later
                // loads read the file.
                if (File.Exists(filePath) && !_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_SKILLS))
                {
                    debug("loadSkills : file exists AND IS LOADED");
                    Stream stream = File.Open(filePath, FileMode.Open);
                    
                    BinaryFormatter formatter = new BinaryFormatter();
                    JsonSerializedObject json_serialized = (JsonSerializedObject)formatter.Deserialize(stream);
                    stream.Close();

                    ArrayList skillsArray = jsonParser.DecodeToArrayList(json_serialized.SerializedObject);
                    int skillNumber = skillsArray.Count;
                    skillsList = new List<SkillDto>();
                    for (int i = 0; i < skillNumber; i++)
                    {
                        skillsList.Add(new SkillDto((Hashtable)skillsArray[i]));
                    }
                    return skillsList;
                }
                
                debug("loadSkills : file does not exist OR BUNDLE VERSION IS GREATER");
                if (_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_SKILLS))
                {
                    _aDbTypesToUpdateFromBundle.Remove(DB_TYPE_SKILLS);
                }
                // Writes the bundled skills and recurses. After the type is removed from the
                // queue, the second pass reads the new file.
                initSkills();
                return loadSkills();
            }
            catch (System.Exception e)
            {
                debug("loadSkills : Exception : " + e.Message);

            }

                return null;


        }



        /// <summary>
        /// Rewrites the skills file from the JSON bundled under "dbSkills".
        /// </summary>
        public void initSkills()
        {
            debug("initSkills");

            string json = MainScene.Scene.AssetsManager.GetString(
                "dbSkills", "/");

            addSkillsFromServerJson(json);
        }
        /// <summary>
        /// Logs the raw JSON on an error channel and then saves it. Skills are parsed only when
        /// loadSkills next runs.
        /// </summary>
        public void addSkillsFromServerJson(string jsonString)
        {
            DebugMM.ALSAREX.LogError("@@@@@@@@@ : " + jsonString);
            saveSkills(jsonString);
        }



        /// <summary>
        /// Writes the skills JSON in a plain JsonSerializedObject, which is the type loadSkills
        /// casts back to when it deserializes the file itself.
        /// </summary>
        private bool saveSkills(string json)
        {
            debug("saveSkills");
			lock (skillsDbSavingThreadSafeChecker)
			{
                if (!skillsDbSavingThreadSafeChecker.isSafe)
	            {
                    return false;
	            }
				
				skillsDbSavingThreadSafeChecker.isSafe = false;
				
	            string filePath = resourcesPath + "/skills.mob";
	            Stream stream = File.Open(filePath, FileMode.Create);
				
	            BinaryFormatter formatter = new BinaryFormatter();
	            JsonSerializedObject json_serialized = new JsonSerializedObject();
				
	            json_serialized.Version = 1;
	            json_serialized.SerializedObject = json;
				
	            formatter.Serialize(stream, json_serialized);
	            stream.Close();
				
				skillsDbSavingThreadSafeChecker.isSafe = true;
			}

            return true;
        }
		
		private string tmpTestSkill(string stringJson)
		{
			return stringJson;
		}

        private ThreadSafeChecker skillsDbSavingThreadSafeChecker = new ThreadSafeChecker();

        public List<SkillDto> GetAllSkills()
        {
            return loadSkills();
        }




        // ITEMS
        private ThreadSafeChecker itemsDbSavingThreadSafeChecker = new ThreadSafeChecker();

        /// <summary>
        /// Returns the shop items as a Hashtable parsed from disk on each call. A pending bundle
        /// rebuild or an unreadable file rewrites the file from "dbShopItems" and reads again.
        /// </summary>
        private Hashtable loadItems()
        {
            debug("DB>loadItems");
            bool isLoaded = false;
            string filePath = resourcesPath + "/" + itemDatabaseFile;

            if (!_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_SHOP))
            {
                string jsonRes = FileUtils.DeserializeFile(filePath);
                isLoaded = (jsonRes != null);
                if (isLoaded)
                {
                    try
                    {
                        return jsonParser.DecodeToHashtable(jsonRes);
                    }
                    catch (System.Exception e)
                    {
                        debug("DB>loadItems : Exception : " + e.Message);
                        isLoaded = false;
                    }
                }
            }

            if (!isLoaded)
            {
                if (_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_SHOP))
                {
                    _aDbTypesToUpdateFromBundle.Remove(DB_TYPE_SHOP);
                }
                initItems();
                return loadItems();
            }
            return null;
        }

        private void initItems()
        {
            debug("initItems");
            string json = MainScene.Scene.AssetsManager.GetString(
                "dbShopItems", "/");
            addItemsFromServerJson(json);
        }

        /// <summary>
        /// Null input is ignored, so the existing file is kept.
        /// </summary>
        public void addItemsFromServerJson(string jsonString)
        {
            if (jsonString != null)
            {
                saveItems(jsonString);
            }
        }

        /// <summary>
        /// Writes the shop items JSON wrapped in JsonSerializedObjectSec. It returns false if an
        /// items save is already in progress.
        /// </summary>
        public bool saveItems(string json)
        {
            debug("saveItems");
            lock (itemsDbSavingThreadSafeChecker)
            {
                if (!itemsDbSavingThreadSafeChecker.isSafe)
                {
                    return false;
                }

                itemsDbSavingThreadSafeChecker.isSafe = false;

                string filePath = resourcesPath + "/" + itemDatabaseFile;
                Stream stream = File.Open(filePath, FileMode.Create);

                BinaryFormatter formatter = new BinaryFormatter();
                IJsonSerializedObject json_serialized = new JsonSerializedObjectSec();

                json_serialized.Version = 1;
                json_serialized.SerializedObject = json;

                formatter.Serialize(stream, json_serialized);
                stream.Close();

                itemsDbSavingThreadSafeChecker.isSafe = true;
            }

            return true;
        }

        public Hashtable GetAllShopItems()
        {
            return loadItems();
        }

        // HELPERS
        public string getItemIdFromEncryptedId(string encryptedId)
        {
            // Returns an empty string, not null, when ShopManager finds no item for the encrypted
            // id.
            IShopItem foundItem = MainScene.Scene.ShopManager.GetItemFromEncryptedId(encryptedId);
            if (foundItem == null)
            {
                return string.Empty;
            }
            return foundItem.Id;
        }


        private int getTimeScoreForSkinGeneration(string skinCateg)
        {
            return getDataForSkinGeneration(skinCateg, SkinDataType.Duration);
        }
        
        /// <summary>
        /// Looks up a [seconds, price] pair in "SkinGenerationDurationAndPrice" using the adjusted
        /// owned-skin count, clamped to 0 to count-1. Example: 5 owned skins in the category gives
        /// 5-3=2, so [300,2]: 300 seconds and price 2. Two or fewer owned gives entry 0, [30,1].
        /// Thirty owned gives 27, clamped to the last entry, [86400,25].
        /// </summary>
        private int getDataForSkinGeneration(string skinCateg, SkinDataType dataType)
		{
			int skinNum = getNumSkinOwnedDueToUserAction(skinCateg);
			
			// The setting is parsed on every call, so a server settings update applies to the next
			// generation at once.
			string func = GameSettings.GetString("SkinGenerationDurationAndPrice");
			ArrayList jsonArray = jsonParser.DecodeToArrayList(func);			
			skinNum = Math.Min(
			    Math.Max(0, skinNum), (jsonArray.Count - 1));
			ArrayList skinPriceArray = (ArrayList) jsonArray[skinNum];
			
			return Convert.ToInt32(skinPriceArray[dataType == SkinDataType.Duration ? 0 : 1]);
		}
		
		/// <summary>
		/// Counts the owned skins in the category and subtracts 3. The result can be negative, and
		/// the caller clamps it.
		/// </summary>
		private int getNumSkinOwnedDueToUserAction(string skinCateg)
		{
			int out_res = 
			    skinManager.GetSkinItemsForCateg(skinCateg, SkinManager.Filter.Owned).Count;
			
			out_res--;//this -1 is because this skin has been generated in purpose of render the currents skins
			out_res--;//that are owned by the user by another means than generation
			out_res--;//and beeing the default skins available in the new skins popup
			
			return out_res;
		}
        
        /// <summary>
        /// Converts the duration in seconds to a TimeSpan. Example: 3600 gives one hour.
        /// </summary>
        public TimeSpan GetSkinGenerationDuration(string skinCateg)
        {
            int secondsFor = getTimeScoreForSkinGeneration(skinCateg);
            return new TimeSpan(0, 0, secondsFor);
        }

        public int GetSkinGenerationSimPrice(string skinCateg)
        {
            return getDataForSkinGeneration(skinCateg, SkinDataType.Price);
        }
		
        public string GetSkinGenerationSkillId(string skinCateg)
        {
            return null;
        }
		/// <summary>
		/// The XP comes from the single setting "SkinGenerationXpWon", whatever the category.
		/// </summary>
		public int GetSkinGenerationXpWon(string skinCateg)
		{
			return GameSettings.GetInt("SkinGenerationXpWon");
		}
		
        public List<SkinItem> GetAllSkinItems()
        {
            return loadSkins();
        }

        private List<SkinItem> skinsList;
        /// <summary>
        /// Reads skins from disk into SkinItem objects. A pending bundle rebuild or a missing file
        /// rewrites the file from the bundle and reads again. An exception also rewrites from the
        /// bundle and retries.
        /// </summary>
        public List<SkinItem> loadSkins()
        {
            debug("loadSkins");
            string filePath = resourcesPath + "/skins.mob";
            try
            {
                // skinsList is replaced with a new list each time the file is read.
                if (File.Exists(filePath) && !_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_SKIN))
                {
                    skinsList = new List<SkinItem>();
                    
                    Stream stream = File.Open(filePath, FileMode.Open);
                    
                    BinaryFormatter formatter = new BinaryFormatter();
                    JsonSerializedObject json_serialized = (JsonSerializedObject)formatter.Deserialize(stream);
                    stream.Close();
					
                    ArrayList skins = jsonParser.DecodeToArrayList(json_serialized.SerializedObject);
                    int skinsCount = skins.Count;
                    Hashtable skinDto;
                    SkinItem skinItem;
                    for (int i = 0; i < skinsCount; i++)
                    {
                        skinDto = (Hashtable)skins[i];
                        skinItem = new SkinItem();
                        skinItem.FromServerHashtable(skinDto);
                        skinsList.Add(skinItem);
                    }
                    return skinsList;
                }
                else
                {
                    debug("loadSkins : file does not exist OR BUNDLE VERSION IS GREATER");
                    if (_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_SKIN))
                    {
                        _aDbTypesToUpdateFromBundle.Remove(DB_TYPE_SKIN);
                    }
                    initSkins();
                    return loadSkins();
                }
            }
            catch (System.Exception e)
            {
                debug("loadSkins : Exception : " + e.Message);
                initSkins();
                return loadSkins();
            }
        }
        /// <summary>
        /// Rewrites the skins file from the JSON bundled under "dbSkins".
        /// </summary>
        private void initSkins()
        {
            debug("initSkins");
            string json = MainScene.Scene.AssetsManager.GetString(
				"dbSkins", "/");
            addSkinsFromServerJson(json);
        }
        public void addSkinsFromServerJson(string jsonString)
        {
            debug("addSkinFromServerJson");
			if (jsonString != null)
			{
               	saveSkins(jsonString);
			}
        }
        /// <summary>
        /// Writes the skins JSON in a plain JsonSerializedObject, the type loadSkins casts back to.
        /// It returns false if a skins save is already in progress.
        /// </summary>
        public bool saveSkins(string json)
        {
            debug("saveSkins");
			lock (skinsDbSavingThreadSafeChecker)
			{
	            if (!skinsDbSavingThreadSafeChecker.isSafe)
	            {
                    return false;
	            }
	            skinsDbSavingThreadSafeChecker.isSafe = false;
				
	            string filePath = resourcesPath + "/skins.mob";
				
	            Stream stream = File.Open(filePath, FileMode.Create);
				
	            BinaryFormatter formatter = new BinaryFormatter();
	            JsonSerializedObject json_serialized = new JsonSerializedObject();
				
	            json_serialized.Version = 1;
	            json_serialized.SerializedObject = json;
				
	            formatter.Serialize(stream, json_serialized);
	            stream.Close();
	
				skinsDbSavingThreadSafeChecker.isSafe = true;
			}

            return true;
        }

        
        private ThreadSafeChecker skinsDbSavingThreadSafeChecker = new ThreadSafeChecker();

        private FakeMobisSaver fakeMobisSaver;
        private FightDataSaver fightDataSaver;
        private VideoCohortsSaver videoCohortsSaver;
        private MissionsSaver missionsSaver;
        private LotteryGameMaker lotteryGameMaker;
        private FootersSaver footersSaver;
		
		/// <summary>
		/// On the first read after a bundle upgrade of fake mobis, the type is taken off the queue
		/// and HashData gets true; every later read passes false. The fight, video cohort, mission
		/// and footer accessors below follow the same one-shot pattern.
		/// </summary>
		public Hashtable FakeMobisHashData
		{
			get
			{
                bool justUnarchived = false;
                if (_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_FAKE_MOBIS))
                {
                    _aDbTypesToUpdateFromBundle.Remove(DB_TYPE_FAKE_MOBIS);
                    justUnarchived = true;
                }
				return fakeMobisSaver.HashData(justUnarchived);
			}
		}
		
        public Hashtable FightHashData
        {
            get
            {
                bool justUnarchived = false;
                if (_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_FIGHT))
                {
                    _aDbTypesToUpdateFromBundle.Remove(DB_TYPE_FIGHT);
                    justUnarchived = true;
                }
                return fightDataSaver.HashData(justUnarchived);
            }
        }
		
		public Hashtable GetVideoCohorts()
		{
            bool justUnarchived = false;
            if (_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_VIDEO_COHORTS))
            {
                _aDbTypesToUpdateFromBundle.Remove(DB_TYPE_VIDEO_COHORTS);
                justUnarchived = true;
            }
            return videoCohortsSaver.HashData(justUnarchived);
		}
		
        public MissionsSaver MissionsSaver
        {
            get
            {
                return missionsSaver;
            }
        }
        /// <summary>
        /// GetNextMission and BuildMission share one queue entry. Whichever runs first after a
        /// missions upgrade passes true, and the other then passes false.
        /// </summary>
        public IMission GetNextMission(IMission inPlaceOf, int inSlot)
        {
            bool justUnarchived = false;
            if (_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_MISSIONS))
            {
                _aDbTypesToUpdateFromBundle.Remove(DB_TYPE_MISSIONS);
                justUnarchived = true;
            }
            return missionsSaver.GetNextMission(inPlaceOf, inSlot, justUnarchived);
        }
        public IMission BuildMission(string missionId)
        {
            bool justUnarchived = false;
            if (_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_MISSIONS))
            {
                _aDbTypesToUpdateFromBundle.Remove(DB_TYPE_MISSIONS);
                justUnarchived = true;
            }
            return missionsSaver.BuildMission(missionId, justUnarchived);
        }
        /// <summary>
        /// On the first assiduity day, the getter records the current day count and returns false.
        /// After that it returns true when the stored count differs from the current one and the
        /// current count is not -1. Example: stored 3 and current 4 gives true; once the setter
        /// clears it, stored becomes 4 and it gives false.
        /// </summary>
        public bool HasDailyReward 
        { 
            get 
            {
                DebugUtils.Channel("debugDailyreward").LogError("HasDailyReward GameSettings : " + GameSettings.GetInt("DailyRewardLastAssiduity"));
                DebugUtils.Channel("debugDailyreward").LogError("HasDailyReward AssiduityManager : " + MainScene.Scene.AssiduityManager.ConsecutiveDaysNum);
                
                // The getter writes to settings on the first day, so merely reading it changes
                // state. The write is not saved to disk here.
                if (MainScene.Scene.AssiduityManager.IsFirstDay)
                {
                    GameSettings.Update("DailyRewardLastAssiduity",
                        MainScene.Scene.AssiduityManager.ConsecutiveDaysNum);
                    return false;
                }
                
                return GameSettings.GetInt("DailyRewardLastAssiduity") != MainScene.Scene.AssiduityManager.ConsecutiveDaysNum
                    && MainScene.Scene.AssiduityManager.ConsecutiveDaysNum != -1;
            } 
            // Only false has an effect. It records today's count and saves settings at once, so
            // the claim survives a restart. Setting true does nothing.
            set 
            {
                if (!value)
                {
                    GameSettings.Update("DailyRewardLastAssiduity", MainScene.Scene.AssiduityManager.ConsecutiveDaysNum);
                    GameSettingsDbSave();
                }
            } 
        }
        /// <summary>
        /// Cycles 1 to 4 with the consecutive-day count. Example: 5 days gives 5 % 4 + 1 = 2.
        /// </summary>
        public int GetDailyRewardDayRank() { return MainScene.Scene.AssiduityManager.ConsecutiveDaysNum % 4 + 1;}
        /// <summary>
        /// Cycles 3 to 6 tickets. Example: days 1, 4 and 5 give 3, 6 and 3. Zero days gives (-1 %
        /// 4) + 3 = 2, because C# keeps the sign of the dividend.
        /// </summary>
        public int GetNumLotteryTicketsWon(int consecutiveDays)
        {
            int numLotteryTickets = ((consecutiveDays - 1) % 4);
            return numLotteryTickets + 3;
        }
        /// <summary>
        /// The lottery maker is built lazily on first use and rebuilt when a server update arrives.
        /// </summary>
        public LotteryGame GetLotteryGame(int consecutiveDays, Level level)
        {
            if (lotteryGameMaker == null)
            {
                loadLotteryGames();
            }
            return lotteryGameMaker.GetLotteryGame(consecutiveDays, level);
        }
        public GainLoss GetLotteryCoinsGainLoss(int consecutiveDays, Level level, string coinsPackId)
        {
            if (lotteryGameMaker == null)
            {
                loadLotteryGames();
            }
            return lotteryGameMaker.GetLotteryCoinsGainLoss(consecutiveDays, level, coinsPackId);
        }
        public ArrayList GetFirstFakedLotteryGames()
        {
            if (lotteryGameMaker == null)
            {
                loadLotteryGames();
            }
            return lotteryGameMaker.GetFirstFakedLotteryGames();
        }
		
		public ArrayList GetFirstFakedLotteryGameAtIndex(int ind)
		{
            if (lotteryGameMaker == null)
            {
                loadLotteryGames();
            }
            return lotteryGameMaker.GetFirstFakedLotteryGameAtIndex(ind);
		}
		
        public int GetFirstFakedLotteryGamesNum()
        {
            if (lotteryGameMaker == null)
            {
                loadLotteryGames();
            }
            return lotteryGameMaker.GetFirstFakedLotteryGamesNum();
        }
        /// <summary>
        /// Builds the lottery maker from the stored JSON. If the type is queued for a bundle
        /// rebuild, or the file can't be read or parsed, it saves the bundled JSON instead and
        /// builds the maker from that string without reading the file back.
        /// </summary>
        public void loadLotteryGames()
        {
            debug("loadLotteryGames");
            bool isLoaded = false;
            string textPath = resourcesPath + "/lotteryGames.mob";
			
            if (!_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_LOTTERY_GAMES))
            {
                string jsonRes = FileUtils.DeserializeFile(textPath);
                isLoaded = (jsonRes != null);
                if (isLoaded)
                {
                    try
                    {
                        lotteryGameMaker = new LotteryGameMaker(
                            jsonParser.DecodeToHashtable(jsonRes));
                    }
                    catch(System.Exception e)
                    {
                        debug("loadLotteryGames : Exception : " + e.Message);
                        isLoaded = false;
                    }
                }
            }
			
            if (!isLoaded)
            {
                if (_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_LOTTERY_GAMES))
                {
                    _aDbTypesToUpdateFromBundle.Remove(DB_TYPE_LOTTERY_GAMES);
                }
                initLotteryGames();
            }
        }
        public void initLotteryGames()
        {
            debug("initLotteryGames");
            string json = MainScene.Scene.AssetsManager.GetString(
				"dbLottery", "/");
            addLotteryGamesFromServerJson(json);
        }
        /// <summary>
        /// Saves the JSON and rebuilds the maker from the same string, so a server update takes
        /// effect at once. If the save is refused, the maker is still rebuilt.
        /// </summary>
        public void addLotteryGamesFromServerJson(string jsonString)
        {
            saveLotteryGames(jsonString);
            lotteryGameMaker = new LotteryGameMaker(jsonString);
        }
        /// <summary>
        /// Writes the lottery JSON wrapped in JsonSerializedObjectSec. It returns false if a
        /// lottery save is already in progress.
        /// </summary>
        private bool saveLotteryGames(string json)
        {
            debug("saveLotteryGames");
			
			lock (lotteryGamesDbSavingThreadSafeChecker)
			{
                if (!lotteryGamesDbSavingThreadSafeChecker.isSafe)
	            {
                    return false;
	            }
				
				lotteryGamesDbSavingThreadSafeChecker.isSafe = false;
				
	            string filePath = resourcesPath + "/lotteryGames.mob";
				
	            Stream stream = File.Open(filePath, FileMode.Create);
				
	            BinaryFormatter formatter = new BinaryFormatter();
	            IJsonSerializedObject json_serialized = new JsonSerializedObjectSec();
				
	            json_serialized.Version = 1;
	            json_serialized.SerializedObject = json;
				
	            formatter.Serialize(stream, json_serialized);
	            stream.Close();
				
				
				lotteryGamesDbSavingThreadSafeChecker.isSafe = true;
			}
            return true;
        }
        public int GetBannerDurationInSeconds()
        {
            return GameSettings.GetInt("FooterDurationInSeconds");
        }
        /// <summary>
        /// Takes footers off the bundle queue the first time either footer getter runs, and passes
        /// that one-shot flag to the footers saver.
        /// </summary>
        public List<FooterData> GetSpecificFooters()
        {
            bool justUnarchived = false;
            if (_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_FOOTERS))
            {
                _aDbTypesToUpdateFromBundle.Remove(DB_TYPE_FOOTERS);
                justUnarchived = true;
            }
            return footersSaver.GetSpecificFooters(justUnarchived);
        }

        public Dictionary<FooterType, Double> GetFooterTypesDistributionForState(string state)
        {
            bool justUnarchived = false;
            if (_aDbTypesToUpdateFromBundle.Contains(DB_TYPE_FOOTERS))
            {
                _aDbTypesToUpdateFromBundle.Remove(DB_TYPE_FOOTERS);
                justUnarchived = true;
            }
            return footersSaver.GetFooterTypesDistributionForState(state, justUnarchived);
        }
		
		private ThreadSafeChecker lotteryGamesDbSavingThreadSafeChecker = new ThreadSafeChecker();

        // SETTINGS
		public void InformServerWithSettings(SettingsType type, bool val)
		{
			
		}
		
        // SMARTFACES

        private ThreadSafeChecker smartfacesDbSavingThreadSafeChecker = new ThreadSafeChecker(true);
        /// <summary>
        /// Time of the last smart-data request. It starts at DateTime.MinValue, so the first check
        /// requests data at once.
        /// </summary>
        private DateTime lastSmartFaceUpdateDateTime;
        /// <summary>
        /// Per-instance counter that keeps generated smart-face IDs unique within one run, even
        /// when two are generated within the same time string.
        /// </summary>
        private int smartface_id_autogenerated_count;

        /// <summary>
        /// Parses the smart-face file into smartfacesList, giving a generated ID to entries without
        /// one. A missing or unreadable file is replaced by an empty one and read again.
        /// </summary>
        void loadSmartfaces()
        {
            debug("DB>loadSmartfaces");
            string textSmartfacesPath = resourcesPath + "/" + smartfacesDatabaseFile;
            bool isLoaded = false;
            string jsonRes = FileUtils.DeserializeFile(textSmartfacesPath);
            isLoaded = (jsonRes != null);
            if (isLoaded)
            {
                try
                {
                    ArrayList smartfaces = jsonParser.DecodeToArrayList(
                        jsonRes);
                    
                    int smartfacessCount = smartfaces.Count;
                    this.smartfacesList = new List<SmartFaceParam>();
                    SmartFaceParam smartfaceParam;
                    for (int i = 0; i < smartfacessCount; i++)
                    {
                        smartfaceParam = new SmartFaceParam((Hashtable)smartfaces[i]);
                        // Generated IDs are written to disk on the next save, so an entry keeps
                        // that ID on later loads.
                        if (smartfaceParam.SmartFaceID == null)
                        {                            
                            smartfaceParam.SmartFaceID = generateAndGetSmartFaceID();
                        }
                        this.smartfacesList.Add(smartfaceParam);
                    }
                }
                catch(System.Exception e)
                {
                    debug("DB>loadSmartfaces : Exception : " + e.Message);
                    isLoaded = false;
                }
            }
            if (!isLoaded)
            {
                initSmartfaces();
                loadSmartfaces();
            }
        }

        /// <summary>
        /// Builds "smartface_id_autogenerated_" plus the current UTC date string and the
        /// incremented counter.
        /// </summary>
        private string generateAndGetSmartFaceID()
        {
            smartface_id_autogenerated_count++;
            string gen_id =
                "smartface_id_autogenerated_"
                    + DateUtils.DateToString(DateTime.UtcNow, true)
                    + "_" 
                    + smartface_id_autogenerated_count;
            return gen_id;
        }
		
        /// <summary>
        /// Starts an empty list and writes an empty JSON array through the normal add path. That
        /// also sends ON_DB_NEW_SMARTDATA_AVAILABLE.
        /// </summary>
        void initSmartfaces()
        {
            debug("DB>initSmartfacesFile");
            smartfacesList = new List<SmartFaceParam>();
            string json = string.Empty;
            json += "[";
            json += "]";
            try
            {
                addSmartfacesFromServerJson(json);
            }
            catch (System.Exception e)
            {
                debug("initSmartfaces : Exception > Message: " + e.ToString());
            }
        }

        /// <summary>
        /// Appends the given smart faces to the current list rather than replacing it. It then
        /// saves, which also purges deprecated entries, and dispatches
        /// ON_DB_NEW_SMARTDATA_AVAILABLE, even for null input.
        /// </summary>
        public void addSmartfacesFromServerJson(string json)
        {
			if (json != null)
			{
	            debug("addSmartfacesFromServerJson : " + json);
	
	            ArrayList smartfacesArray = jsonParser.DecodeToArrayList(json);
	
	            int smartfacesCount = smartfacesArray.Count;
	            debug("addSmartfacesFromServerJson : Count : " + smartfacesCount);
	
	
	            SmartFaceParam smartfaceParam;
	            for (int i = 0; i < smartfacesCount; i++)
	            {
	                // Each entry is handled on its own, so one bad entry is logged and skipped
	                // while the others are still added.
	                try
	                {
						smartfaceParam = new SmartFaceParam((Hashtable)smartfacesArray[i]);
						if (smartfaceParam.SmartFaceID == null)
						{
							smartfaceParam.SmartFaceID = generateAndGetSmartFaceID();
						}
	                    smartfacesList.Add(smartfaceParam);
	                }
	                catch (System.Exception e)
	                {
	                    debug("addSmartfacesFromServerJson : Exception : " + e.Message);
	                }
	            }
			}
			
            saveSmartfaces();
			
            DispatchNotif(new Notif(DbManager.ON_DB_NEW_SMARTDATA_AVAILABLE));
        }

        string tmpTestSmartface(string stringJson)
        {
			debug("tmpTestSmartface > " + stringJson);
            debug("tmpTestSmartface > "
                + (string)(jsonParser
                    .DecodeToHashtable(stringJson))
                        ["SmartFaceID"]);
			return stringJson;
        }

		/// <summary>
		/// Does nothing if the smartfaces DB has never been loaded.
		/// </summary>
        bool saveSmartfaces()
        {
            // With no list loaded there is nothing to write, and this counts as success.
            if (this.smartfacesList == null)
            {
                return true;
            }

			lock (smartfacesDbSavingThreadSafeChecker)
			{
	            if (!smartfacesDbSavingThreadSafeChecker.isSafe)
	            {
                    return false;
	            }
				
				smartfacesDbSavingThreadSafeChecker.isSafe = false;
	
				// Deprecated entries are removed from memory just before writing, so viewed and
				// expired smart faces never reach the file.
				RemoveDeprecatedSmartFaces();
				
	            int smartfacesCount = smartfacesList.Count;
	            SmartFaceParam smartfaceParam;
	            ArrayList smartfacesArray = new ArrayList();
	            for (int i = 0; i < smartfacesCount; i++)
	            {
	                smartfaceParam = smartfacesList[i];
	                smartfacesArray.Add(smartfacesList[i].ToHashtable());
	            }
	
				
	            string filePath = resourcesPath + "/" + smartfacesDatabaseFile;
	            Stream stream = File.Open(filePath, FileMode.Create);
	            BinaryFormatter formatter = new BinaryFormatter();
	            IJsonSerializedObject json_serialized = new JsonSerializedObjectSec();
	            
	            json_serialized.Version = 1;
	            json_serialized.SerializedObject = jsonParser.EncodeArrayList(smartfacesArray);
	
	
	            formatter.Serialize(stream, json_serialized);
	            stream.Close();
	
	            
				smartfacesDbSavingThreadSafeChecker.isSafe = true;
			}

            return true;
        }
		public bool SmartFacesDbSave()
		{
			return saveSmartfaces();
		}

        public int GetAutoSmartFaceFreq()
        {
            return GameSettings.GetInt("AutoSmartFaceFreq");
        }

        private List<SmartFaceParam> smartfacesList;
        /// <summary>
        /// Loads smart faces on first use, then picks one from the eligible entries.
        /// </summary>
        public SmartFaceParam GetNextAvailableSmartFace()
        {
            debug("GetNextAvailableSmartFace");
            if (this.smartfacesList != null)
            {
                return getNextSmartface();
            }
            loadSmartfaces();
            return getNextSmartface();
        }
        /// <summary>
        /// The first eligible entry starts as the pick. A later high-priority entry is returned at
        /// once. Otherwise an entry with a PriorityScore lower than or equal to the current pick
        /// replaces it, so ties go to the later entry. Example: scores 5, 3, 3 return the third.
        /// Both exits ask the server for fresh smart data, but only if the interval has passed.
        /// </summary>
        private SmartFaceParam getNextSmartface()
        {
            SmartFaceParam res = null;

            List<SmartFaceParam> eligibleSmartFacesList = getEligibleSmartfacesList();

            if (eligibleSmartFacesList.Count > 0)
            {
                foreach (SmartFaceParam smartParam in eligibleSmartFacesList)
                {
                    if (res == null)
                    {
                        res = smartParam;
                    }
                    else
                    {
                        if (smartParam.IsHighPriority)
                        {
                            res = smartParam;
                            tryToCallServerToGetSmartData();
                            return res;
                        }
                        else
                        {
                            if (smartParam.PriorityScore <= res.PriorityScore)
                            {
                                res = smartParam;
                            }
                        }
                    }
                }
            }

            tryToCallServerToGetSmartData();
            
            return res;
        }
        /// <summary>
        /// Requests smart data only when more than "RaGetSmartDataFreq" seconds (60 by default)
        /// have passed since the last request.
        /// </summary>
        private void tryToCallServerToGetSmartData()
        {
            DateTime now = DateTime.UtcNow;
            if ((now - lastSmartFaceUpdateDateTime).TotalSeconds > GameSettings.GetInt("RaGetSmartDataFreq"))
            {
                ForceCallServerToGetSmartData();
            }
        }
        /// <summary>
        /// Sends an urgent "getSmartData" service call and records the time, which restarts the
        /// interval used by tryToCallServerToGetSmartData.
        /// </summary>
        public void ForceCallServerToGetSmartData()
        {
            MainScene.Scene.DispatchNotif(
                new ServiceCallNotif("getSmartData", ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow));
            lastSmartFaceUpdateDateTime = DateTime.UtcNow;
        }
        private SmartFaceParam getFakeSmartFaceParam()
        {
            SmartFaceParam res = new SmartFaceParam();
            res.Messages.Add("NO MORE SMART FACE FROM DB\n");
            res.OkTouchJson = "{\"type\":\"jsonActionCollectableGain\",\"param\":{\"type\":\"collectablegainaction_display_as_collectable\",\"param\":[{\"sourceLabel\":\"dans ta face\",\"gain\":{\"t\":\"state.WeakCurrency\",\"o\":\"add\",\"v\":200,\"cb\":false}},{\"sourceLabel\":\"mouhaha\",\"gain\":{\"t\":\"state.StrongCurrency\",\"o\":\"add\",\"v\":5,\"cb\":false}},{\"sourcePicto\":{\"SpriteID\":\"shared_skillpoint_icon\",\"AssetID\":\"shared\"},\"sourceLabel\":\"blam blam\",\"gain\":{\"t\":\"state.ActionNRJ\",\"o\":\"add\",\"v\":1,\"cb\":false}}]}}";
            res.OkTouchText = "LIFE IS GOOD !";
            res.IsClosable = true;
            res.Enunciator = "other";
            res.ImgLocalSpriteAssetID = new SpriteAssetID("shared_icon_affection_mini", "shared");

            string[] faceImagestest = new string[]{"angry", "attack", "defense", "laugh", "sad", "smile1", "smile2", "wink"};
            double r = new System.Random().Next(faceImagestest.Length - 1);
            res.FaceAnimID = faceImagestest[(int)Math.Floor(r)];

            return res;
        }
        
        /// <summary>
        /// Returns the smart faces that can be shown now, in list order. It skips entries that need
        /// a connection while the server was last unreachable. It also skips expired ones, which it
        /// marks as deprecated, and ones already marked deprecated. Entries stay in smartfacesList
        /// until the next save purges them.
        /// </summary>
        private List<SmartFaceParam> getEligibleSmartfacesList()
        {
            // Listeners get the live list in this notification before filtering starts, so any
            // entries they add are filtered in the same pass.
            SmartFaceNotif completionNtf = 
                new SmartFaceNotif("NTF_CMD_COMPLETE_SMARTFACE_LIST", null);
            
			if (smartfacesList == null)
			{
				smartfacesList = new List<SmartFaceParam>();
			}
			
            completionNtf.ParamList = smartfacesList;
            
            MainScene.Scene.DispatchNotif(completionNtf);
            
            List<SmartFaceParam> res = new List<SmartFaceParam>();
            
            int listCount = smartfacesList.Count;
            int c = 0;
            
            bool isThereConnection = MainScene.Scene.ServerChecker.WasReachableAtTheLastCheck;
            
            SmartFaceParam anSmartfaceParam = null;
            
            if (listCount > 0)
            {
                for (c = 0; c < listCount; c++)
                {
                    anSmartfaceParam = smartfacesList[c];
                    
                    if (anSmartfaceParam.NeedConnection && !isThereConnection)
                    {
                        continue;
                    }
                    
                    // DateTime.MinValue as expiration means the entry never expires.
                    if (
						(DateTime.UtcNow > anSmartfaceParam.ExpirationDate) &&
						(anSmartfaceParam.ExpirationDate != DateTime.MinValue)
						)
                    {
                        RemoveSmartFaceById(anSmartfaceParam.SmartFaceID);
                        continue; //this sf has expired so discard it
                    }
                    
                    if (DeprecatedSmartFaceIds.Contains(
                        anSmartfaceParam.SmartFaceID
                        ))
                    {
                        continue;
                    }
                    
                    res.Add(anSmartfaceParam);
                }
            }
            
            return res;
        }
        /// <summary>
        /// Returns the first eligible high-priority smart face, or null. Calling it also marks
        /// expired entries as deprecated.
        /// </summary>
        public SmartFaceParam GetHighPrioritySmartface()
        {
			List<SmartFaceParam> eligibles = getEligibleSmartfacesList();

			if (eligibles.Count > 0)
			{
				foreach (SmartFaceParam smartParam in eligibles)
				{
                    if (smartParam.IsHighPriority)
                    {
                        return smartParam;
                    }
				}
			}
            return null;
        }

        /// <summary>
        /// Viewing only marks the entry as deprecated, and only when smart faces have been loaded.
        /// It leaves the list on the next save.
        /// </summary>
        public void SetSmartFaceAsViewed(SmartFaceParam smartFaceParam)
        {
            if (smartfacesList != null && smartFaceParam != null)
            {
                RemoveSmartFaceById(smartFaceParam.SmartFaceID);
            }
        }
        
        public void RemoveSmartFaceById(string sfid)
        {
            if (sfid != null)
            {
                DeprecatedSmartFaceIds.Add(sfid);
            }
        }
        /// <summary>
        /// Undoes a removal only until the next smart-face save, because the save clears the
        /// deprecated set.
        /// </summary>
        public void ReactivateSmartFaceById(string sfid)
        {
            if (sfid != null)
            {
                DeprecatedSmartFaceIds.Remove(sfid);
            }
        }
        /// <summary>
        /// IDs to hide and then purge. Created on first access through DeprecatedSmartFaceIds and
        /// reset after each purge.
        /// </summary>
        private List<string> deprecatedSmartFaceIds;
        public List<string> DeprecatedSmartFaceIds
        {
            get
            {
                if (deprecatedSmartFaceIds == null)
                {
                    deprecatedSmartFaceIds = new List<string>();
                }
                return deprecatedSmartFaceIds;
            }
        }

        /// <summary>
        /// Removes every list entry whose ID is in the deprecated set, then empties the set. IDs
        /// that matched no entry are dropped as well.
        /// </summary>
        private void RemoveDeprecatedSmartFaces()
        {
            if
            (
                smartfacesList == null
                || DeprecatedSmartFaceIds.Count <= 0
                || smartfacesList.Count <= 0
            )
            {
                return;
            }
            int c = smartfacesList.Count;
            
            SmartFaceParam sfp = null;
            
            string tmpId;
            
            for (int i = 0; i < c; i++)
            {
                sfp = smartfacesList[i];
                tmpId = sfp.SmartFaceID;
                
                // Removing the ID from the set also tells whether it matched. Stepping i and c
                // back keeps the loop on the element that has moved into the freed slot.
                if (DeprecatedSmartFaceIds.Remove(tmpId))
                {
                    smartfacesList.Remove(sfp);
                    i--; c--;
                }               
            }
            deprecatedSmartFaceIds = new List<string>();
        }
        
        /// <summary>
        /// Count set from outside through _____setSmartEventsNum and returned as is by
        /// GetSmartEventsNum.
        /// </summary>
        int _nNumSmartEvents;
        public void _____setSmartEventsNum(int num)
        {
            _nNumSmartEvents = num;
        }
        public int GetSmartEventsNum()
        {
            return _nNumSmartEvents;
        }
        public int GetActionNrjMax(int realFriendsNum)
        {
            return GameSettings.GetInt("ActionNrjMax");
        }
        /// <summary>
        /// Converts the "NrjRecoveryDelay" setting from seconds. The default 300 gives five
        /// minutes.
        /// </summary>
        public TimeSpan GetNrjRecoveryDelay()
        {
            return new TimeSpan(0, 0, GameSettings.GetInt("NrjRecoveryDelay"));
        }
		
		/// <summary>
		/// For now, all supported video types are:
		/// - adcolonyVC
		/// - adcolony
		/// - flurry
		/// </summary>
		public ArrayList GetSortedVideoRevenueTypes()
		{
			// Each listed type is kept only if settings hold a
			// "VideoRevenueTypes_PriorityScore_<type>" score of zero or more. The kept types are
			// returned from highest to lowest score. With the defaults only the type scored 10.0
			// remains, because the other two score -1.0.
			List<string> allTypes = new List<string>
			{
				"adcolonyVC",
				"adcolony",
				"flurry"
			};
			
			List<KeyValuePair<float, string>> scoredTypes = new List<KeyValuePair<float, string>>();
			foreach (string type in allTypes)
			{
				if
				(
					GameSettings.ContainsKey("VideoRevenueTypes_PriorityScore_" + type)
				)
				{
					float score = GameSettings.GetFloat("VideoRevenueTypes_PriorityScore_" + type);
					if (score >= 0)
					{
						scoredTypes.Add(new KeyValuePair<float, string>(score, type));
					}
				}
			}
			// Sorted ascending by score and then reversed, so the result runs from highest to
			// lowest.
			scoredTypes.Sort(delegate(KeyValuePair<float, string> a, KeyValuePair<float, string> b) { return a.Key.CompareTo(b.Key); });

            ArrayList ret = new ArrayList();
			
			foreach (KeyValuePair<float, string> entry in scoredTypes)
			{
				ret.Add(entry.Value);
			}
			ret.Reverse();
			
			return ret;
		}		
		
		/// <summary>
		/// For now, all supported DL App types are:
		/// - sponsorpay
		/// - chartboost
		/// - flurry
		/// </summary>
		public ArrayList GetSortedDlAppsRevenueTypes()
		{
			// Same ranking as the video types, using "DlAppRevenueTypes_PriorityScore_<type>".
			// With the defaults, the type scored 10.0 comes first and the one scored 5.0 second,
			// and the type scored -1.0 is dropped.
			List<string> allTypes = new List<string>
			{
				"chartboost",
                "flurry",
				"sponsorpay"
			};

			List<KeyValuePair<float, string>> scoredTypes = new List<KeyValuePair<float, string>>();
			foreach (string type in allTypes)
			{
				if
				(
					GameSettings
					.ContainsKey("DlAppRevenueTypes_PriorityScore_" + type)
				)
				{
					float score = GameSettings
						.GetFloat("DlAppRevenueTypes_PriorityScore_" + type);
					if (score >= 0)
					{
						scoredTypes.Add(new KeyValuePair<float, string>(score, type));
					}
				}
			}
			scoredTypes.Sort(delegate(KeyValuePair<float, string> a, KeyValuePair<float, string> b) { return a.Key.CompareTo(b.Key); });

            ArrayList ret = new ArrayList();
			
			foreach (KeyValuePair<float, string> entry in scoredTypes)
			{
				ret.Add(entry.Value);
			}
			ret.Reverse();
			
			return ret;
		}
		
		///FIGHT GAINS SAVING
		
		private ThreadSafeChecker fightGainsDbSavingThreadSafeChecker = new
			ThreadSafeChecker(true);
		
		/// <summary>
		/// Replaces the stored fight gains with this list, written as a JSON array. Null input does
		/// nothing. RemoveFightGains reads the stored list back and deletes the file.
		/// </summary>
		public void RecordFightGains(List<GainLoss> gains)
		{
            debug("RecordFightGains");
			
			if (gains == null)
			{
				return;
			}

            // The guard flag is set when the checker is created. If another fight-gains write is
            // in progress the call returns without writing, and it gives no result to report that.
            lock (fightGainsDbSavingThreadSafeChecker)
            {
                if (!fightGainsDbSavingThreadSafeChecker.isSafe)
				{
					return;
                }

                fightGainsDbSavingThreadSafeChecker.isSafe = false;

                int gainCount = gains.Count;
                ArrayList gainsJson = new ArrayList();
                for (int i = 0; i < gainCount; i++)
                {
					gainsJson.Add(gains[i].ToHashtable());
                }

                string filePath = resourcesPath + "/fightgains.mob";
                Stream stream = File.Open(filePath, FileMode.Create);

                BinaryFormatter formatter = new BinaryFormatter();
                IJsonSerializedObject json_serialized = new JsonSerializedObjectSec();

                json_serialized.Version = 1;
                json_serialized.SerializedObject = jsonParser.EncodeArrayList(gainsJson);

                formatter.Serialize(stream, json_serialized);
                stream.Close();

                fightGainsDbSavingThreadSafeChecker.isSafe = true;
			}
		}
		
		/// <summary>
		/// Does nothing is the fight gains list doesn't exist in db.
		/// </summary>
		/// <returns>
		/// The fight gains list.
		/// </returns>
		public List<GainLoss> RemoveFightGains()
		{
            // Returns the stored fight gains and deletes the file, so each recorded list is handed
            // out once. It returns null when there is no file. If parsing fails it also returns
            // null and leaves the file in place.
            debug("RemoveFightGains");

			List<GainLoss> fightGains = null;
			
			string filePath = resourcesPath + "/fightgains.mob";
			string jsonRes = FileUtils.DeserializeFile(filePath);
			if (jsonRes != null)
			{
				try
				{
					ArrayList gainsJson = jsonParser.DecodeToArrayList(
  					jsonRes);
				      
					int gainsCount = gainsJson.Count;
					fightGains = new List<GainLoss>();
					for (int i = 0; i < gainsCount;
  					i++)
					{
						fightGains.Add(new GainLoss((Hashtable)gainsJson[i]));
					}
					
                    // The file is deleted only after every entry has parsed.
                    File.Delete(filePath);
				}
				catch(System.Exception e)
				{
					debug("RemoveFightGains : Exception : " + e.Message);
				}
			}
			
			return fightGains;
		}
		
        /// <summary>
        /// Signs a request string with HMAC-SHA256, keyed with the ASCII bytes of the stored token,
        /// and returns the 32-byte hash as a 44-character Base64 string. It needs a token already
        /// stored by OnTokenCallResult.
        /// </summary>
        public string GetCallCryptedSignature(string toEncrypt)
        {
            debug("TO ENCRYPT : " + toEncrypt);
            
            string token = (string) GameSettings.Get("token");
            
            debug("Token : " + (token != null ? "***" : "null"));
            
            // ASCIIEncoding turns any non-ASCII character into '?', so both sides must sign the
            // same ASCII text for the signatures to match.
            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] token_bytes = encoding.GetBytes(token);
            HMACSHA256 crypter =
                new HMACSHA256(token_bytes);
            
            byte[] toEncrypt_bytes = encoding.GetBytes(toEncrypt);
            
            byte[] cryptedHashed_bytes = crypter.ComputeHash(toEncrypt_bytes);
            
            string res = Convert.ToBase64String(cryptedHashed_bytes);
            
            debug("Signature : " + res);
            
            return res;
        }

        /// <summary>
        /// All logging in this class goes to the DbManager debug channel with a fixed prefix.
        /// </summary>
        public void debug(string m)
        {
            DebugUtils.Channel(DbManagerActorID).Log(
				"DbManager ######### >" + m);
        }
    }
}
