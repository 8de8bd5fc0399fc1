/*
 * Keeps the local player's own record and state, runs the server requests that concern other
 * players, and caches what comes back. A request method raises a service-call notification on the
 * scene and returns false or null at once. The result later arrives through the public Set, Add or
 * underscore-prefixed callbacks, which update the shared fields and raise this model's own result
 * or error notification. Details of other players are held in three collections kept in step, with
 * an expiry time and a size cap. Several flags stored in the player's saved preferences also live
 * here: rename done, status to share, push-prompt answer, care bonus multiplier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.model;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.model.fights;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.model.user
{


    public class MobiManager : AbstractModel
    {

        #region Attributes
        /// <summary>
        /// Size cap for the details cache; once reached, the oldest inserted entry is evicted
        /// before a new one is added.
        /// </summary>
        private const int _MAX_DISTANT_MOBIS_NUM_CACHE = 1000;

        public const string ON_MOBI_DTO_CHANGED = "onMobiDtoChanged";

        public const string ON_CLASSIFIED_MOBIS_IDS_RESULT = "onClassifiedMobisIDsResult";
        public const string ON_CLASSIFIED_MOBIS_IDS_ERROR = "onClassifiedMobisIDsError";

        public const string ON_DISTANT_MOBIS_DETAILS_RESULT = "onDistantMobisDetailsResult";
        public const string ON_DISTANT_MOBIS_DETAILS_ERROR = "onDistantMobisDetailsError";

        public const string ON_SEND_NRJ_RESULT = "onSendNrjResult";
        public const string ON_SEND_NRJ_ERROR = "onSendNrjError";

        public const string ON_SEND_SURPRISE_RESULT = "onSendSurpriseResult";
        public const string ON_SEND_SURPRISE_ERROR = "onSendSurpriseError";

        public const string ON_SEND_MESSAGE_RESULT = "onSendMessageResult";
        public const string ON_SEND_MESSAGE_ERROR = "onSendMessageError";

        public const string ON_SEND_CREATED_TOURNAMENT_RESULT = "onSendCreatedTournamentResult";
        public const string ON_SEND_CREATED_TOURNAMENT_ERROR = "onSendCreatedTournamentError";

        /// <summary>
        /// Keys of the grouped player-ID lists returned by the server.
        /// </summary>
        public enum MobiClassif
        {
            Geo,
            Friend,
            Level
        }
        private MobiDto dto = null;
		private MobiState state = null;

        /// <summary>
        /// The three cache collections must stay in step: the dictionary gives lookup by ID, the
        /// dates give the insertion time used for expiry, and the list keeps insertion order for
        /// eviction.
        /// </summary>
        private Dictionary<string, DistantMobiDescription> dDistantMobisCache = new Dictionary<string, DistantMobiDescription>();
        private Dictionary<string, DateTime> dDistantMobisCacheDates = new Dictionary<string, DateTime>();
        private List<DistantMobiDescription> aDistantMobisCache = new List<DistantMobiDescription>();

        /// <summary>
        /// Stays null until the first successful grouped-ID result, and is reset to null on error
        /// so the next read requests it again.
        /// </summary>
        private Dictionary<MobiClassif, List<string>> classifiedMobisIds = null;
        /// <summary>
        /// IDs waiting to be fetched, gathered by GetMobisDetails and cleared whenever any detail
        /// result or a details error arrives.
        /// </summary>
        private List<string> requestedDistantMobis = new List<string>();

        /// <summary>
        /// Recipient, message and type of the single send in flight; a non-null type blocks any new
        /// send until success or error clears all three.
        /// </summary>
        private string currentSocialSendingMessage = null;
        private string currentSocialSendingRecipient = null;
        private string currentSocialSendingType = null;
        private const string _SENDING_SURPRISE_TYPE = "surprise";
        private const string _SENDING_NRJ_TYPE = "nrj";
        private const string _SENDING_MESSAGE_TYPE = "message";

        public const string MobiManagerActorID = "MobiManager";

        private bool bMobiHasAlreadyBeenRenamed = false;
        private bool renameChecked = false;

        /// <summary>
        /// Stays "unknown" unless a result arrives on Android, where it becomes "ok" or "ko".
        /// </summary>
        private string gplState = "unknown";

        private bool bHasNewStatusToShare = false;
        /// <summary>
        /// Set after a fetch is dispatched so that the next GetMobisDetails call skips the expiry
        /// check once.
        /// </summary>
        private bool bLockResetCache = false;

        /// <summary>
        /// Set by a grouped-ID result so that the next GetMobisDetails call bypasses the cache once
        /// and refetches.
        /// </summary>
        private bool bTmpForceReloadDetails = false;

        private bool bIsLoadingDataFromServer = false;
        /// <summary>
        /// Set when a running load is cancelled on purpose; the next data error is then not passed
        /// to the scene, and the flag clears after that one error.
        /// </summary>
        private bool bShouldNotRelayDataError = false;
        #endregion

        #region Methods
        
		/// <summary>
		/// The record is loaded by device identifier before listeners are added, and the state is
		/// loaded with that record's ID. The status-to-share flag is restored from preferences
		/// keyed by scene ID, so it survives restarts.
		/// </summary>
		public MobiManager(string sceneID) : base(MobiManagerActorID, sceneID)
        {
            DbManager dbMgr = dbManager;

            // Notifs

            dbMgr.AddNotifListener(ON_MOBI_DTO_CHANGED, onDbDtoChanged);

            // End of notifs

            dto = dbMgr.GetMobiDto(UnityEngine.SystemInfo.deviceUniqueIdentifier, MobiDto.DEFAULT_MOBI_NAME);

            dto.AddNotifListener("onFriendsChanged", onMobiDtoUpdate);
            dto.AddNotifListener("onNameChanged", onMobiDtoUpdate);
            dto.AddNotifListener("onStatusChanged", onMobiDtoUpdate);

            state = dbMgr.GetMobiState(dto.MobiID);

            state.Init();

            bridge.AddNotifListener("onDeviceInfoResult", onDeviceInfoResult);

            bHasNewStatusToShare = Scene.PPHelper.GetInt("MobiManager_HasStatusToShare_" + Scene.SceneID, 0) > 0;

            mStates.AddNotifListener("onStartUiClose", onStartUIClose);

        }

        public MobiDto Dto
        {
            get
            {
                return dto;
            }
        }

		public MobiState MobiState
        {
			get
			{
				return state;
			}
		}

        /// <summary>
        /// On other platforms the call is ignored, so GPLState keeps "unknown".
        /// </summary>
        public void SetGplStateResult(bool isGpl)
        {
            if (!MainScene.Scene.Config.EnvIsAndroid)
            {
                return;
            }

            gplState = (isGpl) ? "ok" : "ko";
        }

        public string GPLState
        {
            get
            {
                return gplState;
            }
        }

        /// <summary>
        /// Reads the saved preference only on the first access and serves the cached value after
        /// that; onMobiDtoUpdate sets both fields directly on a rename.
        /// </summary>
        public bool HasAlreadyBeenRenamed
        {
            get
            {
                if (!renameChecked)
                {
                    bMobiHasAlreadyBeenRenamed = (Scene.PPHelper.GetInt("MobiManager_HasRenamed_" + Scene.SceneID, 0) > 0) ? true : false;
                    renameChecked = true;
                }
                return bMobiHasAlreadyBeenRenamed;
            }
        }

        /// <summary>
        /// Clears the share flag in memory and in saved preferences, so HasNewStatusToShare stays
        /// false until the next status change.
        /// </summary>
        public void _____onStatusSharedSucces()
        {
            bHasNewStatusToShare = false;
            Scene.PPHelper.SetInt("MobiManager_HasStatusToShare_" + Scene.SceneID, 0);
            Scene.PPHelper.Save();
        }

        public bool HasNewStatusToShare
        {
            get
            {
                return bHasNewStatusToShare;
            }
        }

        /// <summary>
        /// Cancels the running server call only when the search-fight UI closes during a load and
        /// the next state is not the fight. Setting the flag before cancelling means the error the
        /// cancel produces is not passed on as a scene-wide error.
        /// </summary>
        private void onStartUIClose(Notif n)
        {
            StateNotif stateNtf = n as StateNotif;

            if (stateNtf.UiID != "uiSearchFight")
            {
                return;
            }

            if (!bIsLoadingDataFromServer)
            {
                return;
            }

            if (stateNtf.NextStateID == "fight")
            {
                return;
            }

            bShouldNotRelayDataError = true;

            Scene.ServerCaller.CancelCurrentCall();
        }

        /// <summary>
        /// Returns null whenever it starts a request; callers should wait for
        /// ON_CLASSIFIED_MOBIS_IDS_RESULT and then call again with forceReload false to read the
        /// stored lists.
        /// </summary>
        public Dictionary<MobiClassif, List<string>> GetClassifiedMobisIDs(bool forceReload)
        {
            if (forceReload || classifiedMobisIds == null)
            {
                bIsLoadingDataFromServer = true;

                Scene.DispatchNotif(new ServiceCallNotif("getClassifiedMobisIDs", ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow));

                return null;
            }

            return classifiedMobisIds;
        }

        /// <summary>
        /// Rebuilds the grouped ID lists from scratch and stores every description in the details
        /// cache without raising the details notification, since isLastOne is false. Friend entries
        /// are also merged into the player's record. The result notification goes out before the
        /// energy maximum is recomputed.
        /// </summary>
        public void SetClassifiedMobisIDsResult(Dictionary<MobiClassif, List<DistantMobiDescription>> res)
        {
            bIsLoadingDataFromServer = false;

            classifiedMobisIds = new Dictionary<MobiClassif, List<string>>();

            List<string> aIds;

            bool bIsFriend = false;
            bool bMobiFriendsProgress = false;

            foreach (KeyValuePair<MobiClassif, List<DistantMobiDescription>> kvp in res)
            {
                bIsFriend = (kvp.Key == MobiClassif.Friend);
                classifiedMobisIds.Add(kvp.Key, aIds = new List<string>());

                foreach (DistantMobiDescription desc in kvp.Value)
                {
                    aIds.Add(desc.MobiDto.MobiID);
                    AddDistantMobiDetailsResult(desc, false);

                    // to check if friends progress has changed...
                    if (bIsFriend)
                    {
                        // The OR keeps the flag true once any single friend reports a change, even
                        // if later friends report none.
                        bMobiFriendsProgress |= Dto.SetMobiFriend(desc);
                    }
                }
            }

            // Forces the next details request to refetch rather than reuse the light descriptions
            // just cached.
            bTmpForceReloadDetails = true;

            DispatchNotif(new Notif(ON_CLASSIFIED_MOBIS_IDS_RESULT));

            // friends progress has changed...
            if (bMobiFriendsProgress)
            {
                MobiState.UpdateActionNrjMax();
            }
        }

        /// <summary>
        /// The local error notification always fires; only the scene-wide one is skipped after a
        /// deliberate cancel.
        /// </summary>
        public void SetClassifiedMobisIDsError(Error error)
        {
            bIsLoadingDataFromServer = false;

            classifiedMobisIds = null;

            if (!bShouldNotRelayDataError)
            {
                Scene.DispatchNotif(new ErrorNotif("NTF_CMD_PROCESS_ERROR", error));
            }
            bShouldNotRelayDataError = false;

            DispatchNotif(new ErrorNotif(ON_CLASSIFIED_MOBIS_IDS_ERROR, error));
        }

        /// <summary>
        /// Returns whatever is cached, light or fully qualified, without checking expiry and
        /// without starting a request.
        /// </summary>
        public DistantMobiDescription GetCacheDataLightOrFull(string mobiId)
        {
            if (mobiId == null)
            {
                return null;
            }

            return (dDistantMobisCache.ContainsKey(mobiId)) ? dDistantMobisCache[mobiId] : null;
        }

        /// <summary>
        /// An entry is kept only when its time is not in the future and its age does not exceed the
        /// configured number of seconds. With a 300-second period, an entry cached at t=0 is kept
        /// at t=240 and removed at t=360. An entry dated after now is removed as well.
        /// </summary>
        private void resetCacheForMobiIfTimeElapsed(string mobiId)
        {
            if (!dDistantMobisCache.ContainsKey(mobiId))
            {
                return;
            }

            DateTime cacheDate = dDistantMobisCacheDates[mobiId];
            TimeSpan cacheValidityPeriod = new TimeSpan(0, 0, dbManager.GameSettings.GetInt("DistantMobiCacheValidityPeriod"));

            DateTime now = DateTime.UtcNow;

            if (cacheDate.CompareTo(now) <= 0)
            {
                if ((cacheDate.Add(cacheValidityPeriod)).CompareTo(DateTime.UtcNow) >= 0)
                {
                    return;
                }
            }

            removeDistantMobiFromCache(mobiId);
        }

        /// <summary>
        /// Returns the cached, fully qualified descriptions when nothing needs fetching. Otherwise
        /// it queues the missing IDs, starts one request for all of them and returns null,
        /// discarding any cache hits gathered so far. An ID already queued is neither queued again
        /// nor included in the result. Duplicate IDs in the input yield one entry.
        /// </summary>
        public Dictionary<string, DistantMobiDescription> GetMobisDetails(List<string> IDs, bool fromCache)
        {
            Dictionary<string, DistantMobiDescription> mobiDistantCache = new Dictionary<string, DistantMobiDescription>();

            bool bGoFetchData = false;

            foreach (string id in IDs)
            {
                if (fromCache && !bLockResetCache)
                {
                    resetCacheForMobiIfTimeElapsed(id);
                }

                // A light entry, one that is not fully qualified, counts as a miss and is
                // refetched.
                if (!bTmpForceReloadDetails && fromCache && dDistantMobisCache.ContainsKey(id) && dDistantMobisCache[id].IsFullyQualified)
                {
                    if (!mobiDistantCache.ContainsKey(id))
                    {
                        mobiDistantCache.Add(id, dDistantMobisCache[id]);
                    }
                }
                else if (!requestedDistantMobis.Contains(id))
                {

                    
                    requestedDistantMobis.Add(id);
                    bGoFetchData = true;
                }
            }

            // Both one-shot flags are cleared here on every call, so each affects one call only.
            bTmpForceReloadDetails = false;
            bLockResetCache = false;

            if (!bGoFetchData)
            {
                return mobiDistantCache;
            }

            bLockResetCache = true;

            bIsLoadingDataFromServer = true;

            Scene.DispatchNotif(new ServiceCallNotif("getDistantMobisDetails", ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow));

            return null;
        }

        /// <summary>
        /// Same rules as GetMobisDetails, including a null return when a fetch starts, with the
        /// result ordered by name using culture-sensitive string comparison.
        /// </summary>
        public List<DistantMobiDescription> GetAlphabeticallyMobisDetails(List<string> IDs, bool fromCache)
        {
            Dictionary<string, DistantMobiDescription> dMobis = GetMobisDetails(IDs, fromCache);

            if (dMobis == null)
            {
                return null;
            }

            List<DistantMobiDescription> aMobis = new List<DistantMobiDescription>(dMobis.Values);

            aMobis.Sort(delegate(DistantMobiDescription a, DistantMobiDescription b)
            {
                return String.Compare(a.MobiDto.Name, b.MobiDto.Name);
            });

            return aMobis;
        }

        /// <summary>
        /// Null means either that a fetch has started or that the ID is already queued.
        /// </summary>
        public DistantMobiDescription GetMobiDetails(string ID, bool fromCache)
        {
            Dictionary<string, DistantMobiDescription> mDescriptions;

            mDescriptions = GetMobisDetails(new List<string>(new string[] { ID }), fromCache);

            return (mDescriptions == null || !mDescriptions.ContainsKey(ID)) ? null : mDescriptions[ID];
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<string> GetRequestedDistantMobisIDs()
        {
            return requestedDistantMobis;
        }

        /// <summary>
        /// Called once per received description, with isLastOne true only for the final one, so
        /// listeners are told once per batch. An existing entry for the same ID is removed first,
        /// which resets its time and moves it to the end of the eviction order.
        /// </summary>
        public void AddDistantMobiDetailsResult(DistantMobiDescription mobi, bool isLastOne)
        {
            requestedDistantMobis = new List<string>();

            removeDistantMobiFromCache(mobi.MobiDto.MobiID);

            // Eviction runs after the same-ID removal, so replacing an entry already cached never
            // evicts another.
            if (aDistantMobisCache.Count >= _MAX_DISTANT_MOBIS_NUM_CACHE)
            {
                removeDistantMobiFromCache(aDistantMobisCache[0].MobiDto.MobiID);
            }

            aDistantMobisCache.Add(mobi);
            dDistantMobisCache.Add(mobi.MobiDto.MobiID, mobi);
            dDistantMobisCacheDates.Add(mobi.MobiDto.MobiID, DateTime.UtcNow);

            if (!isLastOne)
            {
                return;
            }

            bIsLoadingDataFromServer = false;

            DispatchNotif(new Notif(ON_DISTANT_MOBIS_DETAILS_RESULT));
        }

        /// <summary>
        /// Clearing the queue lets the same IDs be requested again on the next call.
        /// </summary>
        public void SetDistantMobisDetailsError(Error error)
        {
            bIsLoadingDataFromServer = false;

            requestedDistantMobis = new List<string>();

            if (!bShouldNotRelayDataError)
            {
                Scene.DispatchNotif(new ErrorNotif("NTF_CMD_PROCESS_ERROR", error));
            }
            bShouldNotRelayDataError = false;

            DispatchNotif(new ErrorNotif(ON_DISTANT_MOBIS_DETAILS_ERROR, error));
        }

        /// <summary>
        /// Removes the entry from all three collections together to keep them in step; unknown IDs
        /// are ignored.
        /// </summary>
        private void removeDistantMobiFromCache(string ID)
        {
            if (!dDistantMobisCache.ContainsKey(ID))
            {
                return;
            }

            DistantMobiDescription desc = dDistantMobisCache[ID];

            dDistantMobisCache.Remove(ID);
            dDistantMobisCacheDates.Remove(ID);
            aDistantMobisCache.Remove(desc);
        }

        /// <summary>
        /// Returns false without side effects while another send is in flight. Otherwise the
        /// recipient and an empty message are stored for the service call to read.
        /// </summary>
        public bool SendNrjToMobi(string mobiID)
        {
            if (currentSocialSendingType != null)
            {
                return false;
            }

            currentSocialSendingType = _SENDING_NRJ_TYPE;
            currentSocialSendingRecipient = mobiID;
            currentSocialSendingMessage = String.Empty;

            Scene.DispatchNotif(new ServiceCallNotif("sendToMobi", ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow));

            return true;
        }

        public bool SendSurpriseToMobi(string mobiID)
        {
            if (currentSocialSendingType != null)
            {
                return false;
            }

            currentSocialSendingType = _SENDING_SURPRISE_TYPE;
            currentSocialSendingRecipient = mobiID;
            currentSocialSendingMessage = String.Empty;

            Scene.DispatchNotif(new ServiceCallNotif("sendToMobi", ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow));

            return true;
        }

        /// <summary>
        /// The type is assigned only after the message passes formatting. A null message therefore
        /// reaches the error handler with the type still null and produces ON_SEND_MESSAGE_ERROR.
        /// </summary>
        public bool SendMessageToMobi(string mobiID, string message)
        {
            if (currentSocialSendingType != null)
            {
                return false;
            }

            currentSocialSendingMessage = formatMessageToSend(message);
            if (currentSocialSendingMessage == null)
            {
                Error err = new Error(ErrorsConf.GetErrorCodeFromErrorID("INT_ERR_ID__SENDING_MESSAGE_INVALID"));
                _____onSocialSendingError(err);
                return false;
            }
            currentSocialSendingRecipient = mobiID;
            currentSocialSendingType = _SENDING_MESSAGE_TYPE;

            Scene.DispatchNotif(new ServiceCallNotif("sendToMobi", ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow));

            return true;
        }

        private string formatMessageToSend(string message)
        {
            return message;
        }

        /// <summary>
        /// Read during the in-flight send; null when no send is pending.
        /// </summary>
        public string _____socialSendingRecipient
        {
            get
            {
                return currentSocialSendingRecipient;
            }
        }

        public string _____socialSendingMessage
        {
            get
            {
                return currentSocialSendingMessage;
            }
        }
        public string _____socialSendingType
        {
            get
            {
                return currentSocialSendingType;
            }
        }

        /// <summary>
        /// Only starts the call when at least one created tournament exists; otherwise it returns
        /// false and raises nothing.
        /// </summary>
        public bool SendCreatedTournamentToMobisFriends()
        {
            if (MainScene.Scene.FightsManager.GetTournamentsWithType(FightsManager.TournamentType.Created).Count < 1)
            {
                return false;
            }

            Scene.DispatchNotif(new ServiceCallNotif("sendCreatedTournament", ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyNow));
            return true;
        }

        /// <summary>
        /// Any type other than energy or surprise, including null, maps to the message error
        /// notification. The pending send is cleared before notifying, so a listener may start a
        /// new send.
        /// </summary>
        public void _____onSocialSendingError(Error err)
        {
            string ntfType = ON_SEND_MESSAGE_ERROR;

            if (currentSocialSendingType == _SENDING_NRJ_TYPE)
            {
                ntfType = ON_SEND_NRJ_ERROR;
            }
            else if (currentSocialSendingType == _SENDING_SURPRISE_TYPE)
            {
                ntfType = ON_SEND_SURPRISE_ERROR;
            }

            currentSocialSendingMessage = null;
            currentSocialSendingRecipient = null;
            currentSocialSendingType = null;

            Scene.DispatchNotif(new ErrorNotif("NTF_CMD_PROCESS_ERROR", err));

            DispatchNotif(new ErrorNotif(ntfType, err));
        }

        /// <summary>
        /// Same type mapping and clearing order as the error handler, without the scene-wide
        /// notification.
        /// </summary>
        public void _____onSocialSendingSuccess()
        {
            string ntfType = ON_SEND_MESSAGE_RESULT;

            if (currentSocialSendingType == _SENDING_NRJ_TYPE)
            {
                ntfType = ON_SEND_NRJ_RESULT;
            }
            else if (currentSocialSendingType == _SENDING_SURPRISE_TYPE)
            {
                ntfType = ON_SEND_SURPRISE_RESULT;
            }

            currentSocialSendingMessage = null;
            currentSocialSendingRecipient = null;
            currentSocialSendingType = null;

            DispatchNotif(new Notif(ntfType));
        }

        public void _____onSendCreatedTournError(Error err)
        {
            Scene.DispatchNotif(new ErrorNotif("NTF_CMD_PROCESS_ERROR", err));

            DispatchNotif(new ErrorNotif(ON_SEND_CREATED_TOURNAMENT_ERROR, err));
        }

        public void _____onSendCreatedTournSuccess()
        {
            DispatchNotif(new Notif(ON_SEND_CREATED_TOURNAMENT_RESULT));
        }

        /// <summary>
        /// Stores the answer as 1 or 0 together with its UTC time, which ShouldShowApns reads back.
        /// </summary>
        public void _____setApnsUserInGameAnswer(bool answer)
        {
            Scene.PPHelper.SetInt("apnsInGameAnswer", (answer) ? 1 : 0);

            string now = DateUtils.DateToString(DateTime.UtcNow, true);
            Scene.PPHelper.SetString("apnsInGameAnswerDate", now);
            Scene.PPHelper.Save();
        }

        public bool ShouldShowApnsSmartFace()
        {
            return ShouldShowApns(false);
        }
        /// <summary>
        /// A stored token always wins and returns false. The level threshold applies only outside
        /// care actions. With no stored answer time the prompt is due. A care action after a "no"
        /// answer is always due. Otherwise the wait depends on the answer: with a "yes" answer and
        /// a 7-day setting, a prompt 8 days later is due and one 6 days later is not.
        /// </summary>
        public bool ShouldShowApns(bool fromCareAction)
        {
            bool hasToken = (Dto.DeviceToken != null && Dto.DeviceToken.Length > 0);
            if (hasToken)
            {
                return false;
            }

            // Startup check... we don't want to ask on first days of user's sessions
            if (!fromCareAction && MobiState.LevelIndex < dbManager.GameSettings.GetInt("ApnsLevelAtWhichWeAsk"))
            {
                return false;
            }

            // No APNS hint has been shown yet
            string strLastGivenMobiAnswerDate = Scene.PPHelper.GetString("apnsInGameAnswerDate", String.Empty);
            if (strLastGivenMobiAnswerDate == String.Empty)
            {
                return true;
            }

            // exit here if user hasn't said yes yet and this is the pause-triggered ask
            bool bGivenMobiAnswer = (Scene.PPHelper.GetInt("apnsInGameAnswer", 0) == 1) ? true : false;
            if (!bGivenMobiAnswer && fromCareAction)
            {
                return true;
            }

            // check timer since last given answer
            DateTime dteLastGivenMobiAnswerDate = DateUtils.DateFromString(strLastGivenMobiAnswerDate);

            int iDaysBeforeReAsk = dbManager.GameSettings.GetInt((bGivenMobiAnswer) ? "ApnsDaysBeforeReAskIfYes" : "ApnsDaysBeforeReAskIfNo");
            if (DateTime.UtcNow.Subtract(dteLastGivenMobiAnswerDate).TotalDays >= Convert.ToDouble(iDaysBeforeReAsk))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Below level 7 this returns false without touching the stored value. From level 7 it
        /// returns true only when the multiplier differs from the last stored one, defaulting to 5.
        /// It stores the current value each time, so a change is reported once. For example, stored
        /// 5 and current 10 gives true, and the next call gives false.
        /// </summary>
        public bool ShouldShowBonusCareSmartFace()
        {
			if (MobiState.LevelIndex < 7)
            {
                return false;
            }

            // if the care bonus multiplier has changed...
            int oldMult = Scene.PPHelper.GetInt("ShouldShowBonusCareSmartFace_CareBonusMultiplier", 5);
            int newMult = state.CareBonusMultiplier;
            Scene.PPHelper.SetInt("ShouldShowBonusCareSmartFace_CareBonusMultiplier", newMult);

            return (oldMult != newMult);
        }

        /// <summary>
        /// Assumes the scene is a MainScene; otherwise the cast yields null.
        /// </summary>
        private DbManager dbManager
        {
            get
            {
                return (Scene as MainScene).DbManager;
            }
        }

        private NativeBridge bridge
        {
            get
            {
                return Scene.NativeBridge;
            }
        }

        private StatesManager mStates
        {
            get
            {
                return Scene.StatesManager;
            }
        }

        /// <summary>
        /// Merges the database copy into the existing record instead of replacing it, so the
        /// listeners attached in the constructor stay on the same object.
        /// </summary>
        private void onDbDtoChanged(Notif n)
        {
            MobiDto dtoFromDb = dbManager.GetMobiDto(dto.UDID, MobiDto.DEFAULT_MOBI_NAME);
            dto.UpdateWithMobi(dtoFromDb);
        }

        /// <summary>
        /// isFirstRename is read before the flag is set, so the ChangeName care action is
        /// registered only on the first rename ever. Every handled change then saves and notifies
        /// on the next frame.
        /// </summary>
        private void onMobiDtoUpdate(Notif n)
        {
            if (n.Type == "onNameChanged")
            {
                bool isFirstRename = !HasAlreadyBeenRenamed;

                bMobiHasAlreadyBeenRenamed = true;
                renameChecked = true;
                Scene.PPHelper.SetInt("MobiManager_HasRenamed_" + Scene.SceneID, 1);
                Scene.PPHelper.Save();

                if (isFirstRename)
                {
                    CareActionsManager mgr = MainScene.Scene.CareActionsManager;
                    CareActionDto careAction = mgr.GetInGameActionDto(CareActionDto.InGameCareActionType.ChangeName);
                    mgr.RegisterCareAction(careAction);
                }
            }
            else if (n.Type == "onStatusChanged")
            {
                bHasNewStatusToShare = true;
                Scene.PPHelper.SetInt("MobiManager_HasStatusToShare_" + Scene.SceneID, 1);
                Scene.PPHelper.Save();
            }

            Scene.Framer.DeferCallForNextFrame(dispatchDtoChanged);
        }

        /// <summary>
        /// The record is saved to the database before listeners are told of the change.
        /// </summary>
        private void dispatchDtoChanged(Notif n)
        {
            dbManager.UpdateMobiDto();
            DispatchNotif(new Notif(ON_MOBI_DTO_CHANGED));
        }

        /// <summary>
        /// Ignores failed answers. Otherwise the device ID and push token are taken from the
        /// server's "result" object. A null token is ignored, and a new non-null token also
        /// registers the APNS care action. The record is written only when something changed.
        /// </summary>
        private void onDeviceInfoResult(Notif n)
        {
            Hashtable rep = MainScene.Scene.JsonParser.DecodeToHashtable((n as JsonNotif).JsonData);

            if (!(bool)rep["success"])
            {
                return;
            }

            MobiDto mobi = Dto;
            bool bNeedSave = false;

            // device id
            string serverSideDevice = (string)((Hashtable)rep["result"])["device"];
            if (mobi.UDID != serverSideDevice)
            {
                mobi.UDID = serverSideDevice;
                bNeedSave = true;                
            }

            // device token (device token can be NULL if APNS cannot give us a valid one, or push is off..)
            string serverSideToken = (string)((Hashtable)rep["result"])["token"];
            if (serverSideToken != null && mobi.DeviceToken != serverSideToken)
            {
				mobi.DeviceToken = serverSideToken;

				CareActionsManager mgr = MainScene.Scene.CareActionsManager;
				CareActionDto careAction = mgr.GetInGameActionDto(CareActionDto.InGameCareActionType.APNS);
				mgr.RegisterCareAction(careAction);

				bNeedSave = true;
            }

            if (!bNeedSave)
            {
                return;
            }

            dbManager.UpdateMobiDto();
        }

        #endregion


        #region MobiClassifications
        #endregion
    }
}
