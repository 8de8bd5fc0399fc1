/*
 * Fills in the list of smart face cards carried by a SmartFaceNotif before it is shown, adding,
 * replacing or dropping generated cards to match the current game state. Execute reads the notif's
 * ParamList and notes the IDs already present. It then runs fixed sections in order: app update
 * card, bonus care card, new mission card, and two one-time tutorial cards for caressing and
 * charging. Most sections go through updateSmartFaceById, which removes every entry with an ID and
 * reactivates it in the database when a replacement is added. Display counters and the record of
 * viewed missions are kept in the PPHelper store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.smartface;
using com.nordevo.project.phonefight.view.ui.smartface.templates;
using com.nordevo.project.phonefight.model.app;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.missions;

namespace com.nordevo.project.phonefight.controller.command.smartdata
{
	/// <summary>
	/// Execute changes nothing and returns false unless it gets a SmartFaceNotif whose list is not
	/// null.
	/// </summary>
	public class CmdCompleteSmartFaceList : Command
	{
		/// <summary>
		/// IDs compared with SmartFaceParam.SmartFaceID; for the caress and charge cards they also
		/// form part of the PPHelper counter keys.
		/// </summary>
		public const string SMARTFACE_ID_apnsAskUser = "apnsAskUser";
		public const string SMARTFACE_ID_sfCheckBonusCare = "sfCheckBonusCare";
		public const string SMARTFACE_ID_sfChangeName = "sfChangeName";
		public const string SMARTFACE_ID_sfRateGame = "sfRateGame";
		public const string SMARTFACE_ID_sfShareStatusOnFacebook = "sfShareStatusOnFacebook";
		public const string SMARTFACE_ID_sfLikeUsOnFacebook = "sfLikeUsOnFacebook";
		public const string SMARTFACE_ID_sfGotoSettings = "sfGotoSettings";
		public const string SMARTFACE_ID_sfCaressMobi = "sfCaressMobi";
		public const string SMARTFACE_ID_sfChargeMobi = "sfChargeMobi";
		public const string SMARTFACE_ID_sfWalkMobi = "sfWalkMobi";
		public const string SMARTFACE_ID_sfWakeUpAFriend = "sfWakeUpAFriend";
		public const string SMARTFACE_ID_sfCollectableGainsExplanation = "sfCollectableGainsExplanation";
		public const string SMARTFACE_ID_sfDownloadNewAppVersion = "sfDownloadNewAppVersion";
		public const string SMARTFACE_ID_sfNewMission = "sfNewMission";

		/// <summary>
		/// Priority given to the new mission card, and the base that getPriorityScore adds to: prio
		/// 25 gives 1000 + 25*10 = 1250.
		/// </summary>
		private const int DEFAULT_PRIORITY_SCORE_MIN = 1000;

		/// <summary>
		/// Each shortcut reads the manager from MainScene.Scene on every access, so it follows
		/// whatever scene is current.
		/// </summary>
		private MobiManager mMobi { get { return MainScene.Scene.MobiManager; } }
		private UserModel mUser { get { return MainScene.Scene.UserModel; } }
		private DbManager mDb { get { return MainScene.Scene.DbManager; } }
		private BundleVersionManager mBundleVersionManager { get { return MainScene.Scene.BundleVersionManager; } }
		private CareActionsManager mCare { get { return MainScene.Scene.CareActionsManager; } }
		public GainsFieldManager mGains { get { return MainScene.Scene.GainsFieldManager; } }

		/// <summary>
		/// Only getRandomPriorityScore draws from this generator.
		/// </summary>
		private System.Random random = new System.Random();

		public CmdCompleteSmartFaceList()
		{

		}

		/// <summary>
		/// Changes the notif's own list in place and returns true, so the caller sees the added and
		/// removed cards once this returns.
		/// </summary>
		public override bool Execute(Notif n)
		{
			if ( !(n is SmartFaceNotif) ){
				return false;
			}

			base.Execute(n);

			#region Get SmartFaceParam List

			List<SmartFaceParam> paramList = (n as SmartFaceNotif).ParamList;
			if (paramList == null)
			{
				return false;
			}

			#endregion

			DebugUtils.Channel("sfMarlo").LogError("CmdCompleteSmartFaceList EXEC");
			// IDs present on entry; entries with a null or empty ID are skipped. Only the download
			// section reads this list, so cards added further down are not in it.
			List<string> sfIds = new List<string>();
			foreach (SmartFaceParam param in paramList) {
				if (param.SmartFaceID != null && param.SmartFaceID.Length > 0) {
					sfIds.Add(param.SmartFaceID);
				}
			}

			#region Download New Version

			// When an update should be offered and no such card exists yet, one is appended with
			// priority 5; otherwise the stored card is removed through the database, and paramList
			// is left untouched.
			if (mBundleVersionManager.ShouldShowDownloadNewAppVersionToUser())
			{
				if (!sfIds.Contains(SMARTFACE_ID_sfDownloadNewAppVersion))
				{
					SmartFaceParam param__DownloadNewAppVersion = new SmartFaceParam();
					// The two touch payloads differ only in the answer flag: close sends false, OK
					// sends true.
					param__DownloadNewAppVersion.CloseTouchJson = "{\"type\":\"setDownloadNewAppUserInGameAnswer\", \"param\":{\"answer\":false}}";
					param__DownloadNewAppVersion.OkTouchJson = "{\"type\":\"setDownloadNewAppUserInGameAnswer\", \"param\":{\"answer\":true}}";
					param__DownloadNewAppVersion.SmartFaceID = SMARTFACE_ID_sfDownloadNewAppVersion;
					param__DownloadNewAppVersion.PriorityScore = 5;
					// No expiration (MinValue): the card stays until this command removes it, when no
					// newer version is to be shown.
					param__DownloadNewAppVersion.ExpirationDate = DateTime.MinValue;
					param__DownloadNewAppVersion.Messages = MobiString.GetStringList("txt_smartfaces_wording", "SMARTFACE_sfDownloadNewAppVersion_MESSAGE");
					param__DownloadNewAppVersion.OkTouchText = MobiString.GetString("txt_smartfaces_wording", "SMARTFACE_sfDownloadNewAppVersion_BUTTON");
					paramList.Add(param__DownloadNewAppVersion);
				}
			}
			else
			{
				removeSmartFaceById(SMARTFACE_ID_sfDownloadNewAppVersion);
			}

			#endregion

			#region Bonus

			// The bonus card is rebuilt on every run it should show, so any older entry with the
			// same ID is dropped first; passing null only drops it.
			if (mMobi.ShouldShowBonusCareSmartFace())
			{
				SmartFaceParam sfnotif__CheckBonusCare = new SmartFaceParam__CheckBonusCare();
				sfnotif__CheckBonusCare.PriorityScore = 900;
				sfnotif__CheckBonusCare.SmartFaceID = SMARTFACE_ID_sfCheckBonusCare;
				updateSmartFaceById(SMARTFACE_ID_sfCheckBonusCare, sfnotif__CheckBonusCare, paramList);
			}
			else
			{
				updateSmartFaceById(SMARTFACE_ID_sfCheckBonusCare, null, paramList);
			}

			#endregion
	
			#region New Mission
			// Runs only from the level set by SmartFace_sfNewMission_ActivationLevel; below it, an
			// existing new-mission card is left as it is.
			if ( mMobi.MobiState.LevelIndex >= mDb.GameSettings.GetInt("SmartFace_sfNewMission_ActivationLevel") ) {

				List<IMission> runningMissions = MainScene.Scene.MissionsManager.GetRunningMissions();
				IMission newMissionToday = null;

				if (runningMissions != null) {

					// A single mission flagged IsNew is taken directly and skips the
					// viewed-missions bookkeeping below.
					foreach (IMission mission in runningMissions) {
						if (mission is MissionSingle && mission.IsNew) {
							newMissionToday = mission;
							break;
						}
					}


					if (newMissionToday == null) {

						List<IMission> nonViewedMissions = new List<IMission>();
						List<IMission> toBeViewedMissions = new List<IMission>();

						// The record is a JSON object {curSession, missions:[ids]} holding the IDs
						// already offered during one session; the default value is an empty record
						// for the current session.
						const string PP_KEY = "MIL_MM_VIEWED_LONG_MISSIONS";
						int curSessionId = MainScene.Scene.PPHelper.GetIntSafe("MIL_MM_SESSION_ID", 2, 1);

						int numSessions = mDb.GameSettings.GetInt("SmartFace_sfNewMission_NumSessions");

						string missions_PP_json = MainScene.Scene.PPHelper.GetString(PP_KEY, "{\"curSession\":" + curSessionId + ", \"missions\":[]}");
						Hashtable missions_PP_hash = MainScene.Scene.JsonParser.DecodeToHashtable(missions_PP_json);

						bool hasBeenModified = false;


						// A record from another session is emptied, and hasBeenModified then
						// forces a save and a fresh random pick further down.
						if ( Convert.ToInt32(missions_PP_hash["curSession"]) != curSessionId) {
							missions_PP_hash["curSession"] = curSessionId ;
							missions_PP_hash["missions"] = new ArrayList();
							hasBeenModified = true;
						}


						// Viewed IDs for the current session; Add below changes this list inside
						// the hashtable, which the save step then encodes.
						ArrayList viewedMissionsIDs = (ArrayList)missions_PP_hash["missions"];

						//Need to pick a valid non-viewed mission
						foreach (IMission m in runningMissions) {
							if (m is MissionSingle) {
								// Sessions since the mission started, counting both ends: started
								// in session 4, now session 6, gives 6 - 4 + 1 = 3, which
								// qualifies when NumSessions is 3.
								int sessionDif = curSessionId - ((MissionSingle) m).StartSessionId +1;
								if ( sessionDif >= numSessions) {
									toBeViewedMissions.Add(m);
								}
								if (! viewedMissionsIDs.Contains(m.Id) ) {
									nonViewedMissions.Add(m);
								}
							}
						}
						// Nothing is picked unless at least one single mission has run for
						// NumSessions sessions; the random pick then draws from all non-viewed
						// single missions, not only those old enough.
						if (toBeViewedMissions.Count > 0) {


							// An existing new-mission card stores its mission ID in
							// SoundLocalAssetID (set at the end of this section), so that mission
							// is kept while it is still eligible.
							SmartFaceParam missionSFParams = getSmartFaceParamInListWithId(paramList, SMARTFACE_ID_sfNewMission);
							if (missionSFParams != null && mDb.DeprecatedSmartFaceIds.Contains(SMARTFACE_ID_sfNewMission)) missionSFParams = null; // si la sf est désactivée, mais pas sa notif à venir

							if (missionSFParams != null) {
								string forcedMissionId = missionSFParams.SoundLocalAssetID;

								if (forcedMissionId != null) {
									foreach (IMission m in toBeViewedMissions) {
										if (m.Id == forcedMissionId) {
											newMissionToday = m;
											break;
										}
									}
								}
							}

							//Random mission pick
							if (nonViewedMissions.Count > 0) {
								// A random pick happens when no mission was kept, or when the
								// session record was just reset, so a new session draws a fresh
								// mission.
								if (newMissionToday == null || hasBeenModified) {
									System.Random rng = new System.Random();

									int count = nonViewedMissions.Count;
									// Fisher–Yates shuffle; only element 0 is used afterwards, so
									// this amounts to one uniform random choice among the
									// non-viewed missions.
									while (count > 1) {
										count--;
										int k = rng.Next(count + 1);
										IMission value = nonViewedMissions[k];
										nonViewedMissions[k] = nonViewedMissions[count];
										nonViewedMissions[count] = value;
									}
									
									newMissionToday = nonViewedMissions[0];

									// Marked as viewed so later runs in this session do not draw
									// it at random again.
									viewedMissionsIDs.Add(newMissionToday.Id);
									hasBeenModified = true;
								}
							}



						}

						//Save mission viewed only when there is a new once
						if (hasBeenModified) {
							// Written and saved only when the record changed, that is after a
							// session reset or a new pick.
							missions_PP_json = MainScene.Scene.JsonParser.EncodeHashtable(missions_PP_hash);
							MainScene.Scene.PPHelper.SetString(PP_KEY, missions_PP_json);
							MainScene.Scene.PPHelper.Save();
						}




					}




				}


				// The chosen mission's own SmartFace is tagged so opening it dispatches
				// NTF_CMD_START_MISSION with the mission ID, and the ID is kept in
				// SoundLocalAssetID for the next run's lookup; with no mission, the card is
				// removed.
				if (newMissionToday != null) {
					newMissionToday.SmartFace.OpenNotif = new StringNotif("NTF_CMD_START_MISSION", true, newMissionToday.Id);
					newMissionToday.SmartFace.PriorityScore = DEFAULT_PRIORITY_SCORE_MIN;
					newMissionToday.SmartFace.SmartFaceID = SMARTFACE_ID_sfNewMission;
					newMissionToday.SmartFace.SoundLocalAssetID = newMissionToday.Id;
					updateSmartFaceById(SMARTFACE_ID_sfNewMission, newMissionToday.SmartFace, paramList);
				} else {
					updateSmartFaceById(SMARTFACE_ID_sfNewMission, null, paramList);
				}
			}
			#endregion
	
			#region Caresse Mobi

			// One-time card from level 7: the counter is raised as soon as the card is added, so
			// it is added on one run only, whatever the player does with it.
			if (!hasBeenDisplayed(SMARTFACE_ID_sfCaressMobi) && isUnlockedByLevel(7))
			{
				SmartFaceParam param__CaresseMobi = new SmartFaceParam();
				param__CaresseMobi.IsClosable = true;
				param__CaresseMobi.SmartFaceID = SMARTFACE_ID_sfCaressMobi;
				param__CaresseMobi.PriorityScore = 1080;
				param__CaresseMobi.Messages = MobiString.GetStringList("txt_smartfaces_wording", "SMARTFACE_sfCaressMobi_MESSAGE");
				param__CaresseMobi.OkTouchText = MobiString.GetString("txt_smartfaces_wording", "SMARTFACE_sfCaressMobi_BUTTON");
				paramList.Add(param__CaresseMobi);
				incrementDisplayCount(SMARTFACE_ID_sfCaressMobi);
			}
			
			#endregion

			#region Charge Mobi

			// Same one-time pattern as the caress card, unlocked at level 9 with priority 1100.
			if (!hasBeenDisplayed(SMARTFACE_ID_sfChargeMobi) && isUnlockedByLevel(9))
			{
				SmartFaceParam param__ChargeMobi = new SmartFaceParam();
				param__ChargeMobi.IsClosable = true;
				param__ChargeMobi.SmartFaceID = SMARTFACE_ID_sfChargeMobi;
				param__ChargeMobi.PriorityScore = 1100;
				param__ChargeMobi.Messages = MobiString.GetStringList("txt_smartfaces_wording", "SMARTFACE_sfChargeMobi_MESSAGE");
				param__ChargeMobi.OkTouchText = MobiString.GetString("txt_smartfaces_wording", "SMARTFACE_sfChargeMobi_BUTTON");
				paramList.Add(param__ChargeMobi);
				incrementDisplayCount(SMARTFACE_ID_sfChargeMobi);
			}

			#endregion

			return true;
		}

		/// <summary>
		/// A LevelIndex equal to lvlId already counts as unlocked.
		/// </summary>
		private bool isUnlockedByLevel(int lvlId)
		{
			return MainScene.Scene.MobiManager.MobiState.LevelIndex >= lvlId;
		}

		/// <summary>
		/// Counter per card ID under CmdCompleteSmartFaceList_&lt;id&gt;_DisplayCount; a key never
		/// written reads as 0.
		/// </summary>
		private int getDisplayCount(string sfId)
		{
			int displayed = MainScene.Scene.PPHelper.GetInt("CmdCompleteSmartFaceList_" + sfId + "_DisplayCount", 0);
			DebugUtils.Channel("debugMarlo").LogError("getDisplayCount : " + sfId + " : " + displayed);
			return displayed;
		}

		private void setDisplayCount(string sfId, int displayed)
		{
			DebugUtils.Channel("debugMarlo").LogError("setDisplayCount : " + sfId + " : " + displayed);
			MainScene.Scene.PPHelper.SetInt("CmdCompleteSmartFaceList_" + sfId + "_DisplayCount", displayed);
		}

		private void incrementDisplayCount(string sfId)
		{
			setDisplayCount(sfId, getDisplayCount(sfId) + 1);
		}

		private bool hasBeenDisplayed(string sfId)
		{
			return getDisplayCount(sfId) > 0;
		}

		private void resetDisplayCount(string sfId)
		{
			setDisplayCount(sfId, 0);
		}

		private void updateLastPushDate(string sfId)
		{
			// Stored as a UTC time string, read back by hasBeenPushedSince.
			string timestr = DateUtils.DateToString(DateTime.UtcNow, true);
			MainScene.Scene.PPHelper.SetString("CmdCompleteSmartFaceList_" + sfId + "_LastDisplayDate", timestr);

			DebugUtils.Channel("debugMarlo").LogError("updateLastPushDate : " + sfId + " : " + timestr);
		}

		private bool hasBeenPushedToday(string sfId)
		{
			return hasBeenPushedSince(sfId, 0);
		}

		/// <summary>
		/// No stored date gives false; otherwise true when the push date plus daysCount is today or
		/// later by UTC calendar date, e.g. pushed yesterday with daysCount 1 gives true, with
		/// daysCount 0 gives false.
		/// </summary>
		private bool hasBeenPushedSince(string sfId, int daysCount)
		{
			string timestr = MainScene.Scene.PPHelper.GetString("CmdCompleteSmartFaceList_" + sfId + "_LastDisplayDate", string.Empty);
			if (timestr == string.Empty)
			{
				return false;
			}
			DateTime dtpushed = DateUtils.DateFromString(timestr);
			if (dtpushed.AddDays(daysCount).Date < DateTime.UtcNow.Date)
			{
				return false;
			}
			return true;
		}

		private void removeSmartFaceById(string smartfaceID)
		{
			mDb.RemoveSmartFaceById(smartfaceID);
		}

		/// <summary>
		/// Returns the first entry with a matching ID, or null when there is none.
		/// </summary>
		private SmartFaceParam getSmartFaceParamInListWithId(List<SmartFaceParam> sfParams, string id) {
			SmartFaceParam ret = null;
			foreach ( SmartFaceParam param in sfParams ) {
				if ( param.SmartFaceID == id ) {
					ret = param;
					break;
				}
			}
			return ret;
		}

		private void updateSmartFaceById(string smartFaceID, SmartFaceParam sfp, List<SmartFaceParam> sfParams)
		{
			// Walks backwards so each removal does not shift entries still to be visited; every
			// entry with the ID is dropped.
			for (int i = sfParams.Count; i-- > 0; )
			{
				SmartFaceParam param = sfParams[i];
				if (param.SmartFaceID == smartFaceID) { 
					sfParams.Remove(param);
				}
			}
			// Database reactivation happens only when a replacement is added.
			if (sfp != null)
			{
				sfParams.Add(sfp);
				mDb.ReactivateSmartFaceById(smartFaceID);
			}
		}

		/// <summary>
		/// NextDouble in [0,1) scaled and rounded gives 0 to 1000, so scores range from 1000 to
		/// 11000 in steps of 10.
		/// </summary>
		private int getRandomPriorityScore() {
			double rand = random.NextDouble() * 1000;

			return getPriorityScore(Convert.ToInt32(rand));
		}

		private int getPriorityScore(int prio) {

			return DEFAULT_PRIORITY_SCORE_MIN + prio*10;
		}
	}
}
