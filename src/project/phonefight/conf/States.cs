/*
 * Names the application states as string constants and groups them into static lists that other
 * code checks a state against, such as the states that block a launch flow, a level-up or a
 * purchase reward. The lists are public, static and mutable, so any caller that adds to or removes
 * from one changes it for the whole program.
 */
using System.Collections.Generic;
using com.nordevo.project.phonefight.conf;

namespace com.nordevo.project.phonefight.conf
{
	public class States
	{
		private States() {}
		
		#region States names
		public const string MAIN = "main";
		public const string FIGHT = "fight";
        public const string SEARCH_FIGHT = "searchfight";
		public const string POPUP = "popup";
		public const string POPUP_BUY_DETAILS = "popupbuydetails";
		public const string POPUP_BUY_DETAILS_BIS = "popupbuydetailsbis";
		public const string POPUP_ERROR = "popuperror";
		public const string POPUP_GAINS = "popupgains";
		public const string POPUP_SKILL_POINTS = "popupskillpoints";
        public const string POPUP_DAILY_REWARD = "popupdailyreward";
		public const string POPUP_NEC = "popupnec";
		public const string POPUP_FACEBOOK_CONNECT = "popupfacebookconnect";
        public const string SMART_FACE = "smartface";
        public const string MOBIS_LIST = "mobislist";
        public const string CARE = "care";
        public const string ACTION_CARE_LIST = "actioncarelist";
        public const string SKIN_MENU = "skinmenu";
	    public const string SKIN_LIST = "skinlist";
        public const string TOURNAMENT = "tournament";
        public const string MOBI_FACE = "mobiface";
        public const string AFTER_FIGHT = "afterfight";
		public const string LIST_OBJECTS = "listobjects";
		public const string SHOP = "shop";
        public const string AWAKENING = "awakening";
		public const string LUCKY_BUBBLE = "luckybubble";
		public const string SETTINGS = "settings";

		public const string WEBVIEW = "webview";
        #endregion States names
		
		/// <summary>
		/// Each list entry is one of the constants above, so every list has to be revised by hand
		/// when a state is added.
		/// </summary>
		public static List<string> NO_RETURN_STATES_LIST = new List<string>()
		{
			POPUP_ERROR,
			POPUP_NEC,
			POPUP,
            SMART_FACE
		};
		
		public static List<string> NEED_LOCKABLE_UIS_TO_BE_LOCKED = new List<string>()
			{
				LUCKY_BUBBLE,
				AWAKENING,
				FIGHT
			};
			
        public static List<string> SMARTFACE_COMPATIBLE_STATES_LIST = new List<string>()
        {
            MAIN,
			AWAKENING
        };
		
		public static List<string> LAUNCH_FLOW_PROHIBITED_CURRENT_STATES_LIST = new List<string>()
		{
			FIGHT,
			LUCKY_BUBBLE,
            SMART_FACE
		};
		
		/// <summary>
		/// Starts empty, so a membership check against it matches nothing until some code adds to
		/// it.
		/// </summary>
		public static List<string> LAUNCH_FLOW_PROHIBITED_NEXT_STATES_LIST = new List<string>();
        
        /// <summary>
        /// Holds 24 of the 27 states; POPUP_FACEBOOK_CONNECT, ACTION_CARE_LIST and WEBVIEW are the
        /// states a check against this list does not match.
        /// </summary>
        public static List<string> LEVEL_UP_PROHIBITED_CURRENT_STATES_LIST = new List<string>()
        {
          MAIN,
		  FIGHT,
		  SEARCH_FIGHT,
		  POPUP,
		  POPUP_BUY_DETAILS,
		  POPUP_BUY_DETAILS_BIS,
		  POPUP_ERROR,
		  POPUP_GAINS,
		  POPUP_SKILL_POINTS,
          POPUP_DAILY_REWARD,
		  POPUP_NEC,
		  SMART_FACE,
          MOBIS_LIST,
          CARE,
          SKIN_MENU,
          SKIN_LIST,
          TOURNAMENT,
          MOBI_FACE,
          AFTER_FIGHT,
		  LIST_OBJECTS,
		  SHOP,
          AWAKENING,
		  LUCKY_BUBBLE,
		  SETTINGS
        };
		
		public static List<string> PURCHASE_REWARD_PROHIBITED_CURRENT_STATES_LIST = new List<string>()
        {
			AWAKENING,
			FIGHT,
		    POPUP_DAILY_REWARD,
			POPUP_GAINS,
			POPUP_ERROR
        };

		/// <summary>
		/// Lists eight popup states; POPUP_FACEBOOK_CONNECT is left out, so a check against this
		/// list treats it as a non-popup state.
		/// </summary>
		public static List<string> LIST_OF_POPUP_STATES = new List<string>()
        {
		  POPUP,
		  POPUP_BUY_DETAILS,
		  POPUP_BUY_DETAILS_BIS,
		  POPUP_ERROR,
		  POPUP_GAINS,
		  POPUP_SKILL_POINTS,
          POPUP_DAILY_REWARD,
		  POPUP_NEC
		};          
	}
}
