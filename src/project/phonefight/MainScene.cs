/*
 * Builds and starts the game's main scene on top of the framework Scene class. The overridden
 * init, initModels and initController hooks register the JSON parsers, send the native side its
 * command table, create the model managers and map notification names to command classes. The
 * managers are then reached by name through the typed getters. When the scene dispatches COMPLETE,
 * launchApp runs once: it sizes and centres the fixed portrait layout, adds letterbox bars and
 * hands over to the launch manager. Numbered first-launch analytics steps are sent until the
 * default UI state opens, which sets a per-version preference flag that silences them.
 */
using System.Collections.Generic;
using com.nordevo.fw;
using com.nordevo.fw.unity.model.dto;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.app;
using com.nordevo.project.phonefight.model.assets;
using com.nordevo.project.phonefight.model.audio;
using com.nordevo.project.phonefight.model.battery;
using com.nordevo.project.phonefight.model.launch;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.enc;
using com.nordevo.project.phonefight.model.fights;
using com.nordevo.project.phonefight.model.footer;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.geoloc;
using com.nordevo.project.phonefight.model.hotornot;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.model.lottery;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.model.pushnotif;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.service;
using com.nordevo.project.phonefight.model.settings;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.skills;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.time;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.videocohorts;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.service;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.awakening;
using com.nordevo.project.phonefight.view.ui.letterbox;
using UnityEngine;
using AppLaunchManager = com.nordevo.project.phonefight.model.launch.LaunchManager;

namespace com.nordevo.project.phonefight
{
	/// <summary>
	/// The static Scene property gives typed access to this scene from anywhere, and the static
	/// WIDTH and HEIGHT hold the design resolution that launchApp picks.
	/// </summary>
	public class MainScene : Scene
	{
		/// <summary>
		/// One provider instance kept for the scene's lifetime and returned by
		/// getRemoteActionsInfoProvider, so every caller of that hook shares it.
		/// </summary>
		private RemoteActionInfoProvider raInfoProvider = new RemoteActionInfoProvider();

		/// <summary>
		/// Registry keys for the three parsers created in init; of these, the JsonParser property
		/// hands out only the OptiMix one.
		/// </summary>
		private const string ID_JSON_PARSER_PROCURIOS = "MmJsonParserProcurios";
		private const string ID_FAST_JSON_PARSER = "MmFastJsonParser";
		private const string ID_JSON_OPTI_MIX_PARSER = "MmJsonOptiMixParser";

		/// <summary>
		/// Design-space size in pixels, set by launchApp to 640x960, or to 320x480 when
		/// Config.ShouldPromptHdAssets is false; both stay 0 until launchApp has run, so code that
		/// divides by them must not run earlier.
		/// </summary>
		public static int WIDTH, HEIGHT;
		
		/// <summary>
		/// Backing value for DebugFacebookFlow, honoured only when Config.Env is "dev".
		/// </summary>
		private bool debugFacebookFlow = false;

		#region Constructors

		public MainScene (BasicMain mainMonoBehavior) : base (mainMonoBehavior)
		{
		}
		
		public MainScene (BasicMain mainMonoBehavior, string sceneID) : base (mainMonoBehavior, sceneID)
		{
		}

		public MainScene (BasicMain mainMonoBehavior, int frameRate) : base (mainMonoBehavior, frameRate)
		{
		}

		public MainScene (BasicMain mainMonoBehavior, int frameRate, string sceneID) : base (mainMonoBehavior,
		                                                                                     frameRate, sceneID)
		{
		}

		#endregion

		#region Getters and setters

		/// <summary>
		/// Returns the framework's DefaultScene cast with as, so the result is null when the
		/// default scene is some other Scene type.
		/// </summary>
		public static MainScene Scene {
			get { return DefaultScene as MainScene; }
		}

		/// <summary>
		/// Both accessors check Config.Env == "dev". Outside dev the getter reports false and the
		/// setter stores false whatever it is given, so setting true in another environment and
		/// reading it back still yields false. The value decides whether the fake replies for the
		/// Fb call types below are produced.
		/// </summary>
		public bool DebugFacebookFlow {
			get { return Config.Env == "dev" ? debugFacebookFlow : false; }
			set { debugFacebookFlow = Config.Env == "dev" ? value : false; }
		}

		/// <summary>
		/// Supplies canned native replies for a bridge call type, as a list of JsonNotif built from
		/// fixed JSON strings. GetGeoloc, DownloadApp, WatchVideo, BuyInAppPurchaseProduct and
		/// NavigateToUrl always get a reply. FbTryLogin, FbGetUserData and FbPublishNewsFeed get
		/// one only while DebugFacebookFlow is true. Any other type, and the Fb types outside dev
		/// debug mode, return null.
		/// </summary>
		public override List<JsonNotif> GetFakeNativeBridgeJsonNotifForType(string sType)
		{
			List<JsonNotif> res = null;
			// A single onGeolocResult success with fixed coordinates and an authorized status.
			if (sType == "GetGeoloc") {
				
				res = new List<JsonNotif> ();
				
				string recStr = "{\"success\":true, \"result\":{\"lat\":\"48.85819321\", \"lng\":\"2.37262994\", \"authStatus\":\"kCLAuthorizationStatusAuthorized\"}}";
				res.Add (new JsonNotif("onGeolocResult", false, recStr));
				
			}
			else if (sType == "FbTryLogin"){
				// Two replies in this order: a valid session check and then a sample user-data
				// payload, so listeners see onFbSessionChecked before onFbUserData.
				if(DebugFacebookFlow){
					res = new List<JsonNotif> ();
					string recStr1 = "{\"success\":true,\"result\":{\"sessionIsValid\":true}}";
                    res.Add(new JsonNotif("onFbSessionChecked", false, recStr1));
					
					string recStr2 = "{\"success\":true,\"result\":{\"username\":\"jane.sample\",\"first_name\":\"Jane\",\"id\":\"100000000000001\",\"name\":\"Jane Sample\",\"gender\":\"male\",\"friends\":[{\"uid\":100000000000002,\"name\":\"Jean Valjean\",\"is_app_user\":true},{\"uid\":100000000000003,\"name\":\"John Example\"}],\"last_name\":\"Sample\",\"birthday\":\"01/01/1977\",\"email\":\"jane.sample@mail.example\",\"locale\":\"fr_FR\",\"location\":{\"id\":\"110774245616525\",\"name\":\"Paris, France\"}}}";
					res.Add (new JsonNotif("onFbUserData", false, recStr2));
				}
			}
			else if (sType == "FbGetUserData"){
				// Replies with success false, so in debug mode a user-data fetch always comes back
				// failed.
				if(DebugFacebookFlow){
					res = new List<JsonNotif> ();
					string recStr1 = "{\"success\":false}";
					res.Add (new JsonNotif("onFbUserData", false, recStr1));
				}
			}
			else if(sType == "FbPublishNewsFeed"){
				if(DebugFacebookFlow){
					res = new List<JsonNotif> ();
					string recStr1 = "{\"success\":true}";
					res.Add (new JsonNotif("onFbFriendPublishNewsFeed", false, recStr1));
				}
			}
            else if (sType == "DownloadApp") {
                res = new List<JsonNotif>();

                string recStr = "{\"success\":false, \"result\":{\"id\":\"INT_ERR_ID__APPS_OFFER_PROMPTED\", \"code\":-1}}";
                res.Add(new JsonNotif("onRevenueActionResult", false, recStr));
            }
            else if (sType == "WatchVideo")
            {
                res = new List<JsonNotif>();

                string recStr = "{\"success\":true, \"result\":{}}";
                res.Add(new JsonNotif("onRevenueActionResult", false, recStr));
            }
            else if (sType == "BuyInAppPurchaseProduct")
            {
                res = new List<JsonNotif>();

                string recStr = "{\"success\":true, \"result\":{}}";
                res.Add(new JsonNotif("onRevenueActionResult", false, recStr));
            }
            else if (sType == "NavigateToUrl"){
                res = new List<JsonNotif> ();

				string s = "{\"errId\":\"INT_ERR_ID__WEBVIEW_CONTENT_UNAVAILABLE\"}";
                JsonNotif errn = new JsonNotif("NTF_CMD_PROCESS_ERROR_FROM_NATIVE", false, s);

                res.Add(errn);
            }

			return res;
		}

