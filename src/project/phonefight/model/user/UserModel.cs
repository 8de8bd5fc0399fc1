/*
 * Keeps the signed-in user record and the Facebook and Google+ session states, talking to native
 * code through JSON commands sent over the bridge and JSON replies received as notifications. The
 * constructor loads the user from the database, registers every bridge and db listener, then asks
 * native code for both session states. A valid Facebook session starts a 15-minute timer that
 * keeps re-requesting user data; each data reply updates the user's friends, saves to the
 * database, and completes a pending connect. Outcomes are re-dispatched as the model's own
 * notifications, with errors mapped to error notifications. Unknown Facebook friends are paired
 * with fake Mobis, and that map is cached and persisted in preferences.
 */
using System;
using System.Timers;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.purchase.helpers;
using com.nordevo.project.phonefight.model.user.dto;

namespace com.nordevo.project.phonefight.model.user
{
	/// <summary>
	/// Each state change reaches listeners only through DispatchNotif with one of the constants
	/// below. Scene-wide effects, such as navigation, analytics and generic errors, go through
	/// Scene.DispatchNotif instead.
	/// </summary>
	public class UserModel : AbstractModel
	{
		public const string		ON_USER_CHANGED											= "onUserChanged";
		public const string		ON_FB_SESSION_CHANGED									= "onFbSessionChanged";
		public const string		ON_FB_ERROR_LOGIN										= "ON_FB_ERROR_LOGIN";
		public const string		ON_FB_ERROR_LOGIN_PUBLISH								= "ON_FB_ERROR_LOGIN_PUBLISH";
		public const string		ON_FB_ERROR_PUBLISH_ACTION								= "ON_FB_ERROR_PUBLISH_ACTION";
		public const string		ON_FB_ERROR_PUBLISH_NEWSFEED							= "ON_FB_ERROR_PUBLISH_NEWSFEED";
		public const string		ON_FB_ERROR_FRIEND_PUBLISH_NEWSFEED						= "ON_FB_ERROR_FRIEND_PUBLISH_NEWSFEED";
		public const string		ON_FB_ERROR_REQUEST_FRIENDS								= "ON_FB_ERROR_REQUEST_FRIENDS";
		public const string		ON_FB_ERROR_GET_USER_DATA								= "ON_FB_ERROR_GET_USER_DATA";
		public const string		ON_FB_ERROR_SHOULD_AUTHORIZE_PUBLISH					= "ON_FB_ERROR_SHOULD_AUTHORIZE_PUBLISH";
		public const string		ON_FB_SUCCESS_LOGIN										= "ON_FB_SUCCESS_LOGIN";
		public const string		ON_FB_SUCCESS_PUBLISH_ACTION							= "ON_FB_SUCCESS_PUBLISH_ACTION";
		public const string		ON_FB_SUCCESS_PUBLISH_NEWSFEED							= "ON_FB_SUCCESS_PUBLISH_NEWSFEED";
		public const string		ON_FB_SUCCESS_FRIEND_PUBLISH_NEWSFEED					= "ON_FB_SUCCESS_FRIEND_PUBLISH_NEWSFEED";
		public const string		ON_FB_SUCCESS_REQUEST_FRIENDS							= "ON_FB_SUCCESS_REQUEST_FRIENDS";
		public const string		ON_FB_SUCCESS_GET_USER_DATA								= "ON_FB_SUCCESS_GET_USER_DATA";
		public const string		ON_FB_SUCCESS_LOGIN_PUBLISH								= "ON_FB_SUCCESS_LOGIN_PUBLISH";
		
		public const string		ON_GOOGLE_ERROR_LOGIN									= "ON_GOOGLE_ERROR_LOGIN";
		public const string		ON_GOOGLE_SUCCESS_LOGIN									= "ON_GOOGLE_SUCCESS_LOGIN";
		public const string		ON_GOOGLE_SESSION_CHANGED								= "ON_GOOGLE_SESSION_CHANGED";
		
		public const string		UserModelActorID										= "UserModel";

		/// <summary>
		/// Replaced wholesale from the database whenever the db reports a user change, so callers
		/// should read User again after ON_USER_CHANGED rather than keep an old reference.
		/// </summary>
		private User 			user;
		private FbSessionState 	fbSessionState;
		private GoogleSessionState googleSessionState;
		private Timer 			timer;
		/// <summary>
		/// Kept in a field so the same delegate instance is the one attached to the timer's Elapsed
		/// event.
		/// </summary>
		private ElapsedEventHandler timerHandler;
		
		/// <summary>
		/// This flag and the two that follow are mirrored in preferences keyed by scene id. They
		/// are read once in the constructor and only ever switched from false to true.
		/// </summary>
		private bool			hasAlreadyBeenFbConnected;
		private bool			hasAlreadyLikedFbPage;
		private bool			hasAlreadyGotFbData;
		private bool			hasAlreadyRatedThisAppVersion;
		/// <summary>
		/// Marks hasAlreadyRatedThisAppVersion as loaded. Until it is set, the rated property reads
		/// preferences again on each access.
		/// </summary>
		private	bool			rateChecked;
		
		/// <summary>
		/// Set when a session check finds a new connected session; the ON_FB_SESSION_CHANGED for
		/// that connect is held back until the next successful or failed user-data reply.
		/// </summary>
		private bool			bShouldDispatchChangeStatusOnData;
		
		/// <summary>
		/// Achievement ids keyed by the level that unlocks them. The table stays empty when Google+
		/// is off.
		/// </summary>
		private Dictionary<int,string>	googleAchivementsIdsByLevel;
		
