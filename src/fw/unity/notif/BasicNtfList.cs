/*
 * String constants used as notification types. They cover app life-cycle events, app settings such
 * as bundle version, country code and device id, URL handling, input-field filling, analytics and
 * the Android back button.
 */
namespace com.nordevo.fw.unity.notif
{
	public class BasicNtfList
	{
		
		//**************
		//***  APP NOTIFICATIONS
		
		public const string NTF_APP_LIFE_CYCLE__onAppDidEnterBackground =	"onAppDidEnterBackground";
		public const string NTF_APP_LIFE_CYCLE__onAppWillEnterForeground =	"onAppWillEnterForeground";
		public const string NTF_APP_LIFE_CYCLE__onAppDidBecomeActive =		"onAppDidBecomeActive";
		public const string NTF_APP_LIFE_CYCLE__onAppWillResignActive =		"onAppWillResignActive";
		public const string NTF_APP_LIFE_CYCLE__onAppDidReceiveMemWarning =	"onAppDidReceiveMemWarning";
		public const string NTF_APP_LIFE_CYCLE__onAppWillTerminate =		"onAppWillTerminate";
		
		public const string NTF_APP_SET_BUNDLE_VERSION =			"setBundleVersion";
		/// <summary>
		/// These two values match the forControllerTypes list in NativeBridgeMonoBehaviour, which
		/// holds them until ProcessDeferedForController runs when their scene has no bridge.
		/// Renaming either one requires changing both places.
		/// </summary>
		public const string NTF_APP_SET_COUNTRY_CODE =				"setCountryCode";
		public const string NTF_APP_SET_UNIQUE_DID =				"setUniqueDeviceId";
		public const string NTF_APP_HANDLE_URL =					"handleUrl";
		
		public const string NTF_FILL_INPUT_FIELD =					"fillInputField";
		
		public const string NTF_SEND_ANALYTICS =					"sendAnalytics";
		public const string NTF_ANALYTICS_INJECT_SYSTEMATIC_EVENT_PARAMS =	"analyticsInjectSystematicEventParams";

		public const string NTF_ANDR_BACK_BTN_PRESSED =				"onAndroidBackBtnPressed";


		public BasicNtfList()
		{
		}//endfunction
	}//endclass
}