		/// <summary>
		/// Each getter below fetches a model registered with the scene under a string key and casts
		/// it with as, so a model of another type comes back as null rather than throwing. The key
		/// here must match the one the model is registered under.
		/// </summary>
		public DbSynchroManager DbSynchroManager {
			get { return GetModel ("DbSynchroManagerManager") as DbSynchroManager; }
		}

		public DbManager DbManager {
			get { return GetModel ("DbManager") as DbManager; }
		}
		
		public GenericServerCallsManager GenericServerCallsManager {
			get { return GetModel ("GenericServerCallsManager") as GenericServerCallsManager; }
		}
		
		public AssetsManagerMediator AssetsManagerMediator {
			get { return GetModel ("AssetsManagerMediator") as AssetsManagerMediator; }
		}
		
		public TimeManager TimeManager {
			get { return GetModel ("TimeManager") as TimeManager; }
		}
		
		public PushNotifManager PushNotifManager {
			get { return GetModel ("PushNotifManager") as PushNotifManager; }
		}
		
		public GeolocManager GeolocManager {
			get { return GetModel ("GeolocManager") as GeolocManager; }
		}

		public PurchaseManager PurchaseManager {
			get { return GetModel ("PurchaseManager") as PurchaseManager; }
		}
		
		public MobiManager MobiManager {
			get { return GetModel ("MobiManager") as MobiManager; }
		}

		public UserModel UserModel {
			get { return GetModel ("UserModel") as UserModel; }
		}

		public FightsManager FightsManager {
			get { return GetModel ("FightsManager") as FightsManager; }
		}

        public CareActionsManager CareActionsManager
        {
			get { return GetModel ("CareActionsManager") as CareActionsManager; }
		}

        public SkillsManager SkillsManager
        {
			get { return GetModel ("SkillsManager") as SkillsManager; }
		}

        public GainsFieldManager GainsFieldManager
        {
			get { return GetModel ("GainsFieldManager") as GainsFieldManager; }
		}

        public ItemsManager ItemsManager
        {
			get { return GetModel ("ItemsManager") as ItemsManager; }
		}

        public SkinManager SkinManager
        {
			get { return GetModel ("SkinManager") as SkinManager; }
		}

        public ShopManager ShopManager
        {
			get { return GetModel ("ShopManager") as ShopManager; }
		}

        public MissionsManager MissionsManager
        {
			get { return GetModel ("MissionsManager") as MissionsManager; }
		}

        public BatteryManager BatteryManager
        {
			get { return GetModel ("BatteryManager") as BatteryManager; }
		}

        public HotOrNotManager HotOrNotManager
        {
			get { return GetModel ("HotOrNotManager") as HotOrNotManager; }
		}

        public BundleVersionManager BundleVersionManager
        {
			get { return GetModel ("BundleVersionManager") as BundleVersionManager; }
		}

        public AssiduityManager AssiduityManager
        {
            get { return GetModel("AssiduityManager") as AssiduityManager; }
		}

        public VideoCohortsManager VideoCohortsManager
        {
            get { return GetModel("VideoCohortsManager") as VideoCohortsManager; }
		}

        public LotteryManager LotteryManager
        {
            get { return GetModel("LotteryManager") as LotteryManager; }
		}

        public FooterManager FooterManager
        {
            get { return GetModel("FooterManager") as FooterManager; }
        }

        public SettingsManager SettingsManager
        {
            get { return GetModel("SettingsManager") as SettingsManager; }
        }

        public AudioManagerMediator AudioManagerMediator
        {
            get { return GetModel("AudioManagerMediator") as AudioManagerMediator; }
        }

        public AppLaunchManager LaunchManager
        {
            get { return GetModel("LaunchManager") as AppLaunchManager; }
        }

		/// <summary>
		/// Looks up the parser registered in init under ID_JSON_OPTI_MIX_PARSER from
		/// StringToObjectFactory on each access.
		/// </summary>
		public IStringToObject JsonParser
		{
			get { return StringToObjectFactory.GetParser(ID_JSON_OPTI_MIX_PARSER); }
		}

		#endregion

		#region methods
		
		/// <summary>
		/// Runs its first steps before base.init, so the compressed key setting, the COMPLETE
		/// listener and the three named parsers are already in place while the base scene
		/// initialises. The background colour, the string evaluator and ErrorsConf are set up after
		/// it.
		/// </summary>
		protected override void init (BasicMain mainMonoBehavior, int frameRate, string sceneID)
		{
			SimpleJsonAsyncCall.AddCompressedJsonKeyIn("query");

			// launchApp removes this listener itself, so the launch sequence runs on the first
			// COMPLETE only.
			AddNotifListener (Notif.COMPLETE, launchApp);
			
			StringToObjectFactory.CreateParser(ID_JSON_PARSER_PROCURIOS, typeof(StringToObjectJsonProcurios));
			StringToObjectFactory.CreateParser(ID_FAST_JSON_PARSER, typeof(StringToObjectFastJson));
			StringToObjectFactory.CreateParser(ID_JSON_OPTI_MIX_PARSER, typeof(StringToObjectJsonOptiMix));
			
			base.init (mainMonoBehavior, frameRate, sceneID);
			
			BackgroundColor = ColorEnum.BACKGROUND;
			stringRuntimeEvaluator = new MobiStringEvaluator();
			
			ErrorsConf.Init();
		}