		public UserModel(string sceneID) : base(UserModel.UserModelActorID, sceneID)
		{
			{
				// register for db events
				DbManager dbm = dbManager;
				// The db raises the same event name the model re-dispatches, so listeners on
				// either side share one constant.
				dbm.AddNotifListener(UserModel.ON_USER_CHANGED, new NotifHandler(onDbUserChanged));
				// This db event also fires for types other than fake Mobis; the handler filters on
				// the notif's string.
				dbm.AddNotifListener ("onDbTypeUpdate", new NotifHandler(updateUnknownFbFriendsFakeAssociations));
			
				// read user
				this.user = dbm.GetUser(mobiManager.Dto.MobiID);
			}
			
			// google+
			fbSessionState = FbSessionState.FbSessionStateUnknown;
			// Created even when Google+ is off, so lookups by level always find a dictionary.
			googleAchivementsIdsByLevel = new Dictionary<int, string>();
			// Each key added here is a level number, in ascending order. The login handler's loop
			// depends on that order to stop early.
			if(Scene.Config.IsGooglePlusActivated) {
				googleSessionState = GoogleSessionState.GoogleSessionStateUnknown;
				googleAchivementsIdsByLevel.Add(2,"CgkIqJ_20sUaEAIQAg");
				googleAchivementsIdsByLevel.Add(4,"CgkIqJ_20sUaEAIQAw");
				googleAchivementsIdsByLevel.Add(7,"CgkIqJ_20sUaEAIQBA");
				googleAchivementsIdsByLevel.Add(10,"CgkIqJ_20sUaEAIQBQ");
				googleAchivementsIdsByLevel.Add(15,"CgkIqJ_20sUaEAIQBg");
				googleAchivementsIdsByLevel.Add(20,"CgkIqJ_20sUaEAIQBw");
				googleAchivementsIdsByLevel.Add(30,"CgkIqJ_20sUaEAIQCA");
				googleAchivementsIdsByLevel.Add(50,"CgkIqJ_20sUaEAIQCQ");
				googleAchivementsIdsByLevel.Add(75,"CgkIqJ_20sUaEAIQCg");
				googleAchivementsIdsByLevel.Add(99,"CgkIqJ_20sUaEAIQCw");
				// The listener is added before the checkSession call, so the reply to that call is
				// already handled.
				bridge.AddNotifListener("onGooglePlusActionResult",new NotifHandler(onGooglePlusActionResult));
				bridge.CallNative("{\"type\":\"InitGooglePlusAction\",\"param\":{\"action\":\"checkSession\"}}");
			}
			else {
				// With Google+ off, the state is fixed at disconnected, and every public Google
				// method returns at its config check.
				googleSessionState = GoogleSessionState.GoogleSessionStateDisconnected;
			}
			
			// timer for auto update
			timerHandler = new ElapsedEventHandler(onTimer);
			// 900000 ms is 15 minutes between user-data refreshes. The timer is only started by
			// startCheckUserData, once a session check reports a new connection.
			timer = new Timer(900000);
			timer.Elapsed += this.timerHandler;
			
			// register for fb events
			bridge.AddNotifListener("onFbSessionChecked", new NotifHandler(onFbSessionChecked));
			bridge.AddNotifListener("onFbUserData", new NotifHandler(onFbUserData));
			bridge.AddNotifListener("onFbRequestToFriends", new NotifHandler(onFbRequestToFriends));
			bridge.AddNotifListener("onFbPublishNewsFeed", new NotifHandler(onFbPublishNewsFeed));
			bridge.AddNotifListener("onFbFriendPublishNewsFeed", new NotifHandler(onFbFriendPublishNewsFeed));
			bridge.AddNotifListener("onFbPublishAction", new NotifHandler(onFbPublishAction));
			
			// init
			bridge.CallNative("{\"type\":\"FbCheckSession\"}");
			// GetIntSafe with 5 is paired with SetIntSafe with 5 in dispatchChangeStatusOnData;
			// the two other flags use plain GetInt and SetInt.
			hasAlreadyBeenFbConnected = Scene.PPHelper.GetIntSafe("UserModel_HasBeenFbConnected_" + Scene.SceneID, 5, 0) > 0;
			hasAlreadyGotFbData = Scene.PPHelper.GetInt("UserModel_HasGotFbData_" + Scene.SceneID, 0) > 0;
			hasAlreadyLikedFbPage = Scene.PPHelper.GetInt("UserModel_HasLikedFbPage_" + Scene.SceneID, 0) > 0;
			
			// The flag is set to true just before it is tested, so the Facebook state here becomes
			// disconnected instead of unknown until the first session check reply.
			MainScene.Scene.DebugFacebookFlow = true;
			if(MainScene.Scene.DebugFacebookFlow) {
				fbSessionState = FbSessionState.FbSessionStateDisconnected;
			}
		}
		
		/// <summary>
		/// Only the checkSession and login replies change state here. Replies to other actions,
		/// such as logout, unlockAchievement or submitScore, fall through both branches and are
		/// ignored.
		/// </summary>
		private void onGooglePlusActionResult (Notif n)
		{
			Hashtable ht = MainScene.Scene.JsonParser.DecodeToHashtable(((JsonNotif)n).JsonData);
			bool success = (bool)ht["success"];
			string action = (string)ht["action"];
			
			// A session check changes the state and signals ON_GOOGLE_SESSION_CHANGED without any
			// success or error event. Any sessionState other than ConnectedSimplePermissions
			// counts as disconnected.
			if(action == "checkSession") {
				if(!success) {
					googleSessionState = GoogleSessionState.GoogleSessionStateDisconnected;
				}
				else {
					Hashtable htResult = (Hashtable)ht["result"];
					string sessionState = (string)htResult["sessionState"];
					if(sessionState == "ConnectedSimplePermissions") {
						googleSessionState = GoogleSessionState.GoogleSessionStateConnected;
					}
					else {
						googleSessionState = GoogleSessionState.GoogleSessionStateDisconnected;
					}
				}
				googleDispatchChangeState();
			}
			else if(action == "login") {
				if(!success) {
					googleSessionState = GoogleSessionState.GoogleSessionStateDisconnected;
					DispatchNotif(new Notif(UserModel.ON_GOOGLE_ERROR_LOGIN));
					googleDispatchChangeState();
				}
				else {
					Hashtable htResult = (Hashtable)ht["result"];
					string sessionState = (string)htResult["sessionState"];
					if(sessionState == "ConnectedSimplePermissions") {
						googleSessionState = GoogleSessionState.GoogleSessionStateConnected;
						// send achivements and leaderboard scores
						int levelIndex;
						int mobiUserLevelIndex = mobiManager.MobiState.LevelIndex;
						// With keys added in ascending order, the loop unlocks every entry up to
						// the user's level and stops at the first key above it. For example, at
						// level index 8 it sends the ids for 2, 4 and 7 and stops at 10.
						foreach(KeyValuePair<int,string> kv in googleAchivementsIdsByLevel) {
							levelIndex = kv.Key;
							if(levelIndex > mobiUserLevelIndex) {
								break;
							}
							googleSendAchievement(kv.Value);
						}
						// Pushes the stored fight count if it differs from the last value sent, so
						// a score saved while signed out reaches the leaderboard at login.
						googleSendLeaderboardScore();
						DispatchNotif(new Notif(UserModel.ON_GOOGLE_SUCCESS_LOGIN));
						googleDispatchChangeState();
					}
					else {
						googleSessionState = GoogleSessionState.GoogleSessionStateDisconnected;
						DispatchNotif(new Notif(UserModel.ON_GOOGLE_ERROR_LOGIN));
						googleDispatchChangeState();
					}
				}
			}
		}
		
