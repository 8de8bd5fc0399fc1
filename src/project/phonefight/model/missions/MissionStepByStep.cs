/*
 * Models a mission made of an ordered list of steps, completed one by one on screens that
 * implement IStepByStepMissionAware. State is read from and written to a Hashtable (or JSON
 * through the scene's parser) using short keys. Init subscribes to the states manager. On each
 * state open, the mission rebinds to the open aware UIs and gives the current step to the UI whose
 * unique name the step names. When that UI reports the step spent, the spent count moves past that
 * step and progress is recomputed. Reaching 1 dispatches success, collects the gains and destroys
 * the mission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.prompt;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.smartface;
using com.nordevo.fw.unity.model;

namespace com.nordevo.project.phonefight.model.missions
{
  public class MissionStepByStep : NotifDispatcher, IMission, IJsonable, INew, IPromptable, IRankable
  {
    protected string id;
    protected string name;
    protected string desc;
    protected SpriteAssetID saidBig;
    protected SpriteAssetID saidMedium;
    protected SpriteAssetID saidGrouped;
    protected string subtitle;
    /// <summary>
    /// Count of completed steps, which is also the index of the current step, since CurrentStep
    /// reads steps[spentStepsNum].
    /// </summary>
    protected int spentStepsNum;
    /// <summary>
    /// Stored fraction between 0 and 1. CheckProgress only ever raises it.
    /// </summary>
    protected double progress;

    protected List<GainLoss> gains;
    /// <summary>
    /// Stays null until it is loaded from data or built by CollectableGains once the mission is
    /// achieved.
    /// </summary>
    protected List<CollectableGain> collectableGains;

    protected bool isNew = true;
    protected bool isDestroyed;

    protected List<MissionStepNotif> steps = new List<MissionStepNotif>();

    /// <summary>
    /// Open aware UIs keyed by UniqueName. This is cleared and refilled on every state open.
    /// </summary>
    protected Dictionary<string, IStepByStepMissionAware> awareItems = new Dictionary<string, IStepByStepMissionAware>();

    protected SmartFaceParam smartFace;

    protected int ranking;

    public MissionStepByStep()
    {
    }

    public MissionStepByStep(string js)
    {
      FromJson(js);
    }

    public MissionStepByStep(Hashtable js)
    {
      FromHashtable(js);
    }

    public int Ranking
    {
      get{ return ranking; }
      set{ ranking = value; }
    }

    public string Name
    {
      get{ return name; }
      set{ name = value; }
    }

    public string Desc
    {
      get{ return desc; }
      set{ desc = value; }
    }

    public string Subtitle
    {
      get{ return subtitle; }
      set{ subtitle = value; }
    }

    public SpriteAssetID SpriteAssetIdBig
    {
      get{ return saidBig; }
      set{ saidBig = value; }
    }

    public SpriteAssetID SpriteAssetIdMedium
    {
      get{ return saidMedium; }
      set{ saidMedium = value; }
    }

    public SpriteAssetID SpriteAssetIdGrouped
    {
      get{ return saidGrouped; }
      set{ saidGrouped = value; }
    }

    public bool UpdateWithMission(IMission missionUpdate)
    {
      return true;
    }

    public bool FromJson(string json)
    {
      return FromHashtable(MainScene.Scene.JsonParser.DecodeToHashtable(json));
    }

    public bool FromHashtable(Hashtable ht)
    {
      id = (string) ht["id"];
      name = (string) ht["n"];
      desc = (string) ht["d"];
      subtitle = (string) ht["s"];
      // Numbers arrive from the parser as doubles, hence the cast before conversion. Without a
      // stored ranking, a numeric id gives int.MaxValue minus the id, so id "5" gives 2147483642
      // and smaller ids get larger rankings. A non-numeric id gives 0.
      if(ht["ranking"] != null)
      {
        ranking = Convert.ToInt32((double) ht["ranking"]);
      }
      else
      {
        int intId;
        if(int.TryParse(id, out intId))
        {
          ranking = int.MaxValue - intId;
        }
        else
        {
          ranking = 0;
        }
      }
      if(ht["saidBig"] != null)
      {
        saidBig = new SpriteAssetID((Hashtable) ht["saidBig"]);
      }
      if(ht["saidMedium"] != null)
      {
        saidMedium = new SpriteAssetID((Hashtable) ht["saidMedium"]);
      }
      if(ht["saidGrouped"] != null)
      {
        saidGrouped = new SpriteAssetID((Hashtable) ht["saidGrouped"]);
      }
      if(ht["spentStepsNum"] != null)
      {
        spentStepsNum = Convert.ToInt32((double) ht["spentStepsNum"]);
      }
      if(ht["progress"] != null)
      {
        progress = (double) ht["progress"];
      }
      // Gains and steps are always replaced by new lists, which are left empty when their key is
      // absent.
      ArrayList gainsArray = (ArrayList) ht["gains"];
      gains = new List<GainLoss>();
      if(gainsArray != null)
      {
        foreach(Hashtable gainAsHt in gainsArray)
        {
          gains.Add(new GainLoss(gainAsHt));
        }
      }
      Hashtable smartFaceAsHt = (Hashtable) ht["smartFace"];
      if(smartFaceAsHt != null)
      {
        smartFace = new SmartFaceParam(smartFaceAsHt);
      }
      if(ht["isDestroyed"] != null)
      {
        isDestroyed = (bool) ht["isDestroyed"];
      }
      if(ht["isNew"] != null)
      {
        isNew = (bool) ht["isNew"];
      }
      ArrayList stepsArray = (ArrayList) ht["steps"];
      steps = new List<MissionStepNotif>();
      if(stepsArray != null)
      {
        foreach(Hashtable stepAsHt in stepsArray)
        {
          steps.Add(new MissionStepNotif(stepAsHt));
        }
      }
      // Unlike gains, collectable gains keep their previous value when the key is missing, so null
      // still means not yet built.
      if(ht["collectableGains"] != null)
      {
        ArrayList collArray = (ArrayList) ht["collectableGains"];
        collectableGains = new List<CollectableGain>();
        foreach(Hashtable collHt in collArray)
        {
          collectableGains.Add(new CollectableGain(collHt));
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
      Hashtable ht = new Hashtable();
      ht.Add("id", id);
      ht.Add("n", name);
      ht.Add("d", desc);
      ht.Add("s", subtitle);
      ht.Add("ranking", ranking);
      if(saidBig != null)
      {
        ht.Add("saidBig", saidBig.ToHashtable());
      }
      if(saidGrouped != null)
      {
        ht.Add("saidGrouped", saidGrouped.ToHashtable());
      }
      if(saidMedium != null)
      {
        ht.Add("saidMedium", saidMedium.ToHashtable());
      }
      ArrayList gainsArray = new ArrayList();
      foreach(GainLoss gain in gains)
      {
        gainsArray.Add(gain.ToHashtable());
      }
      ht.Add("gains", gainsArray);

      if(smartFace != null)
      {
        ht.Add("smartFace", smartFace.ToHashtable());
      }
      ht.Add("isDestroyed", isDestroyed);
      ht.Add("isNew", isNew);
      // Marks the stored record as a step-by-step mission rather than a single one.
      ht.Add("isSingle", false);
      ht.Add("spentStepsNum", spentStepsNum);
      ht.Add("progress", progress);

      ArrayList stepsArray = new ArrayList();
      foreach(MissionStepNotif step in steps)
      {
        stepsArray.Add(step.ToHashtable());
      }
      ht.Add("steps", stepsArray);

      if(collectableGains != null)
      {
        ArrayList collGainsArray = new ArrayList();
        foreach(CollectableGain collGain in collectableGains)
        {
          collGainsArray.Add(collGain.ToHashtable());
        }
        ht.Add("collectableGains", collGainsArray);
      }

      return ht;
    }

    public string Id
    {
      get{ return id; }
    }

    /// <summary>
    /// Listeners are registered before the check, so a running states manager defers binding to its
    /// next state-open notification. Otherwise binding happens at once.
    /// </summary>
    public void Init()
    {
      statesManager.AddNotifListener("onEndStateOpen", onEndStateOpen);
      statesManager.AddNotifListener("onStartUiClose", onStartUiClose);
      if(statesManager.IsRunning)
      {
        return;
      }
      onEndStateOpen(null);
    }

    public bool IsProgressiveMission
    {
      get{ return true; }
    }

    public bool IsBlocking
    {
      get{ return false; }
    }

    public List<GainLoss> GainsStart
    {
      get{ return null; }
    }

    public bool CheckProgress(object param)
    {
      if(isDestroyed)
      {
        return false;
      }
      // Spent steps over total steps, clamped to 0..1; for example, 2 of 4 spent gives 0.5. A
      // value that does not exceed the stored progress returns false and dispatches nothing.
      double newProgress = Math.Max(0, Math.Min(1, Convert.ToDouble(spentStepsNum) / Convert.ToDouble(steps.Count)));
      if(newProgress <= progress)
      {
        return false;
      }
      progress = newProgress;
      // Progress is notified before success. On success, CollectGains also destroys the mission,
      // so nothing should use it afterwards.
      DispatchNotif(new MissionNotif("ON_MISSION_PROGRESS"));
      if(progress < 1)
      {
        return true;
      }
      DispatchNotif(new MissionNotif("ON_MISSION_SUCCESS"));
      CollectGains();
      return true;
    }

    public double Progress
    {
      // A destroyed mission reports full progress and therefore counts as achieved.
      get
        {
          if(isDestroyed)
          {
            return 1;
          }
          return progress;
        }
    }

    public bool IsAchieved
    {
      get{ return Progress == 1; }
    }

    public List<CollectableGain> CollectableGains
    {
      // Returns null until achieved. The first call after that builds one collectable per gain
      // from a clone of the gain, labelled with the mission name and the manager's mission sprite.
      // It then caches the list.
      get
        {
          if(!IsAchieved)
          {
            return null;
          }
          if(collectableGains == null)
          {
            collectableGains = new List<CollectableGain>();
            CollectableGain c;
            foreach(GainLoss gain in gains)
            {
              c = new CollectableGain();
              c.Gain = (GainLoss) gain.Clone();
              c.SourceLabel = Name;
              c.SourcePicto = missionsManager.GetMissionSpriteAssetId();
              c.CheckCareBonus();
              collectableGains.Add(c);
            }
          }
          return collectableGains;
        }
    }

    /// <summary>
    /// Returns false when destroyed or not achieved. Otherwise it collects every gain and destroys
    /// the mission, so a second call returns false.
    /// </summary>
    public bool CollectGains()
    {
      if(isDestroyed)
      {
        return false;
      }
      if(!IsAchieved)
      {
        return false;
      }
      foreach(CollectableGain gain in CollectableGains)
      {
        gain.Collect();
      }
      //destruir la mision cuando se recogen todas las ganancias
      Destroy();
      return true;
    }

    public bool IsNew
    {
      get{ return isNew; }
      // The notification fires only on an actual change, so repeated sets of the same value stay
      // silent.
      set
        {
          if(isNew == value)
          {
            return;
          }
          isNew = value;
          DispatchNotif(new MissionNotif("ON_NEW_MISSION_ACCEPTED"));
        }
    }

    public bool IsDestroyed
    {
      get{ return isDestroyed; }
    }

    public SmartFaceParam SmartFace
    {
      get{ return smartFace; }
    }

    /// <summary>
    /// Handles a spent step from a bound UI. Notifications stamped with another mission's id are
    /// ignored. The matching step is found by aware name plus step id.
    /// </summary>
    protected void onStepSpent(Notif n)
    {
      MissionStepNotif step = (MissionStepNotif) n;
      if(step.MissionId != Id)
      {
        return;
      }
      foreach(MissionStepNotif msn in steps)
      {
        if(msn.StepByStepMissionAwareName == step.StepByStepMissionAwareName && msn.StepId == step.StepId)
        {
          // The listener is removed from the reporting UI before onEndStateOpen rebinds to
          // whichever UI owns the next step.
          step.Target.RemoveNotifListener("ON_STEP_SPENT", onStepSpent);
          // Index plus one moves past the matched step: spending the step at index 2 sets the
          // count to 3, so CurrentStep becomes steps[3].
          spentStepsNum = steps.IndexOf(msn) + 1;
          CheckProgress(null);
          onEndStateOpen(null);
          return;
        }
      }
    }

    /// <summary>
    /// Unsubscribes every bound UI and starts a fresh dictionary.
    /// </summary>
    protected void releaseAwareItems()
    {
      foreach(KeyValuePair<string, IStepByStepMissionAware> sbsma in awareItems)
      {
        sbsma.Value.RemoveNotifListener("ON_STEP_SPENT", onStepSpent);
      }
      awareItems = new Dictionary<string, IStepByStepMissionAware>();
    }

    /// <summary>
    /// Drops a closing UI only if it is one of the currently bound aware UIs; any other UI is
    /// ignored.
    /// </summary>
    protected void onStartUiClose(Notif n)
    {
      StateNotif ss = (StateNotif) n;
      UI ui = statesManager.GetUI(ss.UiID);
      if(!(ui is IStepByStepMissionAware))
      {
        return;
      }
      IStepByStepMissionAware aware = (IStepByStepMissionAware) ui;
      if(!awareItems.ContainsValue(aware))
      {
        return;
      }
      aware.RemoveNotifListener("ON_STEP_SPENT", onStepSpent);
      awareItems.Remove(aware.UniqueName);
    }

    /**
     * Este metodo selecciona los puntos donde se registraran para recibir los eventos
     * sobre este objeto
     */
    protected void onEndStateOpen(Notif n)
    {
      // Releasing first means a repeated call never leaves a UI subscribed twice and never re-adds
      // an existing key.
      releaseAwareItems();
      // An achieved mission binds nothing. This also keeps CurrentStep from reading past the last
      // step once every step is spent.
      if(IsAchieved)
      {
        return;
      }
      List<UI> opens = statesManager.GetOpenedUIs();
      foreach(UI ui in opens)
      {
        if(ui is IStepByStepMissionAware)
        {
          ((IStepByStepMissionAware) ui).InitWithMissionsHistory(missionsManager.AchievedSbsMissions);
          awareItems.Add(((IStepByStepMissionAware) ui).UniqueName, (IStepByStepMissionAware) ui);
        }
      }
      // Only the UI named by the current step receives the listener and the step.
      IStepByStepMissionAware swami;
      MissionStepNotif currStep = CurrentStep;
      if(!awareItems.TryGetValue(currStep.StepByStepMissionAwareName, out swami))
      {
        return;
      }
      swami.AddNotifListener("ON_STEP_SPENT", onStepSpent);
      // The mission id is stamped on the step so that onStepSpent can tell its own notifications
      // apart from other missions'.
      currStep.MissionId = Id;
      swami.SetMissionStep(currStep);
    }

    public MissionStepNotif CurrentStep
    {
      get{ return steps[spentStepsNum]; }
      // Jumps to the given step; a step not in the list is ignored. Because CheckProgress only
      // raises progress, moving back lowers the count but keeps the stored progress.
      set
        {
          int idx = steps.IndexOf(value);
          if(idx < 0)
          {
            return;
          }
          spentStepsNum = idx;
          CheckProgress(null);
          onEndStateOpen(null);
        }
    }

    protected StatesManager statesManager
    {
      get{ return MainScene.Scene.StatesManager; }
    }

    protected MissionsManager missionsManager
    {
      get{ return MainScene.Scene.MissionsManager; }
    }

    /// <summary>
    /// Bindings and state listeners are removed before the flag is set and the destroyed
    /// notification is sent, so no further step or state notification reaches this mission.
    /// </summary>
    public override void Destroy()
    {
      releaseAwareItems();
      statesManager.RemoveNotifListener("onEndStateOpen", onEndStateOpen);
      statesManager.RemoveNotifListener("onStartUiClose", onStartUiClose);
      isDestroyed = true;
      DispatchNotif(new MissionNotif("ON_MISSION_DESTROYED"));
      base.Destroy();
    }

    /// <summary>
    /// Selects the step by its position in the list, not by its StepId, then goes through the
    /// CurrentStep setter.
    /// </summary>
    public void _________SetCurrentStepById(int stepId)
    {
      CurrentStep = steps[stepId];
    }
  }
}