		/// <summary>
		/// Creates the model managers in a fixed order once the base models and the native command
		/// table exist, then initialises some of them. The new instances are not kept here; the
		/// getters reach them only through GetModel. Each Init, Launch or GetItems call below
		/// therefore depends on its manager having been created earlier in this method. Numbered
		/// SendAnalyticsFirstLaunch steps mark progress and are sent only during a version's first
		/// launch.
		/// </summary>
		protected override void initModels ()
		{			
			base.initModels();
			
			// Sent before any manager is constructed, so the command table is in place before the
			// managers below exist.
			initNativeFrontController();
			
			SendAnalyticsFirstLaunch("001NativeCtrlerCreate");
			
			new DbManager(SceneID);
			SendAnalyticsFirstLaunch("002DbManagerCreate");
			new GenericServerCallsManager(SceneID);
			new DbSynchroManager(SceneID);
			SendAnalyticsFirstLaunch("003DbSynchroCreate");
			new TimeManager(SceneID);
			SendAnalyticsFirstLaunch("004TimeCreate");
			new SettingsManager(SceneID);
			SendAnalyticsFirstLaunch("005SettingsCreate");
			new PushNotifManager(SceneID);
			SendAnalyticsFirstLaunch("006PnCreate");
			new GeolocManager(SceneID);
			SendAnalyticsFirstLaunch("007GeoLocCreate");
			new BatteryManager(SceneID);
			SendAnalyticsFirstLaunch("008BatteryCreate");

            new PurchaseManager(SceneID);
            SendAnalyticsFirstLaunch("009PurchaseCreate");

			new FightsManager(SceneID);
            SendAnalyticsFirstLaunch("010FightsCreate");
			// HotOrNotManager, like the two mediators further down, is created without an
			// analytics step of its own.
			new HotOrNotManager(SceneID);
			
			new CareActionsManager(SceneID);
            SendAnalyticsFirstLaunch("011CareCreate");

			new SkillsManager(SceneID);
            SendAnalyticsFirstLaunch("012SkillsCreate");
			
			new GainsFieldManager(SceneID);
            SendAnalyticsFirstLaunch("013GainsCreate");
			
			new ShopManager(SceneID);
            SendAnalyticsFirstLaunch("014ShopCreate");

            new ItemsManager(SceneID);
            SendAnalyticsFirstLaunch("015ItemsCreate");

            new SkinManager(SceneID);
            SendAnalyticsFirstLaunch("016SkinCreate");

            new MissionsManager(SceneID);
            SendAnalyticsFirstLaunch("017MissionsCreate");

            new BundleVersionManager(SceneID);
            SendAnalyticsFirstLaunch("018BundleCreate");

            new AssiduityManager(SceneID);
            SendAnalyticsFirstLaunch("019AssiduityCreate");

            new VideoCohortsManager(SceneID);
            SendAnalyticsFirstLaunch("020VideoCohortsCreate");

            new LotteryManager(SceneID);
            SendAnalyticsFirstLaunch("021LotteryCreate");

            new FooterManager(SceneID);
            SendAnalyticsFirstLaunch("022FooterCreate");
			
			new MobiManager(SceneID);
            SendAnalyticsFirstLaunch("023MobiCreate");

			new UserModel(SceneID);
            SendAnalyticsFirstLaunch("024UserCreate");
			
			new AssetsManagerMediator(SceneID);
            new AudioManagerMediator(SceneID);
			new AppLaunchManager(SceneID);
            SendAnalyticsFirstLaunch("025LaunchCreate");

            // Initialisation starts only after every manager exists, because these calls go
            // through the name-based getters.
            AssiduityManager.Launch();
            SendAnalyticsFirstLaunch("026AssiduityInit");
			BundleVersionManager.Init();
            SendAnalyticsFirstLaunch("027BundleInit");

            VideoCohortsManager.Launch();
            SendAnalyticsFirstLaunch("028VideoCohortsInit");

			ShopManager.GetItems(ShopManager.Filter.None);
            SendAnalyticsFirstLaunch("029ShopInit");

			DbSynchroManager.Init();
            SendAnalyticsFirstLaunch("030DbSynchroInit");
			CareActionsManager.GetAllCareActionsDto();
            SendAnalyticsFirstLaunch("031CareInit");
			PushNotifManager.Init();
			
			SendAnalyticsFirstLaunch("032PnInit");
			
			// When DbManager's state saver raises onMobiStoryRecovery, the scene moves to the
			// awakening state; see onMobiStoryRecovery.
			DbManager.MobiStateSaver.AddNotifListener("onMobiStoryRecovery", onMobiStoryRecovery);
			
			// Comes last because it reads DbManager.GetSmartURL and MobiManager.Dto, and both
			// managers are created above.
			initCrashReporting();
		}

        protected override EncKHelper getEncKHelper()
        {
            return new MMEncKHelper();
        }

        /// <summary>
        /// The server call endpoint comes from the ServerCallsUri config variable. PingUri below is
        /// also the base of the crash-report fallback URL.
        /// </summary>
        public override string getServerCallsUri()
        {
            return Config.GetVar("ServerCallsUri");
        }

        public override string getPingUri()
        {
            return Config.GetVar("PingUri");
        }

		protected override BasicRemoteActionInformationsProvider getRemoteActionsInfoProvider()
		{
			return raInfoProvider;
		}