		private void googleDispatchChangeState ()
		{
			DispatchNotif(new Notif(UserModel.ON_GOOGLE_SESSION_CHANGED));
		}
		
		public void GoogleLogin ()
		{
			if(!Scene.Config.IsGooglePlusActivated) {
				return;
			}
			
			bridge.CallNative("{\"type\":\"InitGooglePlusAction\",\"param\":{\"action\":\"login\"}}");
		}
		
		/// <summary>
		/// The state is set to disconnected at once without waiting for a native reply; the logout
		/// reply itself is ignored by onGooglePlusActionResult.
		/// </summary>
		public void GoogleLogout ()
		{
			if(!Scene.Config.IsGooglePlusActivated) {
				return;
			}
			bridge.CallNative("{\"type\":\"InitGooglePlusAction\",\"param\":{\"action\":\"logout\"}}");
			googleSessionState = GoogleSessionState.GoogleSessionStateDisconnected;
			googleDispatchChangeState();
		}
		
		public void GoogleOpenAchievements ()
		{
			if(!Scene.Config.IsGooglePlusActivated) {
				return;
			}
			
			if(googleSessionState != GoogleSessionState.GoogleSessionStateConnected) {
				return;
			}
			bridge.CallNative("{\"type\":\"InitGooglePlusAction\",\"param\":{\"action\":\"showAchievements\"}}");
		}
		
		public void GoogleOpenLeaderboard ()
		{
			if(!Scene.Config.IsGooglePlusActivated) {
				return;
			}
			
			if(googleSessionState != GoogleSessionState.GoogleSessionStateConnected) {
				return;
			}
			string aid = "CgkIqJ_20sUaEAIQAQ";
			bridge.CallNative("{\"type\":\"InitGooglePlusAction\",\"param\":{\"action\":\"showLeaderboard\",\"param\":{\"leaderboardId\":\""+aid+"\"}}}");
		}
		
		
		/// <summary>
		/// Only the exact levels in the achievement table unlock anything. A level-up to 3, for
		/// example, finds no key and returns.
		/// </summary>
		public void GoogleCheckAndSendAchievementForLevelUp (int levelIndex)
		{
			if(!Scene.Config.IsGooglePlusActivated) {
				return;
			}
			
			if(googleSessionState != GoogleSessionState.GoogleSessionStateConnected) {
				return;
			}
			
			string aid = null;
			if(!googleAchivementsIdsByLevel.TryGetValue(levelIndex, out aid)) {
				return;
			}
			googleSendAchievement(aid);
		}
		
		private void googleSendAchievement (string achievementId)
		{
			bridge.CallNative("{\"type\":\"InitGooglePlusAction\",\"param\":{\"action\":\"unlockAchievement\",\"param\":{\"achievementId\":\""+achievementId+"\"}}}");
		}
		
		/// <summary>
		/// Adds one to the stored fight count; the save below sends it to the leaderboard when
		/// connected.
		/// </summary>
		public void GoogleIncrementLeaderboardScore ()
		{
			if(!Scene.Config.IsGooglePlusActivated) {
				return;
			}
			int newScore = Scene.PPHelper.GetIntSafe("GoogleLbFights", 5, 0);
			GoogleSaveLoaderboardScore(newScore + 1);
		}
		
		/// <summary>
		/// The stored score only grows. With 7 stored, a call with 7 or less does nothing, while a
		/// call with 8 stores and saves it before trying to send.
		/// </summary>
		public void GoogleSaveLoaderboardScore (int newScore)
		{
			if(!Scene.Config.IsGooglePlusActivated) {
				return;
			}
			int currentScore = Scene.PPHelper.GetIntSafe("GoogleLbFights", 5, 0);
			if(newScore <= currentScore) {
				return;
			}
			Scene.PPHelper.SetIntSafe("GoogleLbFights", newScore, 5);
			Scene.PPHelper.Save();
			googleSendLeaderboardScore();
		}
		
		/// <summary>
		/// Sends the stored score only when connected and when it differs from the last one sent.
		/// Last-sent is written before the native call and no reply is checked, so a failed submit
		/// is not retried until the score changes.
		/// </summary>
		private void googleSendLeaderboardScore ()
		{
			if(!Scene.Config.IsGooglePlusActivated) {
				return;
			}
			
			if(googleSessionState != GoogleSessionState.GoogleSessionStateConnected) {
				return;
			}
			int score = Scene.PPHelper.GetIntSafe("GoogleLbFights", 5, 0);
			int lastScoreSent = Scene.PPHelper.GetIntSafe("GoogleLbFightsLastSent", 5, 0);
			if(lastScoreSent == score) {
				return;
			}
			Scene.PPHelper.SetIntSafe("GoogleLbFightsLastSent", score, 5);
			Scene.PPHelper.Save();
			bridge.CallNative("{\"type\":\"InitGooglePlusAction\",\"param\":{\"action\":\"submitScore\",\"param\":{\"leaderboardId\":\"CgkIqJ_20sUaEAIQAQ\", \"score\":"+score+"}}}");
		}
		
		public User User
		{
			get { return this.user; }
		}
		
		public FbSessionState SessionState
		{
			get { return this.fbSessionState; }
		}
		
		public GoogleSessionState GoogleSessionState
		{
			get { return this.googleSessionState; }
		}
		
