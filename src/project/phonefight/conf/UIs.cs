/*
 * Names the UI screens as string constants prefixed with "ui", mostly parallel to the state names
 * in States, with a private constructor so the class is never instantiated.
 */
using com.nordevo.project.phonefight.conf;

namespace com.nordevo.project.phonefight.conf
{
	public class UIs
	{
		private UIs() {}

		#region UIs
		public const string SHARED_ASSET = "uiSharedAsset"; // This UI name *must not* appear in the uis.xml file
		public const string TEST = "uiTest";
		/// <summary>
		/// Some names, such as LOADER, TOP_BAR, SMART_FOOTER and LETTERBOX, have no like-named
		/// constant in States, so a state and a UI cannot always be paired by name.
		/// </summary>
		public const string LOADER = "uiLoader";
		public const string IN_THE_SHELL = "uiInTheShell";
		public const string TOP_BAR = "uiTopBar";
		public const string MAIN_FACE = "uiMainFace";
		public const string SEARCH_FIGHT = "uiSearchFight";
		public const string FIGHT = "uiFight";
		public const string BACK_BAR = "uiBackBar";
		
		public const string POPUP = "uiPopup";
		public const string POPUP_MESSAGE = "uiPopupMessage";
		public const string POPUP_BUY_DETAILS = "uiPopupBuyDetails";
		public const string POPUP_BUY_DETAILS_BIS = "uiPopupBuyDetailsBis";
		public const string POPUP_ERROR = "uiPopupError";
		public const string POPUP_GAINS = "uiPopupGains";
		public const string POPUP_SKILL_POINTS = "uiPopupSkillPoints";
        public const string POPUP_DAILY_REWARD = "uiPopupDailyReward";
		public const string POPUP_NEC = "uiPopupNEC";
		public const string POPUP_FACEBOOK_CONNECT = "uiPopupFacebookConnect";
		
		public const string SMART_FACE = "uiSmartFace";
		public const string SMART_FOOTER = "uiSmartFooter";
		
		/// <summary>
		/// The field is MOBI_LIST, while both the value and the matching States constant,
		/// MOBIS_LIST, use the plural.
		/// </summary>
		public const string MOBI_LIST = "uiMobisList";
		public const string CARE = "uiCare";
		public const string ACTION_CARE_LIST = "uiActionCareList";
		public const string SKIN_MENU = "uiSkinMenu";
	    public const string SKIN_LIST = "uiSkinList";
        public const string TOURNAMENT = "uiTournament";
        public const string MOBI_FACE = "uiMobiFace";
        public const string SHOP = "uiShop";
        public const string AFTER_FIGHT = "uiAfterFight";
        public const string LIST_OBJECTS = "uiListObjects";
        public const string AWAKENING = "uiAwakening";
        public const string LUCKY_BUBBLE = "uiLuckyBubble";
        public const string SETTINGS = "uiSettings";
		public const string TUTO = "uiTuto";

		public const string WEBVIEW = "uiWebview";
		
		public const string LETTERBOX = "uiLetterBox";
		#endregion UIs
	}
}