		/// <summary>
		/// Builds one addCommands message that pairs each native command name with its event name,
		/// tags it with this scene's SceneID and sends it in a single NativeBridge call. The JSON
		/// is assembled by hand, so any added entry must keep the quoting and commas intact, and
		/// the last entry closes the array with ]. Event names such as FbTryLogin, DownloadApp or
		/// NavigateToUrl are the same type strings that GetFakeNativeBridgeJsonNotifForType
		/// answers.
		/// </summary>
		private void initNativeFrontController() {
            var mapping = "{\"type\":\"addCommands\"" +
                ",\"param\":{" +
                    "\t\"commands\":[\t" +
                    "{\"command\":\"CmdGeolocMe\", \"event\":\"GetGeoloc\"}," +
                    "{\"command\":\"CmdListenToBattery\", \"event\":\"ListenToBattery\"}," +
                    "{\"command\":\"CmdGetDeviceInfo\", \"event\":\"GetDeviceInfo\"}," +
                    "{\"command\":\"CmdGetLaunchPushNotif\", \"event\":\"GetLaunchPushNotif\"}," +
                    "{\"command\":\"CmdScheduleNotif\", \"event\":\"ScheduleNotif\"}," +
                    "{\"command\":\"CmdCancelNotif\", \"event\":\"CancelNotif\"}," +
                    "{\"command\":\"CmdCancelAllNotif\", \"event\":\"CancelAllNotif\"}," +
                    "{\"command\":\"CmdGetPushNotifStatus\", \"event\":\"GetPushNotifStatus\"}," +
                    "{\"command\":\"CmdFbCheckSession\", \"event\":\"FbCheckSession\"}," +
                    "{\"command\":\"CmdFbTryLogin\", \"event\":\"FbTryLogin\"}," +
                    "{\"command\":\"CmdFbLogout\", \"event\":\"FbLogout\"}," +
                    "{\"command\":\"CmdFbGetUserData\", \"event\":\"FbGetUserData\"}," +
                    "{\"command\":\"CmdFbSendRequestToFiends\", \"event\":\"FbSendRequestToFiends\"}," +
                    "{\"command\":\"CmdFbPublishAction\", \"event\":\"FbPublishAction\"}," +
                    "{\"command\":\"CmdFbPublishNewsFeed\", \"event\":\"FbPublishNewsFeed\"}," +
                    "{\"command\":\"CmdFbTryLoginPublish\", \"event\":\"FbTryLoginPublish\"}," +
                    "{\"command\":\"CmdInitGooglePlusAction\", \"event\":\"InitGooglePlusAction\"}," +
                    "{\"command\":\"CmdEnableIdleTimer\", \"event\":\"EnableIdleTimer\"}," +
                    "{\"command\":\"CmdDisableIdleTimer\", \"event\":\"DisableIdleTimer\"}," +
                    "{\"command\":\"CmdRateApp\", \"event\":\"RateApp\"}," +
                    "{\"command\":\"CmdGoToDownloadFromAppStore\", \"event\":\"GoToDownloadFromAppStore\"}," +
                    "{\"command\":\"CmdAudioSetBgVolume\", \"event\":\"AudioSetBgVolume\"}," +
                    "{\"command\":\"CmdAudioPlayBg\", \"event\":\"AudioPlayBg\"}," +
                    "{\"command\":\"CmdAudioStopBg\", \"event\":\"AudioStopBg\"}," +
                    "{\"command\":\"CmdAudioLoadFx\", \"event\":\"AudioLoadFx\"}," +
                    "{\"command\":\"CmdAudioReleaseFx\", \"event\":\"AudioReleaseFx\"}," +
                    "{\"command\":\"CmdAudioPlayFx\", \"event\":\"AudioPlayFx\"}," +
                    "{\"command\":\"CmdShowAdBanner\", \"event\":\"ShowAdBanner\"}," +
                    "{\"command\":\"CmdHideAdBanner\", \"event\":\"HideAdBanner\"}," +
                    "{\"command\":\"CmdHideNativeLoader\", \"event\":\"HideNativeLoader\"}," +
                    "{\"command\":\"CmdShowNativeLoader\", \"event\":\"ShowNativeLoader\"}," +
                    "{\"command\":\"CmdAskApnsToken\", \"event\":\"AskApnsToken\"}," +
                    "{\"command\":\"CmdNavigateToUrl\", \"event\":\"NavigateToUrl\"}," +
                    "{\"command\":\"CmdCloseWebView\", \"event\":\"CloseWebView\"}," +
                    "{\"command\":\"CmdReloadWebViewHistory\", \"event\":\"ReloadWebViewHistory\"}," +
                    "{\"command\":\"CmdSendEmail\", \"event\":\"SendEmail\"}," +
                    "{\"command\":\"CmdPreventICloudBackUp\", \"event\":\"PreventICloudBackUp\"}," +
                    "{\"command\":\"CmdSendStatTag\", \"event\":\"SendStatTag\"}," +
                    "{\"command\":\"CmdSetGlk\", \"event\":\"SetGlk\"}," +
                    "{\"command\":\"CmdCrashReportSetParams\", \"event\":\"CrashReportSetParams\"}," +
                    "{\"command\":\"CmdShowInterstitial\", \"event\":\"ShowInterstitial\"}," +
                    "{\"command\":\"CmdBuyInAppPurchaseProduct\", \"event\":\"BuyInAppPurchaseProduct\"}," +
                    "{\"command\":\"CmdDownloadApp\", \"event\":\"DownloadApp\"}," +
                    "{\"command\":\"CmdWatchVideo\", \"event\":\"WatchVideo\"}]," +
                    "\"scene\":\"" + SceneID + "\"}}";

			NativeBridge.CallNative (mapping);
		}