		public bool HasAlreadyBeenFbConnected
		{
			get { return this.hasAlreadyBeenFbConnected; }
		}
		
		public bool HasAlreadyLikedFbPage
		{
			get { return this.hasAlreadyLikedFbPage; }
		}
		
		/// <summary>
		/// The like page URL is opened on every call. The persisted flag, the care action and the
		/// reward helper run only the first time.
		/// </summary>
		public void LikeFbPage()
		{
			DebugUtils.Channel("debugDev").LogError("##################### LikeFbPage");
			Scene.DispatchNotif(new StringNotif("navToUrl", true, MainScene.Scene.DbManager.GetSmartURL("WebViewUrl_facebook_like")));
			
			if(HasAlreadyLikedFbPage) {
				return;
			}
			hasAlreadyLikedFbPage = true;
			Scene.PPHelper.SetInt("UserModel_HasLikedFbPage_" + Scene.SceneID, 1);
			Scene.PPHelper.Save();
			
			// tell the care manager & get the care actions from there don't add any care specific rules in here
			CareActionsManager cam = MainScene.Scene.CareActionsManager;
			CareActionDto cad = cam.GetInGameActionDto(CareActionDto.InGameCareActionType.LikeUs);
			cam.RegisterCareAction(cad);
			
			PurchaseUtilities.GetPurchasableHelper(PurchasableHelperType.GetSimsWithLikeFbPage).Execute(null);
		}
		
		/// <summary>
		/// False until the first successful user-data reply has been stored, even if the user
		/// record already lists unknown friends.
		/// </summary>
		public bool HasFacebookFriendsToInvite
		{
			get {
				return hasAlreadyGotFbData && user.UnknownFacebookFriendsDict.Count > 0;
			}
		}
		
		public bool HasAlreadyInvitedFacebookFriends
		{
			get {
				// The stored value is a JSON array, and the default "[]" decodes to an empty list,
				// so with nothing stored the result is false.
				string data = Scene.PPHelper.GetString("InviteSleepersCount_"+Scene.SceneID, "[]");
				ArrayList al = MainScene.Scene.JsonParser.DecodeToArrayList(data);
				return al.Count > 0;
			}
		}
		
		public bool HasAlreadyRatedThisAppVersion
		{
			get {
				// A negative bundle version returns false without setting rateChecked, so the next
				// access checks again. Once the flag is read it is cached for the life of the
				// model.
				if(!rateChecked) {
					double currentBundleVersion = MainScene.Scene.BundleVersionManager.CurrentBundleVersion;
					if(currentBundleVersion < 0) {
						return false;
					}
					string currentBundleVersionString = MainScene.Scene.BundleVersionManager.CurrentBundleVersionToString;
					hasAlreadyRatedThisAppVersion = Scene.PPHelper.GetInt("UserModel_HasRated_" + currentBundleVersionString + "_" + Scene.SceneID, 0) > 0;
					rateChecked = true;
				}
				return hasAlreadyRatedThisAppVersion;
			}
		}
		
		/// <summary>
		/// The native rate request is sent even when the bundle version is negative; only the flag,
		/// care action and reward are skipped in that case.
		/// </summary>
		public void RateApp()
		{
			DebugUtils.Channel("debugDev").LogError("##################### RateApp");
			bridge.CallNative("{\"type\":\"RateApp\"}");
			
			// set the flag regardless, if the user wants to cheat and later re-download the app let him do it, because it might be annoying to enable secret option twice
			double currentBundleVersion = MainScene.Scene.BundleVersionManager.CurrentBundleVersion;
			if(currentBundleVersion < 0) {
				return;
			}
			this.hasAlreadyRatedThisAppVersion = true;
			this.rateChecked = true;
			
			string currentBundleVersionString = Convert.ToString(currentBundleVersion);
			// The key keeps at most the first three characters of the version text. For example,
			// version 1.25 is stored under "1.2".
			if(currentBundleVersionString.Length > 3) {
				currentBundleVersionString = currentBundleVersionString.Substring(0,3);
			}
			Scene.PPHelper.SetInt("UserModel_HasRated_" + currentBundleVersionString + "_" + Scene.SceneID, 1);
			Scene.PPHelper.Save();
			
			// tell the care manager & get the care actions from there don't add any care specific rules in here
			CareActionsManager cam = MainScene.Scene.CareActionsManager;
			CareActionDto cad = cam.GetInGameActionDto(CareActionDto.InGameCareActionType.RateApp);
			cam.RegisterCareAction(cad);
			
			PurchaseUtilities.GetPurchasableHelper(PurchasableHelperType.GetSimsWithRateApp).Execute(null);
		}
		
		public void FbLogin()
		{
			bridge.CallNative("{\"type\":\"FbTryLogin\"}");
		}
		
		public void FbLoginPublish()
		{
			// The FbExtendedPermissions setting is inserted without quotes, so its text becomes
			// the raw JSON value of extPerms.
			bridge.CallNative("{\"type\":\"FbTryLoginPublish\", \"param\":{\"extPerms\":" + dbManager.GameSettings.GetString("FbExtendedPermissions") + "}}");
		}
		
		public void FbLogout()
		{
			bridge.CallNative("{\"type\":\"FbLogout\"}");
		}
		
