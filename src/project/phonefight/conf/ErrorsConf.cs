/*
 * Translates between error identifiers, numeric codes and user-facing messages. Init fills two
 * static dictionaries, code to ID and the inverse ID to code, and must run before any lookup,
 * since both fields stay null until then. Message lookup reads the "txt_error" XML through
 * MainScene's assets manager. When an ID has no text, it falls back to the server default message
 * for codes under 1000 and to the generic internal message otherwise, ending in an empty string.
 * The overloads taking stringsToInject pass the message they find to StringUtils.InjectVars.
 */
using System;
using System.Collections.Generic;

using System.Xml;

using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.conf
{
	/// <summary>
	/// All members are static; the public constructor creates an instance that holds no state of
	/// its own.
	/// </summary>
	public class ErrorsConf
	{
		#region Errors identifiers
		/// <summary>
		/// INT_ERR_ID constants are client-side identifiers whose string equals the constant name;
		/// Init gives them codes from 1000 up.
		/// </summary>
		public const string INT_ERR_ID__GENERIC                             = "INT_ERR_ID__GENERIC";
		public const string INT_ERR_ID__NOT_ENOUGH_CASH                     = "INT_ERR_ID__NOT_ENOUGH_CASH";
		public const string INT_ERR_ID__NOT_ENOUGH_CASH_VIDEO               = "INT_ERR_ID__NOT_ENOUGH_CASH_VIDEO";
		public const string INT_ERR_ID__NOT_ENOUGH_CASH_APPS                = "INT_ERR_ID__NOT_ENOUGH_CASH_APPS";
		public const string INT_ERR_ID__APPS_OFFER_PROMPTED                 = "INT_ERR_ID__APPS_OFFER_PROMPTED";
		public const string INT_ERR_ID__VIDEO_DID_NOT_FINISHED              = "INT_ERR_ID__VIDEO_DID_NOT_FINISHED";
		public const string INT_ERR_ID__NOT_ENOUGH_CASH_INAPPPURCHASE       = "INT_ERR_ID__NOT_ENOUGH_CASH_INAPPPURCHASE";
		public const string INT_ERR_ID__NOT_IN_TIME                         = "INT_ERR_ID__NOT_IN_TIME";
		public const string INT_ERR_ID__FB_LOGIN                            = "INT_ERR_ID__FB_LOGIN";
		public const string INT_ERR_ID__FB_USER_DATA                        = "INT_ERR_ID__FB_USER_DATA";
		public const string INT_ERR_ID__FB_PUBLISH_ACTION                   = "INT_ERR_ID__FB_PUBLISH_ACTION";
		public const string INT_ERR_ID__FB_REQUEST_FRIENDS                  = "INT_ERR_ID__FB_REQUEST_FRIENDS";
		public const string INT_ERR_ID__FB_PUBLISH_NEWSFEED                 = "INT_ERR_ID__FB_PUBLISH_NEWSFEED";
		public const string INT_ERR_ID__FB_FRIEND_PUBLISH_NEWSFEED          = "INT_ERR_ID__FB_FRIEND_PUBLISH_NEWSFEED";
		public const string INT_ERR_ID__FB_IOS6_SETTINGS_OFF                = "INT_ERR_ID__FB_IOS6_SETTINGS_OFF";
		public const string INT_ERR_ID__FB_SHOULD_AUTHORIZE_PUBLISH         = "INT_ERR_ID__FB_SHOULD_AUTHORIZE_PUBLISH";
		public const string INT_ERR_ID__FB_LOGIN_PUBLISH                    = "INT_ERR_ID__FB_LOGIN_PUBLISH";
		public const string INT_ERR_ID__SENDING_MESSAGE_INVALID             = "INT_ERR_ID__SENDING_MESSAGE_INVALID";
		public const string INT_ERR_ID__MAIL_SENDING_UNAVAILABLE            = "INT_ERR_ID__MAIL_SENDING_UNAVAILABLE";
		public const string INT_ERR_ID__WEBVIEW_CONTENT_UNAVAILABLE         = "INT_ERR_ID__WEBVIEW_CONTENT_UNAVAILABLE";

		/// <summary>
		/// SRV_ERR_ID values drop the prefix, so the string is e.g. "UNKNOWN_CALL"; Init maps these
		/// to codes 0 to 29, the range GetErrorMessageFromErrorID treats as server errors.
		/// </summary>
		public const string SRV_ERR_ID__UNKNOWN_CALL             = "UNKNOWN_CALL";
		public const string SRV_ERR_ID__MISSING_PARAMETER        = "MISSING_PARAMETER";
		public const string SRV_ERR_ID__INVALID_PARAMETER        = "INVALID_PARAMETER";
		public const string SRV_ERR_ID__UNREGISTERED_DAILYTID    = "UNREGISTERED_DAILYTID";
		public const string SRV_ERR_ID__NOTMATCH_DAILYTID        = "NOTMATCH_DAILYTID";
		public const string SRV_ERR_ID__NOTMATCH_CREATEDTID      = "NOTMATCH_CREATEDTID";
		public const string SRV_ERR_ID__NOTMATCH_JOINEDTID       = "NOTMATCH_JOINEDTID";
		public const string SRV_ERR_ID__UNCOMPLETED_TOURNAMENT   = "UNCOMPLETED_TOURNAMENT";
		public const string SRV_ERR_ID__TOURNAMENT_FULL          = "TOURNAMENT_FULL";
		public const string SRV_ERR_ID__DEFAULT_ERROR            = "DEFAULT_ERROR";

		public const string SRV_ERR_ID__MISSING_MID = "MISSING_MID";
		public const string SRV_ERR_ID__MISSING_JOINCODE = "MISSING_JOINCODE";
		public const string SRV_ERR_ID__MISSING_SIZE = "MISSING_SIZE";
		public const string SRV_ERR_ID__MISSING_TYPE = "MISSING_TYPE";
		public const string SRV_ERR_ID__MISSING_LASTDISPLAYFIGHTS = "MISSING_LASTDISPLAYFIGHTS";
		public const string SRV_ERR_ID__MISSING_UID = "MISSING_UID";
		
		public const string SRV_ERR_ID__INVALID_MID = "INVALID_MID";
		public const string SRV_ERR_ID__INVALID_JOINCODE = "INVALID_JOINCODE";
		public const string SRV_ERR_ID__INVALID_SIZE = "INVALID_SIZE";
		public const string SRV_ERR_ID__INVALID_TYPE = "INVALID_TYPE";
		public const string SRV_ERR_ID__INVALID_LASTDISPLAYFIGHTS = "INVALID_LASTDISPLAYFIGHTS";
		public const string SRV_ERR_ID__INVALID_DAILYTID = "INVALID_DAILYTID";
		public const string SRV_ERR_ID__INVALID_CREATEDTID = "INVALID_CREATEDTID";
		public const string SRV_ERR_ID__INVALID_JOINEDTID = "INVALID_JOINEDTID";
		public const string SRV_ERR_ID__INVALID_FID = "INVALID_FID";
		public const string SRV_ERR_ID__INVALID_UID = "INVALID_UID";
		#endregion Errors identifiers
		
		#region constructor
		
		public ErrorsConf() 
		{}
		
		#endregion
		
		#region public methods
		
		/// <summary>
		/// Builds fresh dictionaries and an empty list on every call, so calling it again discards
		/// anything added to UnpromptedErrorsWhenCathed.
		/// </summary>
		public static void Init() 
		{
			errorsIDsByCode = new Dictionary<int, string>();
		
			// Dictionary.Add throws on a repeated key, so any new code added here must not already
			// be in use.
			errorsIDsByCode.Add(1000, INT_ERR_ID__GENERIC);
			errorsIDsByCode.Add(1001, INT_ERR_ID__NOT_ENOUGH_CASH);
			errorsIDsByCode.Add(1002, INT_ERR_ID__NOT_ENOUGH_CASH_VIDEO);
			errorsIDsByCode.Add(1003, INT_ERR_ID__NOT_ENOUGH_CASH_APPS);
			errorsIDsByCode.Add(1004, INT_ERR_ID__APPS_OFFER_PROMPTED);
			errorsIDsByCode.Add(1005, INT_ERR_ID__NOT_ENOUGH_CASH_INAPPPURCHASE);
			errorsIDsByCode.Add(1006, INT_ERR_ID__VIDEO_DID_NOT_FINISHED);
			errorsIDsByCode.Add(1010, INT_ERR_ID__NOT_IN_TIME);
			errorsIDsByCode.Add(1011, INT_ERR_ID__FB_LOGIN);
			errorsIDsByCode.Add(1012, INT_ERR_ID__FB_USER_DATA);
			errorsIDsByCode.Add(1013, INT_ERR_ID__FB_PUBLISH_ACTION);
			errorsIDsByCode.Add(1014, INT_ERR_ID__FB_REQUEST_FRIENDS);
			errorsIDsByCode.Add(1015, INT_ERR_ID__FB_PUBLISH_NEWSFEED);
			errorsIDsByCode.Add(1016, INT_ERR_ID__FB_FRIEND_PUBLISH_NEWSFEED);
			errorsIDsByCode.Add(1017, INT_ERR_ID__FB_IOS6_SETTINGS_OFF);
			errorsIDsByCode.Add(1018, INT_ERR_ID__FB_SHOULD_AUTHORIZE_PUBLISH);
			errorsIDsByCode.Add(1019, INT_ERR_ID__FB_LOGIN_PUBLISH);
			errorsIDsByCode.Add(1020, INT_ERR_ID__SENDING_MESSAGE_INVALID);
			errorsIDsByCode.Add(1021, INT_ERR_ID__MAIL_SENDING_UNAVAILABLE);
			errorsIDsByCode.Add(1022, INT_ERR_ID__WEBVIEW_CONTENT_UNAVAILABLE);

			// Server codes leave a gap at 15 to 18, so such a code has no entry and resolves to
			// INT_ERR_ID__GENERIC in GetErrorIDFromErrorCode.
			errorsIDsByCode.Add(0,  SRV_ERR_ID__UNKNOWN_CALL);
			errorsIDsByCode.Add(1,  SRV_ERR_ID__MISSING_PARAMETER);
			errorsIDsByCode.Add(2,  SRV_ERR_ID__INVALID_PARAMETER);
			errorsIDsByCode.Add(3,  SRV_ERR_ID__UNREGISTERED_DAILYTID);
			errorsIDsByCode.Add(4,  SRV_ERR_ID__NOTMATCH_DAILYTID);
		
			errorsIDsByCode.Add(5,  SRV_ERR_ID__NOTMATCH_CREATEDTID);
			errorsIDsByCode.Add(6,  SRV_ERR_ID__NOTMATCH_JOINEDTID);
			errorsIDsByCode.Add(7,  SRV_ERR_ID__UNCOMPLETED_TOURNAMENT);
			errorsIDsByCode.Add(8,  SRV_ERR_ID__TOURNAMENT_FULL);
			errorsIDsByCode.Add(9,  SRV_ERR_ID__DEFAULT_ERROR);

			errorsIDsByCode.Add(10,  SRV_ERR_ID__MISSING_MID);
			errorsIDsByCode.Add(11,  SRV_ERR_ID__MISSING_JOINCODE);
			errorsIDsByCode.Add(12,  SRV_ERR_ID__MISSING_SIZE);
			errorsIDsByCode.Add(13,  SRV_ERR_ID__MISSING_TYPE);
			errorsIDsByCode.Add(14,  SRV_ERR_ID__MISSING_LASTDISPLAYFIGHTS);
			errorsIDsByCode.Add(19,  SRV_ERR_ID__MISSING_UID);
			
			errorsIDsByCode.Add(20, SRV_ERR_ID__INVALID_MID);
			errorsIDsByCode.Add(21, SRV_ERR_ID__INVALID_JOINCODE);
			errorsIDsByCode.Add(22, SRV_ERR_ID__INVALID_SIZE);
			errorsIDsByCode.Add(23, SRV_ERR_ID__INVALID_TYPE);
			errorsIDsByCode.Add(24, SRV_ERR_ID__INVALID_LASTDISPLAYFIGHTS);
			errorsIDsByCode.Add(25, SRV_ERR_ID__INVALID_DAILYTID);
			errorsIDsByCode.Add(26, SRV_ERR_ID__INVALID_CREATEDTID);
			errorsIDsByCode.Add(27, SRV_ERR_ID__INVALID_JOINEDTID);
			errorsIDsByCode.Add(28, SRV_ERR_ID__INVALID_FID);
			errorsIDsByCode.Add(29, SRV_ERR_ID__INVALID_UID);

			errorsCodesByID = new Dictionary<string, int>();
			
			// Inverting the map works because every ID string appears once; giving an existing ID
			// a second code would make this Add throw.
			foreach (KeyValuePair<int, string> pair in errorsIDsByCode )
			{
				errorsCodesByID.Add(pair.Value, pair.Key);
			}

			// Starts empty; nothing in this class adds to it, and the getter returns this same
			// instance, so callers share and modify one list.
			unpromptedErrorsWhenCathed = new List<string>();
		}
		
		#region getter
		
		public static List<string> UnpromptedErrorsWhenCathed
		{
			get { return unpromptedErrorsWhenCathed; }
		}
		
		#endregion
		
		/// <summary>
		/// Unknown codes fall back to the generic ID: for example 15 is unmapped and yields
		/// "INT_ERR_ID__GENERIC", while 20 yields "INVALID_MID".
		/// </summary>
		public static string GetErrorIDFromErrorCode(int errCode)
		{
			string errID = null;
			// TryGetValue leaves errID null on a miss, and the check below turns that into the
			// fallback.
			errorsIDsByCode.TryGetValue(errCode, out errID);
			if (errID != null) 
			{
				return errID;
			}

			return INT_ERR_ID__GENERIC; 
		}
		
		/// <summary>
		/// An unmapped ID recurses once with INT_ERR_ID__GENERIC, so for example "FOO" returns
		/// 1000.
		/// </summary>
		public static int GetErrorCodeFromErrorID(string errID)
		{
			if(!errorsCodesByID.ContainsKey(errID))
			{
				return GetErrorCodeFromErrorID(INT_ERR_ID__GENERIC);
			}
			return errorsCodesByID[errID];
		}
		
		/// <summary>
		/// Text comes from the first child of the root error element whose tag is the ID; errID is
		/// spliced into the XPath exactly as given.
		/// </summary>
		public static string GetErrorMessageFromErrorID(string errID)
		{
			// Any failure while loading or querying the XML, such as a missing asset or an ID that
			// is not a valid XPath name, is swallowed and handled like a missing entry.
			try {
				XmlNode xml = MainScene.Scene.AssetsManager.GetXml("txt_error");

				XmlNodeList nodes = xml.SelectNodes("/error/" + errID);

				if (nodes != null && nodes.Count > 0) 
				{
					return nodes[0].InnerText;
				}
			} catch (Exception)
			{
			}
			
			//si erreur subtile, pas de message a afficher!!!
			if(errID == SRV_ERR_ID__DEFAULT_ERROR || errID == INT_ERR_ID__GENERIC)return "";

			// Trace: "INVALID_MID" with no XML entry maps to 20, so the server default message is
			// tried next, and if that is missing too, the DEFAULT_ERROR check above returns "". An
			// unmapped ID maps to 1000 and goes to the generic message instead.
			int errCode=GetErrorCodeFromErrorID(errID);

			if(errCode < 1000) //care it's a server error
				return GetErrorMessageFromErrorID(SRV_ERR_ID__DEFAULT_ERROR);
			
			return GetErrorMessageFromErrorID(INT_ERR_ID__GENERIC);
		}
		
		/// <summary>
		/// Looks up the message first, with all of its fallbacks, then passes it with
		/// stringsToInject to StringUtils.InjectVars.
		/// </summary>
		public static string GetErrorMessageFromErrorID(string errID, string[] stringsToInject)
		{
			return	StringUtils.InjectVars(
				GetErrorMessageFromErrorID(errID),
				stringsToInject
				);
		}

		/// <summary>
		/// Chains both lookups, so an unknown code ends at the generic message or an empty string.
		/// </summary>
		public static string GetErrorMessageFromErrorCode(int errCode)
		{
			return GetErrorMessageFromErrorID(GetErrorIDFromErrorCode(errCode));
		}
		
		public static string GetErrorMessageFromErrorCode(int errCode, string[] stringsToInject)
		{
			return StringUtils.InjectVars(
				GetErrorMessageFromErrorID(GetErrorIDFromErrorCode(errCode)),
				stringsToInject
				);
		}
		
		#endregion
		
		#region fields

		/// <summary>
		/// Both dictionaries stay null until Init runs, so any lookup before that throws a
		/// NullReferenceException.
		/// </summary>
		private static Dictionary<int, string> errorsIDsByCode;
		private static Dictionary<string, int> errorsCodesByID;
		
		private static List<string> unpromptedErrorsWhenCathed;
		
		#endregion
	}
}