		/// <summary>
		/// Registers which command class handles each notification name. Several names share one
		/// class. All fourteen NTF_CMD_TUTO_* names go to tuto.CmdTuto, and the six
		/// mobiDistantActionNotif* names go to mobi.CmdMobiDistantAction, so those classes receive
		/// more than one notification name.
		/// </summary>
		protected override void initController ()
		{
			base.initController ();
			
			// x commandes JSON provenant de l'exterieur x
			frontController.CommandsFullQualifiedClassNamesPrefix = "com.nordevo.project.phonefight.controller.command.";
			// Class names below are written relative to the prefix set just above, so
			// "states.CmdBack" names a class under the command.states namespace.
			frontController.AddCommandClass("NTF_CMD_PROCESS_ERROR", "CmdProcessError");
			
            frontController.AddCommandClass("NTF_CMD_PROCESS_ERROR_FROM_NATIVE", "CmdProcessErrorFromNative");
            frontController.AddCommandClass("NTF_CMD_PROCESS_JSON_ACTION", "jsonactions.CmdJsonAction");
            frontController.AddCommandClass("jsonActionSetState", "jsonactions.CmdJsonActionSetState");
            frontController.AddCommandClass("jsonActionMobiDistant", "jsonactions.CmdJsonActionMobiDistantAction");
            frontController.AddCommandClass("jsonActionGenericServerCall", "jsonactions.CmdJsonActionGenericServerCall");
			frontController.AddCommandClass("processCareAction", "care.CmdJsonProcessCareAction");
			
			frontController.AddCommandClass("purchaseShopItem", "purchase.CmdJsonPurchaseShopItem");
			frontController.AddCommandClass("purchaseHelper", "purchase.CmdJsonPurchaseHelper");
			frontController.AddCommandClass("jsonActionRateApp", "user.CmdRateApp");
            frontController.AddCommandClass("jsonActionGoToDownloadFromAppStore", "user.CmdGoToDownloadFromAppStore");
            frontController.AddCommandClass("jsonActionLikeOnFacebook", "user.CmdFbLike");
			
			frontController.AddCommandClass("NTF_CMD_CHECK_MISSION_PROGRESS", "CmdCheckMissionsProgress");
			
            frontController.AddCommandClass("ON_SERVER_CALL_INJECTION", "service.CmdCallInjectToken");
			frontController.AddCommandClass("NTF_CMD_CALL_REMOTE_ACTION", "service.CmdCall");

            frontController.AddCommandClass("analyticsInjectSystematicEventParams", "stats.CmdInjectAnalyticsEventParams");

			frontController.AddCommandClass ("NTF_SEND_ANALYTICS_ITEM_DETAILS", "stats.CmdSendAnalyticsItemDetails");
			frontController.AddCommandClass ("NTF_SEND_ANALYTICS_USE_CURRENCIES", "stats.CmdSendAnalyticsUseCurrencies");
			frontController.AddCommandClass ("NTF_SEND_ANALYTICS_TRY_LAUNCH_FIGHT", "stats.CmdSendAnalyticsTryLaunchFight");
			frontController.AddCommandClass ("NTF_SEND_ANALYTICS_INIT_PREV_VERSIONS_USERS", "stats.CmdInitStatsForPreviousVersionsUsers");
			
			frontController.AddCommandClass("NTF_CMD_SET_STATE", "states.CmdSetState");
            frontController.AddCommandClass("NTF_CMD_SET_PREVIOUS_STATE", "states.CmdSetPreviousState");
			frontController.AddCommandClass("NTF_CMD_LOCK_VIEW_FOR_ACTION_ID", "states.CmdLockViewWithLoader");
			frontController.AddCommandClass("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", "states.CmdLockViewWithLoader");
			frontController.AddCommandClass("NTF_CMD_BACK", "states.CmdBack");
			// The native back button and NTF_CMD_BACK share states.CmdBack, so both take the same
			// back path.
			frontController.AddCommandClass("onAndroidBackBtnPressed", "states.CmdBack");
			
			frontController.AddCommandClass("NTF_CMD_SMART_FACE", "smartdata.CmdSmartFace");
			
			frontController.AddCommandClass("mobiDistantActionNotifFight", "mobi.CmdMobiDistantAction");
			frontController.AddCommandClass("mobiDistantActionNotifGiftSurprise", "mobi.CmdMobiDistantAction");
			frontController.AddCommandClass("mobiDistantActionNotifGiftEnergy", "mobi.CmdMobiDistantAction");
			frontController.AddCommandClass("mobiDistantActionNotifMessage", "mobi.CmdMobiDistantAction");
			frontController.AddCommandClass("mobiDistantActionNotifVisit", "mobi.CmdMobiDistantAction");
			frontController.AddCommandClass("mobiDistantActionNotifServerAction", "mobi.CmdMobiDistantAction");
			frontController.AddCommandClass("collectGains", "gainloss.CmdCollectGains");
			
			frontController.AddCommandClass("genericservercallactionnotif_call", "service.CmdGenericServerCall");

			frontController.AddCommandClass("popup_mesage_notif_popup", "CmdPopupMessage");

			// lifecycle commands
			frontController.AddCommandClass("onAppDidBecomeActive", "lifecycle.CmdAppDidBecomeActive");
			frontController.AddCommandClass("onAppDidEnterBackground", "lifecycle.CmdAppDidEnterBackground");
			frontController.AddCommandClass("onAppDidReceiveMemWarning", "lifecycle.CmdAppDidReceiveMemWarning");
			frontController.AddCommandClass("onAppWillEnterForeground", "lifecycle.CmdAppWillEnterForeground");
			frontController.AddCommandClass("onAppWillResignActive", "lifecycle.CmdAppWillResignActive");
			frontController.AddCommandClass("onAppWillTerminate", "lifecycle.CmdAppWillTerminate");
			frontController.AddCommandClass("setBundleVersion", "lifecycle.CmdAppSetBundleVersion");
			frontController.AddCommandClass("mobimasterQuit", "lifecycle.CmdAppQuit");
			frontController.AddCommandClass("appResetAllAndQuit", "lifecycle.CmdAppResetAllAndQuit");
			
			// pushnotif
			frontController.AddCommandClass("NTF_CMD_SCHEDULE_PUSH_NOTIF_CARE_BONUS", "pushnotif.CmdSchedulePushNotifCareBonus");
			frontController.AddCommandClass("NTF_CMD_SCHEDULE_PUSH_NOTIF_NRJ_RECOVERY", "pushnotif.CmdSchedulePushNotifNrjRecovery");
			frontController.AddCommandClass("NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_BG", "pushnotif.CmdSchedulePushNotifSkinLab");
			frontController.AddCommandClass("NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_EYE", "pushnotif.CmdSchedulePushNotifSkinLab");
			frontController.AddCommandClass("NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_HAIR", "pushnotif.CmdSchedulePushNotifSkinLab");
			frontController.AddCommandClass("NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_MOUTH", "pushnotif.CmdSchedulePushNotifSkinLab");
			frontController.AddCommandClass("NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_NOSE", "pushnotif.CmdSchedulePushNotifSkinLab");
			frontController.AddCommandClass("NTF_CMD_SCHEDULE_PUSH_NOTIF_BACK_IN_GAME", "pushnotif.CmdSchedulePushNotifBackInGame");
			frontController.AddCommandClass("NTF_CMD_SCHEDULE_PUSH_NOTIF_BACK_IN_GAME_TUTO", "pushnotif.CmdSchedulePushNotifBackInGameTuto");
			frontController.AddCommandClass("NTF_CMD_SCHEDULE_PUSH_NOTIF_AWAKENING", "pushnotif.CmdSchedulePushNotifAwakening");
			frontController.AddCommandClass("NTF_CMD_SCHEDULE_PUSH_NOTIF_DAILY_REWARD", "pushnotif.CmdSchedulePushNotifDailyReward");
			
			// Handlers for incoming push notifications, keyed by the ppn* names. The five skin-lab
			// kinds all go to CmdProcessPushNotifSkinLab, just as the five skin-lab scheduling
			// names above share CmdSchedulePushNotifSkinLab.
			frontController.AddCommandClass("ppnCareBonus", "pushnotif.process.CmdProcessPushNotifCareBonus");
			frontController.AddCommandClass("ppnNrjRecovery", "pushnotif.process.CmdProcessPushNotifNrjRecovery");
			frontController.AddCommandClass("ppnSkinLabBg", "pushnotif.process.CmdProcessPushNotifSkinLab");
			frontController.AddCommandClass("ppnSkinLabEye", "pushnotif.process.CmdProcessPushNotifSkinLab");
			frontController.AddCommandClass("ppnSkinLabHair", "pushnotif.process.CmdProcessPushNotifSkinLab");
			frontController.AddCommandClass("ppnSkinLabMouth", "pushnotif.process.CmdProcessPushNotifSkinLab");
			frontController.AddCommandClass("ppnSkinLabNose", "pushnotif.process.CmdProcessPushNotifSkinLab");
			frontController.AddCommandClass("ppnBackInGame", "pushnotif.process.CmdProcessPushNotifBackInGame");
			frontController.AddCommandClass("ppnBackInGameRwd", "pushnotif.process.CmdProcessPushNotifBackInGameReward");
			frontController.AddCommandClass("ppnBackInGameTuto", "pushnotif.process.CmdProcessPushNotifBackInGameTuto");
			frontController.AddCommandClass("ppnAwakening", "pushnotif.process.CmdProcessPushNotifAwakening");
			frontController.AddCommandClass("ppnDailyReward", "pushnotif.process.CmdProcessPushNotifDailyReward");
			
			frontController.AddCommandClass("NTF_CMD_PURCHASE_SUCCESS", "purchase.CmdPurchaseSuccess");
			frontController.AddCommandClass("NTF_CMD_GET_PURCHASABLE_WITH_STRING_DESC", "purchase.CmdGetPurchasableWithStringDesc");
			frontController.AddCommandClass("NTF_CMD_GET_PURCHASABLE_STRING_DESC", "purchase.CmdGetPurchasableStringDesc");
			frontController.AddCommandClass("NTF_CMD_ON_INAPP_PURCHASED", "purchase.CmdOnInAppPurchased");
			frontController.AddCommandClass("ON_ITEM_OWNED", "item.CmdOnItemOwned");
            frontController.AddCommandClass("onFightWonCollected", "fight.CmdOnFightWon");

			frontController.AddCommandClass ("NTF_CMD_FB_TRY_LOGIN", "user.CmdFbTryLogin");
			frontController.AddCommandClass ("NTF_CMD_FB_ON_USER_DENY_LOGIN", "user.CmdFbOnUserDenyLogin");
			frontController.AddCommandClass ("NTF_CMD_FB_SHARE_FIGHT", "user.CmdFbShareFight");
			frontController.AddCommandClass ("NTF_CMD_FB_SHARE_STATUS", "user.CmdFbShareStatus");
			
			// The five NTF_CMD_GOOGLE_* commands are registered only when
			// Config.IsGooglePlusActivated is true; otherwise those notification names get no
			// command here.
			if (Config.IsGooglePlusActivated) {
				frontController.AddCommandClass ("NTF_CMD_GOOGLE_OPEN_LEADERBOARD", "user.CmdGoogleOpenLeaderboard");
				frontController.AddCommandClass ("NTF_CMD_GOOGLE_OPEN_ACHIEVEMENTS", "user.CmdGoogleOpenAchievements");
				frontController.AddCommandClass ("NTF_CMD_GOOGLE_LOGIN_LOGOUT", "user.CmdGoogleLoginLogout");
				frontController.AddCommandClass ("NTF_CMD_GOOGLE_ON_END_LEVEL_UP", "user.CmdGoogleOnEndLevelUp");
				frontController.AddCommandClass ("NTF_CMD_GOOGLE_SET_LEADERBOARD_SCORE", "user.CmdGoogleSetLeaderboardScore");
			}
			
			frontController.AddCommandClass("NTF_CMD_FILL_INPUT_MOBI_STATUS", "input.CmdFillInputMobiStatus");
			frontController.AddCommandClass("NTF_CMD_FILL_INPUT_MOBI_NAME", "input.CmdFillInputMobiName");
			frontController.AddCommandClass("NTF_CMD_CHANGE_MOBI_STATUS", "mobi.CmdChangeMobiStatus");
			frontController.AddCommandClass("NTF_CMD_CHANGE_MOBI_NAME", "mobi.CmdChangeMobiName");
			frontController.AddCommandClass("NTF_CMD_START_INPUT_MOBI_NAME", "input.CmdStartInputMobiName");
			frontController.AddCommandClass("NTF_CMD_FILL_INPUT_MIL_CMD", "input.CmdFillInputMilCmd");
			frontController.AddCommandClass("NTF_CMD_EXECUTE_MIL_CMD", "mil.CmdMilExecute");
			
			frontController.AddCommandClass ("setApnsUserInGameAnswer", "user.CmdSetApnsUserInGameAnswer");
			frontController.AddCommandClass ("startGeoloc", "user.CmdStartGeoloc");
			
			frontController.AddCommandClass ("setDownloadNewAppUserInGameAnswer", "lifecycle.CmdSetDownloadNewAppUserInGameAnswer");

			frontController.AddCommandClass("NTF_CMD_COMPLETE_SMARTFACE_LIST", "smartdata.CmdCompleteSmartFaceList");
			frontController.AddCommandClass("NTF_CMD_TRY_SWITCH_SETTING", "settings.CmdSwitchSetting");
			frontController.AddCommandClass("NTF_CMD_LOCK_LOCKABLE_UIS", "CmdLockLockableUIs");
			
			frontController.AddCommandClass("handleUrl", "ext.CmdHandleUrl");
			frontController.AddCommandClass("navToUrl", "ext.CmdNavigateToUrl");
			frontController.AddCommandClass("NTF_CMD_CLOSE_WEBVIEW", "ext.CmdCloseWebview");
			frontController.AddCommandClass("reloadWebviewHistory", "ext.CmdReloadWebviewHistory");
			frontController.AddCommandClass("NTF_CMD_MAILTO", "ext.CmdMailTo");
			frontController.AddCommandClass("NTF_CMD_MAILTO_MIL", "ext.CmdMailToMIL");
            frontController.AddCommandClass("closeLeaderBoard", "ext.CmdJsonCloseLeaderBoard");
            frontController.AddCommandClass("closeStatistiqueMobi", "ext.CmdJsonCloseStatistiqueMobi");
            frontController.AddCommandClass("closeFaq", "ext.CmdJsonCloseFaq");
			
			frontController.AddCommandClass("NTF_CMD_TUTO_CLEAR","tuto.CmdTuto");
			frontController.AddCommandClass("NTF_CMD_TUTO_ADD", "tuto.CmdTuto");
			frontController.AddCommandClass("NTF_CMD_TUTO_REMOVE", "tuto.CmdTuto");
			frontController.AddCommandClass("NTF_CMD_TUTO_REPLACE", "tuto.CmdTuto");
			frontController.AddCommandClass("NTF_CMD_TUTO_UPDATE", "tuto.CmdTuto");
			frontController.AddCommandClass("NTF_CMD_TUTO_COVER", "tuto.CmdTuto");
			frontController.AddCommandClass("NTF_CMD_TUTO_UNCOVER", "tuto.CmdTuto");
			frontController.AddCommandClass("NTF_CMD_TUTO_LOCK_TOPBAR", "tuto.CmdTuto");
			frontController.AddCommandClass("NTF_CMD_TUTO_UNLOCK_TOPBAR", "tuto.CmdTuto");
			frontController.AddCommandClass("NTF_CMD_TUTO_LOCK_TOPBAR_ICONS", "tuto.CmdTuto");
			frontController.AddCommandClass("NTF_CMD_TUTO_UNLOCK_TOPBAR_ICONS", "tuto.CmdTuto");
			frontController.AddCommandClass("NTF_CMD_TUTO_UPDATE_TOPBAR", "tuto.CmdTuto");
			frontController.AddCommandClass("NTF_CMD_TUTO_LOCK_FOOTER", "tuto.CmdTuto");
			frontController.AddCommandClass("NTF_CMD_TUTO_UNLOCK_FOOTER", "tuto.CmdTuto");
			
			frontController.AddCommandClass("cymeVoCompleteCollec", "cymevo.CmdCymeVoCompleteCollection");
			
			frontController.AddCommandClass("GainLossAnimNotif_ANIMATE_GAIN_LOSS_PARTICLES", "gainloss.CmdAnimGain");
			
			frontController.AddCommandClass("NTF_CMD_START_MISSION", "mission.CmdStartMission");
			frontController.AddCommandClass("NTF_CMD_LEVEL_UP_FILL_DATA", "level.CmdLevelUpFillData");
            frontController.AddCommandClass("NTF_CMD_FIGHT_FILL_PUSHED_ITEMS", "fight.CmdFightFillPushedItems");
            frontController.AddCommandClass("NTF_CMD_FOOTER_SELECT_ITEM", "footer.CmdFooterSelectItem");

            // Dispatched by launchApp right after DbManager.Init.
            frontController.AddCommandClass("NTF_CMD_COPY_BG_SOUNDS_FILES", "conf.CmdMoveSoundsFromBundleToHD");

            frontController.AddCommandClass("ocgpl", "mobi.CmdSetGplState");
		}