		public void FbSendRequestToFriends(string message, string notif)
		{
			// The notif field is added only when notif is not null; message is always sent.
			bridge.CallNative("{\"type\":\"FbSendRequestToFiends\", \"param\":{\"message\":\"" + message + "\"" + (notif != null ? ", \"notif\":\"" + notif + "\"" : string.Empty) + "}}");
		}
		
		
		/// <summary>
		/// Builds the JSON body one field at a time, skipping null arguments and adding a comma
		/// only when something precedes it. With only name and link set, the body holds name, link,
		/// isDialogMode and extPerms in that order.
		/// </summary>
		public void FbPublishNewsFeed(string name, string caption, string description, string link, string picture, string message, FacebookFriend to)
		{
			string param = string.Empty;
			if(name != null) {
				if(param.Length > 0) param += ", ";
				param += "\"name\":\"" + name + "\"";
			}
			if(caption != null) {
				if(param.Length > 0) param += ", ";
				param += "\"caption\":\"" + caption + "\"";
			}
			if(description != null) {
				if(param.Length > 0) param += ", ";
				param += "\"description\":\"" + description + "\"";
			}
			if(link != null) {
				if(param.Length > 0) param += ", ";
				param += "\"link\":\"" + link + "\"";
			}
			if(picture != null) {
				if(param.Length > 0) param += ", ";
				param += "\"picture\":\"" + picture + "\"";
			}
			if(message != null) {
				if(param.Length > 0) param += ", ";
				param += "\"message\":\"" + message + "\"";
			}
			if(to != null) {
				if(param.Length > 0) param += ", ";
				param += "\"to\":\"" + to.Id + "\"";
			}
			if(param.Length > 0) param += ", ";
			// The dialog mode comes from one of two game settings, chosen by whether the post
			// targets a friend or the user's own feed.
			param += "\"isDialogMode\":" + (to != null ? dbManager.GameSettings.GetInt("FbDialogModeToFriend") : dbManager.GameSettings.GetInt("FbDialogModeToMe"));
			if(param.Length > 0) param += ", ";
			param += "\"extPerms\":" + dbManager.GameSettings.GetString("FbExtendedPermissions");
			
			bridge.CallNative("{\"type\":\"FbPublishNewsFeed\", \"param\":{" + param + "}}");
		}
		
		public void FbPublishAction(string action, string objectUrl, string objectKey, FacebookFriend to)
		{
			// action, objectUrl and objectKey are always written, so a null among them becomes an
			// empty string value in the JSON. Only the recipient is optional.
			string param = "\"action\":\"" + action + "\", \"objectUrl\":\"" + objectUrl + "\", \"objectKey\":\"" + objectKey + "\"";
			if(to != null) {
				param += ", \"to\":\"" + to.Id + "\"";
			}
			bridge.CallNative("{\"type\":\"FbPublishAction\", \"param\":{" + param + "}}");
		}
		
		
		private DbManager dbManager
		{
			// These helpers cast Scene to MainScene on each access, so the model only works inside
			// a MainScene.
			get { return ((MainScene)Scene).DbManager; }
		}
		
		private MobiManager mobiManager
		{
			get { return ((MainScene)Scene).MobiManager; }
		}
		
		private NativeBridge bridge
		{
			get { return Scene.NativeBridge; }
		}
		
		private void onDbUserChanged(Notif n)
		{
			// The user is reloaded by the current Mobi id rather than patched, which drops any
			// reference held from before.
			this.user = dbManager.GetUser(mobiManager.Dto.MobiID);
			DispatchNotif(new Notif(UserModel.ON_USER_CHANGED));
		}
		
		/// <summary>
		/// Starts the periodic refresh and also requests user data at once, so a new session does
		/// not wait 15 minutes for its first data.
		/// </summary>
		private void startCheckUserData()
		{
			timer.Start();
			onTimerDefered(null);
		}
		
		private void stopCheckUserData()
		{
			timer.Stop();
		}
		
		/// <summary>
		/// Elapsed is raised on a thread-pool thread, so the bridge call is deferred to the next
		/// frame rather than made from the timer thread.
		/// </summary>
		private void onTimer(object source, ElapsedEventArgs e)
		{
			Scene.Framer.DeferCallForNextFrame(new NotifHandler(onTimerDefered));
		}
		
		private void onTimerDefered(Notif n)
		{
			bridge.CallNative("{\"type\":\"FbGetUserData\"}");
		}
		
		/// <summary>
		/// A reply that carries publishEnabled answers a publish-permission login and returns
		/// before any session state is touched. Every other reply is a plain session check.
		/// </summary>
		private void onFbSessionChecked(Notif n)
		{
			Hashtable ht = MainScene.Scene.JsonParser.DecodeToHashtable(((JsonNotif)n).JsonData);
			bool success = (bool)ht["success"];
			bool isValidSession = (bool)(((Hashtable)ht["result"])["sessionIsValid"]);
			
			if(((Hashtable)ht["result"])["publishEnabled"] != null) {
				bool publishEnabled = (bool)(((Hashtable)ht["result"])["publishEnabled"]);
				if(!publishEnabled) {
					dispatchError("INT_ERR_ID__FB_LOGIN_PUBLISH", false);
				}
				else {
					AnalyticsNotif anFbLoginPublishOk = new AnalyticsNotif();
					anFbLoginPublishOk.InitSimpleEvent("FbLoginPublishOk");
					Scene.DispatchNotif(anFbLoginPublishOk);
					DispatchNotif(new Notif(UserModel.ON_FB_SUCCESS_LOGIN_PUBLISH));
				}
				return; // this overrides the rest // return here
			}
			
			// Cleared first so that a disconnect or an unchanged session cancels any connect
			// notification still waiting for user data.
			bShouldDispatchChangeStatusOnData = false;
			
			FbSessionState fbSessionStateNew = (isValidSession ? FbSessionState.FbSessionStateConnected : FbSessionState.FbSessionStateDisconnected);
			bool statusChanged = (fbSessionStateNew != fbSessionState);
			fbSessionState = fbSessionStateNew;

			// Login errors are only reported once the tutorial phase is complete; during it a
			// failed check just leaves the session disconnected.
			if(!success && MainScene.Scene.MissionsManager.IsTutoPhaseComplete) {
				dispatchError("INT_ERR_ID__FB_LOGIN", ht);
			}
			
			// A change to disconnected is announced at once. A change to connected is announced by
			// dispatchChangeStatusOnData after the first user-data reply.
			if(statusChanged) {
				if(fbSessionState != FbSessionState.FbSessionStateConnected) {
					DispatchNotif(new Notif(UserModel.ON_FB_SESSION_CHANGED));
				}
				else {
					bShouldDispatchChangeStatusOnData = true;
				}
			}
			
			// The timer stops on every non-connected check, not only on a change, and restarts
			// only on a transition to connected.
			if(statusChanged && fbSessionState == FbSessionState.FbSessionStateConnected) {
				startCheckUserData();
			}
			else if(fbSessionState != FbSessionState.FbSessionStateConnected) {
				stopCheckUserData();
			}
		}
		
