/*
 * Keeps the player's mission slots and parallel missions running. On first use it loads the slot
 * list and the parallel missions from mobiState, fills empty or destroyed slots with the next
 * mission from dbManager, and subscribes to each mission's notifs. Those notifs come back through
 * onMissionEvent or onParallelMissionEvent, which record achievements and analytics in mobiState,
 * write the lists back to it and re-dispatch the notif to this model's listeners. Destroyed slot
 * missions, database updates and level-ups refill the slots through checkSlots; while a
 * step-by-step mission is running only the first slot is filled, and the end of that phase raises
 * ON_TUTO_PHASE_COMPLETE. CheckMissionsProgress pushes game events into the running missions.
 */
using System;
using System.Collections.Generic;
using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.fw.unity.utils;

using com.nordevo.project.phonefight.notif;

using com.nordevo.project.phonefight.model.missions.checkers.care;

namespace com.nordevo.project.phonefight.model.missions
{
	/**
	 * Missions Manager.
	 */
	public class MissionsManager : AbstractModel
	{
		public const string MissionsManagerActorID = "MissionsManager";

        /// <summary>
        /// Taken from mobiState.MissionSlots in initData and written back after slot-mission
        /// events; null until initData has run.
        /// </summary>
        private List<MissionSlot> slots;
        /// <summary>
        /// Set before checkSlots(true) in initData, so the nested GetRunningMissions calls made
        /// during that pass return at once instead of loading the data again.
        /// </summary>
        private bool isDataInit = false;
        /// <summary>
        /// Replaced by mobiState.ParallelMissionsRunning in initData; every mission here is checked
        /// on each CheckMissionsProgress call, whatever its IsNew flag.
        /// </summary>
        private List<IMission> parallelMissions = new List<IMission>();


		public MissionsManager (string sceneID) : base(MissionsManagerActorID, sceneID)
		{
            // Subscribed at construction, before any data is loaded; onDbUpdate reaches initData
            // through GetRunningMissions.
            dbManager.AddNotifListener("onDbTypeUpdate", onDbUpdate);

		}


        public SpriteAssetID GetMissionSpriteAssetId()
        {
            return new SpriteAssetID("mission");
        }




        /// <summary>
        /// Returns true if at least one mission reported progress. Slot missions still flagged
        /// IsNew are skipped unless they are step-by-step. The non-short-circuit |= makes each
        /// selected mission receive param even after an earlier one has returned true.
        /// </summary>
        public bool CheckMissionsProgress(System.Object param)
        {
            initData();
            
            bool ret = false;
            
            List<IMission> running = GetRunningMissions();
            foreach (IMission mission in running)
            {
                if (!mission.IsNew || mission is MissionStepByStep)
                {
                    ret |= mission.CheckProgress(param);
                }
            }
            foreach (IMission mission in parallelMissions)
            {
                ret |= mission.CheckProgress(param);
            }
            
            return ret;
        }


        /// <summary>
        /// Same filter as GetRunningMissions but returns the slots themselves: unlocked and holding
        /// a mission, destroyed or not.
        /// </summary>
        public List<MissionSlot> GetRunningSlots()
        {
            initData();
            List<MissionSlot> ret = new List<MissionSlot>();
            
            foreach (MissionSlot slot in slots)
            {
                if (slot.IsLocked) continue;
                if (slot.RunningMission == null) continue;
                ret.Add(slot);
            }
            return ret;
        }




        /// <summary>
        /// Both lists are read from mobiState on every access.
        /// </summary>
        public List<string> AchievedSbsMissions { get { return mobiState.AchievedSbsMissionsIds; } }
        public List<string> AchievedParallelMissions { get { return mobiState.AchievedParallelMissionsIds; } }

        public bool IsSbsMissionAchieved(string sbsMissionId)
        {
            return AchievedSbsMissions.Contains(sbsMissionId);
        }
        public bool IsParallelMissionAchieved(string parallelMissionId)
        {
            return AchievedParallelMissions.Contains(parallelMissionId);
        }