        /// <summary>
        /// Drives startup on the scene's COMPLETE notification. It runs the analytics bootstrap,
        /// the PreventICloudBackUp call, the mission check and fight-gain cleanup, then scales the
        /// layout and adds letterbox bars. It finishes with DbManager.Init, the sound copy and
        /// LaunchManager.Process.
        /// </summary>
        private void launchApp(Notif n) {
			MainBen.DebugOptimStart("LAUNCH APP");

            SendAnalyticsFirstLaunch("033LaunchAppStart");
            // Removing the listener first keeps a later COMPLETE from starting the sequence again.
            RemoveNotifListener(Notif.COMPLETE, launchApp);
            
            DispatchNotif(new Notif("NTF_SEND_ANALYTICS_INIT_PREV_VERSIONS_USERS", true));
			
			MainBen.DebugOptim("LAUNCH APP 1");

            // Applies PreventICloudBackUp to the AppResources directory under
            // Config.SettingsDataPath, flagged as a directory.
            NativeBridge.CallNative("{\"type\":\"PreventICloudBackUp\", \"param\":{\"path\":\"" + Config.SettingsDataPath + "/AppResources/\", \"isDir\":true}}");
            SendAnalyticsFirstLaunch("034LaunchAppICloud");
			
			MainBen.DebugOptim("LAUNCH APP 2");

            DispatchNotif(new Notif("NTF_CMD_CHECK_MISSION_PROGRESS"));
            SendAnalyticsFirstLaunch("035LaunchAppMissions");
			
			MainBen.DebugOptim("LAUNCH APP 3");

            DbManager.RemoveFightGains();
            SendAnalyticsFirstLaunch("036LaunchAppFightGains");
			
			// screen ratio PORTAIT UNIQUEMENT
			MainBen.DebugOptim("LAUNCH APP 4");
			
			// The design resolution is portrait only: 640x960 by default, or 320x480 when HD
			// assets are not prompted. Every scale and offset below is measured against these
			// values.
			WIDTH = 640;
			HEIGHT = 960;
			
			if (!Config.ShouldPromptHdAssets) {
				WIDTH = 320;
				HEIGHT = 480;
			}
			
			// Screen-to-design ratios per axis. In letterbox mode the smaller ratio is used on
			// both axes, so the whole design fits without distortion. Otherwise each axis
			// stretches on its own, which makes X and Y work out to zero apart from float rounding
			// and leaves no bars.
			float ratioW = (float) Screen.width / WIDTH;
			float ratioH = (float) Screen.height / HEIGHT;
			
			if (Config.GetVar("letterbox") == "true") {
				ScaleX = ScaleY = System.Math.Min(ratioW, ratioH);
			}
			else {
				ScaleX = ratioW;
				ScaleY = ratioH;
			}
			
			// Centring offsets in screen pixels, splitting the unused screen space evenly between
			// both sides. With letterboxing only one axis can have space left, because the chosen
			// scale fills the other axis exactly.
			X = (Screen.width - WIDTH * ScaleX) * 0.5f;
			Y = (Screen.height - HEIGHT * ScaleY) * 0.5f;
			
			if (X > 0 || Y > 0) {
				// Screen pixels by which each bar runs past the screen edge. Like every rect value
				// below, it is divided by the scale to give design units.
				float hMargin = 10f;
				float deltaX, deltaY, posX, posY;
				Rect rect1, rect2;
				
				// Bars along the X axis. Example: a 768x1024 screen with the 640x960 design in
				// letterbox mode gives ratios 1.2 and 1.0667, so scale 1.0667, X = (768 - 682.67)
				// / 2 = 42.67 and Y = 0. Then deltaX = 52.67 / 1.0667 = 49.375, deltaY = 1034 /
				// 1.0667 = 969.375 and posY = -9.375. So rect1 spans x from -49.375 to 0, and
				// rect2 starts at 682.67 / 1.0667 = 640, the design's right edge.
				if (X > 0) {
					deltaX = (X + hMargin) / ScaleX;
					deltaY = (Screen.height + hMargin) / ScaleY;
					posY = -hMargin / ScaleY;
					
					rect1 = new Rect(-deltaX, posY, deltaX, deltaY);
					rect2 = new Rect((Screen.width - X * 2) / ScaleX, posY, deltaX, deltaY);
				}
				else {
					// Bars along the Y axis, built the same way with the axes swapped. rect1 ends
					// at y = 0 and rect2 starts at y = HEIGHT, because Screen.height - 2 * Y
					// equals HEIGHT * ScaleY.
					deltaY = (Y + hMargin) / ScaleY;
					deltaX = (Screen.width + hMargin) / ScaleX;
					posX = -hMargin / ScaleX;
					
					rect1 = new Rect(posX, -deltaY, deltaX, deltaY);
					rect2 = new Rect(posX, (Screen.height - Y * 2) / ScaleY, deltaX, deltaY);
				}
				
				// The rects are in design units, measured from the content origin that X and Y
				// place on screen.
				LetterBoxUI.setRects(rect1, rect2);
			}
            
			SendAnalyticsFirstLaunch("037LaunchAppScreenSize");
			
			// defaultState OPEN
			MainBen.DebugOptim("LAUNCH APP 5");
            // Registered before DbManager.Init and LaunchManager.Process, so the first opening of
            // the default UI state is caught; the handler removes itself when it fires.
            StatesManager.AddNotifListener("onStartUiOpen", onEndLoadingDefaultState);
			
			MainBen.DebugOptim("LAUNCH APP 6");
			
			DbManager.Init();
            SendAnalyticsFirstLaunch("038BISLaunchAppCopySoundsAndr");

            DispatchNotif(new Notif("NTF_CMD_COPY_BG_SOUNDS_FILES", true));

            SendAnalyticsFirstLaunch("038LaunchAppLaunchMan");
            // Hands control to the launch manager with no argument; onStartUiOpen later completes
            // startup.
            LaunchManager.Process(null);

			MainBen.DebugOptimEnd("LAUNCH APP");
		}
		