		/// <summary>
		/// One-shot completion of a pending connect, called after each user-data reply. It clears
		/// its flag first, so a later data refresh sends no second ON_FB_SESSION_CHANGED.
		/// </summary>
		private void dispatchChangeStatusOnData()
		{
			if(!bShouldDispatchChangeStatusOnData) {
				return;
			}
			bShouldDispatchChangeStatusOnData = false;
			if(fbSessionState == FbSessionState.FbSessionStateConnected) {
				AnalyticsNotif anFbLoginOk;
				// Before the tutorial is complete, two analytics events are sent, one of them
				// tagged with From=FirstLaunch; after it, a single plain FbLoginOk is sent.
				if(!MainScene.Scene.MissionsManager.IsTutoPhaseComplete)
				{
					anFbLoginOk  = new AnalyticsNotif();
					anFbLoginOk.InitSimpleEvent("FbLoginOkFirstLaunch");
					MainScene.Scene.DispatchNotif(anFbLoginOk);
					
					anFbLoginOk  = new AnalyticsNotif();
					Dictionary<string,string> ht = new Dictionary<string,string>();
					ht.Add("From", "FirstLaunch");
					anFbLoginOk.InitSimpleEvent("FbLoginOk", ht);
					MainScene.Scene.DispatchNotif(anFbLoginOk);
				}
				else
				{
					anFbLoginOk  = new AnalyticsNotif();
					anFbLoginOk.InitSimpleEvent("FbLoginOk");
					Scene.DispatchNotif(anFbLoginOk);
				}
				
				DispatchNotif(new Notif(UserModel.ON_FB_SUCCESS_LOGIN));
				// First-ever connection: the flag is persisted with the same SetIntSafe form the
				// constructor reads, and the reward helper runs only if the tutorial phase is
				// complete.
				if(!hasAlreadyBeenFbConnected) {
					hasAlreadyBeenFbConnected = true;
					Scene.PPHelper.SetIntSafe("UserModel_HasBeenFbConnected_" + Scene.SceneID, 1, 5);
					Scene.PPHelper.Save();
					
					if(MainScene.Scene.MissionsManager.IsTutoPhaseComplete) {
						PurchaseUtilities.GetPurchasableHelper(PurchasableHelperType.GetSimsWithFbFirstConnect).Execute(null);
					}
					
					anFbLoginOk = new AnalyticsNotif();
					anFbLoginOk.InitSimpleEvent("FbFirstConnection");
					Scene.DispatchNotif(anFbLoginOk);
				}
				
			}
			// Sent whether or not the session is still connected, so a connect that turned into a
			// logout is still announced.
			DispatchNotif(new Notif(UserModel.ON_FB_SESSION_CHANGED));
		}
		
		private void onFbUserData(Notif n)
		{
			DebugMM.BEN.LogError("onFbUserData ==> " + ((JsonNotif)n).JsonData);
			
			// This handler reads the notif's HashData directly, while the other handlers decode
			// JsonData through the parser.
			Hashtable ht = ((JsonNotif)n).HashData;
			
			if(!(bool)ht["success"]) {

				// A failure is fatal only while a connect is pending or before any data was ever
				// received; it then logs out. Otherwise a failed periodic refresh is ignored
				// and the previous data is kept.
				if(bShouldDispatchChangeStatusOnData || !hasAlreadyGotFbData) {
					dispatchError("INT_ERR_ID__FB_USER_DATA", ht);
					FbLogout();
					return;
				}
				return;
			}
			
			bool needUserUpdate = false;
			User user = this.user;
			// The local user is a snapshot of the field; either this update or the friends update
			// can set needUserUpdate and trigger the database save below.
			if(user.UpdateWithFacebookData(((Hashtable)ht["result"]))) {
				needUserUpdate = true;
			}
			
			user = this.user;
			ArrayList fbFriendsList = null;
			int fbFriendsCount = 0;
			if(((Hashtable)ht["result"])["friends"] != null) {
				fbFriendsList = (ArrayList)((Hashtable)ht["result"])["friends"];
				fbFriendsCount = fbFriendsList.Count;
			}
			Dictionary<string,FacebookFriend> fbFriendsDictAppUsers = new Dictionary<string, FacebookFriend>();
			Dictionary<string,FacebookFriend> fbFriendsDictInviteOnes = new Dictionary<string, FacebookFriend>();
			List<FacebookFriend> fbFriendsAll = new List<FacebookFriend>();
			// Friends are read from the end of the list backwards. A friend with no is_app_user
			// field is treated as one to invite, and a missing name becomes an empty string.
			while(fbFriendsCount > 0) {
				fbFriendsCount--;
				
				string fbId = Convert.ToString((double)((Hashtable)fbFriendsList[fbFriendsCount])["uid"]);
				string fbName = string.Empty;
				if(((Hashtable)fbFriendsList[fbFriendsCount])["name"] != null) {
					fbName = (string)((Hashtable)fbFriendsList[fbFriendsCount])["name"];
				}
				bool isAppUser = false;
				if(((Hashtable)fbFriendsList[fbFriendsCount])["is_app_user"] != null) {
					isAppUser = (bool)((Hashtable)fbFriendsList[fbFriendsCount])["is_app_user"];
				}
				
				Dictionary<string,FacebookFriend> dict = isAppUser ? fbFriendsDictAppUsers : fbFriendsDictInviteOnes;
				FacebookFriend fbFriend = new FacebookFriend(fbId, fbName);
				// Add throws if the same uid appears twice in one reply.
				dict.Add(fbId, fbFriend);
				fbFriendsAll.Add(fbFriend);
			}
			
			// Taken from the full friend list before SetFacebookFriends is called; it is only used
			// to update the database's friend records below.
			List<FacebookFriend> unknown = this.user.FilterFbUsersOnlyNewOnes(fbFriendsAll);
			
			if(!hasAlreadyGotFbData) {
				hasAlreadyGotFbData = true;
				Scene.PPHelper.SetInt("UserModel_HasGotFbData_" + Scene.SceneID, 1);
				Scene.PPHelper.Save();
			}
			
			if(user.SetFacebookFriends(fbFriendsDictAppUsers, fbFriendsDictInviteOnes)) {
				needUserUpdate = true;
				// Any change to the friends sets re-pairs unknown friends with fake Mobis before
				// the user is saved.
				updateUnknownFbFriendsFakeAssociations(null);
			}
			
			// The database is written and ON_USER_CHANGED sent only if something changed, but
			// ON_FB_SUCCESS_GET_USER_DATA below is sent on every successful reply.
			if(needUserUpdate) {
				dbManager.UpdateUser();
				if(unknown.Count > 0) {
					dbManager.UpdateUserFacebookFriends(unknown);
				}
				dbManager.SaveNow();
				DispatchNotif(new Notif(UserModel.ON_USER_CHANGED));
			}

			DispatchNotif(new Notif(UserModel.ON_FB_SUCCESS_GET_USER_DATA));

			// Runs last, so a pending connect is announced only after the user and friends are
			// updated and saved.
			dispatchChangeStatusOnData();			
		}
		
