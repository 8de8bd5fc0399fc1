/*
 * A level-unlocked slot that holds at most one running mission and persists it nested inside its
 * own hashtable. On load, the stored isSingle flag chooses between MissionSingle and
 * MissionStepByStep.
 */
using System;
using System.Collections;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.common.lockable;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.model.missions
{
    public class MissionSlot : ByLevelUnlockable, IJsonable 
    {
        private IMission runningMission;

        public MissionSlot(Hashtable json)
        {
            FromHashtable(json);
        }
        
        public MissionSlot(int unlockingLevelIndex) {
            this.unlockingLevel = unlockingLevelIndex;
        }

        public bool FromJson(string json)
        {
            return FromHashtable(MainScene.Scene.JsonParser.DecodeToHashtable(json));
        }

        /// <summary>
        /// Convert.ToInt32 accepts an int or a double and turns a missing unlockingLevel into 0.
        /// isUnlocked keeps its current value when absent. A stored mission must carry isSingle, or
        /// the bool unbox throws. The mission is assigned to the field directly, so loading skips
        /// the lock check and sends no ON_NEW_MISSION.
        /// </summary>
        public bool FromHashtable(Hashtable ht)
        {
            if (ht == null) {
                return false;
            }
            unlockingLevel = Convert.ToInt32(ht["unlockingLevel"]);
            if (ht["isUnlocked"] != null) {
                isUnlocked = (bool)ht["isUnlocked"];
            }
            if (ht["runningMission"] != null) {
                Hashtable htrunningMission = (Hashtable) ht["runningMission"];
                bool isSingle = (bool) htrunningMission["isSingle"];
                if (isSingle) {
                    runningMission = new MissionSingle(htrunningMission);
                }
                else {
                    runningMission = new MissionStepByStep(htrunningMission);
                }
            }
            return true;
        }

        public string ToJson()
        {
            return MainScene.Scene.JsonParser.EncodeHashtable(ToHashtable());
        }

        public Hashtable ToHashtable()
        {
            Hashtable js = new Hashtable();
            js.Add("unlockingLevel", unlockingLevel);
            js.Add("isUnlocked", isUnlocked);
            if (runningMission != null) {
                js.Add("runningMission", runningMission.ToHashtable());
            }
            return js;
        }
        
        /// <summary>
        /// Setting the same mission, or any value on a locked slot, does nothing. Clearing with
        /// null on an unlocked slot sends no notif.
        /// </summary>
        public IMission RunningMission {
            get { return runningMission;}
            set {
                if (this.runningMission == value) {
                    return;
                }
                if (IsLocked) {
                    return;
                }
                this.runningMission = value;
                if (runningMission != null) {
                    DispatchNotif(new MissionNotif("ON_NEW_MISSION", this.runningMission));
                }
            }
        }
    }
}