		/// <summary>
		/// Completes startup once the default UI state has opened: it hides the native loader and
		/// saves 1 under FIRST_LAUNCHED_ plus the app_version config value. After that,
		/// SendAnalyticsFirstLaunch returns early for that version. The numbered steps are
		/// therefore reported only until a version's first launch gets this far, and a new
		/// app_version starts them again.
		/// </summary>
		private void onEndLoadingDefaultState(Notif n) {
			StatesManager.RemoveNotifListener("onStartUiOpen", onEndLoadingDefaultState);

            SendAnalyticsFirstLaunch("039LoaderWillHide");
			
			NativeBridge.CallNative ("{\"type\":\"HideNativeLoader\"}");

            SendAnalyticsFirstLaunch("040LoaderDidHide");
            PPHelper.SetInt("FIRST_LAUNCHED_" + Config.GetVar("app_version"), 1);
            PPHelper.Save();
        }
		
		/// <summary>
		/// Moves to the awakening state at once when the states manager is not running. While it is
		/// running, the move waits for onEndStateOpen, so it does not begin in the middle of a
		/// state opening.
		/// </summary>
		private void onMobiStoryRecovery(Notif n) {
            if (!Scene.StatesManager.IsRunning) {
				onMobiStoryRecoveryGotoAwakening(null);
			}
			else {
                StatesManager.AddNotifListener("onEndStateOpen", onMobiStoryRecoveryGotoAwakening);
			}
		}