		public void SetFacebookFriendKnown(string fbId)
		{
			// A false return from the user means nothing changed, so no database write or
			// notification follows.
			if(!User.SetFacebookFriendKnown(fbId)) {
				return;
			}
			
			updateUnknownFbFriendsFakeAssociations(null);
			dbManager.UpdateUser();
			dbManager.SaveNow();
			
			DispatchNotif(new Notif(UserModel.ON_USER_CHANGED));
		}
		
		/// <summary>
		/// This handler and the two after it map failure to an error id and success to the matching
		/// ON_FB_SUCCESS constant; the publish-action handler works the same way.
		/// </summary>
		private void onFbRequestToFriends(Notif n)
		{
			Hashtable ht = MainScene.Scene.JsonParser.DecodeToHashtable(((JsonNotif)n).JsonData);
			if(!(bool)ht["success"]) {
				dispatchError("INT_ERR_ID__FB_REQUEST_FRIENDS", ht);
				return;
			}
			
			DispatchNotif(new Notif(UserModel.ON_FB_SUCCESS_REQUEST_FRIENDS));
		}
		
		private void onFbPublishNewsFeed(Notif n)
		{
			Hashtable ht = MainScene.Scene.JsonParser.DecodeToHashtable(((JsonNotif)n).JsonData);
			if(!(bool)ht["success"]) {
				dispatchError("INT_ERR_ID__FB_PUBLISH_NEWSFEED", ht);
				return;
			}
			DispatchNotif(new Notif(UserModel.ON_FB_SUCCESS_PUBLISH_NEWSFEED));
		}
		
		private void onFbFriendPublishNewsFeed(Notif n)
		{
			Hashtable ht = MainScene.Scene.JsonParser.DecodeToHashtable(((JsonNotif)n).JsonData);
			if(!(bool)ht["success"]) {
				dispatchError("INT_ERR_ID__FB_FRIEND_PUBLISH_NEWSFEED", ht);
				return;
			}
			DispatchNotif(new Notif(UserModel.ON_FB_SUCCESS_FRIEND_PUBLISH_NEWSFEED));
		}
		
		private void onFbPublishAction(Notif n)
		{
			Hashtable ht = MainScene.Scene.JsonParser.DecodeToHashtable(((JsonNotif)n).JsonData);
			if(!(bool)ht["success"]) {
				dispatchError("INT_ERR_ID__FB_PUBLISH_ACTION", ht);
				return;
			}
			DispatchNotif(new Notif(UserModel.ON_FB_SUCCESS_PUBLISH_ACTION));
		}
		
		
		/// <summary>
		/// Passes false, so external callers only get the model's mapped error notification and
		/// never the scene's generic error command.
		/// </summary>
		public void DispatchError(string errId)
		{
			dispatchError(errId, false);
		}
		
		/// <summary>
		/// Decides whether a failure should reach the generic error handler by reading the reply's
		/// result. A closed flag turns the generic error off when the dialog was closed. An error
		/// code 200, found either under the parsed response body or directly under userInfo, is
		/// reclassified as a request to authorize publishing and never shown as a generic error.
		/// </summary>
		private void dispatchError(string errId, Hashtable js)
		{
			bool catchError = true;
			
			if(js != null && js["result"] != null) {
				Hashtable res = (Hashtable)js["result"];
				
				if(res["closed"] != null) {
					catchError = !((bool)res["closed"]);
				}
				else if(res["userInfo"] != null) {
					Hashtable userInfo = (Hashtable)res["userInfo"];
					if(userInfo["com.facebook.sdk:ParsedJSONResponseKey"] != null) {
						userInfo = (Hashtable)userInfo["com.facebook.sdk:ParsedJSONResponseKey"];
						if(userInfo["body"] != null) {
							userInfo = (Hashtable)userInfo["body"];
							if(userInfo["error"] != null) {
								userInfo = (Hashtable)userInfo["error"];
								// Numbers decoded from the JSON are compared as double, so the
								// code value must be unboxed as double here.
								if(userInfo["code"] != null && (double)userInfo["code"] == 200) {
									catchError = false; // this is not really an error
									errId = "INT_ERR_ID__FB_SHOULD_AUTHORIZE_PUBLISH";
								}
							}
						}
					}
					else if(userInfo["error"] != null) {
						userInfo = (Hashtable)userInfo["error"];
						if(userInfo["code"] != null && (double)userInfo["code"] == 200) {
							catchError = false; // this is not really an error
							errId = "INT_ERR_ID__FB_SHOULD_AUTHORIZE_PUBLISH";
						}
					}
				}
			}
			
			dispatchError(errId, catchError);
		}
		
		private void dispatchError(string errId)
		{
			dispatchError(errId, true);
		}
		
