/*
 * Manages launching fights and joining tournaments, and works out the bubble rewards shown in a
 * fight. A launch dispatches a server call, or parses a local fight inline. The outcome comes back
 * through SetLaunchFightResult or SetLaunchFightError, and a purchase that finishes asynchronously
 * is awaited through PurchaseManager notifications. When the player can't afford a fight, a short
 * flow follows state and popup notifications and relaunches the fight once the player is back on
 * the search or popup state. Bubble tables are loaded lazily from the fight database and reloaded
 * on database updates. The last collected tournament fights are kept in player preferences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.service.fight;
using com.nordevo.project.phonefight.view.ui.fights;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.view.display;
namespace com.nordevo.project.phonefight.model.fights {
	
	public class FightsManager : AbstractModel {

		#region properties
		public const String ON_LAUNCH_FIGHT_RESULT	= "onLaunchFightResult";
		public const String ON_LAUNCH_FIGHT_ERROR	= "onLaunchFightError";
		
		public const String ON_TOURNAMENT_DATA_RESULT	= "onTournamentDataResult";
		public const String ON_TOURNAMENT_DATA_ERROR	= "onTournamentDataError";
		
		public const String ON_SELECTED_FIGHT_CHANGED		= "onSelectedFightChanged";
		public const String ON_SELECTED_TOURNAMENT_CHANGED	= "onSelectedTournamentChanged";
		
		public const String ON_FIGHT_WON_COLLECTED = "onFightWonCollected";
		public const String ON_DB_UPDATE = "ON_DB_UPDATE";
		public const String FightsManagerActorID = "FightsManager";
		#endregion
		
		/// <summary>
		/// Non-null while a launch is pending; every launch entry point refuses to start another
		/// until a result or error clears it.
		/// </summary>
		private String opponentMID;
		/// <summary>
		/// Facebook friend for a launch that used a fake mobi id; it is attached to the resulting
		/// fight.
		/// </summary>
		private FacebookFriend opponentFbFriend;
		/// <summary>
		/// Fight whose purchase is still completing asynchronously; onSingleFightPurchaseResult
		/// compares incoming purchasables against it.
		/// </summary>
		private Fight singleFight;
		/// <summary>
		/// Opponent remembered while the not-enough-cash flow waits; its being non-null is what
		/// IsInNecFlow reports.
		/// </summary>
		private String necMemOpponentID;
		private FacebookFriend necMemFacebookFriend;
		private List<Tournament> daily;
		private List<Tournament> joined;
		private List<Tournament> created;
		/// <summary>
		/// Each of these three holds exactly two entries, tournament ID then fight ID, as written
		/// by CollectFightGainsTournament and loadLocalData.
		/// </summary>
		private List<String> lastFightDisplayedDaily;
		private List<String> lastFightDisplayedJoined;
		private List<String> lastFightDisplayedCreated;
		/// <summary>
		/// Tournament chosen by joinTournament and still waiting for SetTournamentDataResult to buy
		/// it; only one join can be pending.
		/// </summary>
		private Tournament joiningTournament;
		private Fight selectedFight;
		private Tournament selectedTournament;
		/// <summary>
		/// While true, the launch, result and error methods skip dispatching their analytics timing
		/// events.
		/// </summary>
		private bool lockAnalytics = false;
		
		private bool isDataInit = false;
		/// <summary>
		/// The max-level lists below are sorted ascending, and each value is a key of the matching
		/// dictionary.
		/// </summary>
		private Dictionary<int, Hashtable> bubbleAnimParamsByMaxLevel;
		private List<int> bubbleAnimParamsMaxLevels;
		private Dictionary<int, Dictionary<string, int>> bubbleGainsByMaxLevel;
		private List<int> bubbleGainsMaxLevels;
		private Dictionary<int, List<string>> bubbleValuesByMaxHits;
		private List<int> bubbleValuesMaxHits;
		private bool lastFightWasLaunchedFromWebview;

		/// <summary>
		/// Holds at most the entry for the most recently queried level, because a miss replaces the
		/// whole dictionary.
		/// </summary>
		private Dictionary<int, Hashtable> bubbleCachedAnimConfig = new Dictionary<int, Hashtable>();
		private Dictionary<int, Dictionary<string, int>> bubbleCachedGains= new Dictionary<int, Dictionary<string, int>>();

		/// <summary>
		/// Loads the stored tournament history first, then listens for database changes so the
		/// bubble tables can be rebuilt.
		/// </summary>
		public FightsManager (String sceneID) : base(FightsManagerActorID, sceneID) {
			loadLocalData();
			dbManager.AddNotifListener("onDbTypeUpdate", onDbUpdate);
			// Sends glk1 to the native side as a SetGlk command with i set to 1.
			Scene.NativeBridge.CallNative("{\"type\":\"SetGlk\", \"param\":{\"k\":\"" + glk1 + "\", \"i\":1}}");
		}
		public String Glk1 {
			get { return glk1; }
		}
		private String glk1 {
			get { return "YOUR_GLK_KEY"; }
		}
		private DbManager dbManager {
			get { return (Scene as MainScene).DbManager; }
		}
		private PurchaseManager purchaseManager {
			get { return (Scene as MainScene).PurchaseManager; }
		}
		private MobiManager mobiManager {
			get { return (Scene as MainScene).MobiManager; }
		}
		private IStringToObject jsonParser {
			get { return (Scene as MainScene).JsonParser; }
		}
		#region BUBBLES
		/// <summary>
		/// Returns the animation config of the first bucket whose level limit is at least the
		/// current mobi level. Example: limits [5, 15] and level 7 give the bucket of 15. initData
		/// stretches the top limit to the last level index, so every level up to it finds a bucket.
		/// </summary>
		private Hashtable bubbleGetAnimConfig() {
			initData();
			if (bubbleAnimParamsMaxLevels.Count <= 0) {
				return null;
			}
			int currentLevel = mobiManager.MobiState.LevelIndex;
			if (bubbleCachedAnimConfig.ContainsKey(currentLevel)) {
				return bubbleCachedAnimConfig[currentLevel];
			}
			int index = 0;
			int currentMax = bubbleAnimParamsMaxLevels[index];
			while (currentLevel > currentMax) {
				index ++;
				currentMax = bubbleAnimParamsMaxLevels[index];
			}
			Hashtable h = bubbleAnimParamsByMaxLevel[currentMax];
			bubbleCachedAnimConfig = new Dictionary<int, Hashtable>();
			bubbleCachedAnimConfig.Add(currentLevel, h);

			return h;
		}
		/// <summary>
		/// Uses the same level-bucket walk as bubbleGetAnimConfig, then reads the gain for one
		/// property id; 0 when there is no data or the property has no gain.
		/// </summary>
		private int bubbleGetGainValueForGainType(String targetPropID) {
			initData();
			if (bubbleGainsMaxLevels.Count <= 0) {
				return 0;
			}
			int currentLevel = mobiManager.MobiState.LevelIndex;
			Dictionary<string, int> d = null;
			if (bubbleCachedGains.ContainsKey(currentLevel)) {
				d = bubbleCachedGains[currentLevel];
			}
			if (d == null) {
				int index = 0;
				int currentMax = bubbleGainsMaxLevels[index];
				while (currentLevel > currentMax) {
					index ++;
					currentMax = bubbleGainsMaxLevels[index];
				}
				d = bubbleGainsByMaxLevel[currentMax];
				bubbleCachedGains = new Dictionary<int, Dictionary<string, int>>();
				bubbleCachedGains.Add(currentLevel, d);
			}
			
			if (!d.ContainsKey(targetPropID)) {
				return 0;
			}
			return d[targetPropID];
		}
		/// <summary>
		/// Unlike the level lookups, hits beyond the highest limit clamp to the last bucket.
		/// Example: limits [3, 8] and hitValue 10 stop at index 1 and return the list of 8;
		/// hitValue 2 returns the list of 3.
		/// </summary>
		private List<String> bubbleGetBubblesShortNamesForHitValue(int hitValue) {
			initData();
			if (bubbleValuesMaxHits.Count <= 0) {
				return null;
			}
			int index = 0;
			int currentMax = bubbleValuesMaxHits[index];
			while (hitValue > currentMax && index < bubbleValuesMaxHits.Count - 1) {
				index ++;
				currentMax = bubbleValuesMaxHits[index];
			}
			return bubbleValuesByMaxHits[currentMax];
		}
		
		/// <summary>
		/// Builds one bubble per short name for this hit value, all sharing the level's animation
		/// config. Each bubble's gain comes from converting its short name to a gain property id,
		/// the same conversion used to key the gain tables.
		/// </summary>
		public List<FightBubbleModel> GetBubblesForHitValue(int hitValue) {
			initData();
			List<String> propIds = bubbleGetBubblesShortNamesForHitValue(hitValue);
			Hashtable animConfig = bubbleGetAnimConfig();
			List<FightBubbleModel> toRet = new List<FightBubbleModel>();
			foreach (string shortName in propIds) {
				toRet.Add(new FightBubbleModel(animConfig, shortName, bubbleGetGainValueForGainType(com.nordevo.project.phonefight.model.gainandloss.GainLossUtilities.GetGainTargetPropIdFromShortWord(shortName))));
			}
			return toRet;
		}
        #endregion
        
        /// <summary>
        /// Only fight and level database updates matter: they change the bubble tables and the last
        /// level index used to extend them.
        /// </summary>
        private void onDbUpdate(Notif n) {
			StringNotif sn = n as StringNotif;
			if (sn == null) {
				return;
			}
			String dbType = sn.TheString;
			if (dbType == "dbVersionFight" || dbType == "dbVersionLevels") {
				initData(true);
				DispatchNotif(new Notif(ON_DB_UPDATE));
			}
		}
		
		private void initData() {
			initData(false);
		}
		/// <summary>
		/// Rebuilds all three bubble tables from the fight database and clears both per-level
		/// caches, so stale cached buckets never survive a reload.
		/// </summary>
		private void initData(bool forceReload) {
			if (isDataInit && (forceReload == false)) {
				return;
			}
			Hashtable data = dbManager.FightHashData;
			bubbleCachedAnimConfig = new Dictionary<int, Hashtable>();
			bubbleCachedGains = new Dictionary<int, Dictionary<string, int>>();
			
			bubbleAnimParamsByMaxLevel = new Dictionary<int, Hashtable>();
			bubbleAnimParamsMaxLevels = new List<int>();
			int tmpInt;
			int tmpInt2;
			// A missing section leaves its table empty, and the lookups then return null or 0.
			ArrayList bubblesAnimParamsByLevelJson = (data["configsByLevel"] != null ? (ArrayList)data["configsByLevel"] : new ArrayList());
			Hashtable tmpAnimParams;
			foreach (Hashtable oneAnimParamsObj in bubblesAnimParamsByLevelJson) {
				// Numbers arrive from the parser as Double and are converted to int.
				tmpInt = Convert.ToInt32((Double)oneAnimParamsObj["levelLimit"]);
				tmpAnimParams = (Hashtable)oneAnimParamsObj["params"];
				// Workaround JSON parser not working with strings in '' instead of ""
				tmpAnimParams = jsonParser.DecodeToHashtable(jsonParser.EncodeHashtable(tmpAnimParams));
				bubbleAnimParamsMaxLevels.Add(tmpInt);
				bubbleAnimParamsByMaxLevel.Add(tmpInt, tmpAnimParams);
			}
			// After sorting, the highest level limit is raised to the last level index if it is
			// smaller. Example: limits [5, 10] with last level 15 become [5, 15], and the data of
			// 10 moves to key 15.
			if (bubbleAnimParamsMaxLevels.Count > 0) {
				bubbleAnimParamsMaxLevels.Sort();
				tmpInt = dbManager.GetLastLevelIndex();
				tmpInt2 = bubbleAnimParamsMaxLevels[bubbleAnimParamsMaxLevels.Count - 1];
				if (tmpInt > tmpInt2) {
					bubbleAnimParamsMaxLevels[bubbleAnimParamsMaxLevels.Count - 1] = tmpInt;
					bubbleAnimParamsByMaxLevel.Add(tmpInt, bubbleAnimParamsByMaxLevel[tmpInt2]);
					bubbleAnimParamsByMaxLevel.Remove(tmpInt2);
				}
			}
			
			bubbleGainsByMaxLevel = new Dictionary<int, Dictionary<string, int>>();
			bubbleGainsMaxLevels = new List<int>();
			ArrayList gainsByLevelJson = (data["bubblesGainValuesByLevel"] != null ? (ArrayList)data["bubblesGainValuesByLevel"] : new ArrayList());
			Dictionary<string, int> tmpGainsDict;
			Hashtable tmpGainsJson;
			foreach (Hashtable gainsJsonObj in gainsByLevelJson) {
				tmpInt = Convert.ToInt32((Double)gainsJsonObj["levelLimit"]);
				tmpGainsJson = (Hashtable)gainsJsonObj["gainValues"];
				bubbleGainsMaxLevels.Add(tmpInt);
				tmpGainsDict = new Dictionary<string, int>();
				foreach (DictionaryEntry e in tmpGainsJson) {
					// Short-word keys are converted to gain property ids here, so lookups must use
					// converted ids as well.
					tmpGainsDict.Add(com.nordevo.project.phonefight.model.gainandloss.GainLossUtilities.GetGainTargetPropIdFromShortWord((string)e.Key), Convert.ToInt32((Double)e.Value));
				}
				bubbleGainsByMaxLevel.Add(tmpInt, tmpGainsDict);
			}
			// Same top-limit extension as for the animation table.
			if (bubbleGainsMaxLevels.Count > 0) {
				bubbleGainsMaxLevels.Sort();
				tmpInt = dbManager.GetLastLevelIndex();
				tmpInt2 = bubbleGainsMaxLevels[bubbleGainsMaxLevels.Count - 1];
				if (tmpInt > tmpInt2) {
					bubbleGainsMaxLevels[bubbleGainsMaxLevels.Count - 1] = tmpInt;
					bubbleGainsByMaxLevel.Add(tmpInt, bubbleGainsByMaxLevel[tmpInt2]);
					bubbleGainsByMaxLevel.Remove(tmpInt2);
				}
			}
			
			bubbleValuesByMaxHits = new Dictionary<int, List<string>>();
			bubbleValuesMaxHits = new List<int>();
			ArrayList bubblesByHitValueJson = (data["bubblesByHitValue"] != null ? (ArrayList)data["bubblesByHitValue"] : new ArrayList());
			List<string> tmpBubbles;
			ArrayList tmpBubblesJson;
			foreach (Hashtable bubbleJsonObj in bubblesByHitValueJson) {
				tmpInt = Convert.ToInt32((Double)bubbleJsonObj["hitValueLimit"]);
				tmpBubblesJson = (ArrayList)bubbleJsonObj["bubbles"];
				bubbleValuesMaxHits.Add(tmpInt);
				tmpBubbles = tmpBubblesJson.ToList<String>();
				bubbleValuesByMaxHits.Add(tmpInt, tmpBubbles);
			}
			// Hit limits are sorted but not extended; the lookup clamps instead.
			if (bubbleValuesMaxHits.Count > 0) {
				bubbleValuesMaxHits.Sort();
			}
			isDataInit = true;
		}
		private void fillItemsPushed (Fight fight) {
			Scene.DispatchNotif(new FightNotif("NTF_CMD_FIGHT_FILL_PUSHED_ITEMS", fight));
		}
		
		/// <summary>
		/// Refuses while another launch is pending; the fight JSON is read from the txt_fights
		/// strings by id.
		/// </summary>
		public bool LaunchLocalFight(String xmlFightId) {
			if (opponentMID != null) {
				return false;
			}
			String jsFight = MobiString.GetString("txt_fights", xmlFightId);
			return launchLocalFightFromJson(jsFight);
		}
		/// <summary>
		/// Each key is a regular expression pattern and each value its replacement, applied one
		/// after another to the fight JSON before it is parsed.
		/// </summary>
		public bool LaunchLocalFight(String xmlFightId, Dictionary<String, String> dynamicChanges) {
			if (opponentMID != null) {
				return false;
			}
			String jsFight = MobiString.GetString("txt_fights", xmlFightId);
			if (jsFight == null) {
				return false;
			}
			foreach (KeyValuePair<String, String> pair in dynamicChanges) {
				jsFight = Regex.Replace(jsFight, pair.Key, pair.Value);
			}
			return launchLocalFightFromJson(jsFight);
		}
		/// <summary>
		/// Fills a local fight template with a real opponent's id, name, user id and skin JSON;
		/// returns false when the opponent's details can't be obtained.
		/// </summary>
		public bool LaunchLocalFightWithRealMobiDistantData(String xmlFightId, String realMobiId) {
			DistantMobiDescription desc = mobiManager.GetMobiDetails(realMobiId, true);
			if (desc == null) {
				return false;
			}
			Dictionary<String, String> dynamicData = new Dictionary<String, String>();
			dynamicData.Add("{OPPONENT_ID}", desc.MobiDto.MobiIdOrDefaultIfNull);
			dynamicData.Add("{OPPONENT_NAME}", desc.MobiDto.Name);
			dynamicData.Add("{OPPONENT_UID}", desc.UserID);
			dynamicData.Add("{OPPONENT_SKIN}", desc.MobiState.Skin.ToJson());
			return LaunchLocalFight(xmlFightId, dynamicData);
		}
		/// <summary>
		/// Checks affordability against a generic Fight, marks a launch as pending with a fixed
		/// opponent id, then parses the fight with analytics suppressed.
		/// </summary>
		private bool launchLocalFightFromJson(String jsFight) {
			if (jsFight == null) {
				return false;
			}
			DebugUtils.Channel("missionTester").LogError(jsFight);
			singleFight = null;
			if (purchaseManager.CheckPurchasableAchievability(new Fight()) == false) {
				DispatchNotif(new ErrorNotif (ON_LAUNCH_FIGHT_ERROR, new Error ("INT_ERR_ID__NOT_ENOUGH_CASH")));
				return false;
			}
			opponentMID = "local_fight";
			RaLaunchFight raLaunchFight = new RaLaunchFight();
			// lock analytics
			lockAnalytics = true;
			raLaunchFight.ParseFight(jsFight);
			lockAnalytics = false;
			return true;
		}
		
		#region nec stuff
		/// <summary>
		/// Reports only the remembered opponent id; a remembered Facebook friend alone does not
		/// count.
		/// </summary>
		public bool IsInNecFlow {
			get { return (necMemOpponentID != null); }
		}
		
		private StatesManager mStates {
			get { return MainScene.Scene.StatesManager; }
		}
		
		/// <summary>
		/// Waits for the next state opening to decide whether the fight can be retried.
		/// </summary>
		private void startNecFlow(String opId) {
			necMemOpponentID = opId;
			mStates.AddNotifListener("onEndStateOpen", onEndStateOpen);
		}
		/// <summary>
		/// Detaches every listener the flow may have added and forgets the remembered opponent.
		/// </summary>
		private void stopNecFlow() {
			// Stop listening states manager
			necMemOpponentID = null;
			necMemFacebookFriend = null;
			mStates.RemoveNotifListener("onEndStateOpen", onEndStateOpen);
			UI pmUI = mStates.GetUI("uiPopupMessage");
			if (pmUI != null) pmUI.RemoveNotifListener("PopupMessageUI_EMPTY", onPopupMessageEmpty);
			// Stop listening in purchasemanager
			purchaseManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", onAsyncPurchaseResNecFlow);
			purchaseManager.RemoveNotifListener("onAsynchPruchaseResultNTF", onAsyncPurchaseResNecFlow);
		}
		/// <summary>
		/// On popupnec it keeps waiting. On searchfight it stops watching states and goes straight
		/// to the retry check. On any other state it abandons the flow.
		/// </summary>
		private void onEndStateOpen(Notif n) {
			String currentState = mStates.CurrentState;
			if (currentState == "popupnec") {
				// Next state is popup, wait for PopupMessageUI_EMPTY
				return;
			}
			else if (currentState == "searchfight") {
				mStates.RemoveNotifListener("onEndStateOpen", onEndStateOpen);
				checkNecOk();
			}
			else {
				stopNecFlow();
			}
		}
		private void onPopupMessageEmpty(Notif n) {
			n.Target.RemoveNotifListener("PopupMessageUI_EMPTY", onPopupMessageEmpty);
			checkNecOk();
		}
		private void onAsyncPurchaseResNecFlow(Notif n) {
			n.Target.RemoveNotifListener("onAsynchPruchaseErrorNTF", onAsyncPurchaseResNecFlow);
			n.Target.RemoveNotifListener("onAsynchPruchaseResultNTF", onAsyncPurchaseResNecFlow);
			checkNecOk();
		}
		/// <summary>
		/// Defers while a popup message is still showing or a purchase is running, re-entering
		/// through the matching callback. Then it clears the flow and, if a fight is now
		/// affordable, switches to the fight state.
		/// </summary>
		private void checkNecOk() {
			String currentState = mStates.CurrentState;
			if (currentState != "searchfight" && currentState != "popupnec") {
				// Worst case scenario we didn't stop the flow, stop it now
				stopNecFlow();
				return;
			}
			UI pmUI = mStates.GetUI("uiPopupMessage");
			PopupMessageUI pm = null;
			if (pmUI != null) pm = (PopupMessageUI)pmUI;
			if (pm != null && pm.IsEmpty == false) {
				pm.AddNotifListener("PopupMessageUI_EMPTY", onPopupMessageEmpty);
				return;
			}
			if (purchaseManager.IsPurchasing) {
				purchaseManager.AddNotifListener("onAsynchPruchaseErrorNTF", onAsyncPurchaseResNecFlow);
				purchaseManager.AddNotifListener("onAsynchPruchaseResultNTF", onAsyncPurchaseResNecFlow);
				return;
			}

			// Copied before stopNecFlow, which nulls both fields.
			String opId = necMemOpponentID;
			FacebookFriend ff = necMemFacebookFriend;
			stopNecFlow();
			if (ff == null && opId == null) return;
			// Called with false as the second argument, unlike the launch checks, and the flow
			// ends silently when the player still can't afford a fight.
			if (purchaseManager.CheckPurchasableAchievability(new Fight (), false) == false) return;
			
			
			FightUIParam param = new FightUIParam();
			// A remembered Facebook friend takes precedence over the opponent id.
			if (ff != null) {
				param.FacebookFriend = ff;
			}
			else {
				param.OpponentID = opId;
			}
			param.IsLaunchedFromWebview = lastFightWasLaunchedFromWebview;
			Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "fight", param));
		}
		#endregion

		public String OpponentID {
			get { return opponentMID; }
		}
		/// <summary>
		/// On success the opponent is stored, an analytics timer starts, and the launchFight
		/// service call is dispatched with immediate urgency. When the player can't afford it, the
		/// not-enough-cash flow starts for this opponent and an error is dispatched.
		/// </summary>
		public bool LaunchFight (String opponentMobiID, bool fromWebview) {
			if (opponentMID != null) {
				// A refused launch also resets the webview flag.
				lastFightWasLaunchedFromWebview = false;
				return false;
			}
			singleFight = null;
			lastFightWasLaunchedFromWebview = fromWebview;
			if (purchaseManager.CheckPurchasableAchievability(new Fight()) == false) {
				startNecFlow(opponentMobiID);
				DispatchNotif(new ErrorNotif (ON_LAUNCH_FIGHT_ERROR, new Error ("INT_ERR_ID__NOT_ENOUGH_CASH")));
				return false;
			}
			opponentMID = opponentMobiID;
			AnalyticsNotif an = new AnalyticsNotif ();
			
			an.InitTimedEventStart("FightServerRequest");
			if (!lockAnalytics) Scene.DispatchNotif(an);
			Scene.DispatchNotif(new ServiceCallNotif ("launchFight", ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow));
			return true;
		}
		/// <summary>
		/// Resolves the friend to a fake mobi id first, then to a real friend's mobi id, and fails
		/// with error -1 if neither exists. The friend is kept for the result only when the id was
		/// fake.
		/// </summary>
		public bool LaunchFight (FacebookFriend unknownFacebookFriend, bool fromWebview) {
			if (opponentMID != null) {
				return false;
			}
			
			String fbid = unknownFacebookFriend.Id;
			
			String opponentMid = MainScene.Scene.UserModel.GetFakeMobiIdForUnknownFbFriend(fbid);
			bool isFake = true;
			if (opponentMid == null) {
				isFake = false;
				opponentMid = MainScene.Scene.MobiManager.Dto.GetMobiIdWithFriendFbId(fbid);
				if (opponentMid == null) {
					DispatchNotif(new ErrorNotif (ON_LAUNCH_FIGHT_ERROR, new Error (-1)));
					return false;
				}
			}
			if (LaunchFight(opponentMid, fromWebview) == false) {
				// Remembered so that checkNecOk relaunches with the friend instead of the bare id.
				necMemFacebookFriend = unknownFacebookFriend;
				return false;
			}
			if (isFake) {
				opponentFbFriend = unknownFacebookFriend;
			}
			return true;
		}
		/// <summary>
		/// Ends the analytics timer flagged as an error, clears the pending launch so a new one can
		/// start, and reports the error both scene-wide and to this manager's listeners.
		/// </summary>
		public void SetLaunchFightError (Error error) {
			AnalyticsNotif an = new AnalyticsNotif ();
			Dictionary <String,String> eventData = new Dictionary <String,String>();
			eventData.Add("Error", "1");
			an.InitTimedEventEnd("FightServerRequest", eventData);
			if (!lockAnalytics) Scene.DispatchNotif(an);
			
			opponentMID = null;
			opponentFbFriend = null;
			singleFight = null;
			Scene.DispatchNotif(new ErrorNotif ("NTF_CMD_PROCESS_ERROR", error));
			DispatchNotif(new ErrorNotif (ON_LAUNCH_FIGHT_ERROR, error));
		}
		/// <summary>
		/// The pending launch is cleared before the purchase. Purchase returns 1 for done, -1 for
		/// not enough cash, or 0 for still completing; only 0 keeps the fight for
		/// onSingleFightPurchaseResult, and any other value dispatches nothing.
		/// </summary>
		public void SetLaunchFightResult (Fight fight) {
			AnalyticsNotif an = new AnalyticsNotif ();
			Dictionary <String,String> eventData = new Dictionary <String,String>();
			eventData.Add("Error", "0");
			an.InitTimedEventEnd("FightServerRequest", eventData);
			if (!lockAnalytics) Scene.DispatchNotif(an);
			
			opponentMID = null;
			FacebookFriend unkFbFriend = opponentFbFriend;
			opponentFbFriend = null;
			singleFight = null;
			
			int purchaseRes = purchaseManager.Purchase(fight);
			if (purchaseRes == 1) {
				// Gains are stored in the database here and executed later by
				// CollectFightGainsSingle.
				dbManager.RecordFightGains(fight.Gains);
				fillItemsPushed(fight);
				fight._____________________unknownFacebookFriend = unkFbFriend;
				DispatchNotif(new FightNotif (ON_LAUNCH_FIGHT_RESULT, fight));
			}
			else if (purchaseRes == -1) {
				DispatchNotif(new ErrorNotif (ON_LAUNCH_FIGHT_ERROR, new Error ("INT_ERR_ID__NOT_ENOUGH_CASH")));
			}
			else if (purchaseRes == 0) {
				this.singleFight = fight;
				fight._____________________unknownFacebookFriend = unkFbFriend;
				purchaseManager.AddNotifListener("onAsynchPruchaseErrorNTF", onSingleFightPurchaseResult);				
				purchaseManager.AddNotifListener("onAsynchPruchaseResultNTF", onSingleFightPurchaseResult);
			}
		}
		/// <summary>
		/// Both listeners are removed first, so only the first purchase notification is handled. It
		/// proceeds only if the notification's purchasable is the same object as the waiting fight.
		/// </summary>
		private void onSingleFightPurchaseResult (Notif n) {
			purchaseManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", onSingleFightPurchaseResult);
			purchaseManager.RemoveNotifListener("onAsynchPruchaseResultNTF", onSingleFightPurchaseResult);
			if (singleFight == null) {
				// maybe components were destroyed because of user navigation ...
				return;
			}
			// Cast to object so the comparison checks reference identity.
			if ((object)singleFight != (object)((PurchaseNotif)n).Purchasable) {
				// shouldn't happen ...
				return;
			}
			if (n.Type == "onAsynchPruchaseErrorNTF") {
				// error ...
				this.singleFight = null;
				DispatchNotif (new ErrorNotif (ON_LAUNCH_FIGHT_ERROR, ((ErrorNotif)n).Error));
				return;
			}
			dbManager.RecordFightGains(singleFight.Gains);
			fillItemsPushed(singleFight);
			FightNotif fn = new FightNotif (ON_LAUNCH_FIGHT_RESULT, singleFight);
			// Cleared before dispatch so listeners see no waiting fight.
			this.singleFight = null;
			DispatchNotif(fn);
		}
		
		/// <summary>
		/// Executes the gains recorded in the database at result time, then the bubble gains; the
		/// won notification goes scene-wide only for won fights.
		/// </summary>
		public void CollectFightGainsSingle (Fight fight) {
			Scene.DispatchNotif(new FightNotif ("NTF_CMD_CHECK_MISSION_PROGRESS", fight));
			List<GainLoss> gains = dbManager.RemoveFightGains();
			if (gains != null) {
				foreach (GainLoss g in gains) {
					g.Execute(null);
				}
			}
			foreach (GainLoss g in fight.GainsBubble) {
				g.Execute(null);
			}
			if (fight.IsWon == false) {
				return;
			}
			FightNotif fn = new FightNotif (ON_FIGHT_WON_COLLECTED, fight);
			Scene.DispatchNotif(fn);
		}
		
		/// <summary>
		/// Returns to the webview history or the search state depending on how the last fight was
		/// launched, then resets the flag.
		/// </summary>
		public void BackFromAfterFight () {
			if (lastFightWasLaunchedFromWebview) {
				Scene.DispatchNotif(new Notif("reloadWebviewHistory", true));
			}
			else {
				Scene.DispatchNotif(new SetStateNotif ("NTF_CMD_SET_STATE", "searchfight", null));
			}
			lastFightWasLaunchedFromWebview = false;
		}
		public bool LastFightWasLaunchedFromWebview {
			get { return lastFightWasLaunchedFromWebview; }
		}
		
		public void UpdateTournamentData() {
		}
		
		/// <summary>
		/// Only non-null histories are included, each as a two-item list of tournament ID and fight
		/// ID.
		/// </summary>
		public Dictionary<String, List<String>> ForRemoteCall_GetLastTournamentDisplayedFights() {
			Dictionary<String, List<String>> d = new Dictionary<string, List<string>>();
			if (lastFightDisplayedDaily != null) d.Add("daily", lastFightDisplayedDaily);
			if (lastFightDisplayedCreated != null) d.Add("created", lastFightDisplayedCreated);
			if (lastFightDisplayedJoined != null) d.Add("joined", lastFightDisplayedJoined);
			
			return d;
		}
		
		public Tournament ForRemoteCall_GetJoiningTournament() {
			return joiningTournament;
		}
		
		public void SetTournamentDataError (Error error) {
			joiningTournament = null;
			Scene.DispatchNotif(new ErrorNotif ("NTF_CMD_PROCESS_ERROR", error));
			DispatchNotif(new ErrorNotif (ON_TOURNAMENT_DATA_ERROR, error));
		}
		/// <summary>
		/// Previous tournaments are destroyed before the new lists replace them. With a pending
		/// join, the joined tournament is purchased and the given errors are not dispatched; the
		/// pending join is cleared whatever the purchase result.
		/// </summary>
		public void SetTournamentDataResult (List<Tournament> daily, List<Tournament> joined, List<Tournament> created, List<Error> errors) {
			destroyTournaments();
			this.daily = daily;
			this.joined = joined;
			this.created = created;
			if (joiningTournament != null) {
				int purchaseRes = purchaseManager.Purchase(joiningTournament);
				if (purchaseRes == 1) {
					DispatchNotif(new Notif (ON_TOURNAMENT_DATA_RESULT));
				}
				else if (purchaseRes == -1) {
					DispatchNotif(new ErrorNotif (ON_TOURNAMENT_DATA_ERROR, new Error ("INT_ERR_ID__NOT_ENOUGH_CASH")));
				}
				else if (purchaseRes == 0) {
					purchaseManager.AddNotifListener("onAsynchPruchaseErrorNTF", onTournamentPurchaseResult);				
					purchaseManager.AddNotifListener("onAsynchPruchaseResultNTF", onTournamentPurchaseResult);
				}
				joiningTournament = null;
				return;
			}
			DispatchNotif(new Notif (ON_TOURNAMENT_DATA_RESULT));
			foreach (Error e in errors) {
				Scene.DispatchNotif(new ErrorNotif ("NTF_CMD_PROCESS_ERROR", e));
				DispatchNotif(new ErrorNotif (ON_TOURNAMENT_DATA_ERROR, e));
			}
		}
		/// <summary>
		/// Handles only the first async purchase notification, then reports tournament data as
		/// ready or failed.
		/// </summary>
		private void onTournamentPurchaseResult (Notif n) {
			purchaseManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", onTournamentPurchaseResult);
			purchaseManager.RemoveNotifListener("onAsynchPruchaseResultNTF", onTournamentPurchaseResult);
			if (n.Type == "onAsynchPruchaseErrorNTF") {
				// error ...
				DispatchNotif (new ErrorNotif (ON_TOURNAMENT_DATA_ERROR, ((ErrorNotif)n).Error));
				return;
			}
			DispatchNotif(new Notif (ON_TOURNAMENT_DATA_RESULT));
		}
		
		/// <summary>
		/// Destroys every tournament in the three lists and nulls them, so the lookups below return
		/// null until new data arrives.
		/// </summary>
		private void destroyTournaments() {
			if (daily != null) {
				foreach (Tournament t in this.daily) {
					t.Destroy();
				}
			}
			
			if (created != null) {
				foreach (Tournament t in this.created) {
					t.Destroy();
				}
			}
			
			if (joined != null) {
				foreach (Tournament t in this.joined) {
					t.Destroy();
				}
			}
			daily = null;
			created = null;
			joined = null;
		}
		
		public List<Tournament> GetTournamentsWithType(TournamentType type) {
			switch (type) {
				case TournamentType.Daily :
				return daily;
				
				case TournamentType.Created :
				return created;
				
				case TournamentType.Joined :
				return joined;
				
				default :
				break;
			}
			return null;
		}
		
		/// <summary>
		/// Looks only at the first tournament of each list, so the result is between 0 and 3.
		/// </summary>
		public int GetFightReadyCount() {
			int count = 0;
			if (daily != null && daily.Count > 0 && daily[0] != null && daily[0].State == "TournamentStateIdNextFightReady") count++;
			if (created != null && created.Count > 0 && created[0] != null && created[0].State == "TournamentStateIdNextFightReady") count++;
			if ( joined != null && joined.Count > 0 && joined[0] != null && joined[0].State == "TournamentStateIdNextFightReady") count++;
			return count;
		}
	
		public bool JoinDailyTournament() {
			return joinTournament(TournamentType.Daily, null, -1);
		}
		public bool JoinFriendTournament(String joinCode) {
			return joinTournament(TournamentType.Joined, joinCode, -1);
		}
		public bool CreateTournament(int numFighters) {
			return joinTournament(TournamentType.Created, null, numFighters);
		}
		
		/// <summary>
		/// Validates the request and checks affordability, then stores the tournament as the
		/// pending join and returns true. For Joined tournaments a join code is required; for
		/// Created ones the fighter count must be positive. The tournament must still be in the
		/// TournamentStateIdNull state.
		/// </summary>
		private bool joinTournament(TournamentType type, String joinCode, int numFighters) {
			if (joiningTournament != null) return false;
			if (type == TournamentType.Joined && joinCode == null) return false;
			if (type == TournamentType.Created && numFighters <= 0) return false;
			
			Tournament t = getSingleTournament(type, numFighters);
			if (t == null || t.State != "TournamentStateIdNull") {
				return false;
			}
			
			if (purchaseManager.CheckPurchasableAchievability(t) == false) {
				// The not-enough-cash error goes out on the fight launch error type, not the
				// tournament one.
				DispatchNotif(new ErrorNotif (ON_LAUNCH_FIGHT_ERROR, new Error ("INT_ERR_ID__NOT_ENOUGH_CASH")));
				return false;
			}
			
			joiningTournament = t;
			if (type == TournamentType.Joined) {
				t.JoinCode = joinCode;
			}
			return true;
		}
		
		/// <summary>
		/// Executes the next fight's gains, plus the tournament gain when this was the player's
		/// last fight and it was won. It then records the tournament and fight IDs under whichever
		/// list has this tournament first, and persists the history even when no list matched.
		/// </summary>
		public void	CollectFightGainsTournament(Tournament tournament) {
			Fight f = tournament.NextFight;
			if (f == null) {
				return;
			}
			Scene.DispatchNotif(new FightNotif ("NTF_CMD_CHECK_MISSION_PROGRESS", f));
			List<GainLoss> gains = f.Gains;
			foreach (GainLoss gl in gains) {
				gl.Execute(null);
			}
			if (tournament.IsNextFightLastOneForMe && f.IsWon && tournament.Gain != null) {
				tournament.Gain.Execute(null);
			}
			List<String> lastDisplayedFights = new List<String>(new String[]{tournament.ID, f.FightID});
			if (daily != null && daily.Count > 0 && tournament == daily[0]) {
				lastFightDisplayedDaily = lastDisplayedFights;
			}
			
			else if (created != null && created.Count > 0 && tournament == created[0]) {
				lastFightDisplayedCreated = lastDisplayedFights;
			}
			
			else if (joined != null && joined.Count > 0 && tournament == joined[0]) {
				lastFightDisplayedJoined = lastDisplayedFights;
			}
			
			saveLocalData();
		}
		
		/// <summary>
		/// Reads the history saved by saveLocalData; an entry is restored only when it has at least
		/// two items, and only the first two are kept.
		/// </summary>
		private void loadLocalData() {
			String json = Scene.PPHelper.GetString("tournaments_" + Scene.SceneID, "{}");
			Hashtable h = MainScene.Scene.JsonParser.DecodeToHashtable(json);
			if (h["daily"] != null && ((ArrayList)h["daily"]).Count > 1)
				lastFightDisplayedDaily = new List<String>(new String[]{(String)((ArrayList)h["daily"])[0], (String)((ArrayList)h["daily"])[1]});
			if (h["created"] != null && ((ArrayList)h["created"]).Count > 1)
				lastFightDisplayedCreated = new List<String>(new String[]{(String)((ArrayList)h["created"])[0], (String)((ArrayList)h["created"])[1]});
			if (h["joined"] != null && ((ArrayList)h["joined"]).Count > 1)
				lastFightDisplayedJoined = new List<String>(new String[]{(String)((ArrayList)h["joined"])[0], (String)((ArrayList)h["joined"])[1]});
		}
		/// <summary>
		/// Builds the JSON by hand and strips the trailing comma. Example: only daily ["t1", "f9"]
		/// gives {"daily":["t1", "f9"]}; with no history the length stays 1 and the result is {}.
		/// </summary>
		private void saveLocalData() {
			String json = "{";
			if (lastFightDisplayedDaily != null)
				json += "\"daily\":[\"" + lastFightDisplayedDaily[0] + "\", \"" + lastFightDisplayedDaily[1] + "\"],";
			if (lastFightDisplayedCreated != null)
				json += "\"created\":[\"" + lastFightDisplayedCreated[0] + "\", \"" + lastFightDisplayedCreated[1] + "\"],";
			if (lastFightDisplayedJoined != null)
				json += "\"joined\":[\"" + lastFightDisplayedJoined[0] + "\", \"" + lastFightDisplayedJoined[1] + "\"],";
			if (json.Length > 1) json = json.Substring(0, json.Length - 1);
			json += "}";
			Scene.PPHelper.SetString("tournaments_" + Scene.SceneID, json);
			Scene.PPHelper.Save();
		}
		
		/// <summary>
		/// For Created, picks the tournament with the requested total fighter count, or null; other
		/// types use the first tournament of their list.
		/// </summary>
		private Tournament getSingleTournament(TournamentType type, int numFighters) {
			List<Tournament> tl = GetTournamentsWithType(type);
			if (type == TournamentType.Created) {
				foreach (Tournament t in tl) {
					if (t.NumFightersTotal == numFighters) {
						return t;
					}
				}
				return null;
			}
			return tl[0];
		}

		/// <summary>
		/// Anything not found in the daily or created lists is treated as Joined.
		/// </summary>
		public TournamentType GetTournamentType(Tournament tournament) {
			if (daily.Contains(tournament)) {
				return TournamentType.Daily;
			}
			if (created.Contains(tournament)) {
				return TournamentType.Created;
			}
			return TournamentType.Joined;
		}
		
		#region selected items
		public enum TournamentType {
			Daily,
			Created,
			Joined
		};
		public Fight SelectedFight {
			get { return selectedFight; }
			set {
				selectedFight = value;
				DispatchNotif(new Notif (ON_SELECTED_FIGHT_CHANGED));
			}
		}
		/// <summary>
		/// Setting a new value destroys the previous tournament when there was one, and notifies on
		/// every assignment.
		/// </summary>
		public Tournament SelectedTournament {
			get { return selectedTournament; }
			set {
				if (selectedTournament is Tournament) {
					selectedTournament.Destroy();
				}
				selectedTournament = value;
				DispatchNotif (new Notif (ON_SELECTED_TOURNAMENT_CHANGED));
			}
		}
		#endregion

		/// <summary>
		/// Detaches the purchase and database listeners and destroys the tournaments before the
		/// base teardown.
		/// </summary>
		public override void Destroy() {
			purchaseManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", onSingleFightPurchaseResult);
			purchaseManager.RemoveNotifListener("onAsynchPruchaseResultNTF", onSingleFightPurchaseResult);
			purchaseManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", onTournamentPurchaseResult);
			purchaseManager.RemoveNotifListener("onAsynchPruchaseResultNTF", onTournamentPurchaseResult);
			destroyTournaments();
			dbManager.RemoveNotifListener("onDbTypeUpdate", onDbUpdate);
			base.Destroy();
		}
	}
}