		/// <summary>
		/// Removes its own deferred listener first, so it fires once per recovery. It then requests
		/// the awakening state with the awakening_force_app_quit action.
		/// </summary>
		private void onMobiStoryRecoveryGotoAwakening(Notif n) {
            Scene.StatesManager.RemoveNotifListener("onEndStateOpen", onMobiStoryRecoveryGotoAwakening);

			AwakeningUIParam ap = new AwakeningUIParam();
            ap.AwakengingAction = "awakening_force_app_quit";
			
			Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "awakening", ap));
		}
		
		/// <summary>
		/// Overload without extra parameters; the first event then carries only Step and the second
		/// carries none.
		/// </summary>
		public void SendAnalyticsLinearTuto(string step) {
			SendAnalyticsLinearTuto(step, null);
		}

        /// <summary>
        /// Sends two analytics events per step: TutoLinSteps with a Step entry, and an event whose
        /// name ends in the step and carries the caller's param. Example: step "4" with a null
        /// param sends TutoLinSteps with Step = 4 and TutoLinStep4 with null. A non-null param is
        /// changed in place, so the second event and the caller also see the added Step entry.
        /// Dictionary.Add throws ArgumentException if the caller already set Step.
        /// </summary>
        public void SendAnalyticsLinearTuto(string step, Dictionary<string, string> param) {
			AnalyticsNotif n = new AnalyticsNotif();
            Dictionary<string, string> gNParam = param == null ? new Dictionary<string, string>() : param;
            gNParam.Add("Step", step);
			
            n.InitSimpleEvent("TutoLinSteps", gNParam);
			Scene.DispatchNotif(n);

            n = new AnalyticsNotif();
            n.InitSimpleEvent("TutoLinStep" + step, param);
			Scene.DispatchNotif(n);
		}
		
		public void SendAnalyticsParallelTuto(string step) {
			SendAnalyticsParallelTuto(step, null);
		}
		
		/// <summary>
		/// Same two-event pattern as SendAnalyticsLinearTuto, using TutoParSteps and the
		/// TutoParStep prefix, with the same handling of the param dictionary.
		/// </summary>
		public void SendAnalyticsParallelTuto(string step, Dictionary<string, string> param) {
			AnalyticsNotif n = new AnalyticsNotif();
            Dictionary<string, string> gNParam = param == null ? new Dictionary<string, string>() : param;
            gNParam.Add("Step", step);
			
            n.InitSimpleEvent("TutoParSteps", gNParam);
			Scene.DispatchNotif(n);
			
            n = new AnalyticsNotif();
            n.InitSimpleEvent("TutoParStep" + step, param);
			Scene.DispatchNotif(n);
		}
		
		/// <summary>
		/// Reports one numbered startup step as a FirstLaunchSteps event. The FIRST_LAUNCHED_ flag
		/// for the current app_version is read on every call, and the method returns early once the
		/// flag is 1. The step names begin with a three-digit order from 001 to 040 that follows
		/// startup from initModels to the hidden loader.
		/// </summary>
		public void SendAnalyticsFirstLaunch(string step) {

            if (PPHelper.GetInt("FIRST_LAUNCHED_" + Config.GetVar("app_version"), 0) == 1)
                return;
			
			AnalyticsNotif n = new AnalyticsNotif();
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("Step", step);
			
			n.InitSimpleEvent("FirstLaunchSteps", param);
			Scene.DispatchNotif(n);
		}

        /// <summary>
        /// Works only on Android. It sends the native crash reporter an upload URL and the
        /// MobiIdOrDefaultIfNull id, then registers CatchException as the log callback. A smart URL
        /// that is null or shorter than 5 characters is replaced by PingUri plus /acra/postReport.
        /// </summary>
        private void initCrashReporting() {
			if (!Config.EnvIsAndroid) return;
			
			string crashReportingUrl = DbManager.GetSmartURL("CrashReportingUrlAndroid");
			
			if (crashReportingUrl == null || crashReportingUrl.Length < 5) {
				crashReportingUrl = Config.GetVar("PingUri") + "/acra/postReport";
			}
			
			string cr_param = "{\"type\":\"CrashReportSetParams\"," +
				"\"param\":{\"url\":\"" + crashReportingUrl + "\",\"mid\":\"" + MobiManager.Dto.MobiIdOrDefaultIfNull + "\"}" +
				"}";
			
			NativeBridge.CallNative(cr_param);
			
			Application.RegisterLogCallback(CatchException);
		}
		
		/// <summary>
		/// Forwards only LogType.Exception entries; errors, warnings and plain logs return at once.
		/// The message and stack trace are escaped and sent through the same CrashReportSetParams
		/// message, so quotes or line breaks in them cannot end the JSON strings early.
		/// </summary>
		public void CatchException(string logString, string stackTrace, LogType type) {
			if (type != LogType.Exception) return;
			
			string cr_param = "{\"type\":\"CrashReportSetParams\"," +
				"\"param\":{\"UnityLogString\":\"" + escapeJson(logString) + "\",\"UnityStackTrace\":\"" + escapeJson(stackTrace) + "\"}" +
				"}";
			
			NativeBridge.CallNative(cr_param);
		}

		/// <summary>
		/// Escapes a string so it can be placed between JSON quotes. Backslashes are doubled first,
		/// so the backslashes that the later replacements insert are not doubled again; for
		/// example, a"b\ becomes a\"b\\. Null comes back as null, which the string concatenation in
		/// CatchException turns into an empty value.
		/// </summary>
		private static string escapeJson(string s) {
			if (s == null) return s;
			return s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");
		}

		#endregion
	}
}