		/// <summary>
		/// The generic NTF_CMD_PROCESS_ERROR is sent only when catchError is true, the id is not a
		/// publish-action error, and a current state exists. The mapped model notification below is
		/// sent regardless of catchError. An id with no branch here yields at most the generic
		/// error.
		/// </summary>
		private void dispatchError(string errId, bool catchError)
		{
			com.nordevo.fw.unity.utils.Error ueError = new com.nordevo.fw.unity.utils.Error(ErrorsConf.GetErrorCodeFromErrorID(errId));
			if(catchError && errId != "INT_ERR_ID__FB_PUBLISH_ACTION" && Scene.StatesManager.CurrentState != null) {
				Scene.DispatchNotif(new ErrorNotif("NTF_CMD_PROCESS_ERROR", ueError));
			}
			
			if(errId == "INT_ERR_ID__FB_LOGIN") {
				DispatchNotif(new ErrorNotif(UserModel.ON_FB_ERROR_LOGIN, ueError));
			}
			else if(errId == "INT_ERR_ID__FB_PUBLISH_ACTION") {
				DispatchNotif(new ErrorNotif(UserModel.ON_FB_ERROR_PUBLISH_ACTION, ueError));
			}
			else if(errId == "INT_ERR_ID__FB_PUBLISH_NEWSFEED") {
				DispatchNotif(new ErrorNotif(UserModel.ON_FB_ERROR_PUBLISH_NEWSFEED, ueError));
			}
			else if(errId == "INT_ERR_ID__FB_FRIEND_PUBLISH_NEWSFEED") {
				DispatchNotif(new ErrorNotif(UserModel.ON_FB_ERROR_FRIEND_PUBLISH_NEWSFEED, ueError));
			}
			else if(errId == "INT_ERR_ID__FB_REQUEST_FRIENDS") {
				DispatchNotif(new ErrorNotif(UserModel.ON_FB_ERROR_REQUEST_FRIENDS, ueError));
			}
			else if(errId == "INT_ERR_ID__FB_USER_DATA") {
				DispatchNotif(new ErrorNotif(UserModel.ON_FB_ERROR_GET_USER_DATA, ueError));
			}
			else if(errId == "INT_ERR_ID__FB_SHOULD_AUTHORIZE_PUBLISH") {
				DispatchNotif(new ErrorNotif(UserModel.ON_FB_ERROR_SHOULD_AUTHORIZE_PUBLISH, ueError));
			}
			else if(errId == "INT_ERR_ID__FB_LOGIN_PUBLISH") {
				DispatchNotif(new ErrorNotif(UserModel.ON_FB_ERROR_LOGIN_PUBLISH, ueError));
			}
		}
		
		/**
		 * FB friend is sleeper (unknown) => get the dedicated Mobi
		 */
		private Hashtable _htFriendsFakeMobisAssociations = null;
		/// <summary>
		/// Loaded from preferences on first access (default "{}" gives an empty map) and kept in
		/// memory after that; saveFriendsFakeMobisAssociations is the only writer and replaces the
		/// cache with the saved table.
		/// </summary>
		private Hashtable htFriendsFakeMobisAssociations
		{
			get {
				if(null == _htFriendsFakeMobisAssociations) {
					_htFriendsFakeMobisAssociations = MainScene.Scene.JsonParser.DecodeToHashtable(Scene.PPHelper.GetString("MIL_MM_FRIENDS_FAKE_ASSOCIAITONS_120827", "{}"));
				}
				return _htFriendsFakeMobisAssociations;
			}
		}
		private void saveFriendsFakeMobisAssociations(Hashtable ht)
		{
			Scene.PPHelper.SetString("MIL_MM_FRIENDS_FAKE_ASSOCIAITONS_120827", MainScene.Scene.JsonParser.EncodeHashtable(ht));
			Scene.PPHelper.Save();
			
			// modify the cache
			_htFriendsFakeMobisAssociations = ht;
		}
		
		/// <summary>
		/// Returns null for a friend with no fake Mobi yet, which includes every friend before the
		/// first call to updateUnknownFbFriendsFakeAssociations.
		/// </summary>
		public string GetFakeMobiIdForUnknownFbFriend(string fbId)
		{
			if(!htFriendsFakeMobisAssociations.ContainsKey(fbId)) {
				return null;
			}
			
			return (string)htFriendsFakeMobisAssociations[fbId];
		}
		
		/**
		 * Manage the association between fb friends unknown (sleepers) and fake Mobis (names & portrait)
		 * 
		 * - every new fake Mobi (on fake mobi db refresh) is affected to an unknown (sleeper) fb friend that has no fake Mobi already associated
		 * - Example:
		 * 		the Mobi X is a fake of the fb friend Y if the name or the picture of X appear when the clic on the "invite Y" button
		 */
		private void updateUnknownFbFriendsFakeAssociations(Notif n)
		{
			// A null notif or a non-string notif always runs the update; a StringNotif runs it
			// only for a fake-Mobi db version change.
			if(n != null && n is StringNotif && ((StringNotif)n).TheString != "dbVersionFakeMobis") {
				return;
			}
			
			// Reads the first list under "fakes" in the fake-Mobi data as the pool of fake Mobi
			// ids to assign.
			ArrayList als = (ArrayList)((ArrayList)MainScene.Scene.DbManager.FakeMobisHashData["fakes"])[0];
			Hashtable ht = htFriendsFakeMobisAssociations;
			Hashtable htNew = new Hashtable();
			int indexMaxInMobisList = -1;
			
			// copy to the new one all the associations that are known yet & possible
			foreach(DictionaryEntry de in ht) {
				string currentUnknownFbFriend = (string)de.Key;
				string fid = (string)de.Value;
				
				bool isStillUnknown = user.UnknownFacebookFriendsDict.ContainsKey(currentUnknownFbFriend);
				bool isCurrentMobiStillAFake = als.Contains(fid);
				
				if(isStillUnknown && isCurrentMobiStillAFake) {
					htNew.Add(currentUnknownFbFriend, fid);
					indexMaxInMobisList = als.IndexOf(fid);
				}
			}
			
			// Each unknown friend still unpaired takes the next pool entry, wrapping to the start.
			// For example, with pool [a, b, c] and a kept pairing on b, two new friends get c and
			// then a. When friends outnumber the pool, Mobis are shared.
			foreach(FacebookFriend currentUnknownFbFriend in user.UnknownFacebookFriendsList) {
				if(htNew.ContainsKey(currentUnknownFbFriend.Id)) {
					continue;
				}
				
				indexMaxInMobisList++;
				if(indexMaxInMobisList >= als.Count) {
					indexMaxInMobisList = 0;
				}
				
				htNew.Add(currentUnknownFbFriend.Id, als[indexMaxInMobisList]);
			}
			
			// Saving persists and replaces the whole table, so pairings for friends who became
			// known or Mobis dropped from the pool are removed.
			saveFriendsFakeMobisAssociations(htNew);
		}
	}
}
