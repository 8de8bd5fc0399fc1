/*
 * Holds a mobi's saved progress: level and XP, currencies, action energy, stats, care needs,
 * items, skins, missions and purchase flags. FromHashtable reads it from a decoded JSON hashtable,
 * and ToHashtable writes it back with the same keys. Setters usually store the value, ask for a
 * save and send a MobiStateNotif, but saving, notifying and most side effects happen only when
 * this instance is the one held in MainScene.Scene.MobiManager.MobiState; other instances act as
 * plain data. Action energy refills through a timer built in Init, and the refill start date is
 * kept in player preferences so time spent away still counts. Enough XP advances the level and
 * queues the finished level for a gains popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.popup;
using static DebugMM;
using ICSharpCode.SharpZipLib;

namespace com.nordevo.project.phonefight.model.user
{
    public class MobiState : NotifDispatcher, IJsonable, IServerJsonable
    {
        /// <summary>
        /// Cached Level for levelIndex; null means the Level getter looks it up again from the
        /// database by index.
        /// </summary>
        private Level level;
        /// <summary>
        /// Entries are either int level indexes, as loaded, or Level objects, as added on level-up
        /// or resolved by AchievedLevel, and every reader accepts both. The first entry is the next
        /// level whose gains are collected.
        /// </summary>
        private ArrayList achievedLevels;
        private int weakCurrency;
        private int strongCurrency;
        private int actionNrj;
        private int actionNrjMax;
        private int xp;
        private int realPower;
        private int realResistance;
        private int realAgility;
        private int realIntelligence;
        private int skillPoints;
        private int lotteryTickets;
        /// <summary>
        /// Returned by CareBonus only while feeding is null; otherwise the ratio comes from
        /// CareActionsManager.
        /// </summary>
        private float careBonus;
        /// <summary>
        /// Per-skill counters keyed by skill id, read back with 0 for unknown ids.
        /// </summary>
        private Dictionary<string, int> runningSkillsPerformCounts;
        private List<CollectableGain> gains;
        private CareNeed feeding;
        private CareNeed affection;
        private CareNeed fun;
        private List<CareActionRunning> runningCareActions;
        private List<SkinGenerationRunning> runningSkinGenerations;
        private int luckyLevel;
        private List<string> unlockedItems;
        private List<string> ownedItems;
        private List<string> seenItems;
        private List<string> unlockedSkins;
        private List<string> ownedSkins;
        private List<string> newSkins;
        private List<string> seenActions;
        private List<object> inAppPurchaseReceipts;
        private List<MissionSlot> missionSlots;
        private List<IMission> parallelMissionsRunning;
        private List<ItemSlot> equipment;
        private List<string> achievedSbsMissionsIds;
        private List<string> achievedParallelMissionsIds;
        private List<string> achievedSingleMissionsIds;
        private bool hasPurchasedInApp;
        private bool hasPurchasedVideo;
        private bool hasPurchasedAppDl;
        private string videoCohort;
        private bool serverUpdateOk;
        private SkinDescription skin;
        private SkinDescription skinBackup;
        /// <summary>
        /// Built in Init, not in the constructors; startNrjRecovery starts it and stopNrjRecovery
        /// stops it.
        /// </summary>
        private Timer timer;
        private ElapsedEventHandler timerHandler;
        /// <summary>
        /// UTC start of the current partial energy period. It is set to DateTime.MaxValue while
        /// recovery is stopped, and checkNrjRecovery treats that as a future date.
        /// </summary>
        private DateTime nrjRecoveryStartDate;
        private bool bNrjRecoveryRunning;
        private bool bIsInit;
        private bool bIsAutoEquipOn;
        private bool bAutoEquipHasBeenOn;
        /// <summary>
        /// True only for a state built through the json,bool constructor with firstInit set;
        /// InitForLevelAnalytics clears it after sending the level-start event.
        /// </summary>
        private bool firstInit;
        /// <summary>
        /// Level number used while level is not cached; defaults to 1.
        /// </summary>
        private int levelIndex = 1;
        private double luckyLevelMultiplier = 1d;
        /// <summary>
        /// Slot picked for the next equip, from -1 (none) to 3.
        /// </summary>
        private int equipmentSlotIdForChange = -1;

        /// <summary>
        /// Loads the JSON, then reads the auto-equip flags from preferences. The recovery call only
        /// does work when this instance is already the manager's current state.
        /// </summary>
        public MobiState(string json, bool firstInit)
        {
            FromJson(json);
            this.firstInit = firstInit;

            initAutoEquip();
            startNrjRecovery();
        }

        public MobiState(Hashtable ht)
        {
            FromHashtable(ht);
            initAutoEquip();
            startNrjRecovery();
        }

        /// <summary>
        /// Delegates to the json,bool constructor with firstInit false, which already loads the
        /// JSON and runs both calls; the body then runs them once more.
        /// </summary>
        public MobiState(string json) : this(json, false)
        {
            initAutoEquip();
            startNrjRecovery();
        }

        /// <summary>
        /// Leaves every field at its default, so collections, care needs and skin stay null until
        /// FromHashtable or FromJson fills them.
        /// </summary>
        public MobiState()
            : base()
        {
            initAutoEquip();
            startNrjRecovery();
        }


        /// <summary>
        /// Replaces the state from a decoded JSON hashtable and returns false only for null input.
        /// The parser yields numbers as doubles, so each one is unboxed as double before
        /// Convert.ToInt32; a value of another boxed type throws InvalidCastException. Missing
        /// scalars fall back to 0, missing lists to empty lists, and missing care needs to fresh
        /// needs of their type.
        /// </summary>
        public bool FromHashtable(Hashtable json)
        {
            if (json == null)
            {
                return false;
            }

            if (json["level"] != null)
            {
                levelIndex = Convert.ToInt32((double) json["level"]);
            }
            else
            {
                levelIndex = 1;
            }

            if (json["achievedLevels"] != null)
            {
                // Indexes are stored as ints here; AchievedLevel later swaps them for Level
                // objects when asked.
                ArrayList temp = (ArrayList) json["achievedLevels"];
                achievedLevels = new ArrayList();
                foreach (double ind in temp)
                {
                    achievedLevels.Add(Convert.ToInt32(ind));
                }
            }
            else
            {
                achievedLevels = null;
            }

            if (json["weakCurrency"] != null)
            {
                weakCurrency = Convert.ToInt32((double) json["weakCurrency"]);
            }
            else
            {
                weakCurrency = 0;
            }

            if (json["strongCurrency"] != null)
            {
                strongCurrency = Convert.ToInt32((double) json["strongCurrency"]);
            }
            else
            {
                strongCurrency = 0;
            }

            if (json["actionNrj"] != null)
            {
                actionNrj = Convert.ToInt32((double) json["actionNrj"]);
            }
            else
            {
                actionNrj = 0;
            }

            if (json["xp"] != null)
            {
                xp = Convert.ToInt32((double) json["xp"]);
            }
            else
            {
                xp = 0;
            }

            if (json["realPower"] != null)
            {
                realPower = Convert.ToInt32((double) json["realPower"]);
            }
            else
            {
                realPower = 0;
            }

            if (json["realResistance"] != null)
            {
                realResistance = Convert.ToInt32((double) json["realResistance"]);
            }
            else
            {
                realResistance = 0;
            }

            if (json["realAgility"] != null)
            {
                realAgility = Convert.ToInt32((double) json["realAgility"]);
            }
            else
            {
                realAgility = 0;
            }

            if (json["realIntelligence"] != null)
            {
                realIntelligence = Convert.ToInt32((double) json["realIntelligence"]);
            }
            else
            {
                realIntelligence = 0;
            }

            if (json["skillPoints"] != null)
            {
                skillPoints = Convert.ToInt32((double) json["skillPoints"]);
            }
            else
            {
                skillPoints = 0;
            }

            videoCohort = null;
            if (json["videoCohort"] != null)
            {
                videoCohort = (string) json["videoCohort"];
            }

            if (json["lotteryTickets"] != null)
            {
                lotteryTickets = Convert.ToInt32((double) json["lotteryTickets"]);
            }
            else
            {
                lotteryTickets = 0;
            }

            if (json["luckyLevel"] != null)
            {
                // A loaded lucky level never drops below the MinLuckyLevel game setting: a stored
                // 2 with a minimum of 5 gives 5.
                luckyLevel = Math.Max(Convert.ToInt32((double) json["luckyLevel"]),
                    MainScene.Scene.DbManager.GameSettings.GetInt("MinLuckyLevel"));
            }
            else
            {
                luckyLevel = MainScene.Scene.DbManager.GameSettings.GetInt("MinLuckyLevel");
            }

            // Recovery is marked stopped on every load. ToHashtable writes this flag, but it is
            // not read back.
            bNrjRecoveryRunning = false;
            runningSkillsPerformCounts = new Dictionary<string, int>();
            // The dictionary arrives as a hashtable with parallel keys and values arrays, matched
            // by position. A repeated key makes Dictionary.Add throw ArgumentException.
            if (json["runningSkillsPerformCounts"] != null &&
                ((Hashtable) json["runningSkillsPerformCounts"])["keys"] != null)
            {
                int count = ((ArrayList) ((Hashtable) json["runningSkillsPerformCounts"])["keys"]).Count;
                for (int ind = 0; ind < count; ind++)
                {
                    runningSkillsPerformCounts.Add(
                        (string) ((ArrayList) ((Hashtable) json["runningSkillsPerformCounts"])["keys"])[ind],
                        Convert.ToInt32((double) ((ArrayList) ((Hashtable) json["runningSkillsPerformCounts"])["values"])[ind]));
                }
            }

            gains = new List<CollectableGain>();
            if (json["gains"] != null)
            {
                for (int index = 0, count = ((ArrayList) json["gains"]).Count; index < count; index++)
                {
                    gains.Add(new CollectableGain((Hashtable) ((ArrayList) json["gains"])[index]));
                }
            }

            if (json["feeding"] != null)
            {
                feeding = new CareNeed((Hashtable) json["feeding"]);
            }
            else
            {
                feeding = new CareNeed(CareNeed.Type.FEEDING);
            }

            if (json["affection"] != null)
            {
                affection = new CareNeed((Hashtable) json["affection"]);
            }
            else
            {
                affection = new CareNeed(CareNeed.Type.AFFECTION);
            }

            if (json["fun"] != null)
            {
                fun = new CareNeed((Hashtable) json["fun"]);
            }
            else
            {
                fun = new CareNeed(CareNeed.Type.FUN);
            }

            if (json["unlockedItems"] != null)
            {
                unlockedItems = ((ArrayList) json["unlockedItems"]).ToList<string>();
            }
            else
            {
                unlockedItems = new List<string>();
            }

            if (json["ownedItems"] != null)
            {
                ownedItems = ((ArrayList) json["ownedItems"]).ToList<string>();
            }
            else
            {
                ownedItems = new List<string>();
            }

            if (json["inAppPurchaseReceipts"] != null)
            {
                inAppPurchaseReceipts = ((ArrayList) json["inAppPurchaseReceipts"]).ToList<object>();
            }
            else
            {
                inAppPurchaseReceipts = new List<object>();
            }

            if (json["seenItems"] != null)
            {
                seenItems = ((ArrayList) json["seenItems"]).ToList<string>();
            }
            else
            {
                seenItems = new List<string>();
            }

            if (json["seenActions"] != null)
            {
                seenActions = ((ArrayList) json["seenActions"]).ToList<string>();
            }
            else
            {
                seenActions = new List<string>();
            }

            if (json["unlockedSkins"] != null)
            {
                unlockedSkins = ((ArrayList) json["unlockedSkins"]).ToList<string>();
            }
            else
            {
                unlockedSkins = new List<string>();
            }

            if (json["ownedSkins"] != null)
            {
                ownedSkins = ((ArrayList) json["ownedSkins"]).ToList<string>();
            }
            else
            {
                ownedSkins = new List<string>();
            }

            if (json["newSkins"] != null)
            {
                newSkins = ((ArrayList) json["newSkins"]).ToList<string>();
            }
            else
            {
                newSkins = new List<string>();
            }

            if (json["achievedSbsMissionsIds"] != null)
            {
                achievedSbsMissionsIds = ((ArrayList) json["achievedSbsMissionsIds"]).ToList<string>();
            }
            else
            {
                achievedSbsMissionsIds = new List<string>();
            }

            if (json["achievedParallelMissionsIds"] != null)
            {
                achievedParallelMissionsIds = ((ArrayList) json["achievedParallelMissionsIds"]).ToList<string>();
            }
            else
            {
                achievedParallelMissionsIds = new List<string>();
            }

            if (json["achievedSingleMissionsIds"] != null)
            {
                achievedSingleMissionsIds = ((ArrayList) json["achievedSingleMissionsIds"]).ToList<string>();
            }
            else
            {
                achievedSingleMissionsIds = new List<string>();
            }
            // With no skin key the previous skin object is kept, which may still be null;
            // ToHashtable needs a non-null skin.
            if (json["skin"] != null)
            {
                this.skin = new SkinDescription((Hashtable) json["skin"]);
            }

            runningCareActions = new List<CareActionRunning>();
            if (json["runningCareActions"] != null)
            {
                for (int index = 0, count = ((ArrayList) json["runningCareActions"]).Count; index < count; index++)
                {
                    runningCareActions.Add(new CareActionRunning((Hashtable) ((ArrayList) json["runningCareActions"])[index]));
                }
            }

            runningSkinGenerations = new List<SkinGenerationRunning>();
            if (json["runningSkinGenerations"] != null)
            {
                for (int index = 0, count = ((ArrayList) json["runningSkinGenerations"]).Count; index < count; index++)
                {
                    runningSkinGenerations.Add(
                        new SkinGenerationRunning((Hashtable) ((ArrayList) json["runningSkinGenerations"])[index]));
                }
            }

            // A missing equipment key yields four ItemSlot(1) slots, the same default that
            // EquipmentSlots builds. EquipmentFreeSlotIds reads exactly four slots.
            equipment = new List<ItemSlot>();
            if (json["equipment"] != null)
            {
                for (int index = 0, count = ((ArrayList) json["equipment"]).Count; index < count; index++)
                {
                    equipment.Add(new ItemSlot((Hashtable) ((ArrayList) json["equipment"])[index]));
                }
            }
            else
            {
                equipment = new List<ItemSlot>();
                equipment.Add(new ItemSlot(1));
                equipment.Add(new ItemSlot(1));
                equipment.Add(new ItemSlot(1));
                equipment.Add(new ItemSlot(1));
            }

            // When "missionSlots" is missing, the previous list is kept, or an empty list is used
            // when there is none.
            if (json["missionSlots"] != null)
            {
                missionSlots = new List<MissionSlot>();
                for (int index = 0, count = ((ArrayList) json["missionSlots"]).Count; index < count; index++)
                {
                    missionSlots.Add(new MissionSlot((Hashtable) ((ArrayList) json["missionSlots"])[index]));
                }
            }
            else if (missionSlots == null)
            {
                missionSlots = new List<MissionSlot>();
            }

            parallelMissionsRunning = new List<IMission>();
            if (json["parallelMissionsRunning"] != null)
            {
                {
                    int count = ((ArrayList) json["parallelMissionsRunning"]).Count;
                    IMission mission;
                    bool isSingle;
                    Hashtable temp;
                    for (int index = 0; index < count; index++)
                    {
                        // Each running mission carries isSingle, which picks MissionSingle or
                        // MissionStepByStep. The key must be present, because unboxing a missing
                        // value throws.
                        temp = (Hashtable) ((ArrayList) json["parallelMissionsRunning"])[index];
                        isSingle = (bool) temp["isSingle"];
                        if (isSingle)
                        {
                            mission = new MissionSingle(temp);
                        }
                        else
                        {
                            mission = new MissionStepByStep(temp);
                        }

                        parallelMissionsRunning.Add(mission);
                    }
                }
            }

            // Boolean flags default to false when absent, which matches ToHashtable leaving out
            // serverUpdateOk while it is false.
            hasPurchasedInApp = json["inAppPurchaser"] != null ? (bool) json["inAppPurchaser"] : false;
            hasPurchasedVideo = json["videoPurchaser"] != null ? (bool) json["videoPurchaser"] : false;
            hasPurchasedAppDl = json["appDlPurchaser"] != null ? (bool) json["appDlPurchaser"] : false;

            serverUpdateOk = json["serverUpdateOk"] != null ? (bool) json["serverUpdateOk"] : false;

            return true;
        }

        /// <summary>
        /// Builds the hashtable that ToJson encodes, with the keys FromHashtable reads. Some keys
        /// are written only when they hold data: achievedLevels when the list exists, videoCohort
        /// when non-empty, gains when non-null, receipts when non-empty and serverUpdateOk when
        /// true. FromHashtable reads each absence as the matching default.
        /// </summary>
        public Hashtable ToHashtable()
        {
            Hashtable res = new Hashtable();
            // A cached Level takes precedence over levelIndex; after a level-up both hold the same
            // number.
            if (level != null)
            {
                res.Add("level", level.Index);
            }
            else
            {
                res.Add("level", levelIndex);
            }

            if (achievedLevels != null)
            {
                ArrayList temp = new ArrayList();
                foreach (object ind in achievedLevels)
                {
                    // Level objects are written as their Index, so the output holds plain numbers
                    // only.
                    temp.Add(ind is Level ? ((Level) ind).Index : (int) ind);
                }

                res.Add("achievedLevels", temp);
            }

            res.Add("weakCurrency", weakCurrency);
            res.Add("strongCurrency", strongCurrency);
            res.Add("actionNrj", actionNrj);
            res.Add("xp", xp);
            res.Add("realPower", realPower);
            res.Add("realResistance", realResistance);
            res.Add("realAgility", realAgility);
            res.Add("realIntelligence", realIntelligence);
            res.Add("skillPoints", skillPoints);
            res.Add("lotteryTickets", lotteryTickets);
            res.Add("luckyLevel", luckyLevel);
            res.Add("bNrjRecoveryRunning", bNrjRecoveryRunning);
            if (!string.IsNullOrEmpty(videoCohort))
            {
                res.Add("videoCohort", videoCohort);
            }

            res.Add("runningSkillsPerformCounts", runningSkillsPerformCounts.ToHashtable());
            if (gains != null)
            {
                int count = gains.Count;
                ArrayList arr = new ArrayList();
                for (int index = 0; index < count; index++)
                {
                    arr.Add(gains[index].ToHashtable());
                }

                res.Add("gains", arr);
            }

            res.Add("feeding", feeding.ToHashtable());
            res.Add("affection", affection.ToHashtable());
            res.Add("fun", fun.ToHashtable());

            res.Add("unlockedItems", new ArrayList(unlockedItems.ToArray()));
            res.Add("ownedItems", new ArrayList(ownedItems.ToArray()));
            if (inAppPurchaseReceipts != null && inAppPurchaseReceipts.Count > 0)
            {
                res.Add("inAppPurchaseReceipts", new ArrayList(inAppPurchaseReceipts.ToArray()));
            }

            res.Add("seenItems", new ArrayList(seenItems.ToArray()));
            res.Add("seenActions", new ArrayList(seenActions.ToArray()));

            res.Add("unlockedSkins", new ArrayList(unlockedSkins.ToArray()));
            res.Add("ownedSkins", new ArrayList(ownedSkins.ToArray()));
            res.Add("newSkins", new ArrayList(newSkins.ToArray()));

            res.Add("achievedSbsMissionsIds", new ArrayList(achievedSbsMissionsIds.ToArray()));
            res.Add("achievedSingleMissionsIds", new ArrayList(achievedSingleMissionsIds.ToArray()));
            res.Add("achievedParallelMissionsIds", new ArrayList(achievedParallelMissionsIds.ToArray()));


            // Throws NullReferenceException if no skin was loaded or assigned through the Skin
            // setter.
            res.Add("skin", this.skin.ToHashtable());

            ArrayList tempRunningCareActions = new ArrayList();
            foreach (CareActionRunning careActionRunning in runningCareActions)
            {
                tempRunningCareActions.Add(careActionRunning.ToHashtable());
            }

            res.Add("runningCareActions", tempRunningCareActions);

            tempRunningCareActions = new ArrayList();
            foreach (SkinGenerationRunning skinGenerationRunning in runningSkinGenerations)
            {
                tempRunningCareActions.Add(skinGenerationRunning.ToHashtable());
            }

            res.Add("runningSkinGenerations", tempRunningCareActions);

            ArrayList tempEquipment = new ArrayList();
            foreach (ItemSlot itemSlot in equipment)
            {
                tempEquipment.Add(itemSlot.ToHashtable());
            }

            res.Add("equipment", tempEquipment);

            ArrayList tempMissionSlots = new ArrayList();
            // Reads through the MissionSlots and ParallelMissionsRunning properties, whose getters
            // return the fields unchanged.
            foreach (MissionSlot missionSlot in MissionSlots)
            {
                tempMissionSlots.Add(missionSlot.ToHashtable());
            }

            res.Add("missionSlots", tempMissionSlots);

            ArrayList tempParallelMissionsRunning = new ArrayList();
            foreach (IMission mRunning in ParallelMissionsRunning)
            {
                tempParallelMissionsRunning.Add(mRunning.ToHashtable());
            }

            res.Add("parallelMissionsRunning", tempParallelMissionsRunning);

            res.Add("inAppPurchaser", hasPurchasedInApp);
            res.Add("videoPurchaser", hasPurchasedVideo);
            res.Add("appDlPurchaser", hasPurchasedAppDl);

            if (serverUpdateOk)
            {
                res.Add("serverUpdateOk", serverUpdateOk);
            }

            return res;
        }

        /// <summary>
        /// Encodes ToHashtable with the scene's JSON parser; ToServerJson, ToServerHashtable and
        /// the server-side readers all share this one format.
        /// </summary>
        public string ToJson()
        {
            return MainScene.Scene.JsonParser.EncodeHashtable(ToHashtable());
        }
        public string ToServerJson()
        {
            return this.ToJson();
        }

        /// <summary>
        /// Decodes and then loads; it returns FromHashtable's result, so it returns false when
        /// decoding produces null.
        /// </summary>
        public bool FromJson(String json)
        {
            return FromHashtable(MainScene.Scene.JsonParser.DecodeToHashtable(json));
        }

        public bool FromServerJson(String json)
        {
            return FromJson(json);
        }
        public Hashtable ToServerHashtable()
        {
            return this.ToHashtable();
        }

        public bool FromServerHashtable(Hashtable ht)
        {
            return FromHashtable(ht);
        }

         
        public bool FromStringJson(string s)
        { return true; }

        /// <summary>
        /// Call after all mobi initializing steps is achieved.
        /// (used for analytics)
        /// </summary>
        public void InitForLevelAnalytics()
        {
            // Runs once only: the flag is cleared before sending, so later calls return here.
            if (!firstInit)
            {
                return;
            }

            firstInit = false;
            sendLevelStartAnalytics();
        }

        #region AutoEquip

        /// <summary>
        /// Both preference flags default to 1, so with nothing stored auto-equip starts on and is
        /// marked as having been on.
        /// </summary>
        private void initAutoEquip()
        {
            bIsAutoEquipOn = MainScene.Scene.PPHelper.GetInt("MILMM_MOBISSTATE_AUTO_EQUIP_ON", 1) == 1;
            bAutoEquipHasBeenOn =
                MainScene.Scene.PPHelper.GetInt("MILMM_MOBISSTATE_AUTO_EQUIP_HAS_BEEN_ON", 1) == 1;
        }

        /// <summary>
        /// Notifications are sent only from the manager's current state, so temporary or copied
        /// instances stay silent.
        /// </summary>
        private void dispatch(string type)
        {
            if (this != MainScene.Scene.MobiManager.MobiState)
            {
                return;
            }

            DispatchNotif(new MobiStateNotif(type));
        }

        /// <summary>
        /// Shorthand accessors into scene-wide managers.
        /// </summary>
        private DbManager dbManager
        {
            get { return MainScene.Scene.DbManager; }
        }

        private EnterFrameManager framer
        {
            get { return MainScene.Scene.Framer; }
        }

        private ItemsManager itemsManager
        {
            get { return MainScene.Scene.ItemsManager; }
        }


        private MobiDto MobiDto
        {
            get { return MainScene.Scene.MobiManager.Dto; }
        }

        /// <summary>
        /// Combines saves: cancelling any pending call before deferring leaves at most one queued
        /// save. Several setters changed in the same frame therefore produce a single database
        /// update.
        /// </summary>
        private void saveState()
        {
            if (this != MainScene.Scene.MobiManager.MobiState)
            {
                return;
            }

            this.framer.CancelDeferedCall(this.saveStateDelayed);
            this.framer.DeferCallForNextFrame(this.saveStateDelayed);
        }

        /// <summary>
        /// Writes the whole state through DbManager, then asks the scene to recheck mission
        /// progress after each write.
        /// </summary>
        private void saveStateDelayed(Notif n)
        {
            this.framer.CancelDeferedCall(this.saveStateDelayed);
            this.dbManager.UpdateMobiState();
            MainScene.Scene.DispatchNotif(new Notif("NTF_CMD_CHECK_MISSION_PROGRESS"));
        }

        #endregion AutoEquip

        /// <summary>
        /// Second-stage setup after construction, guarded to run once. bIsInit is set before the
        /// feeding check, so a state without care needs is also marked as initialised and never
        /// retried. Listeners on the three care needs pass their time changes on as
        /// ON_CARE_NEEDS_CHANGED.
        /// </summary>
        public void Init()
        {
            if (this.bIsInit)
            {
                return;
            }

            this.bIsInit = true;

            if (this.feeding == null)
            {
                return;
            }

            this.feeding.AddNotifListener("ON_TIME_ADDED", this.onTimeChangedOnCareNeed);
            this.feeding.AddNotifListener("ON_CARE_NEED_END", this.onTimeChangedOnCareNeed);

            this.affection.AddNotifListener("ON_TIME_ADDED", this.onTimeChangedOnCareNeed);
            this.affection.AddNotifListener("ON_CARE_NEED_END", this.onTimeChangedOnCareNeed);

            this.fun.AddNotifListener("ON_TIME_ADDED", this.onTimeChangedOnCareNeed);
            this.fun.AddNotifListener("ON_CARE_NEED_END", this.onTimeChangedOnCareNeed);


            this.feeding.Init();
            this.affection.Init();
            this.fun.Init();

            this.timerHandler = this.onTimerNrjRecovery;

            // The timer period is half the per-point recovery delay, capped at 10 seconds. A
            // 5-minute delay (300000 ms) gives 10000 ms, and a 4-second delay gives 2000 ms.
            double value = this.dbManager.GetNrjRecoveryDelay().TotalMilliseconds;
            value = Math.Min(10000, value * 0.5);

            this.timer = new Timer(value);
            this.timer.Elapsed += this.timerHandler;

            // Runs after the timer exists, because the ActionNRJMax setter calls startNrjRecovery,
            // which starts the timer.
            this.UpdateActionNrjMax();
        }

        /// <summary>
        /// Begins or resumes the energy refill for the current state; full energy stops recovery
        /// instead. A past date stored in preferences is kept, so time spent while the app was
        /// closed still counts. A missing or future stored date is replaced by now and saved.
        /// </summary>
        private void startNrjRecovery()
        {
            if (this != MainScene.Scene.MobiManager.MobiState)
            {
                return;
            }

            if (this.ActionNRJ >= this.ActionNRJMax)
            {
                this.stopNrjRecovery();
                return;
            }

            DateTime currentDate = DateTime.UtcNow;

            this.nrjRecoveryStartDate = currentDate;

            bool bSaveIt = true;

            string startDate = MainScene.Scene.PPHelper.GetStringSafe(
                "MobiState_NrjRecoveryHours_" + MainScene.Scene.SceneID, 5, string.Empty);

            // An empty string means no recovery start was recorded, so the fresh date is kept and
            // saved.
            if (startDate.Length > 0)
            {
                this.nrjRecoveryStartDate = DateUtils.DateFromString(startDate);

                // A stored date later than now would give a negative elapsed time, so it is
                // replaced by now and saved again.
                if (DateTime.Compare(this.nrjRecoveryStartDate, currentDate) > 0)
                {
                    this.nrjRecoveryStartDate = currentDate;
                }
                else
                {
                    bSaveIt = false;
                }
            }

            if (bSaveIt)
            {
                MainScene.Scene.PPHelper.SetStringSafe(
                    "MobiState_NrjRecoveryHours_" + MainScene.Scene.SceneID, DateUtils.DateToString(this.nrjRecoveryStartDate), 5);
                MainScene.Scene.PPHelper.Save();
            }

            // Calls made while recovery is already running stop here, so the timer is started once
            // and the immediate check runs once per start.
            if (this.bNrjRecoveryRunning)
            {
                return;
            }

            this.bNrjRecoveryRunning = true;

            this.timer.Start();

            this.checkNrjRecovery(null);
        }

        /// <summary>
        /// Stops the timer, clears the stored date and parks the start at DateTime.MaxValue; the
        /// GetNrjRecovery date methods then return DateTime.MinValue.
        /// </summary>
        private void stopNrjRecovery()
        {
            if (this != MainScene.Scene.MobiManager.MobiState)
            {
                return;
            }

            this.timer.Stop();

            MainScene.Scene.PPHelper.SetStringSafe("MobiState_NrjRecoveryHours_" + MainScene.Scene.SceneID, string.Empty, 5);
            MainScene.Scene.PPHelper.Save();

            this.nrjRecoveryStartDate = DateTime.MaxValue;
            this.bNrjRecoveryRunning = false;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the check is handed to
        /// the frame manager instead of touching game state here.
        /// </summary>
        private void onTimerNrjRecovery(object source, ElapsedEventArgs e)
        {
            MainScene.Scene.Framer.DeferCallForNextFrame(this.checkNrjRecovery);
        }

        /// <summary>
        /// Credits every whole recovery period since nrjRecoveryStartDate and moves the start
        /// forward by those periods, keeping the leftover. With a 5-minute delay and 12 minutes
        /// elapsed, count is 2, the leftover is 2 minutes, the new start is now minus 2 minutes,
        /// and energy rises by 2, clamped by the setter.
        /// </summary>
        private void checkNrjRecovery(Notif n)
        {
            if (this != MainScene.Scene.MobiManager.MobiState)
            {
                return;
            }

            DateTime currentDate = DateTime.UtcNow;
            // A start in the future, including the MaxValue left by stopNrjRecovery, restarts
            // recovery from a fresh date instead of counting periods.
            if (DateTime.Compare(this.nrjRecoveryStartDate, currentDate) > 0)
            {
                this.stopNrjRecovery();
                this.startNrjRecovery();
                return;
            }

            TimeSpan diff = currentDate.Subtract(this.nrjRecoveryStartDate);
            TimeSpan timeForOne = this.dbManager.GetNrjRecoveryDelay();

            // Both operands are long, so the division already truncates and count is the number of
            // complete periods: 14 minutes over 5 minutes gives 2.
            int count = (int) Math.Round((double) (diff.Ticks / timeForOne.Ticks));

            if (count < 1)
            {
                return;
            }

            diff = diff.Subtract(new TimeSpan(count * timeForOne.Ticks));

            this.nrjRecoveryStartDate = currentDate.Subtract(diff);

            MainScene.Scene.PPHelper.SetStringSafe(
                "MobiState_NrjRecoveryHours_" + MainScene.Scene.SceneID, DateUtils.DateToString(this.nrjRecoveryStartDate), 5);
            MainScene.Scene.PPHelper.Save();
            // Added through the property, which clamps, saves, notifies and calls
            // startNrjRecovery; that call stops recovery once the maximum is reached.
            this.ActionNRJ += count;
         }

        /// <summary>
        /// Brings energy up to date first, then returns the time energy will be full: the start
        /// plus one delay per missing point. With max 10, energy 7 and a 5-minute delay, that is
        /// start + 15 minutes. DateTime.MinValue means energy is already full or recovery is not
        /// running.
        /// </summary>
        public DateTime GetNrjRecoveryEndDate()
        {
            this.checkNrjRecovery(null);

            if (this.ActionNRJ >= this.ActionNRJMax)
            {
                return DateTime.MinValue;
            }

            if (this.nrjRecoveryStartDate == DateTime.MinValue || this.nrjRecoveryStartDate == DateTime.MaxValue)
            {
                return DateTime.MinValue;
            }

            TimeSpan timeForOne = this.dbManager.GetNrjRecoveryDelay();

            int remainToRecover = this.ActionNRJMax - this.ActionNRJ;

            return this.nrjRecoveryStartDate.Add(TimeSpan.FromTicks(timeForOne.Ticks * remainToRecover));
        }

        /// <summary>
        /// Same guards as GetNrjRecoveryEndDate; the next point arrives one delay after the start
        /// of the current period.
        /// </summary>
        public DateTime GetNrjRecoveryNextDate()
        {
            this.checkNrjRecovery(null);

            if (this.ActionNRJ >= this.ActionNRJMax)
            {
                return DateTime.MinValue;
            }

            if (this.nrjRecoveryStartDate == DateTime.MinValue || this.nrjRecoveryStartDate == DateTime.MaxValue)
            {
                return DateTime.MinValue;
            }

            TimeSpan timeForOne = this.dbManager.GetNrjRecoveryDelay();

            return this.nrjRecoveryStartDate.Add(TimeSpan.FromTicks(timeForOne.Ticks));
        }

        private void onTimeChangedOnCareNeed(Notif n)
        {
            this.dispatch("ON_CARE_NEEDS_CHANGED");
        }

        /// <summary>
        /// Ids from unlocked slots only; empty and locked slots are skipped.
        /// </summary>
        public List<string> EquipedItemIds
        {
            get
            {
                List<string> result = new List<string>();
                foreach (ItemSlot itemSlot in this.EquipmentSlots)
                {
                    if (!itemSlot.IsLocked && itemSlot.ItemID != null)
                    {
                        result.Add(itemSlot.ItemID);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Like EquipedItemIds, but yields each unlocked slot's resolved ItemDto.
        /// </summary>
        public List<ItemDto> EquipedItemsDto
        {
            get
            {
                List<ItemDto> result = new List<ItemDto>();
                foreach (ItemSlot itemSlot in this.EquipmentSlots)
                {
                    if (!itemSlot.IsLocked && itemSlot.ItemDto != null)
                    {
                        result.Add(itemSlot.ItemDto);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Lazily creates the default four slots when none were loaded. EquipmentFreeSlotIds
        /// indexes slots 0 to 3 of this list directly.
        /// </summary>
        public List<ItemSlot> EquipmentSlots
        {
            get
            {
                if (equipment == null)
                {
                    equipment = new List<ItemSlot> {
                        new ItemSlot(1),
                        new ItemSlot(1),
                        new ItemSlot(1),
                        new ItemSlot(1)
                    };
                }
                return this.equipment;
            }
        }

        /// <summary>
        /// Puts an item into a slot and returns false for slot -1, a locked slot or an unknown item
        /// id. Out-of-range indexes are clamped, so 7 with four slots becomes 3. An item already
        /// worn elsewhere is taken out of its old slot first, so it never fills two slots; the item
        /// already in the target slot is simply replaced.
        /// </summary>
        public bool EquipWithItemAtSlot(string itemID, int slotIndex)
        {
            if (slotIndex == -1)
            {
                return false;
            }

            slotIndex = Math.Max(0, Math.Min(this.equipment.Count - 1, slotIndex));

            if (this.equipment[slotIndex].IsLocked)
            {
                return false;
            }

            ItemDto item = this.itemsManager.GetItem(itemID);

            if (item == null)
            {
                return false;
            }

            int directIndex = this.GetEquipmentSlotIndexForItem(itemID);

            if (directIndex >= 0)
            {
                ItemSlot directSlot = this.equipment[directIndex];
                directSlot.ItemID = null; /* we remove the item from the slot it was in */ 
            }

            ItemSlot slot = this.equipment[slotIndex];

            slot.ItemID = item.Id;

            //analytics
            AnalyticsNotif analNotif = new AnalyticsNotif();
            Dictionary<string, string> hashContent = new Dictionary<string, string>();
            hashContent.Add("ItemId", item.Id);
            hashContent.Add("Categ", item.CategoryId);
            // A missing family id is sent as an empty string.
            hashContent.Add("Family", item.FamiliyId == null ? string.Empty : item.FamiliyId);
            analNotif.InitSimpleEvent("EquipmentEquip", hashContent );
            MainScene.Scene.DispatchNotif(analNotif);

            this.saveState();

            this.dispatch("ON_EQUIPMENT_CHANGED");

            // Clears the chosen slot, so the next equip falls back to the first free slot.
            this.EquipmentSlotIdForChange = -1;

            // Auto-equip bookkeeping: filling the last free slot turns auto-equip off and stores
            // that. A manual equip while auto-equip is off turns it back on only if it has never
            // been on before.
            if (this.bIsAutoEquipOn)
            {
                if (this.EquipmentFreeSlotIds.Count > 0)
                {
                    return true;
                }
                else
                {
                    this.bIsAutoEquipOn = false;
                    MainScene.Scene.PPHelper.SetInt("MILMM_MOBISSTATE_AUTO_EQUIP_ON", 0);
                    MainScene.Scene.PPHelper.Save();
                }
            }
            else if (!this.bAutoEquipHasBeenOn)
            {
                this.bAutoEquipHasBeenOn = true;
                MainScene.Scene.PPHelper.SetInt("MILMM_MOBISSTATE_AUTO_EQUIP_HAS_BEEN_ON", 1);

                this.bIsAutoEquipOn = true;
                MainScene.Scene.PPHelper.SetInt("MILMM_MOBISSTATE_AUTO_EQUIP_ON", 1);
                MainScene.Scene.PPHelper.Save();
            }

            return true;
        }

        /// <summary>
        /// Targets EquipmentPotentialSlotIdForChange. When that is -1, because nothing is chosen
        /// and no slot is free, nothing is equipped and false is returned.
        /// </summary>
        public bool EquipWithItem(string itemID)
        {
            return this.EquipWithItemAtSlot(itemID, this.EquipmentPotentialSlotIdForChange);
        }

        /// <summary>
        /// Returns true for any known item, even one that was not equipped; the save and
        /// notification still happen.
        /// </summary>
        public bool UnEquipItem(string itemID)
        {
            ItemDto item = this.itemsManager.GetItem(itemID);
            if (item == null)
            {
                return false;
            }

            int index = this.GetEquipmentSlotIndexForItem(itemID);
            if (index >= 0)
            {
                ItemSlot slot = this.equipment[index];
                slot.ItemID = null;
            }

            this.saveState();

            this.dispatch("ON_EQUIPMENT_CHANGED");

            this.EquipmentSlotIdForChange = -1;

            return true;
        }

        /// <summary>
        /// A locked slot that holds the item does not count as equipped.
        /// </summary>
        public bool IsEquipedWith(string itemID)
        {
            var itemSlot = this.GetEquipmentSlotForItem(itemID);
            return itemSlot != null && !itemSlot.IsLocked;
        }

        /// <summary>
        /// Linear search for the first slot whose ItemID equals itemID, so a null itemID matches
        /// the first empty slot, locked or not. Returns -1 when nothing matches or no slots were
        /// loaded.
        /// </summary>
        public int GetEquipmentSlotIndexForItem(string itemID)
        {
            if (this.equipment == null)
            {
                return -1;
            }

            foreach (ItemSlot slot in this.EquipmentSlots)
            {
                if (slot.ItemID == itemID)
                {
                    return this.equipment.IndexOf(slot);
                }
            }

            return -1;
        }

        public ItemSlot GetEquipmentSlotForItem(string itemID)
        {
            int index = this.GetEquipmentSlotIndexForItem(itemID);
            if (index < 0)
            {
                return null;
            }

            return this.equipment[index];
        }

        /// <summary>
        /// The allowed range is -1 to 3, and any other value is stored as -1 (5 becomes -1). The
        /// notification goes out directly, not through dispatch, so it fires for any instance, but
        /// only when the stored value actually changes.
        /// </summary>
        public int EquipmentSlotIdForChange
        {
            get { return this.equipmentSlotIdForChange; }
            set
            {
                int oldSlot = this.equipmentSlotIdForChange;
                this.equipmentSlotIdForChange = value;

                if (this.equipmentSlotIdForChange > 3 || this.equipmentSlotIdForChange < -1)
                {
                    this.equipmentSlotIdForChange = -1;
                }

                if (oldSlot != this.equipmentSlotIdForChange)
                {
                    this.DispatchNotif(new MobiStateNotif("ON_EQUIPMENT_SLOT_ID_FOR_CHANGE_CHANGE"));
                }
            }
        }

        /// <summary>
        /// An explicit choice wins, then the lowest free slot, else -1.
        /// </summary>
        public int EquipmentPotentialSlotIdForChange
        {
            get
            {
                if (this.EquipmentSlotIdForChange != -1)
                {
                    return this.EquipmentSlotIdForChange;
                }

                if (this.EquipmentFreeSlotIds.Count > 0)
                {
                    return this.EquipmentFreeSlotIds[0];
                }

                return -1;
            }
        }

        /// <summary>
        /// Checks exactly slots 0 to 3; a slot counts as free when it is unlocked and its ItemDto
        /// resolves to null.
        /// </summary>
        public List<int> EquipmentFreeSlotIds
        {
            get
            {
                List<int> freeSlotIds = new List<int>();

                for (int slotId = 0; slotId < 4; slotId++)
                {
                    ItemSlot slot = this.EquipmentSlots[slotId];
                    if (slot.IsLocked)
                    {
                        continue;
                    }

                    if (slot.ItemDto == null)
                    {
                        freeSlotIds.Add(slotId);
                    }
                }

                return freeSlotIds;
            }
        }

        /// <summary>
        /// Equips into the lowest free slot while auto-equip is on. With no free slot it switches
        /// auto-equip off, stores that and returns false.
        /// </summary>
        public bool AutoEquipItem(ItemDto item)
        {
            if (!this.bIsAutoEquipOn)
            {
                return false;
            }

            if (this.EquipmentFreeSlotIds.Count < 1)
            {
                this.bIsAutoEquipOn = false;
                MainScene.Scene.PPHelper.SetInt("MILMM_MOBISSTATE_AUTO_EQUIP_ON", 0);
                MainScene.Scene.PPHelper.Save();
                return false;
            }

            return EquipWithItemAtSlot(item.Id, this.EquipmentFreeSlotIds[0]);
        }

        /// <summary>
        /// The currency and stat setters store values without range checks, then save and notify.
        /// </summary>
        public int WeakCurrency
        {
            get { return this.weakCurrency; }
            set
            {
                this.weakCurrency = value;
                this.saveState();
                this.dispatch("ON_WEAK_CURRENCY_CHANGED");
            }
        }

        public int StrongCurrency
        {
            get { return this.strongCurrency; }
            set
            {
                this.strongCurrency = value;
                this.saveState();
                this.dispatch("ON_STRONG_CURRENCY_CHANGED");
            }
        }

        /// <summary>
        /// Only an upper clamp applies: values above ActionNRJMax are cut to it, and an unchanged
        /// value returns before saving. Each real change reruns startNrjRecovery, which stops
        /// recovery when energy is full and resumes it otherwise.
        /// </summary>
        public int ActionNRJ
        {
            get { return this.actionNrj; }
            set
            {
                if (value > this.ActionNRJMax)
                {
                    value = this.ActionNRJMax;
                }

                if (this.actionNrj == value)
                {
                    return;
                }

                this.actionNrj = value;

                this.saveState();
                this.dispatch("ON_ACTION_NRJ_CHANGED");

                this.startNrjRecovery();
            }
        }

        /// <summary>
        /// The maximum energy comes from DbManager for the friend count in the manager's MobiDto.
        /// </summary>
        public void UpdateActionNrjMax()
        {
            this.ActionNRJMax = this.dbManager.GetActionNrjMax(this.MobiDto.NumFriends);
        }

        /// <summary>
        /// Lowering the maximum below the current energy first cuts energy down, and that setter
        /// already restarts recovery, so startIt skips a second call. With energy 12 and a new max
        /// of 10, energy becomes 10, then the max is stored.
        /// </summary>
        public int ActionNRJMax
        {
            get { return this.actionNrjMax; }
            set
            {
                bool startIt = true;
                if (this.ActionNRJ > value)
                {
                    this.ActionNRJ = value;
                    startIt = false;
                }


                this.actionNrjMax = value;

                this.saveState();
                this.dispatch("ON_ACTION_NRJ_MAX_CHANGED");

                if (startIt)
                {
                    this.startNrjRecovery();
                }
            }
        }

        /// <summary>
        /// For the current state, direct XP changes are refused while its level forbids XP
        /// progress; such levels advance through LevelProgress instead.
        /// </summary>
        public int XP
        {
            get { return this.xp; }
            set
            {
                if (this == MainScene.Scene.MobiManager.MobiState && this.Level.IsByXpProgressForbidden)
                {
                    return;
                }

                this.xp = value;

                this.dispatchXpAndCheckLevelUp();
            }
        }

        /// <summary>
        /// The getter is the share of the level's XP threshold reached: 30 XP of 120 gives 0.25.
        /// The setter mirrors XP's rule: for the current state it works only while the level
        /// forbids XP progress, and converts back, so 0.25 × 120 rounds to 30.
        /// </summary>
        public float LevelProgress
        {
            get { return (float)this.xp / this.Level.XpToAchieve; }
            set
            {
                if (this == MainScene.Scene.MobiManager.MobiState && (!this.Level.IsByXpProgressForbidden))
                {
                    return;
                }

                float xPTemp = value * this.Level.XpToAchieve;
                this.xp = (int)Math.Round(xPTemp);

                this.dispatchXpAndCheckLevelUp();
            }
        }

        /// <summary>
        /// Saves and notifies while XP stays below the threshold. Otherwise, if a next level
        /// exists, it marks the current level achieved and carries the surplus over (150 XP against
        /// 120 leaves 30). It then switches levels, queues the finished Level, sends analytics,
        /// resets the seen lists, saves, notifies and tries the gains popup. One level is advanced
        /// per call, and with no next level nothing is saved or notified.
        /// </summary>
        private void dispatchXpAndCheckLevelUp()
        {
            if (this != MainScene.Scene.MobiManager.MobiState)
            {
                return;
            }

            if (this.xp < this.Level.XpToAchieve)
            {
                this.saveState();
                this.dispatch("ON_XP_CHANGED");
                return;
            }


            Level nextLevel = this.dbManager.GetLevel(this.Level.Index + 1);

            if (nextLevel == null)
            {
                return;
            }

            Level achievedLevel = this.Level;

            this.sendLevelEndAnalytics(achievedLevel);

            achievedLevel.IsAchieved = true;
            var colGains = achievedLevel.CollectableGains;
            colGains.ToString();
            this.xp -= achievedLevel.XpToAchieve;

            this.level = nextLevel;
            this.levelIndex = this.level.Index;

            if (achievedLevels == null)
            {
                achievedLevels = new ArrayList();
            }

            achievedLevels.Add(achievedLevel);

            this.sendLevelStartAnalytics();

            this.resetSeenActions();
            this.resetSeenItems();

            this.saveState();
            this.dispatch("ON_XP_CHANGED");

            this.dispatch("ON_LEVEL_UP");

            this.tryLevelUp(null);
        }

        /// <summary>
        /// Opens the gains popup for the next achieved level once that is allowed. The listener is
        /// removed first so at most one stays registered, and while a state change is running it
        /// registers again for onEndStateOpen and retries then. It stops when nothing is left to
        /// collect or the current state is in the prohibited list.
        /// </summary>
        private void tryLevelUp(Notif n)
        {
            StatesManager statesManager = MainScene.Scene.StatesManager;
            // to avoid waaaay too many notifs being managed
            statesManager.RemoveNotifListener("onEndStateOpen", tryLevelUp); 

            if (statesManager.IsRunning)
            {
                BEN.LogError("CANT LEVEL UP => NextState = " + statesManager.NextState);

                statesManager.AddNotifListener("onEndStateOpen", this.tryLevelUp);
                return;
            }

            if (!this.HasAchievedLevelToCollect)
            {
                return;
            }

            if (States.LEVEL_UP_PROHIBITED_CURRENT_STATES_LIST.Contains(statesManager.CurrentState))
            {
                return;
            }

            PopupGainsParam param = new PopupGainsParam();
            // The popup receives the level index as a string.
            param.LevelID = this.AchievedLevel.Index.ToString();

            MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupgains", param));
        }

        /// <summary>
        /// Reports the current levelIndex with a level-start event, then dispatches a separate
        /// session-in-level event.
        /// </summary>
        private void sendLevelStartAnalytics()
        {
            Hashtable moreData = new Hashtable();
            moreData.Add("LevelInd", this.levelIndex);
            MainScene.Scene.AnalyticsManager.ProcessSimpleEvent("LevelStart", false, moreData);

            AnalyticsNotif analNotif = new AnalyticsNotif();
            analNotif.InitSimpleEvent("OneSessionMoreInLevel");
            MainScene.Scene.DispatchNotif(analNotif);
        }

        private void sendLevelEndAnalytics(Level achievedLevel)
        {
        }



        /// <summary>
        /// Turns every achieved entry back into its int index and drops the cached level, so Level
        /// objects are fetched again from the database on next access.
        /// </summary>
        public void ResetInstanciatedLevels()
        {
            if (this.achievedLevels != null)
            {
                ArrayList temp = new ArrayList();
                foreach (object ind in this.achievedLevels)
                {
                    temp.Add(ind is Level ? ((Level) ind).Index : (int) ind);
                }

                achievedLevels = temp;
            }

            this.level = null;
        }

        /// <summary>
        /// Resolved lazily from levelIndex and cached. The setter is ignored for the manager's
        /// current state, whose level only changes through XP.
        /// </summary>
        public Level Level
        {
            get
            {
                if (this.level != null)
                {
                    return this.level;
                }

                this.level = this.dbManager.GetLevel(this.levelIndex);
                return this.level;
            }
            set
            {
                if (this == MainScene.Scene.MobiManager.MobiState)
                {
                    return;
                }

                this.level = value;
                this.levelIndex = this.level.Index;
            }
        }

        /// <summary>
        /// Setting the index clears the cached Level so the getter reloads it; this setter is also
        /// ignored for the current state.
        /// </summary>
        public int LevelIndex
        {
            get { return this.levelIndex; }
            set
            {
                if (this == MainScene.Scene.MobiManager.MobiState)
                {
                    return;
                }

                this.levelIndex = value;
                this.level = null;
            }
        }

        /// <summary>
        /// Returns the next level waiting for gain collection, which is always the first entry, or
        /// null for other instances or an empty list. An int entry is replaced in place by its
        /// Level. A destroyed level is removed, and the getter calls itself again until it finds a
        /// live entry or none is left.
        /// </summary>
        public Level AchievedLevel
        {
            get
            {
                if (this != MainScene.Scene.MobiManager.MobiState)
                {
                    return null;
                }

                if (this.achievedLevels == null)
                {
                    return null;
                }

                if (this.achievedLevels.Count < 1)
                {
                    return null;
                }

                object obj = this.achievedLevels[this.getNextLevelToCollectIndexInAchievedLevels()];
                if (obj is int)
                {
                    int index = (int) obj;
                    Level level = this.dbManager.GetLevel(index);
                    this.achievedLevels[this.getNextLevelToCollectIndexInAchievedLevels()] = level;
                }

                Level achLevel = (Level) this.achievedLevels[this.getNextLevelToCollectIndexInAchievedLevels()];
                achLevel.IsAchieved = true;

                if (achLevel.IsDestroyed)
                {
                    this.onAchievedLevelDestroyed(null);
                    return this.AchievedLevel;
                }

                // Adding a listener that is already there does nothing, so repeated reads of this
                // getter keep a single listener on the level.
                achLevel.AddNotifListener("ON_DESTROYED", this.onAchievedLevelDestroyed);
                return achLevel;
            }
        }

        /// <summary>
        /// Always 0, so achieved levels are collected in the order they were added.
        /// </summary>
        private int getNextLevelToCollectIndexInAchievedLevels()
        {
            return 0;
        }

        public bool HasAchievedLevelToCollect
        {
            get { return (this.AchievedLevel != null); }
        }

        /// <summary>
        /// Removes the first achieved entry, matched by reference or else by a level index stored
        /// as Level or int, then saves. The listener is removed first, so the destroyed level no
        /// longer calls back.
        /// </summary>
        private void onAchievedLevelDestroyed(Notif n)
        {
            Level level = this.achievedLevels[this.getNextLevelToCollectIndexInAchievedLevels()] as Level;

            level.RemoveNotifListener("ON_DESTROYED", this.onAchievedLevelDestroyed);

            int index = this.achievedLevels.IndexOf(level);
            if (index < 0)
            {
                foreach (var obj in this.achievedLevels)
                {
                    if ((obj is Level && (obj as Level).Index == level.Index) 
                        || (obj is int && (int)obj == level.Index))
                    {
                        index = this.achievedLevels.IndexOf(obj);
                        break;
                    }
                }
            }

            if (index < 0)
            {
                return;
            }

            this.achievedLevels.RemoveAt(index);
            this.saveState();
        }

        /// <summary>
        /// While feeding is null the stored value is returned. Otherwise the live ratio from
        /// CareActionsManager is used, and the value set here is not read.
        /// </summary>
        public float CareBonus
        {
            get
            {
                if (this.feeding == null)
                {
                    return this.careBonus;
                }

                return (float) MainScene.Scene.CareActionsManager.CurrentCareRatio;
            }
            set { this.careBonus = value; }
        }

        /// <summary>
        /// Maps the care ratio to a stat multiplier: 0 or less gives 0, below 1/3 gives 1, below
        /// 2/3 gives 2, up to 1 gives 3 and above 1 gives 4. A ratio of 0.5 gives 2.
        /// </summary>
        public int CareBonusMultiplier
        {
            get
            {
                float careBonus = this.CareBonus;
                if (careBonus <= 0)
                {
                    return 0;
                }

                if (careBonus < 1F / 3F)
                {
                    return 1;
                }

                if (careBonus < 2F / 3F)
                {
                    return 2;
                }

                if (careBonus <= 1f)
                {
                    return 3;
                }

                return 4;
            }
        }

        public int RealPower
        {
            get { return this.realPower; }
            set
            {
                this.realPower = value;
                this.saveState();
                this.dispatch("ON_POWER_CHANGED");
            }
        }

        public int RealResistance
        {
            get { return this.realResistance; }
            set
            {
                this.realResistance = value;
                this.saveState();
                this.dispatch("ON_RESISTANCE_CHANGED");
            }
        }

        public int RealAgility
        {
            get { return this.realAgility; }
            set
            {
                this.realAgility = value;
                this.saveState();
                this.dispatch("ON_AGILITY_CHANGED");
            }
        }

        public int RealIntelligence
        {
            get { return this.realIntelligence; }
            set
            {
                this.realIntelligence = value;
                this.saveState();
                this.dispatch("ON_INTELLIGENCE_CHANGED");
            }
        }

        /// <summary>
        /// Effective stats are the stored value times CareBonusMultiplier: realPower 10 with a care
        /// ratio of 0.8 gives 30, and a ratio of 0 gives 0.
        /// </summary>
        public int Power
        {
            get { return this.CareBonusMultiplier * this.realPower; }
        }

        public int Resistance
        {
            get { return this.CareBonusMultiplier * this.realResistance; }
        }

        public int Agility
        {
            get { return this.CareBonusMultiplier * this.realAgility; }
        }

        public int Intelligence
        {
            get { return this.CareBonusMultiplier * this.realIntelligence; }
        }

        public int SkillPoints
        {
            get { return this.skillPoints; }
            set
            {
                this.skillPoints = value;
                this.saveState();
                this.dispatch("ON_SKILL_POINTS_CHANGED");
            }
        }

        public int LotteryTickets
        {
            get { return this.lotteryTickets; }
            set
            {
                this.lotteryTickets = value;
                this.saveState();
                this.dispatch("ON_LOTTERY_TICKETS_CHANGED");
            }
        }

        /// <summary>
        /// Saves on change but sends no notification.
        /// </summary>
        public string VideoCohort
        {
            get { return this.videoCohort; }
            set
            {
                if (this.videoCohort == value)
                {
                    return;
                }

                this.videoCohort = value;

                this.saveState();
            }
        }

        /// <summary>
        /// The purchase flags save only when the value changes and send no notification.
        /// </summary>
        public bool HasPurchasedInApp
        {
            get { return this.hasPurchasedInApp; }
            set
            {
                if (value == this.hasPurchasedInApp)
                {
                    return;
                }

                this.hasPurchasedInApp = value;
                this.saveState();
            }
        }

        /// <summary>
        /// Receipts are appended without a duplicate check.
        /// </summary>
        public void AddInAppPurchaseReceipt(object sInAppReceiptBase64)
        {
            this.inAppPurchaseReceipts.Add(sInAppReceiptBase64);
            this.saveState();
        }

        /// <summary>
        /// Skips the save when there is nothing to clear.
        /// </summary>
        public void ResetInAppPurchaseReceipts()
        {
            if (this.inAppPurchaseReceipts == null || this.inAppPurchaseReceipts.Count < 1)
            {
                return;
            }
            this.inAppPurchaseReceipts = new List<object>();
            this.saveState();
        }

        public bool HasPurchasedVideo
        {
            get { return this.hasPurchasedVideo; }
            set
            {
                if (value == this.hasPurchasedVideo)
                {
                    return;
                }

                this.hasPurchasedVideo = value;
                this.saveState();
            }
        }

        public bool HasPurchasedAppDl
        {
            get { return this.hasPurchasedAppDl; }
            set
            {
                if (value == this.hasPurchasedAppDl)
                {
                    return;
                }

                this.hasPurchasedAppDl = value;
                this.saveState();
            }
        }

        /// <summary>
        /// Only a change to false is saved; setting true just updates memory, and ToHashtable
        /// writes the key only while it is true.
        /// </summary>
        public bool ServerUpdateOk
        {
            get
            {
                return this.serverUpdateOk;
            }
            set
            {
                if (value == this.serverUpdateOk)
                {
                    return;
                }

                this.serverUpdateOk = value;
                if (!this.serverUpdateOk)
                {
                    this.saveState();
                }
            }
        }

        /// <summary>
        /// Spends one skill point on the property named by targetPropId through a GainLoss addition
        /// of 1. It is refused for other instances, with no points left, or when the gain cannot
        /// apply or fails. The point is taken only after the gain succeeds, so a failure costs
        /// nothing.
        /// </summary>
        public bool AssignSkillPointTo(string targetPropId)
        {
            if (this != MainScene.Scene.MobiManager.MobiState)
            {
                return false;
            }

            if (this.skillPoints < 1)
            {
                return false;
            }

            GainLoss gl = new GainLoss(targetPropId, GainLossOperation.ADDITION, false, 1);

            if (!gl.IsAchievable())
            {
                return false;
            }

            if (!gl.Execute(null))
            {
                return false;
            }

            this.SkillPoints--;
            this.saveState();

            this.dispatch("ON_SKILL_POINTS_CHANGED");
            return true;
        }

        public CareNeed Feeding
        {
            get { return this.feeding; }
        }

        public CareNeed Affection
        {
            get { return this.affection; }
        }

        public CareNeed Fun
        {
            get { return this.fun; }
        }

        /// <summary>
        /// Lazily creates an empty list; the setter replaces the list only on the current state,
        /// and then saves.
        /// </summary>
        public List<CollectableGain> Gains
        {
            get
            {
                if (this.gains != null)
                {
                    return this.gains;
                }

                return this.gains = new List<CollectableGain>();
            }
            set
            {
                if (this != MainScene.Scene.MobiManager.MobiState)
                {
                    return;
                }

                this.gains = value;
                this.saveState();
            }
        }

        public List<CareActionRunning> RunningCareActions
        {
            get
            {
                if (this.runningCareActions != null)
                {
                    return this.runningCareActions;
                }

                return this.runningCareActions = new List<CareActionRunning>();
            }
            set
            {
                if (this != MainScene.Scene.MobiManager.MobiState)
                {
                    return;
                }

                this.runningCareActions = value;
                this.saveState();
            }
        }

        public List<SkinGenerationRunning> RunningSkinGenerations
        {
            get
            {
                if (this.runningSkinGenerations != null)
                {
                    return this.runningSkinGenerations;
                }

                return this.runningSkinGenerations = new List<SkinGenerationRunning>();
            }
            set
            {
                if (this != MainScene.Scene.MobiManager.MobiState)
                {
                    return;
                }

                this.runningSkinGenerations = value;
                this.saveState();
            }
        }

        /// <summary>
        /// Ids never set read as 0.
        /// </summary>
        public int GetRunningSkillPerformCounts(string id)
        {
            if (this.runningSkillsPerformCounts == null)
            {
                this.runningSkillsPerformCounts = new Dictionary<string, int>();
            }

            int result;
            if (!this.runningSkillsPerformCounts.TryGetValue(id, out result))
            {
                return 0;
            }

            return result;
        }

        /// <summary>
        /// Inserts or overwrites the count for id, then saves.
        /// </summary>
        public void SetRunningSkillPerformCounts(string id, int count)
        {
            if (this.runningSkillsPerformCounts == null)
            {
                this.runningSkillsPerformCounts = new Dictionary<string, int>();
            }

            if (this.runningSkillsPerformCounts.ContainsKey(id))
            {
                this.runningSkillsPerformCounts[id] = count;
            }
            else
            {
                this.runningSkillsPerformCounts.Add(id, count);
            }

            this.saveState();
        }

        public List<string> OwnedItems
        {
            get { return this.ownedItems; }
        }

        public List<string> SeenItems
        {
            get { return this.seenItems; }
        }

        public List<string> UnlockedItems
        {
            get { return this.unlockedItems; }
        }
        public List<string> SeenActions
        {
            get { return this.seenActions; }
        }

        /// <summary>
        /// The Add methods ignore ids already present, so a repeated id causes no save.
        /// </summary>
        public void AddUnlockedItem(string itemId)
        {
            if (this.unlockedItems.Contains(itemId))
            {
                return;
            }

            this.unlockedItems.Add(itemId);
            this.saveState();
        }
        public void AddOwnedItem(string itemId)
        {
            if (this.ownedItems.Contains(itemId))
            {
                return;
            }

            this.ownedItems.Add(itemId);
            this.saveState();
        }

        public void AddSeenItem(string itemId)
        {
            if (this.seenItems.Contains(itemId))
            {
                return;
            }

            this.seenItems.Add(itemId);
            this.saveState();
        }

        /// <summary>
        /// Replaced with a new list on each level-up in dispatchXpAndCheckLevelUp.
        /// </summary>
        private void resetSeenItems()
        {
            this.seenItems = new List<string>();
            this.saveState();
        }
        public void AddSeenAction(string actionId)
        {
            if (this.seenActions.Contains(actionId))
            {
                return;
            }

            this.seenActions.Add(actionId);
            this.saveState();
        }

        private void resetSeenActions()
        {
            this.seenActions = new List<string>();
            this.saveState();
        }

        public List<string> AchievedSbsMissionsIds
        {
            get { return this.achievedSbsMissionsIds; }
        }

        public void AddAchievedSbsMission(string missionId)
        {
            if (this.achievedSbsMissionsIds.Contains(missionId))
            {
                return;
            }

            this.achievedSbsMissionsIds.Add(missionId);
            this.saveState();
        }

        public bool HasAchievedSbsMission(string missionId)
        {
            if (this.AchievedSbsMissionsIds.Contains(missionId))
            {
                return true;
            }
            return false;
        }
        public List<string> AchievedSingleMissionsIds
        {
            get { return this.achievedSingleMissionsIds; }
        }

        public void AddAchievedSingleMission(string missionId)
        {
            if (this.achievedSingleMissionsIds.Contains(missionId))
            {
                return;
            }

            this.achievedSingleMissionsIds.Add(missionId);
            this.saveState();
        }

        public bool HasAchievedSingleMission(string missionId)
        {
            if (this.AchievedSingleMissionsIds.Contains(missionId))
            {
                return true;
            }
            return false;
        }
        public List<string> AchievedParallelMissionsIds
        {
            get { return this.achievedParallelMissionsIds; }
        }

        public void AddAchievedParallelMission(string missionId)
        {
            if (this.achievedParallelMissionsIds.Contains(missionId))
            {
                return;
            }

            this.achievedParallelMissionsIds.Add(missionId);
            this.saveState();
        }

        public bool HasAchievedParallelMission(string missionId)
        {
            return this.AchievedParallelMissionsIds.Contains(missionId);
        }



        public List<string> OwnedSkins
        {
            get { return this.ownedSkins; }
        }

        public List<string> UnlockedSkins
        {
            get { return this.unlockedSkins; }
        }

        public List<string> NewSkins
        {
            get { return this.newSkins; }
        }

        public void AddUnlockedSkin(string itemId)
        {
            if (this.unlockedSkins.Contains(itemId))
            {
                return;
            }

            this.unlockedSkins.Add(itemId);
            this.saveState();
        }
        public void AddOwnedSkin(string itemId)
        {
            if (this.ownedSkins.Contains(itemId))
            {
                return;
            }

            this.ownedSkins.Add(itemId);
            this.saveState();
        }

        public void AddNewSkin(string itemId)
        {
            if (this.newSkins.Contains(itemId))
            {
                return;
            }

            this.newSkins.Add(itemId);
            this.saveState();
        }
        /// <summary>
        /// Removes a skin from the new-skins list; an absent id leaves the state unsaved.
        /// </summary>
        public void RemoveNewSkin(string itemId)
        {
            if (!this.newSkins.Contains(itemId))
            {
                return;
            }

            this.newSkins.Remove(itemId);
            this.saveState();
        }

        /// <summary>
        /// Set only on the current state, floored at MinLuckyLevel, then saved and notified.
        /// </summary>
        public int LuckyLevel
        {
            get { return this.luckyLevel; }
            set
            {
                if (this != MainScene.Scene.MobiManager.MobiState)
                {
                    return;
                }

                this.luckyLevel = Math.Max(value,
                    MainScene.Scene.DbManager.GameSettings.GetInt("MinLuckyLevel"));
                this.saveState();

                this.dispatch("ON_LUCKY_LEVEL_CHANGED");
            }
        }

        /// <summary>
        /// Write-only factor that TryLuckWithLuckyLevelMultiplier applies on top of its argument;
        /// starts at 1.
        /// </summary>
        public double LuckyLevelMultiplier
        {
            set { this.luckyLevelMultiplier = value; }
        }

        public int TryLuck
        {
            get { return this.TryLuckWithLuckyLevelMultiplier(1); }
        }

        /// <summary>
        /// Rolls a luck score. The scaled level is clamped to 1..100, multiplied by the square of
        /// ln(r) for a uniform r in [0,1) and by LuckFormulaGlobalMultplier, rounded and capped at
        /// 999. A small r gives big results, and r near 1 gives near 0. With level 10, r 0.5 (ln
        /// −0.693, squared 0.48) and a global factor of 2, the result is 9.6, rounded to 10.
        /// </summary>
        public int TryLuckWithLuckyLevelMultiplier(double multiplier)
        {
            int result = 0;

            int levelMultiplied = Math.Max(1, Math.Min(100, (int) (this.LuckyLevel * multiplier * this.luckyLevelMultiplier)));
            Random rand = new Random();
            double valueFromRand = rand.NextDouble();
            double logRand = Math.Log(valueFromRand);

            double value = logRand * logRand * levelMultiplied;

            result = (int)Math.Round(value * this.dbManager.GameSettings.GetInt("LuckFormulaGlobalMultplier"));

            result = Math.Min(999, result);

            return result;
        }

        /// <summary>
        /// The mission setters replace their list only on the current state, and then save.
        /// </summary>
        public List<MissionSlot> MissionSlots
        {
            get
            {
                return this.missionSlots;
            }
            set
            {
                if (this != MainScene.Scene.MobiManager.MobiState)
                {
                    return;
                }

                this.missionSlots = value;
                this.saveState();
            }
        }

        public List<IMission> ParallelMissionsRunning
        {
            get
            {
                return this.parallelMissionsRunning;
            }
            set
            {
                if (this != MainScene.Scene.MobiManager.MobiState)
                {
                    return;
                }

                this.parallelMissionsRunning = value;
                this.saveState();
            }
        }

        /// <summary>
        /// Setting the skin neither saves nor notifies; SaveSkinChanges stores it.
        /// </summary>
        public SkinDescription Skin
        {
            get
            {
                return this.skin;
            }

            set
            {
                this.skin = value;
            }
        }

        /// <summary>
        /// Takes a snapshot of the current skin as the restore point for CancelSkinChanges, then
        /// saves.
        /// </summary>
        public void SaveSkinChanges()
        {
            if (this != MainScene.Scene.MobiManager.MobiState)
            {
                return;
            }

            this.skinBackup = this.skin.Clone();

            this.saveState();
        }

        /// <summary>
        /// Restores the skin in place from the last snapshot, so code holding the same skin object
        /// sees the reverted values. With no snapshot yet, one is first taken from the current
        /// skin, so that call leaves the skin as it is.
        /// </summary>
        public void CancelSkinChanges()
        {
            if (this.skinBackup == null)
            {
                this.skinBackup = this.skin.Clone();
            }

            this.skin.InitWithJsonHashtable(this.skinBackup.ToHashtable());
        }


        /// <summary>
        /// Picks the care need with the smallest positive remaining time, and treats a time of zero
        /// as done. Feeding 30 s, affection 0 and fun 20 s gives fun. When every time is zero, or
        /// the two smallest positive times tie, feeding is returned. Other instances get null.
        /// </summary>
        public CareNeed GetShortestCareNeed()
        {
            if (this != MainScene.Scene.MobiManager.MobiState)
            {
                return null;
            }

            double f = this.feeding.GetRealRemainingTime().TotalSeconds;
            double a = this.affection.GetRealRemainingTime().TotalSeconds;
            double fu = this.fun.GetRealRemainingTime().TotalSeconds;

            if (f > 0 && (f < a || a == 0) && (f < fu || fu == 0))
            {
                return this.feeding;
            }

            if (a > 0 && (a < f || f == 0) && (a < fu || fu == 0))
            {
                return this.affection;
            }

            if (fu > 0 && (fu < f || f == 0) && (fu < a || a == 0))
            {
                return this.fun;
            }

            return this.feeding;
        }
    }
}
