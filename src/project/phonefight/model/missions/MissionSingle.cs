/*
 * Represents one mission whose completion is measured by a single checker, carrying display texts,
 * sprite ids, reward gains and notifications to listeners. It is restored from a hashtable or JSON
 * with short keys and written back by ToHashtable, which MissionSlot tells apart by its isSingle
 * flag. Unless a checker was restored, Init must run before CheckProgress or Progress, because
 * checker starts null and both dereference it. CheckProgress stores each new checker value and
 * dispatches notifs. Once progress is exactly 1, CollectGains hands out the gains and Destroy
 * marks the mission finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.missions.checkers;
using com.nordevo.project.phonefight.model.missions.checkers.factory;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.smartface;

namespace com.nordevo.project.phonefight.model.missions
{
    public class MissionSingle : NotifDispatcher, IMission
    {
        protected string id;
        protected string name;
		protected string desc;
        protected SpriteAssetID saidBig;
        protected SpriteAssetID saidMedium;
        protected SpriteAssetID saidGrouped;
		protected string subtitle;
		protected List<GainLoss> gains;
		protected List<GainLoss> gainsStart;
		protected bool isProgressiveMission = false;
		protected bool isBlocking = false;
		
		protected SmartFaceParam smartFace;
		
		protected IMissionCheckerProductionParam checkerProdParam;
		protected int ranking = 0;
		protected int slot = 0;
		
		protected IMissionChecker checker = null;
		protected bool isNew = true;
		protected int startSessionId = 1;
		protected bool isDestroyed = false;
		
		/// <summary>
		/// This is the same value as double.MinValue. Init treats it as "not read yet" and replaces
		/// it with the checker's progress only once.
		/// </summary>
		protected double progress = -1.7976931348623157E+308;
		protected List<CollectableGain> collectableGains;

		public MissionSingle()
		{}
		
		public MissionSingle(string js)
		{
			FromJson(js);
		}
		
		public MissionSingle(Hashtable js)
		{
			FromHashtable(js);
		}

		public IMissionChecker Checker {
			get { return checker; }
		}
		
		public int Ranking {
			get { return ranking; }
			set { 
				ranking = value;
			}
		}
		
		public int Slot
		{
		    get { return slot; }
		}
		
		public string Name {
			get { return name;}
			set { name = value;}
		}
		
		public string Desc {
			get { return desc;}
			set { desc = value;}
		}
		
		public string Subtitle {
			get { return subtitle;}
			set { subtitle = value;}
		}
		
		public SpriteAssetID SpriteAssetIdBig {
			get { return saidBig;}
			set { saidBig = value;}
		}
		
		public SpriteAssetID SpriteAssetIdMedium {
			get { return saidMedium;}
			set { saidMedium = value;}
		}
		
		public SpriteAssetID SpriteAssetIdGrouped {
			get { return saidGrouped;}
			set { saidGrouped = value;}
		}
		
        public string Id
        {
            get { return id; }
        }

		public bool FromJson(string json)
		{
			return FromHashtable(MainScene.Scene.JsonParser.DecodeToHashtable(json));
		}

		/// <summary>
		/// Copies the definition (texts, ranking, sprites, gains, start gains, progressive flag,
		/// smart face, checker) from a newer copy of the same mission. The id, slot, isBlocking,
		/// isNew, startSessionId, isDestroyed, checkerProdParam and collectableGains keep their
		/// current values. It returns false and changes nothing when the update is null, not a
		/// MissionSingle, or has another id. Gains and smart face are rebuilt from their encoded
		/// JSON, so this mission gets new objects.
		/// </summary>
		public bool UpdateWithMission(IMission missionUpdate)
		{
		    if (missionUpdate == null || !(missionUpdate is MissionSingle) || missionUpdate.Id != Id) {
		        return false;
		    }
		    MissionSingle msu = (MissionSingle)missionUpdate;
		    name = msu.name;
		    desc = msu.desc;
		    subtitle = msu.subtitle;
		    ranking = msu.ranking;
		    
		    saidBig = msu.saidBig;
		    saidMedium = msu.saidMedium;
		    saidGrouped = msu.saidGrouped;
		    
		    gains = new List<GainLoss>();
		    if (msu.gains != null) {
		        foreach (GainLoss gLoss in msu.gains) {
		            gains.Add(new GainLoss(MainScene.Scene.JsonParser.EncodeHashtable(gLoss.ToHashtable())));
		        }
		    }
		    gainsStart = new List<GainLoss>();
            if (msu.gainsStart != null) {
                foreach (GainLoss gLoss in msu.gainsStart) {
                    gainsStart.Add(new GainLoss(MainScene.Scene.JsonParser.EncodeHashtable(gLoss.ToHashtable())));
                }
            }
		    isProgressiveMission = msu.isProgressiveMission;
		    
		    smartFace = null;
		    if (msu.smartFace  != null) {
		        smartFace = new SmartFaceParam(MainScene.Scene.JsonParser.EncodeHashtable(msu.smartFace.ToHashtable()));
		    }
		    
		    // The current checker progress is carried over onto the rebuilt checker, so updating a
		    // mission's definition keeps the player's progress. An update with no checker keeps the
		    // current one, or builds it from the production param as Init does.
		    double checkerProgress = checker == null ? 0 : checker.Progress;
		    if (msu.checker != null) {
		        checker = MissionCheckersFactory.GetChecker(MainScene.Scene.JsonParser.DecodeToHashtable(msu.checker.ToJson()));
		        checker.Progress = checkerProgress;
		    } else if (checker == null) {
		        checker = MissionCheckersFactory.GetChecker(checkerProdParam);
		    }
			return true;
		}

		/// <summary>
		/// Reads the short keys id, n, d and s, plus optional fields. The gains and
		/// isProgressiveMission keys must be present: a missing gains list throws when iterated,
		/// and a missing flag can't be unboxed to bool. Ranking and slot are unboxed as double,
		/// while startSessionId accepts either an int or a double.
		/// </summary>
		public bool FromHashtable(Hashtable ht)
		{
			id = (string) ht["id"];
			name = (string) ht["n"];
			desc = (string) ht["d"];
			subtitle = (string) ht["s"];
			if (ht["ranking"] != null) {
				ranking = Convert.ToInt32((double) ht["ranking"]);
			}
			else {
			    // Without a stored ranking, a numeric id becomes a descending ranking. Id "3"
			    // gives int.MaxValue - 3 = 2147483644, which is above id "5" at 2147483642. A
			    // non-numeric id gets 0.
			    int newRanking;
			    if (int.TryParse(id, out newRanking)) {
				    ranking = int.MaxValue - newRanking;
				}
				else {
				    ranking = 0;
				}
			}
			if (ht["slot"] != null) {
				slot = Convert.ToInt32((double) ht["slot"]);
			}
			else {
				slot = 1;
			}

			if (ht["saidBig"] != null) {
				saidBig = new SpriteAssetID((Hashtable) ht["saidBig"]);
			}

			if (ht["saidMedium"] != null) {
				saidMedium = new SpriteAssetID((Hashtable) ht["saidMedium"]);
			}

			if (ht["saidGrouped"] != null) {
				saidGrouped = new SpriteAssetID((Hashtable) ht["saidGrouped"]);
			}
			
			ArrayList htGains = (ArrayList) ht["gains"];
			gains = new List<GainLoss>();
			foreach (Hashtable htGain in htGains) {
				gains.Add(new GainLoss(htGain));
			}
			
			ArrayList htGainsStart = (ArrayList) ht["gainsStart"];
			if (htGainsStart != null) {
    			gainsStart = new List<GainLoss>();
    			foreach (Hashtable htGain in htGainsStart) {
    				gainsStart.Add(new GainLoss(htGain));
    			}
			}
			
			isProgressiveMission = (bool) ht["isProgressiveMission"];
			
			isBlocking = false;
			if (ht["isBlocking"] != null) {
				isBlocking = (bool)ht["isBlocking"];
			}
			
			Hashtable htSmartFace = (Hashtable) ht["smartFace"];
			if (htSmartFace != null) {
				smartFace = new SmartFaceParam(htSmartFace);
			}
			checkerProdParam = MissionCheckersFactory.GetCheckerProductionParam((Hashtable) ht["checkerProdParam"]);

			// A saved checker keeps its progress across a reload. Without one, Init builds a fresh
			// checker from checkerProdParam.
			if (ht["checker"] != null)
			{
				checker = MissionCheckersFactory.GetChecker((Hashtable) ht["checker"]);
			}
			if (ht["isDestroyed"] != null)
			{
				isDestroyed = (bool)ht["isDestroyed"];
			}
			if (ht["isNew"] != null)
			{
				isNew = (bool)ht["isNew"];
			}
			if (ht["startSessionId"] != null)
			{
				if (ht["startSessionId"] is int) {
					startSessionId = (int)ht["startSessionId"];
				}
				else {
					startSessionId = Convert.ToInt32((double)ht["startSessionId"]);
				}
			}
			
			if (ht["collectableGains"] != null) {
				ArrayList htJsonCollectableGains = (ArrayList) ht["collectableGains"];
				collectableGains = new List<CollectableGain>();
				foreach (Hashtable htJsonCollectableGain in htJsonCollectableGains) {
				    collectableGains.Add(new CollectableGain(htJsonCollectableGain));
				}
			}
			

			return true;
		}

		public string ToJson()
		{
			return MainScene.Scene.JsonParser.EncodeHashtable(ToHashtable());
		}

		/// <summary>
		/// Writes the keys FromHashtable reads and always adds isSingle = true, so MissionSlot
		/// restores this object as a MissionSingle. isBlocking is written only when true, which
		/// reloads correctly because FromHashtable defaults it to false. gains must be non-null, so
		/// a mission made with the parameterless constructor needs loading first.
		/// </summary>
		public Hashtable ToHashtable()
		{
			Hashtable js = new Hashtable();
			js.Add("id", id);
			js.Add("n", name);
			js.Add("d", desc);
			js.Add("s", subtitle);
			js.Add("ranking", ranking);
			js.Add("slot", slot);

			if (saidBig != null) js.Add("saidBig", saidBig.ToHashtable());
			if (saidGrouped != null) js.Add("saidGrouped", saidGrouped.ToHashtable());
			if (saidMedium != null) js.Add("saidMedium", saidMedium.ToHashtable());

			ArrayList htGains = new ArrayList();
			foreach (GainLoss gain in gains) {
				htGains.Add(gain.ToHashtable());
			}
			js.Add("gains", htGains);
			
			if (gainsStart != null) {
    			ArrayList htGainsStart = new ArrayList();
    			foreach (GainLoss gain in gainsStart) {
    				htGainsStart.Add(gain.ToHashtable());
    			}
    			js.Add("gainsStart", htGainsStart);
			}
			
			js.Add("isProgressiveMission", isProgressiveMission);
			if (isBlocking) js.Add("isBlocking", isBlocking);
			
			if (smartFace != null) {
				js.Add("smartFace", smartFace.ToHashtable());
			}
			if (checkerProdParam != null) {
				js.Add("checkerProdParam", checkerProdParam.ToHashtable());
			}
			
			if (checker != null) js.Add("checker", checker.ToHashtable());
			js.Add("isDestroyed", isDestroyed);
			js.Add("isNew", isNew);
			js.Add("startSessionId", startSessionId);
			js.Add("isSingle", true);

			if (collectableGains != null) {
				ArrayList htCollectableGains = new ArrayList();
				foreach (CollectableGain gain in collectableGains) {
					htCollectableGains.Add(gain.ToHashtable());
				}
				js.Add("collectableGains", htCollectableGains);
			}

			return js;
		}

		/// <summary>
		/// A destroyed mission gets progress 1 and no checker is built. Otherwise the checker is
		/// created if none was restored. Progress is seeded from it only while it still holds the
		/// double.MinValue sentinel, so a second Init leaves it alone.
		/// </summary>
		public void Init()
		{
			if (isDestroyed) {
			    progress = 1;
			    return;
			}
			if (checker == null) {
				checker = MissionCheckersFactory.GetChecker(checkerProdParam);
			}
			if (progress == double.MinValue) {
				progress = checker.Progress;
			}
		}

		public bool IsProgressiveMission {
		    get { return isProgressiveMission;}
		}

		public bool IsBlocking {
		    get { return isBlocking;}
		}

		/// <summary>
		/// Returns true only when the checker accepted the event and its progress differs from the
		/// last stored value. Each change dispatches ON_MISSION_PROGRESS, and a value of 1 or more
		/// also dispatches ON_MISSION_SUCCESS. Going from 0.5 to 1 sends both notifs, while 0.5 to
		/// 0.75 sends only the progress notif.
		/// </summary>
		public bool CheckProgress(object param)
		{
		    if (isDestroyed) {
			    return false;
			}
			if (! checker.CheckProgress(param)) {
				return false;
			}
			double newProgress = checker.Progress;
			
debug("PROGRESS (id='" + Id + "') = " + newProgress);
			
			if (newProgress == progress) {
				// we receive an event, which implicate the checker => but the progress is still the same
				// ex : first earning at something
				return false;
			}
			progress = newProgress;
			DispatchNotif(new MissionNotif("ON_MISSION_PROGRESS"));
			if (progress < 1) {
				return true;
			}
			DispatchNotif(new MissionNotif("ON_MISSION_SUCCESS"));
			return true;
		}
		
		/// <summary>
		/// A destroyed mission reports 1 without touching the checker; otherwise the checker must
		/// already exist.
		/// </summary>
		public double Progress {
			get {
			    if (isDestroyed) {
			        return 1;
			    }
				return checker.Progress;
			}
		}
		
		/// <summary>
		/// This is an exact equality test, so a checker at 0.999 is not achieved.
		/// </summary>
		public bool IsAchieved {
			get { return Progress == 1; }
		}
		
		/// <summary>
		/// Returns null until the mission is achieved. On the first read after that, one
		/// CollectableGain is built per gain from a clone, labelled with the mission name and the
		/// manager's mission sprite, and passed through CheckCareBonus. The list is cached and
		/// saved by ToHashtable, so later reads and a reload return the same entries.
		/// </summary>
		public List<CollectableGain> CollectableGains {
			get {
			    if (!IsAchieved) {
					return null;
			    }
			    if (collectableGains == null) {
    				collectableGains = new List<CollectableGain>();
    				CollectableGain gToCollect;
    				foreach (GainLoss gLoss in gains) 
					{
						gToCollect = new CollectableGain();
    					gToCollect.Gain = (GainLoss)gLoss.Clone();
    					gToCollect.SourceLabel = Name;
    					gToCollect.SourcePicto = missionsManager.GetMissionSpriteAssetId();
						gToCollect.CheckCareBonus();
						collectableGains.Add(gToCollect);
    				}
			    }
			    return collectableGains;
			}
		}

		/// <summary>
		/// Destroy sets isDestroyed, so any later call returns false and the gains are handed out
		/// only once.
		/// </summary>
		public bool CollectGains()
		{
debug("COLLECT START => " + Id);
			if (isDestroyed) {
				return false;
			}
			if (!IsAchieved) {
				return false;
			}
			foreach (CollectableGain gain in CollectableGains) {
				gain.Collect();
			}
debug("COLLECT END => " + Id);
			Destroy();
			return true;
		}
		
		public List<GainLoss> GainsStart {
		    get { return gainsStart;}
		}

		/// <summary>
		/// Acts only when the value changes. Start gains go out as a scene-level collectGains notif
		/// only when there is no smart face. When there is one, the SmartFace getter appends them
		/// to its OK-touch action instead. The start session id is then refreshed from
		/// MIL_MM_SESSION_ID before ON_NEW_MISSION_ACCEPTED is dispatched.
		/// </summary>
		public bool IsNew {
		    get { return isNew;}
		    set {
		        if (isNew == value) {
		            return;
		        }
		        isNew = value;
		        if (gainsStart != null && smartFace == null) {
		            MainScene.Scene.DispatchNotif(new GainLossNotif("collectGains", true, gainsStart));
		        }
     			StartSessionId = MainScene.Scene.PPHelper.GetIntSafe("MIL_MM_SESSION_ID", 2, 1);
		        DispatchNotif(new MissionNotif("ON_NEW_MISSION_ACCEPTED"));
		    }
		}
       
        public int StartSessionId
        {
            get { return startSessionId; }
            set { startSessionId = value; }
        }

		public bool IsDestroyed {
		    get { return isDestroyed;}
		}
		 
	    public SmartFaceParam SmartFace {
	        get {
    		    // OkTouchJson is rewritten at most once: after injection it contains
    		    // "collectGains", so this guard skips later reads. JSON that doesn't decode, or
    		    // has no param, leaves the smart face unchanged.
    		    if (smartFace != null && gainsStart != null && gainsStart.Count > 0
    		            && !smartFace.OkTouchJson.Contains("collectGains")) 
    		    {
    		        // Lets add a dynamic collectGains on this smartFace 
    		        Hashtable js = MainScene.Scene.JsonParser.DecodeToHashtable(smartFace.OkTouchJson);
    		        if (js == null) {
    		            return smartFace;
    		        }
    		        if (js["param"] == null) {
    		            return smartFace;
    		        }
    		        ArrayList actions;
    		        Hashtable structure;
    		        // A single action with a Hashtable param is wrapped as the first entry of a
    		        // new action list. For example, {"type":"A","param":{}} becomes
    		        // {"type":"NTF_CMD_PROCESS_JSON_ACTION","param":[{"type":"A","param":{}},{"type":"collectGains","param":{"gains":[...]}}]}.
    		        // Otherwise param is taken to be that list already, and the action is appended
    		        // to it.
    		        if (js["param"] is Hashtable) {
    		            actions = new ArrayList();
    		            structure = new Hashtable();
                        structure.Add("type", "NTF_CMD_PROCESS_JSON_ACTION");
                        structure.Add("param", actions);
    		            actions.Add(js);
    		        }
    		        else {
    		            structure = js;
    		            actions = (ArrayList) js["param"];
    		        }
    		        Hashtable collectGainsAction = new Hashtable();
    		        actions.Add(collectGainsAction);
                    collectGainsAction.Add("type", "collectGains");
                    ArrayList gainsHash = new ArrayList();
                    Hashtable paramCollectGains = new Hashtable();
                    paramCollectGains.Add("gains", gainsHash);
                    collectGainsAction.Add("param", paramCollectGains);

    		        foreach (GainLoss gainStart in gainsStart) {
    		            gainsHash.Add(gainStart.ToHashtable());
    		        }
	                smartFace.OkTouchJson = MainScene.Scene.JsonParser.EncodeHashtable(structure);
    		    }
	            
	            return smartFace;
	        }
	    }
	    
		protected MissionsManager missionsManager {
			get { return MainScene.Scene.MissionsManager;}
		}

		/// <summary>
		/// isDestroyed is set before the notif, so ON_MISSION_DESTROYED handlers already see
		/// IsDestroyed as true. base.Destroy runs last.
		/// </summary>
		public override void Destroy ()
		{
		    isDestroyed = true;
		    DispatchNotif(new MissionNotif("ON_MISSION_DESTROYED"));
		    base.Destroy ();
		}

		private void debug(object o)
		{
			DebugUtils.Channel("missions").Log(o);
		}
    }
}