        /// <summary>
        /// True when any unlocked slot holds a step-by-step mission; IsTutoPhaseComplete is the
        /// negation of this.
        /// </summary>
        public bool IsRunningSbsMission
        {
            get {
                List<IMission> running = GetRunningMissions();
                foreach (IMission mission in running)
                {
                    if (mission is MissionStepByStep)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsRunningParallelMission
        {
            get
            {
                return parallelMissions.Count > 0;
            }
        }





        /// <summary>
        /// First step-by-step mission in slot order, or null.
        /// </summary>
        public MissionStepByStep RunningSbsMission
        {
            get
            {
                List<IMission> running = GetRunningMissions();
                foreach (IMission mission in running)
                {
                    if (mission is MissionStepByStep)
                    {
                        return mission as MissionStepByStep;
                    }
                }
                return null;
            }
        }

        public List<MissionStepByStep> RunningParallelMissionsSbs
        {
            get
            {
                List<MissionStepByStep> ret = new List<MissionStepByStep>();
                foreach (IMission mission in parallelMissions)
                {
                    if (mission is MissionStepByStep)
                    {
                        ret.Add(mission as MissionStepByStep);
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Callers get the manager's own list, not a copy, so changes to it change the running set.
        /// </summary>
        public List<IMission> RunningParallelMissions
        {
            get
            {
                return parallelMissions;
            }
        }

        /// <summary>
        /// Linear search by Id; null when no parallel mission has that id. StartNewParallelMission
        /// uses it to refuse duplicates.
        /// </summary>
        public IMission RunningParallelMission(string parallelMissionId)
        {
            foreach (IMission mission in parallelMissions)
            {
                if (mission.Id == parallelMissionId)
                {
                    return mission;
                }
            }
            return null;
        }
        public MissionStepByStep RunningParallelMissionSbs(string parallelMissionId)
        {
            foreach (IMission mission in parallelMissions)
            {
                if (mission.Id == parallelMissionId && mission is MissionStepByStep)
                {
                    return mission as MissionStepByStep;
                }
            }
            return null;
        }




        /// <summary>
        /// The tutorial phase counts as complete as soon as no slot holds a step-by-step mission;
        /// checkSlots re-reads it during its loop to limit filling to the first slot.
        /// </summary>
        public bool IsTutoPhaseComplete
        {
            get
            {
                return !IsRunningSbsMission;
            }
        }

        /// <summary>
        /// Searches slot missions only; parallel missions are not found here.
        /// </summary>
        public IMission GetMission(string missionId)
        {
            List<IMission> running = GetRunningMissions();
            foreach (IMission mission in running)
            {
                if (mission.Id == missionId)
                {
                    return mission;
                }
            }
            return null;
        }



        /// <summary>
        /// Destroyed missions stay in this list until checkSlots replaces them, which
        /// onMissionEvent relies on to detect the end of the tutorial phase.
        /// </summary>
        public List<IMission> GetRunningMissions()
		{
            initData();
            List<IMission> ret = new List<IMission>();
			
			foreach (MissionSlot slot in slots)
			{
				if (slot.IsLocked) continue;
				if (slot.RunningMission == null) continue;
				ret.Add(slot.RunningMission);
			}
			return ret;
		}


        /// <summary>
        /// Only single missions count; achieved step-by-step missions are left out.
        /// </summary>
        public List<IMission> GetAchievedRunningMissions()
        {
            debug("GetAchievedRunningMissions...");
            List<IMission> running = GetRunningMissions();
            List<IMission> ret = new List<IMission>();
            foreach (IMission mission in running)
            {
                if (mission.IsAchieved && mission is MissionSingle)
                {
                    ret.Add(mission);
                }
            }
            return ret;
        }





        
        /// <summary>
        /// One handler receives all four notif types and branches on Type.
        /// </summary>
        private void listenMission(IMission mission)
        {
            mission.AddNotifListener("ON_MISSION_DESTROYED", onMissionEvent);
            mission.AddNotifListener("ON_MISSION_PROGRESS", onMissionEvent);
            mission.AddNotifListener("ON_MISSION_SUCCESS", onMissionEvent);


            mission.AddNotifListener("ON_NEW_MISSION_ACCEPTED", onMissionEvent);
        }
        private void releaseMission(IMission mission)
        {
            mission.RemoveNotifListener("ON_MISSION_DESTROYED", onMissionEvent);
            mission.RemoveNotifListener("ON_MISSION_PROGRESS", onMissionEvent);
            mission.RemoveNotifListener("ON_MISSION_SUCCESS", onMissionEvent);

            mission.RemoveNotifListener("ON_NEW_MISSION_ACCEPTED", onMissionEvent);
        }
        /// <summary>
        /// Order matters: achievements and analytics are recorded first, then the slot list is
        /// written back to mobiState and the notif is re-dispatched, and only after that is a
        /// destroyed mission released and its slot refilled.
        /// </summary>
        private void onMissionEvent(Notif n)
        {
            MissionNotif mn = n as MissionNotif;

            debug("ON MISSION EVENT => " + mn.Type);
            if (mn.Type == "ON_MISSION_SUCCESS")
            {
                if (mn.Mission is MissionSingle)
                {
                    AnalyticsNotif evt = new AnalyticsNotif();
                    Dictionary<string, string> param = new Dictionary<string, string>();

                    // Number of sessions the mission has run, counting both ends: with the counter
                    // at 12 and StartSessionId 3, missionSessionId is 10, giving
                    // DurWithMission<id> = "10" and NumSessionsIs10 = <id>.
                    int curSessionId = Scene.PPHelper.GetIntSafe("MIL_MM_SESSION_ID", 2, 1);
                    int missionSessionId = curSessionId - ((MissionSingle)mn.Mission).StartSessionId + 1;
                    param.Add("DurWithMission" + mn.Mission.Id, String.Empty + missionSessionId);
                    param.Add("NumSessionsIs" + missionSessionId, mn.Mission.Id);

                    param.Add("MissionId", mn.Mission.Id);
                    evt.InitSimpleEvent("MissionAchieved", param);
                    Scene.DispatchNotif(evt);

                    mobiState.AddAchievedSingleMission(mn.Mission.Id);
                }

                if (mn.Mission is MissionStepByStep)
                {
                    mobiState.AddAchievedSbsMission(mn.Mission.Id);
                }
			}

            if (mn.Type == "ON_NEW_MISSION_ACCEPTED")
            {
                // Only a single mission with a care checker triggers the care-action notif; other
                // accepted missions just pass through the re-dispatch below.
                if (mn.Mission is MissionSingle && (mn.Mission as MissionSingle).Checker is MissionCheckerCare)
                {
                    Scene.DispatchNotif(new CareActionNotif("NTF_CMD_CHECK_MISSION_PROGRESS"));
                }
            }

            // Written back after every slot-mission event, so mobiState holds the current slot
            // state before listeners react.
            mobiState.MissionSlots = slots;

			DispatchNotif(mn);
			
			if (mn.Type == "ON_MISSION_DESTROYED")
			{
                debug("RELEASE MISSION !! => " + mn.Mission.Id);

                // Read before checkSlots, while the destroyed mission is still in its slot, so
                // this is true if a step-by-step mission was running, possibly the one being
                // destroyed. If the slots are then refilled with no step-by-step mission, the
                // phase has just ended.
                bool wasComplete = !IsTutoPhaseComplete;

				releaseMission(mn.Mission);

				checkSlots();

                // NOTIF TUTORIAL COMPLETE
                if (wasComplete && IsTutoPhaseComplete)
                {
                    // Energy is refilled to its maximum once, at the moment the tutorial phase
                    // ends.
                    mobiState.ActionNRJ = mobiState.ActionNRJMax;
                    MissionNotif tutoCompleteNotif = new MissionNotif("ON_TUTO_PHASE_COMPLETE");
                    DispatchNotif(tutoCompleteNotif);

                    AnalyticsNotif analyticsEvent = new AnalyticsNotif();
                    analyticsEvent.InitSimpleEvent("TutoLinComplete");
                    Scene.DispatchNotif(analyticsEvent);
                }
			}
		}


        public bool IsSingleMissionAchieved(string id)
        {
            return mobiState.AchievedSingleMissionsIds.Contains(id);
        }

        /// <summary>
        /// Acts only on the dbVersionMissions update. Each running single mission is rebuilt from
        /// the database by its Id. If the database no longer has it, or UpdateWithMission returns
        /// false, the mission is destroyed. Destruction waits until all missions have been checked,
        /// and checkSlots then refills the slots.
        /// </summary>
        private void onDbUpdate(Notif n)
        {
            if (n is StringNotif && (n as StringNotif).TheString == "dbVersionMissions")
            {
        
                List<IMission> running = GetRunningMissions();
                List<IMission> toDestroy = new List<IMission>();
                foreach (IMission mission in running)
                {
                    if (!(mission is MissionSingle)) continue;

                    //Check if in DB there is the associated mission, then update mission's value
                    string dbMissionId = mission.Id;
                    IMission missionInDb = dbManager.BuildMission(dbMissionId);
                    if (missionInDb != null && mission.UpdateWithMission(missionInDb))
                    {
                    }
                    else
                    {
                        toDestroy.Add(mission);
                    }
                }

                //On doit enlever les missions qui ont été changé dans la DB, ou supprimées
                foreach (IMission mission in toDestroy)
                {
                    mission.Destroy();
                }
                checkSlots();
            }
        }

        
        
        private void listenParallelMission(IMission mission)
        {
            mission.AddNotifListener("ON_MISSION_DESTROYED", onParallelMissionEvent);
            mission.AddNotifListener("ON_MISSION_PROGRESS", onParallelMissionEvent);
            mission.AddNotifListener("ON_MISSION_SUCCESS", onParallelMissionEvent);

            mission.AddNotifListener("ON_NEW_MISSION_ACCEPTED", onParallelMissionEvent);
        }
        private void releaseParallelMission(IMission mission)
        {
            mission.RemoveNotifListener("ON_MISSION_DESTROYED", onParallelMissionEvent);
            mission.RemoveNotifListener("ON_MISSION_PROGRESS", onParallelMissionEvent);
            mission.RemoveNotifListener("ON_MISSION_SUCCESS", onParallelMissionEvent);

            mission.RemoveNotifListener("ON_NEW_MISSION_ACCEPTED", onParallelMissionEvent);

            // Removal and write-back happen only while the mission is still in the list, so a
            // second release changes nothing.
            if (!parallelMissions.Contains(mission)) return;
            parallelMissions.Remove(mission);
            mobiState.ParallelMissionsRunning = parallelMissions;
        }
        /// <summary>
        /// Unlike slot missions, only step-by-step successes are recorded as achieved. The list is
        /// written back before the re-dispatch, and a destroyed mission is removed afterwards by
        /// releaseParallelMission.
        /// </summary>
        private void onParallelMissionEvent(Notif n)
        {
            MissionNotif mn = n as MissionNotif;

            if (mn.Type == "ON_MISSION_SUCCESS")
            {
                if (mn.Mission is MissionStepByStep)
                {
                    mobiState.AddAchievedParallelMission(mn.Mission.Id);
                }
            }

            

            mobiState.ParallelMissionsRunning = parallelMissions;
            DispatchNotif(mn);

            if (mn.Type == "ON_MISSION_DESTROYED")
            {
                releaseParallelMission(mn.Mission);
            }
        }






        /// <summary>
        /// Fires a MissionBlocking analytics event when a live single mission reaches its 10th,
        /// 20th or 30th session: StartSessionId 5 with the counter at 24 gives 24 - 5 + 1 = 20 and
        /// the event MissionBlocking20.
        /// </summary>
        public void OnSessionsNumUpdate()
        {
            foreach (MissionSlot slot in slots)
            {
                if (slot.IsLocked) continue;

                if (slot.RunningMission == null) continue;
                if (slot.RunningMission.IsDestroyed) continue;
                if (!(slot.RunningMission is MissionSingle)) continue;

				int curSessionId = Scene.PPHelper.GetIntSafe("MIL_MM_SESSION_ID", 2, 1);
                int missionSessionId = curSessionId - ((MissionSingle)slot.RunningMission).StartSessionId + 1;
                if (missionSessionId == 10 || missionSessionId == 20 || missionSessionId == 30)
                {
                    AnalyticsNotif evt = new AnalyticsNotif();
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("MissionId", slot.RunningMission.Id);
                    evt.InitSimpleEvent("MissionBlocking" + missionSessionId, param);
                    Scene.DispatchNotif(evt);
                }
            }
        }



        
        private void checkSlots()
        {
            checkSlots(false);
        }
        /// <summary>
        /// Walks unlocked slots in order. A slot whose mission is still alive is only subscribed
        /// again, and on the init pass also re-initialised. An empty slot, or one holding a
        /// destroyed mission, gets dbManager.GetNextMission with the previous mission (or null). If
        /// that returns null the slot stays empty; otherwise the new mission is subscribed,
        /// initialised and announced with ON_NEW_MISSION.
        /// </summary>
        private void checkSlots(bool init)
        {
            IMission nextMission = null;

            foreach (MissionSlot slot in slots)
			{
				if (slot.IsLocked) continue;

                int index = slots.IndexOf(slot);

                // IsTutoPhaseComplete is re-read on each pass, so placing a step-by-step mission
                // in the first slot during this loop stops all later slots from being filled.
                // index counts locked slots too.
                if (!IsTutoPhaseComplete && index > 0) break;

                
                List<string> runningMissionsIds = getRunningMissionsIds();



                
                if (slot.RunningMission != null)
				{
                    debug("CHECKING SLOT RUNNING id='" + slot.RunningMission.Id + "' => isDestroyed = " + slot.RunningMission.IsDestroyed);
					if (!slot.RunningMission.IsDestroyed)
					{
                        if (init) slot.RunningMission.Init();
                        listenMission(slot.RunningMission);
                        continue;
					}

					// The position passed is 1-based: the first slot passes 1.
					nextMission = dbManager.GetNextMission(slot.RunningMission,slots.IndexOf(slot)+1);
                    slot.RunningMission = nextMission;
				}
                else
                {
					nextMission = dbManager.GetNextMission(null,slots.IndexOf(slot)+1);
					slot.RunningMission = nextMission;
				}




				if (slot.RunningMission == null) continue;




                // Same care-progress notif as for an accepted care mission, sent as soon as the
                // mission lands in a slot.
                if (nextMission != null && nextMission is MissionSingle && (nextMission as MissionSingle).Checker is MissionCheckerCare)
                {
                    Scene.DispatchNotif(new CareActionNotif("NTF_CMD_CHECK_MISSION_PROGRESS"));
                }



				listenMission(slot.RunningMission);
                slot.RunningMission.Init();
                DispatchNotif(new MissionNotif("ON_NEW_MISSION",slot.RunningMission));
			}           
        }




        /// <summary>
        /// Returns null when a parallel mission with this id is already running or the database
        /// cannot build it. Otherwise the mission is added, subscribed and initialised, and the
        /// list is written back to mobiState.
        /// </summary>
        public IMission StartNewParallelMission(string parallelMissionId)
        {
            initData();
            if (RunningParallelMission(parallelMissionId) != null) return null;
            IMission mission = dbManager.BuildMission(parallelMissionId);
            if (mission == null) return null;
            
            parallelMissions.Add(mission);
            listenParallelMission(mission);
            mission.Init();

            mobiState.ParallelMissionsRunning = parallelMissions;

            return mission;
        }



        

        private List<string> getRunningMissionsIds()
        {
            List<string> ret = new List<string>();

            List<IMission> running = GetRunningMissions();
            foreach (IMission mission in running)
            {
                ret.Add(mission.Id);
            }
            return ret;
        }

        

		/// <summary>
		/// One-time lazy load. Slots come from mobiState and are checked with init = true, so
		/// surviving missions get Init and listeners. Parallel missions are then loaded and
		/// initialised, and level-ups start triggering checkSlots.
		/// </summary>
		private void initData()
		{
			if (isDataInit) return;
            isDataInit = true;

            slots = mobiState.MissionSlots;
            checkSlots(true);

            parallelMissions = mobiState.ParallelMissionsRunning;
            foreach (IMission parallelMission in parallelMissions)
            {
                listenParallelMission(parallelMission);
                parallelMission.Init();
            }

            mobiState.AddNotifListener("ON_LEVEL_UP", onLevelUp);
		}

        private void onLevelUp(Notif n)
        {
            checkSlots();
        }



		/// <summary>
		/// Both are looked up through MainScene.Scene on every access rather than stored.
		/// </summary>
		DbManager dbManager { get { return MainScene.Scene.DbManager; } }
		MobiState mobiState { get { return MainScene.Scene.MobiManager.MobiState; } }



		/// <summary>
		/// Removes this manager's listeners from the current slot missions before the base
		/// teardown.
		/// </summary>
		public override void Destroy ()
		{
			foreach (IMission mission in GetRunningMissions())
			{
				releaseMission(mission);
			}



			base.Destroy();
		}





		private void debug (object o) {DebugUtils.Channel("missions").Log(o);}
    }
}
