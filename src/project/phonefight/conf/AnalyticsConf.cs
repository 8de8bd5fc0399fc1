
/*
 * Holds a fixed set of string constants naming events, with a private constructor so the values
 * are read only as AnalyticsConf.X and no instance is ever made. Several constant names differ
 * from their string values, so code that matches stored or received strings must compare against
 * the value, not the field name.
 */
namespace com.nordevo.project.phonefight.conf
{
	/// <summary>
	/// Being const, each value is copied into calling code when that code compiles, so changing a
	/// string here reaches other assemblies only after they are rebuilt.
	/// </summary>
	public class AnalyticsConf
	{
		#region constructor
		
		private AnalyticsConf () {}
		
		#endregion
		
		public const string SegmentVideo = "SegmentVideo"; // Upon video launched
		public const string FbFirstConnection = "FbFirstConnection"; // FirstLaunch

		/// <summary>
		/// The value is the shortened "TutoLinComplete", not the field name; the four tutorial step
		/// constants below shorten "Linear" and "Parallel" to "Lin" and "Par" the same way.
		/// </summary>
		public const string TutoLinearComplete = "TutoLinComplete"; // FirstLaunch
		public const string NewGameDay = "NewGameDay"; // FirstLaunch

		public const string FirstLaunchSteps = "FirstLaunchSteps"; // FirstLaunch
		public const string TutoLinearSteps = "TutoLinSteps"; // FirstLaunch
		/// <summary>
		/// TutoLinearStep and TutoLinearSteps differ by one letter in both name and value
		/// ("TutoLinStep" against "TutoLinSteps"), so a typo silently picks the other event.
		/// </summary>
		public const string TutoLinearStep = "TutoLinStep";
		public const string TutoParallelSteps = "TutoParSteps";
		public const string TutoParallelStep = "TutoParStep";

		public const string GameSession = "GameSession";
		
		public const string OneSessionMoreInLevel = "OneSessionMoreInLevel";
		
		public const string FbPopupView = "FbPopupView";
		public const string FbPopupClickYes = "FbPopupClickYes";
		public const string FbPopupClickNo = "FbPopupClickNo";
		public const string FbLoginOk = "FbLoginOk";

		public const string FbPopupPublishView = "FbPopupPublishView";
		public const string FbPopupPublishClickYes = "FbPopupPublishClickYes";
		public const string FbPopupPublishClickNo = "FbPopupPublishClickNo";
		public const string FbLoginPublishOk = "FbLoginPublishOk";

		public const string GoogleBtnConnectMain = "GoogleBtnConnectMain";
		public const string GoogleBtnGameController = "GoogleBtnGameController";
		public const string GoogleBtnAchievements = "GoogleBtnAchievements";
		public const string GoogleBtnLeaderboard = "GoogleBtnLeaderboard";

		public const string CarePopupView = "CarePopupView";
		public const string CarePopupClickYes = "CarePopupClickYes";
		public const string CarePopupClickNo = "CarePopupClickNo";
		
		public const string GeoPopupView = "GeoPopupView";
		public const string GeoPopupClickYes = "GeoPopupClickYes";
		public const string GeoPopupClickNo = "GeoPopupClickNo";
		
		public const string SmartFaceView = "SmartFaceView";
		public const string SmartFaceClickYes = "SmartFaceClickYes";
		public const string SmartFaceClickNo = "SmartFaceClickNo";
		
		public const string FightTryLaunch = "FightTryLaunch";
		public const string FightServerRequest = "FightServerRequest";
		public const string FightView = "FightView";
		
		public const string BannerDistrib = "BannerDistrib";
		public const string BannerPrintInGame = "BannerPrintInGame";
		public const string BannerClickInGame = "BannerClickInGame";
		
		
		public const string BuyItem = "BuyItem";
		public const string ItemPopupView = "ItemPopupView";
		public const string ItemOwned = "ItemOwned";
		public const string ShopView = "ShopView"; // Main
		public const string UseCoins = "UseCoins";
		public const string UseSims = "UseSims";
		
		public const string CollectionComplete = "CollectionComplete";
		public const string MissionAchieved = "MissionAchieved";
		
		public const string MissionBlocking = "MissionBlocking";
		
		public const string LaunchPN = "LaunchPN";
		
		public const string SkinLaunchLab = "SkinLaunchLab";
		
		public const string LevelStart = "LevelStart";
		
		public const string RandomBubbleTouched = "RandomBubbleTouched";
		
		public const string EquipmentView = "EquipmentView";
		public const string EquipmentEquip = "EquipmentEquip";
		
		/// <summary>
		/// The two energy purchase events are told apart by payment path, SIM against video, and
		/// the NecView group below by the resource shown; each case is its own string.
		/// </summary>
		public const string NrjPurchasedWithSim = "NrjPurchasedWithSim";
		public const string NrjPurchasedWithVideo = "NrjPurchasedWithVideo";
		
		public const string NecViewSims = "NecViewSims";
		public const string NecViewCoins = "NecViewCoins";
		public const string NecViewNrj = "NecViewNrj";
		public const string NecViewTickets = "NecViewTickets";
		
		public const string PostFightView = "PostFightView";
		
		public const string InAppPurchaseInGame = "InAppPurchaseInGame";
		
		public const string VideoView = "VideoView";
	}
}
