/*
 * Keeps the catalogue of care actions loaded from the database and tracks the running care actions
 * stored on the mobi state. Most queries call initData first. The first call builds indexes by id,
 * need type, unlock level and in-game type, hooks the running actions, and subscribes to battery
 * and XP notifications. Later calls only re-sync the listability of in-game and watch-video
 * actions, unless a database update forces a full reload. Registering an action goes through the
 * purchase manager, synchronously or through an asynchronous result. It then creates a running
 * action, executes or stacks its launch gains, adds XP, dispatches notifications and recomputes
 * the care percentage, which is the sum of the running actions' ApplyPercentage. Distance and
 * battery notifications register the matching in-game actions automatically.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.model;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.battery;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.geoloc;

namespace com.nordevo.project.phonefight.model.care
{
	/// <summary>
	/// The collections stay null until the first initData call, so members that read them without
	/// calling initData themselves (GetRunningCareActionsFromActionId, calcCurrentPercent, Destroy)
	/// expect a query to have run before.
	/// </summary>
	public class CareActionsManager : AbstractModel
	{
		//--------------------------------------
		// CONSTANTS
		//--------------------------------------
		
		// ACTOR NAME
		public const string CareActionsManagerActorID = "CareActionsManager";
		/// <summary>
		/// Dispatched by onDbUpdate after a care-action database update has forced a full reload.
		/// </summary>
		public const string ON_DB_UPDATE = "ON_DB_UPDATE";
		public const string ON_CARE_ACTION_REGISTRATION_SUCCESS = "ON_CARE_ACTION_REGISTRATION_SUCCESS";	
		public const string ON_CARE_ACTION_REGISTRATION_ERROR = "ON_CARE_ACTION_REGISTRATION_ERROR";
		/// <summary>
		/// Dispatched by calcCurrentPercent only when the summed percentage differs from its
		/// previous value.
		/// </summary>
		public const string ON_CURRENT_PERCENT_CHANGE = "ON_CURRENT_PERCENT_CHANGE";
		
		/// <summary>
		/// Set once by the first initData; after that initData only refreshes listability unless
		/// forceReload is true.
		/// </summary>
		private bool isDataInit = false;
		private List<CareActionDto> aAllActions;
		/// <summary>
		/// Actions whose IsListable was true at load or at the last re-sync; kept in step with
		/// dListableActionsByNeed.
		/// </summary>
		private List<CareActionDto> aAllListableActions;
		private Dictionary<string, CareActionDto> dActionsByID;
		private Dictionary<CareNeed.Type, List<CareActionDto>> dActionsByNeed;
		private Dictionary<CareNeed.Type, List<CareActionDto>> dListableActionsByNeed;
		/// <summary>
		/// Filled only during loading, keyed by the unlock level each action had then; the
		/// listability re-sync and later unlock-level changes in sortSpecificInGameActions do not
		/// touch it.
		/// </summary>
		private Dictionary<int, List<CareActionDto>> dListableActionsByUnlockLevel;
		/// <summary>
		/// In-game and watch-video actions are the only ones whose listability initData re-checks
		/// on every call.
		/// </summary>
		private List<CareActionDto> allInGameActions;
		private List<CareActionDto> watchVideoActions;
		/// <summary>
		/// Listable actions flagged IsNew at load, plus those unlocked at a level-up; an entry
		/// leaves once its IsNew turns false.
		/// </summary>
		private List<CareActionDto> _newActions;
		
		/// <summary>
		/// After the first init this is the list instance held by mobiState.RunningCareActions; it
		/// is written back to the state after each add or remove.
		/// </summary>
		private List<CareActionRunning> runningCareActions;
		/// <summary>
		/// Keyed by InGameType.ToString(); rebuilt from empty on every full load, and filled with
		/// Dictionary.Add, so two loaded actions of the same in-game type would throw.
		/// </summary>
		private Dictionary<string, CareActionDto> dInGameTypeActions;
		/// <summary>
		/// Only one pending asynchronous purchase is tracked; a second pending purchase replaces
		/// it.
		/// </summary>
		private CareActionDto asyncPurchasedAction;
		
		public CareActionsManager(string sceneID):base(CareActionsManagerActorID, sceneID)
		{
			// Database and geolocation listeners are added at construction; battery and XP
			// listeners wait for the first initData.
			dbManager.AddNotifListener("onDbTypeUpdate", onDbUpdate);
			geoManager.AddNotifListener("onGeoCoordChanged", onDistanceCovered);
			
			// Keys are thresholds in kilometres, written as metres divided by 1000, e.g. 50 m
			// gives 0.05 km and the CoverDistance1 action.
			_D_ACTION_BY_DISTANCE.Add(50.0/1000, CareActionDto.InGameCareActionType.CoverDistance1);
			_D_ACTION_BY_DISTANCE.Add(101.0/1000, CareActionDto.InGameCareActionType.CoverDistance2);
			_D_ACTION_BY_DISTANCE.Add(501.0/1000, CareActionDto.InGameCareActionType.CoverDistance3);
			_D_ACTION_BY_DISTANCE.Add(2001.0/1000, CareActionDto.InGameCareActionType.CoverDistance4);
			_D_ACTION_BY_DISTANCE.Add(10001.0/1000, CareActionDto.InGameCareActionType.CoverDistance5);
			// Ajout de 3 niveaux de difficulté : Marathon, Paris-Dakar, Trans-lunaire
			_D_ACTION_BY_DISTANCE.Add(100001.0/1000, CareActionDto.InGameCareActionType.CoverDistance6);
			_D_ACTION_BY_DISTANCE.Add(1000001.0/1000, CareActionDto.InGameCareActionType.CoverDistance7);
			_D_ACTION_BY_DISTANCE.Add(10000001.0/1000, CareActionDto.InGameCareActionType.CoverDistance8);
		}
		/// <summary>
		/// Static, so it is shared by every instance and filled by the constructor.
		/// </summary>
		private static Dictionary<Double, CareActionDto.InGameCareActionType> _D_ACTION_BY_DISTANCE = new Dictionary<Double, CareActionDto.InGameCareActionType>();

				
		/// <summary>
		/// Stays -1 until calcHundredPercentTotalSeconds first runs during initData.
		/// </summary>
		private int hundredPercentTotalSeconds = -1;
		public int HundredPercentTotalSeconds {
			get {
				return hundredPercentTotalSeconds;
			}
		}
		
		/// <summary>
		/// Returns the live sorted list held by the index, not a copy; only FEEDING, AFFECTION and
		/// FUN keys exist.
		/// </summary>
		public List<CareActionDto> GetAllCareActionsDto(CareNeed.Type needType)
		{
			initData();
			return dActionsByNeed[needType];
		}
		
		public List<CareActionDto> GetAllListableCareActionsDto(CareNeed.Type needType)
		{
			initData();
			return dListableActionsByNeed[needType];
		}

		public List<CareActionDto> GetAllCareActionsDto()
		{
			initData();
			return aAllActions;
		}
		
		public List<CareActionDto> GetAllListableCareActionsDto()
		{
			initData();
			return aAllListableActions;
		}

		/// <summary>
		/// Returns null, not an empty list, when no listable action unlocks at that level.
		/// </summary>
		public List<CareActionDto> GetListableActionsUnlockedAtLevelIndex(int levelIndex)
		{
			return GetListableActionsUnlockedAtLevelIndex(levelIndex, false);
		}
		
		/// <summary>
		/// With sortResult the stored list is sorted in place, so later callers see the new order
		/// too.
		/// </summary>
		public List<CareActionDto> GetListableActionsUnlockedAtLevelIndex(int levelIndex, bool sortResult)
		{
			initData();
			List<CareActionDto> result = null;
			if (!dListableActionsByUnlockLevel.TryGetValue(levelIndex, out result))
			{
				return null;
			}
			
			if (sortResult)
			{
				sortCareActions(result);
			}
			return result;
		}
		
		public List<CareActionDto> GetNewActions()
		{
			initData();
			// A copy, so callers can iterate it while checkNewActions or onCaNewChanged edit
			// _newActions.
			return new List<CareActionDto>(_newActions);
		}
		
		public int GetNewActionsNum()
		{
			initData();
			return _newActions.Count;
		}

		public CareActionDto GetActionDto(string id)
		{
			initData();
			CareActionDto result = null;
			// Leaves result null when the id is unknown.
			dActionsByID.TryGetValue(id, out result);
			return result;
		}
		public CareActionDto GetInGameActionDto(CareActionDto.InGameCareActionType type)
		{
			initData();
			CareActionDto result = null;
			// Lookup goes through the enum's name, matching how dInGameTypeActions is keyed.
			dInGameTypeActions.TryGetValue(type.ToString(), out result);
			return result;
		}
		
		public int CurrentCarePercentage {
			get {
				return currentPercent;
			}
		}
		public double CurrentCareRatio {
			get {
				// E.g. a currentPercent of 45 gives 0.45.
				return Convert.ToDouble(currentPercent) / 100.0;
			}
		}
		
		/// <summary>
		/// Does not call initData; decides from scene state per in-game type, and any type not
		/// handled below is listable.
		/// </summary>
		public bool IsInGameActionListable(CareActionDto ca)
		{
			switch (ca.InGameType)
			{
				case CareActionDto.InGameCareActionType.APNS:
					if (MainScene.Scene.Config.EnvIsAndroid) {
						return false;
					}
					// Ne propose plus apns si on a déjà affiché apns
					return MainScene.Scene.MobiManager.ShouldShowApns(true);
				case CareActionDto.InGameCareActionType.RateApp:
					return !MainScene.Scene.UserModel.HasAlreadyRatedThisAppVersion;
				case CareActionDto.InGameCareActionType.LikeUs:
					return !MainScene.Scene.UserModel.HasAlreadyLikedFbPage;
				case CareActionDto.InGameCareActionType.ChangeName:
					return (!MainScene.Scene.MobiManager.HasAlreadyBeenRenamed);
				default: 
					return true;
			}
		}
		
		public bool ProcessInGameCareAction(CareActionDto.InGameCareActionType type)
		{
			initData();
			CareActionDto ca = GetInGameActionDto(type);
			if (ca == null)
			{
				return false;
			}
			// A JSON command on the action takes precedence over the per-type switch below.
			if (ca.JsonString != null)
			{
				Scene.DispatchNotif(new JsonNotif("NTF_CMD_PROCESS_JSON_ACTION", true, ca.JsonString));
				return true;
			}
			// Returns false when no action exists for the type or the type has no command; APNS,
			// RateApp and LikeUs also trigger dispatchOnListableChange.
			switch (type)
			{
				case CareActionDto.InGameCareActionType.ShareStatus:
					Scene.DispatchNotif(new Notif("NTF_CMD_FB_SHARE_STATUS", true));
					return true;
				case CareActionDto.InGameCareActionType.APNS:
					Scene.DispatchNotif(new BoolNotif("setApnsUserInGameAnswer", true, true));
					dispatchOnListableChange(ca);
					return true;
				case CareActionDto.InGameCareActionType.ChangeName:
					Scene.DispatchNotif(new Notif("NTF_CMD_START_INPUT_MOBI_NAME", true));
					return true;
				case CareActionDto.InGameCareActionType.RateApp:
					Scene.DispatchNotif(new Notif("jsonActionRateApp", true));
					dispatchOnListableChange(ca);
					return true;
				case CareActionDto.InGameCareActionType.LikeUs:
					Scene.DispatchNotif(new Notif("jsonActionLikeOnFacebook", true));
					dispatchOnListableChange(ca);
					return true;
				default:
					return false;
			}
		}
		
		private void dispatchOnListableChange(CareActionDto ca)
		{
			CareActionNotif caN = new CareActionNotif("ON_CARE_ACTION_LISTABLE_CHANGED");
			caN.CareActionDto = ca;
			// The 100% total is recomputed before dispatch, so listeners of the listable change
			// read the updated totals.
			calcHundredPercentTotalSeconds();
			DispatchNotif(caN);
		}
		
		public CareActionRunning GetUnavailableRunningCareAction(string actionId)
		{
			initData();
			List<CareActionRunning> runnings = GetRunningCareActionsFromActionId(actionId);
			// Returns the first running instance that is not available; null when none runs or all
			// are available.
			foreach (CareActionRunning cr in runnings)
			{
				if (!cr.IsAvailable) {
					return cr;
				}
			}
			return null;
		}
		
		public bool IsCareActionAvailable(string actionId)
		{
			// An action with no running instance counts as available.
			return (GetUnavailableRunningCareAction(actionId) == null);
		}
		/**
		 * actualize the sorting order by level
		 * */
		protected void onXpChanged(Notif n)
		{
			// Handles both ON_XP_CHANGED and ON_LEVEL_UP; only a level-up recomputes the 100%
			// total, since unlocking can change which actions are locked.
			bool isLevelUp = n.Type == "ON_LEVEL_UP";

			if (isLevelUp)
			{
				calcHundredPercentTotalSeconds();
			}
			
			checkNewActions(isLevelUp);
		}
		
		protected void checkNewActions(bool isLevelUp)
		{
			bool hadtochange = isLevelUp;
			// Seen entries are collected first and removed afterwards, because removing from
			// _newActions inside its own foreach would throw.
			List<CareActionDto> alreadySeenActions = new List<CareActionDto>();
			foreach (CareActionDto ca in _newActions)
			{
				if (ca.IsNew)
				{
					continue;
				}
				alreadySeenActions.Add(ca);
			}
			hadtochange |= alreadySeenActions.Count > 0;
			foreach(CareActionDto ca in alreadySeenActions)
			{
				_newActions.Remove(ca);
			}
			
			// first time level 3 encounter
			if (isLevelUp && (mobiState.LevelIndex > 2))
			{
				// Uses the unlock-level index built at load time for the newly reached level.
				List<CareActionDto> olist = GetListableActionsUnlockedAtLevelIndex(mobiState.LevelIndex);
				if (olist != null)
				{
					foreach(CareActionDto ca in olist)
					{
						if (_newActions.Contains(ca))
						{
							continue;
						}
						hadtochange = true;
						_newActions.Add(ca);
					}
				}
			}
			
			if (isLevelUp)
			{
				// Rolls forward the unlock levels of the repeating in-game actions and resorts
				// their need lists.
				sortSpecificInGameActions(true);
			}
			
			if (hadtochange)
			{
				// Dispatched on every level-up, and otherwise only if an entry was added or
				// removed.
				DispatchNotif(new CareActionNotif("ON_CARE_ACTION_NEW_CHANGED"));
			}
			
		}
		
		/// <summary>
		/// Mirrors the IsNew flag of the action that raised the notification into _newActions,
		/// dispatching with that action attached only when membership actually changes.
		/// </summary>
		protected virtual void onCaNewChanged(Notif n)
		{
			CareActionDto ca = (CareActionDto)n.Target;
			CareActionNotif an = new CareActionNotif("ON_CARE_ACTION_NEW_CHANGED");
			an.CareActionDto = ca;
			
			if (!ca.IsNew && _newActions.Contains(ca))
			{
				_newActions.Remove(ca);
				DispatchNotif(an);
			}
			else if (ca.IsNew && !_newActions.Contains(ca))
			{
				_newActions.Add(ca);
				DispatchNotif(an);
			}
		}

		/// <summary>
		/// Sums the rounded ApplyDuration seconds of unlocked, listable actions without a forced
		/// percentage, e.g. 90.4 s and 30.6 s give 90 + 31 = 121, then writes that total onto every
		/// unlocked action and recomputes the current percentage.
		/// </summary>
		private void calcHundredPercentTotalSeconds()
		{
			List<CareActionDto> actions = GetAllCareActionsDto();
			List<CareActionDto> aAlreadyTreatedActions = new List<CareActionDto>();
			hundredPercentTotalSeconds = 0;
			foreach (CareActionDto ca in actions)
			{
				if (ca.IsLocked)
				{
					continue;
				}
				if (ca.IsListable && !ca.HasForcedApplyPercentage)
				{
					hundredPercentTotalSeconds += Convert.ToInt32(Math.Round(ca.ApplyDuration.TotalSeconds, 0));
				}
				// Every unlocked action gets the total, including those that did not add to it.
				aAlreadyTreatedActions.Add(ca);
			}

			foreach (CareActionDto ca in aAlreadyTreatedActions)
			{
				ca.HundredPercentTotalSeconds = hundredPercentTotalSeconds;
			}
			calcCurrentPercent();
		}
		
		/// <summary>
		/// Starts at -1 so the first calculation always differs from the previous value and
		/// dispatches, even when the sum is 0.
		/// </summary>
		private int currentPercent = -1;
		private void calcCurrentPercent()
		{
			int prec = currentPercent;
			currentPercent = 0;
			foreach (CareActionRunning r in runningCareActions)
			{
				// Every running instance counts, whether or not it is still available; e.g.
				// running actions of 20 and 15 give 35.
				currentPercent += r.CareActionDto.ApplyPercentage;
			}
			if (currentPercent != prec)
			{
				DispatchNotif(new Notif(ON_CURRENT_PERCENT_CHANGE, false));
			}
			DebugMM.BEN.LogError("currentPercent = "+currentPercent);
		}
		
		private void onBatteryChargeIncreased(Notif n)
		{
			// GetInGameActionDto runs initData before the lookup.
			CareActionDto ca = GetInGameActionDto(CareActionDto.InGameCareActionType.BatteryLevel);
			if (!ca.IsLocked)
			{
				RegisterCareAction(ca);
			}
		}
		
		/// <summary>
		/// Registers only the highest distance tier reached, and RegisterCareAction still refuses
		/// it while an unavailable instance runs.
		/// </summary>
		private void onDistanceCovered(Notif n)
		{
			// Au lieu de comparer le nombre de km dans le if, on recupère la clause
			// à analyser et on boucle directement pour tester les assertions
			double _covered =  ((GeolocModelNotif)n).DistanceInKm;
		
			// convert to list so a comparison can be done (and not work with an unordered dictionary)
			List<double> _ordered_key_list = new List<double>();
			// first fill the list
			foreach(KeyValuePair<double, CareActionDto.InGameCareActionType> _pair in _D_ACTION_BY_DISTANCE)
			{
				 _ordered_key_list.Add(_pair.Key);
			}
			
			// then sort it
			_ordered_key_list.Sort();
			
			// After the loop this is the index of the largest threshold not above the covered
			// distance, or 0 if none was reached.
			int _len = _ordered_key_list.Count;
			
			// traverse the list in inverted order to test if you reach the limit
			while (_len > 0)
			{
				// E.g. for 0.6 km, indexes 7 down to 3 fail and index 2 (0.501) passes, selecting
				// CoverDistance3.
				_len--;
				// if specified distance is reached, leave the traversal
				if (_covered >= _ordered_key_list[_len])
				{ break; }				
				// else just loop...
			}
			// then check if the selected index reached a new limit
			if (_covered < _ordered_key_list[_len])
			{ return; }
			
			// retrieve the right CareActionDto and check the unlocked status
			CareActionDto caDto = GetInGameActionDto(_D_ACTION_BY_DISTANCE[_ordered_key_list[_len]]);
			if (!caDto.IsLocked)
			{
				RegisterCareAction(caDto);
			}
		}
		
		public int RegisterCareAction(String actionId)
		{
			// Unknown ids return -1.
			CareActionDto action = GetActionDto(actionId);
			if (action == null)
			{
				return -1;
			}
			
			return RegisterCareAction(action);
		}
		
		/// <summary>
		/// Returns -1 when refused (null action, an unavailable running instance, or a failed
		/// purchase), 1 when registered now, and 0 while an asynchronous purchase is pending.
		/// </summary>
		public int RegisterCareAction(CareActionDto action)
		{
			if (action == null)
			{
				return -1;
			}
			// ensure data are init
			initData();
			
			// verify not available actions
			List<CareActionRunning> runnings = GetRunningCareActionsFromActionId(action.ID);
			foreach (CareActionRunning cr in runnings)
			{
				if (!cr.IsAvailable) {
					return -1;
				}
			}
			
			// starting action -> or asynchronous validation! -> that's why purchaseManager manage the destroying impact... 
			int purchaseRes = purchaseManager.Purchase(action);
			
			if (purchaseRes == -1)
			{
				return -1;
			}
			else if (purchaseRes == 1)
			{
				// fine register the care action with it's effect
				registerCareAction(action);
				return 1;
			}
			else
			{
				// purchaseRes == 0 
				// continue action registration when aynchron purchase validated
				// and start action registration
				asyncPurchasedAction = action;
				// Both listeners are added per pending purchase and removed by
				// onCareActionPurchaseResult on the first result of either kind.
				purchaseManager.AddNotifListener("onAsynchPruchaseErrorNTF", onCareActionPurchaseResult);
				purchaseManager.AddNotifListener("onAsynchPruchaseResultNTF", onCareActionPurchaseResult);
				return 0;
			}
		}
		
		private void onCareActionPurchaseResult(Notif n)
		{
			PurchaseNotif pn = (n as PurchaseNotif);
			// Listeners are removed before the action is matched, so any purchase result ends the
			// wait.
			purchaseManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", onCareActionPurchaseResult);
			purchaseManager.RemoveNotifListener("onAsynchPruchaseResultNTF", onCareActionPurchaseResult);
			
			if (asyncPurchasedAction == null)
			{
				return;
			}
			// Compares by reference with the purchasable carried in the notification.
			if (asyncPurchasedAction != pn.Purchasable)
			{
				return;
			}
			// an error on asynchrounous validation
			if (n.Type == "onAsynchPruchaseErrorNTF")
			{
				// Handle feedback for HD techno in phonefight
				CareActionNotif nAA = new CareActionNotif("ON_CARE_ACTION_APPLYING_ERROR");
				nAA.CareActionDto = asyncPurchasedAction;
				// The pending action is cleared before dispatch, so listeners see no pending
				// purchase.
				asyncPurchasedAction = null;
				DispatchNotif(nAA);
			}
			else
			{
				// fine " " continue
				registerCareAction(asyncPurchasedAction);
				asyncPurchasedAction = null;
			}
		}
		
		/// <summary>
		/// Debug entry points that skip the availability check and the purchase step.
		/// </summary>
		public void ________________________registerCareAction(CareActionDto ca)
		{
			this.registerCareAction(ca);
		}
		
		public void ________________________debugRegisterAllCareActionsNow()
		{
			List<CareActionDto> cal = GetAllListableCareActionsDto();
			foreach (CareActionDto ca in cal)
			{
				this.registerCareAction(ca);
			}
		}
		
		
		/**
		 * if the duration is long (> 3-4 min), we check if the user use a Gain when social network sharing process have place
		 * */
		private bool shouldCollectGainsLaunchNowForRegisteredAction(CareActionDto ca)
		{
			// Non-in-game actions and the ShareStatus and ChangeName in-game types apply launch
			// gains at once; other in-game types stack them as collectable gains.
			if (!ca.IsInGameCareAction)
			{
				return true;
			}
			switch (ca.InGameType)
			{
				// to avoid possible external cancelation we collect the gain directly
				case CareActionDto.InGameCareActionType.ShareStatus :
					return true;
				// to avoid possible external cancelation we collect the gain directly
				case CareActionDto.InGameCareActionType.ChangeName:
					return true;
				default :
					return false;
			}
		}
		
		private void registerCareAction(CareActionDto action)
		{
			// create the object
			CareActionRunning car = new CareActionRunning(DateUtils.NearestSecondUtcNow, action.ID);
			car.AddNotifListener("ON_CARE_ACTION_APPLYING_END", onApplyingEndRunningCareAction);
			car.AddNotifListener("ON_CARE_ACTION_DESTROY", onDestroyRunningCareAction);
			runningCareActions.Add(car);
			// Written back so the mobi state keeps pointing at the updated list.
			mobiState.RunningCareActions = runningCareActions;
			
			// execute gain and loss immediately
			action.TimeGain.Execute(null);
			
			if (action.GainsLaunch != null)
			{
					bool gainsLaunchExecuteNow =  shouldCollectGainsLaunchNowForRegisteredAction(action);
					foreach (GainLoss gainLaunch in action.GainsLaunch)
					{
						if (gainsLaunchExecuteNow)
						{
							// execute gain immediatly
							gainLaunch.Execute(null);
						}
						else
						{
							CollectableGain cg = new CollectableGain();
							cg.Gain = gainLaunch;
							cg.SourceLabel = action.Name;
							cg.SourcePicto = MainScene.Scene.AssetsManagerMediator.GetAvailableSpriteAssetIdForCareActionMini(action);
							// One cumulation id per action, with a prefix that keeps launch gains
							// apart from the end gains stacked in onApplyingEndRunningCareAction.
							cg.CumulId = "CareActionGainsLaunch_"+action.ID;
							gainsField.StackGain(cg);
						}
					}
			}
			
			// init commands behavior AFTER init launch gains on inherited classes			
			car.Init();

 			
 			// XP is added only after the launch gains and car.Init.
 			mobiState.XP += action.WonXP;
			
			// dispatch notif info AFTER executing actions as in-game loss or gain execution could ask some more informations like
			// for share on social network for example
			CareActionNotif nAA = new CareActionNotif("ON_CARE_ACTION_APPLYING_START");
			nAA.CareActionRunning = car;
			DispatchNotif(nAA);
			
			nAA = new CareActionNotif("NTF_CMD_CHECK_MISSION_PROGRESS");
			nAA.CareActionDto = action;
			// Sent through the scene rather than this actor, so mission listeners outside this
			// model receive it.
			Scene.DispatchNotif(nAA);
			
			if (action.InGameType == CareActionDto.InGameCareActionType.ChangeName)
			{
				// we must dispatch this! to let menu update after!
				dispatchOnListableChange(action);
			}
			// Recomputed last, once the new running action is in the list.
			calcCurrentPercent();
		}
		
		public CareActionDto GetCareActionDto(String actionId)
		{
			initData();
			CareActionDto result = null;
			dActionsByID.TryGetValue(actionId, out result);
			return result;
		}
		
		/// <summary>
		/// Linear scan by id; returns an empty list when nothing matches.
		/// </summary>
		public List<CareActionRunning> GetRunningCareActionsFromActionId(String actionId)
		{
			List<CareActionRunning> result = new List<CareActionRunning>();
			foreach (CareActionRunning car in runningCareActions)
			{
				if (car.CareActionDto.ID == actionId)
				{
					result.Add(car);
				}
			}
			return result;
		}
		
		private void onDestroyRunningCareAction(Notif n)
		{
			CareActionRunning r = (CareActionRunning)n.Target;
			r.RemoveNotifListener("ON_CARE_ACTION_DESTROY", onDestroyRunningCareAction);
			r.RemoveNotifListener("ON_CARE_ACTION_APPLYING_END", onApplyingEndRunningCareAction);
			// The guard tolerates an instance that was already removed.
			if (runningCareActions.Contains(r)) {
				runningCareActions.Remove(r);
			}
			mobiState.RunningCareActions = runningCareActions;
			calcCurrentPercent();
		}
		
		private void onApplyingEndRunningCareAction(Notif n)
		{
			CareActionRunning r = (CareActionRunning)n.Target;
			// Only the end listener is removed; the destroy listener stays so a later destroy
			// still drops the instance from the list.
			r.RemoveNotifListener("ON_CARE_ACTION_APPLYING_END", onApplyingEndRunningCareAction);
			
			// End gains are always stacked as collectables, never executed directly.
			if (r.CareActionDto.GainsEnd != null)
			{
				foreach (GainLoss gainEnd in r.CareActionDto.GainsEnd)
				{
					CollectableGain cg = new CollectableGain();
					cg.Gain = gainEnd;
					cg.SourceLabel = r.CareActionDto.Name;
					cg.SourcePicto = MainScene.Scene.AssetsManagerMediator.GetAvailableSpriteAssetIdForCareActionMini(r.CareActionDto);
					cg.CumulId = "CareActionGainsEnd_"+r.CareActionDto.ID;
					gainsField.StackGain(cg);
				}
			}
			calcCurrentPercent();
		}
		
		/// <summary>
		/// Rolls the unlock level of a few repeating actions forward in steps of 3. On level-up,
		/// unlock 2 at current level 5 gives 3 % 3 == 0, so it becomes 5. At load, unlock 2 at
		/// level 9 steps to 5 then 8 and stops because 11 &gt; 9.
		/// </summary>
		private void sortSpecificInGameActions(bool levelUp)
		{
			int _curLevel = mobiState.LevelIndex;
			int _levelInc = 3;
			List<CareNeed.Type> changedActions = new List<CareNeed.Type>();
			
			List<CareActionDto> specificActions = new List<CareActionDto>();
			CareActionDto lgca = null;
			// The first entry is found by id; the other three are found by in-game type.
			if (dActionsByID.TryGetValue("78" , out lgca))
			{
				specificActions.Add(lgca);
			}
			if (dInGameTypeActions.TryGetValue(CareActionDto.InGameCareActionType.LikeUs.ToString() , out lgca))
			{
				specificActions.Add(lgca);
			}
			if (dInGameTypeActions.TryGetValue(CareActionDto.InGameCareActionType.RateApp.ToString() , out lgca))
			{
				specificActions.Add(lgca);
			}
			if (dInGameTypeActions.TryGetValue(CareActionDto.InGameCareActionType.APNS.ToString() , out lgca))
			{
				specificActions.Add(lgca);
			}
			
			foreach (CareActionDto ca in specificActions)
			{
				if (levelUp)
				{
				if ((_curLevel > ca.UnlockingLevelIndex) && ((_curLevel - ca.UnlockingLevelIndex) % _levelInc == 0))
				{
					ca.UnlockingLevelIndex = _curLevel;
					if (!changedActions.Contains(ca.NeedType))
					{
						changedActions.Add(ca.NeedType);
					}
				}
				}
				else
				{
				while (ca.UnlockingLevelIndex + _levelInc <= _curLevel)
				{
					ca.UnlockingLevelIndex = ca.UnlockingLevelIndex + _levelInc;
					if (!changedActions.Contains(ca.NeedType))
					{
						changedActions.Add(ca.NeedType);
					}
				}
				}
			}
			
			// sort by cat
			if (levelUp)
			{
				foreach (CareNeed.Type n in changedActions)
				{
					sortCareActions(dActionsByNeed[n]);
					sortCareActions(dListableActionsByNeed[n]);
				}
			}
		}
		
		/// <summary>
		/// Sorts in place by descending unlock level, then ascending duration: unlock 4 comes
		/// before 2, and at equal levels 5 minutes comes before 10.
		/// </summary>
		private void sortCareActions(List<CareActionDto> actions)
		{
			actions.Sort (
			 delegate (CareActionDto a, CareActionDto b)
			 {
				if (b.UnlockingLevelIndex > a.UnlockingLevelIndex)
				{
					return 1;
				}
				if (a.UnlockingLevelIndex > b.UnlockingLevelIndex)
				{
					return -1;
				}
				// same level unlocking -> then sort by duration
				if (b.ApplyDuration.TotalMinutes > a.ApplyDuration.TotalMinutes)
				{
					return -1;
				}
				if (a.ApplyDuration.TotalMinutes > b.ApplyDuration.TotalMinutes)
				{
					return 1;
				}
				return 0;
			});
		}
		
		
		// for safety only 
		private void initData() {
			 // Most public queries call this before reading the indexes.
			 initData(false);
		 }
		
		// may be called twice due to null test pointers
		private void initData(bool forceReload) {
			if (isDataInit)
			{
				// just do variable setting
				List<CareNeed.Type> changedActions = new List<CareNeed.Type>();
				
				// A copy, so AddRange does not grow allInGameActions.
				List<CareActionDto> allWatchAndGoActions = new List<CareActionDto>(allInGameActions.ToArray());
				allWatchAndGoActions.AddRange(watchVideoActions);
				
				foreach (CareActionDto ca in allWatchAndGoActions)
				{
					// Only aAllListableActions and dListableActionsByNeed change here; the
					// unlock-level index and _newActions keep their entries.
					if (ca.IsListable && (!aAllListableActions.Contains(ca)))
					{
						aAllListableActions.Add(ca);
						if (!changedActions.Contains(ca.NeedType))
						{
							changedActions.Add(ca.NeedType);
						}
						dListableActionsByNeed[ca.NeedType].Add(ca);
					}
					else if ((!ca.IsListable) && aAllListableActions.Contains(ca))
					{
						aAllListableActions.Remove(ca);
						if (!changedActions.Contains(ca.NeedType))
						{
							changedActions.Add(ca.NeedType);
						}
						dListableActionsByNeed[ca.NeedType].Remove(ca);
					}
				}
				
				// Only need types whose listable set changed are resorted.
				foreach (CareNeed.Type n in changedActions)
				{
					sortCareActions(dActionsByNeed[n]);
					sortCareActions(dListableActionsByNeed[n]);
				}
			}

			if (isDataInit && !forceReload) {
				return;
			}
			
			// Each row is a Hashtable turned into a CareActionDto below.
			ArrayList allCareActions = dbManager.GetAllCareActions();
			int nbCareActions = allCareActions.Count;
			
			this.dInGameTypeActions = new Dictionary<string, CareActionDto>();
			
			// Collections are created only on the first load; forced reloads keep them and update
			// known ids in place, so references held elsewhere stay valid.
			if (aAllActions == null)
			{
				this.aAllActions = new List<CareActionDto>();
				this.aAllListableActions = new List<CareActionDto>();
				this.dActionsByID = new Dictionary<string, CareActionDto>();
				this.allInGameActions = new List<CareActionDto>();
				this.watchVideoActions = new List<CareActionDto>();
				this.dActionsByNeed = new Dictionary<CareNeed.Type, List<CareActionDto>>();
				this.dActionsByNeed.Add(CareNeed.Type.FEEDING, new List<CareActionDto>());
				this.dActionsByNeed.Add(CareNeed.Type.AFFECTION, new List<CareActionDto>());
				this.dActionsByNeed.Add(CareNeed.Type.FUN, new List<CareActionDto>());
				this.dListableActionsByNeed = new Dictionary<CareNeed.Type, List<CareActionDto>>();
				this.dListableActionsByNeed.Add(CareNeed.Type.FEEDING, new List<CareActionDto>());
				this.dListableActionsByNeed.Add(CareNeed.Type.AFFECTION, new List<CareActionDto>());
				this.dListableActionsByNeed.Add(CareNeed.Type.FUN, new List<CareActionDto>());
				this.dListableActionsByUnlockLevel = new Dictionary<int, List<CareActionDto>>();
				this._newActions = new List<CareActionDto>();
			}
			
			Hashtable h;
			for (int i = 0; i < nbCareActions; i++)
			{
				h = (Hashtable)allCareActions[i];
				h.Localize();
					
				CareActionDto ca = new CareActionDto();
				ca.FromServerHashtable(h);
				
				// A new id is indexed everywhere; a known id updates the stored instance instead.
				if (!dActionsByID.ContainsKey(ca.ID))
				{
					aAllActions.Add(ca);
					dActionsByNeed[ca.NeedType].Add(ca);
					dActionsByID.Add(ca.ID, ca);
					if (ca.IsInGameCareAction)
					{
						allInGameActions.Add(ca);
					}
					if (ca.Price is WatchVideoPrice)
					{
						watchVideoActions.Add(ca);
					}
					if (ca.IsListable)
					{
						aAllListableActions.Add(ca);
						dListableActionsByNeed[ca.NeedType].Add(ca);
						List<CareActionDto> tmpListByLevel;
						if (!dListableActionsByUnlockLevel.TryGetValue(ca.UnlockingLevelIndex, out tmpListByLevel))
						{
							dListableActionsByUnlockLevel.Add(ca.UnlockingLevelIndex, tmpListByLevel = new List<CareActionDto>());
						}
						tmpListByLevel.Add(ca);
						if (ca.IsNew)
						{
							_newActions.Add(ca);
						}
					}
					if (ca.InGameType != CareActionDto.InGameCareActionType.None)
					{
						dInGameTypeActions.Add(ca.InGameType.ToString(), ca);
					}
					// Subscribed only on first insertion, so reloads add no duplicate listeners.
					ca.AddNotifListener("ON_CARE_ACTION_NEW_CHANGED", onCaNewChanged);
				}
				else
				{
					CareActionDto dejaCa = dActionsByID[ca.ID];
					// The stored instance takes the fresh data, so its identity in every list is
					// kept.
					dejaCa.UpdateDataWithCareAction(ca);
					if (dejaCa.InGameType != CareActionDto.InGameCareActionType.None)
					{
						dInGameTypeActions.Add(dejaCa.InGameType.ToString(), dejaCa);
					}
					if ((!ca.IsListable) && aAllListableActions.Contains(ca))
					{
						aAllListableActions.Remove(ca);
						dListableActionsByNeed[ca.NeedType].Remove(ca);
					}
				}
			}
			
			
			// Runs before the sorts so they use the rolled-forward unlock levels.
			sortSpecificInGameActions(false);
			sortCareActions(aAllActions);
			sortCareActions(dActionsByNeed[CareNeed.Type.FEEDING]);
			sortCareActions(dActionsByNeed[CareNeed.Type.AFFECTION]);
			sortCareActions(dActionsByNeed[CareNeed.Type.FUN]);
			sortCareActions(dListableActionsByNeed[CareNeed.Type.FEEDING]);
			sortCareActions(dListableActionsByNeed[CareNeed.Type.AFFECTION]);
			sortCareActions(dListableActionsByNeed[CareNeed.Type.FUN]);
			
			if (!isDataInit)
			{
				// Set before the final calcHundredPercentTotalSeconds, whose GetAllCareActionsDto
				// call re-enters initData; with the flag set, that nested call only re-syncs
				// listability and returns.
				isDataInit = true;
				// Adopts the persisted list from the mobi state and re-hooks and re-inits each
				// instance.
				runningCareActions = mobiState.RunningCareActions;
				foreach (CareActionRunning car in runningCareActions) {
					car.AddNotifListener("ON_CARE_ACTION_APPLYING_END", onApplyingEndRunningCareAction);
					car.AddNotifListener("ON_CARE_ACTION_DESTROY", onDestroyRunningCareAction);
					car.Init();
				}
				
				batManager.AddNotifListener("onBatteryChargeIncreased", onBatteryChargeIncreased);
				mobiState.AddNotifListener("ON_XP_CHANGED", onXpChanged);
				mobiState.AddNotifListener("ON_LEVEL_UP", onXpChanged);
			}
			
			calcHundredPercentTotalSeconds();
		}
				
		private void onDbUpdate(Notif n) {
			// Only a StringNotif naming the care-action database version triggers a forced reload.
			if (!(n is StringNotif))
			{
				return;
			}
			
			if ((n as StringNotif).TheString != "dbVersionCareActions")
			{
				return;
			}
			
			this.initData(true);
			DispatchNotif(new Notif(ON_DB_UPDATE));
		}
		
		/// <summary>
		/// Each manager accessor resolves through MainScene on every read, so it tracks the scene's
		/// current instance.
		/// </summary>
		private DbManager dbManager {
			get {
				return MainScene.Scene.DbManager;
			}
		}
		
		private BatteryManager batManager {
			get {
				return MainScene.Scene.BatteryManager;
			}
		}
		
		private MobiState mobiState {
			get {
				return MainScene.Scene.MobiManager.MobiState;
			}
		}
		
		private PurchaseManager purchaseManager {
			get {
				return MainScene.Scene.PurchaseManager;
			}
		}
		
		private GainsFieldManager gainsField {
			get {
				return MainScene.Scene.GainsFieldManager;
			}
		}
		
		private GeolocManager geoManager {
			get {
				return MainScene.Scene.GeolocManager;
			}
		}
		
		/// <summary>
		/// Removes the listeners this class adds to managers and running actions before the base
		/// teardown.
		/// </summary>
		public override void Destroy() {
			dbManager.RemoveNotifListener("onDbTypeUpdate", onDbUpdate);
			batManager.RemoveNotifListener("onBatteryChargeIncreased", onBatteryChargeIncreased);
			geoManager.RemoveNotifListener("onGeoCoordChanged", onDistanceCovered);
			purchaseManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", onCareActionPurchaseResult);
			purchaseManager.RemoveNotifListener("onAsynchPruchaseResultNTF", onCareActionPurchaseResult);
			foreach (CareActionRunning car in runningCareActions) {
				car.RemoveNotifListener("ON_CARE_ACTION_APPLYING_END", onApplyingEndRunningCareAction);
				car.RemoveNotifListener("ON_CARE_ACTION_DESTROY", onDestroyRunningCareAction);
			}
			base.Destroy();
		}
	}
}
