/*
 * Tournament screen with a navigation bar followed by one flow panel each for the daily, created
 * and joined tournament types. InitializeUI builds and stacks them, subscribes to FightsManager's
 * result and error notifications, marks the UI initialized and requests fresh tournament data.
 * Each result calls update on all three flows, while errors are only logged. SetParams turns any
 * parameter into a TournamentUIParam and refreshes the flows only after initialization, because
 * before it they do not exist.
 */
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.fights;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.shared;

namespace com.nordevo.project.phonefight.view.ui.tournaments
{
	public class TournamentUI : MobiMasterUI
  {
    private DailyTournamentFlow dailyFlow;
    private CreateTournamentFlow createFlow;
    private JoinTournamentFlow joinFlow;
    private NavigationBar navigationBar;

    public FightsManager manager;
   
    public TournamentUIParam uiParam;

    public static MobiString Wording;
    
    protected float modulMargin = MobiDisplay.Get(10f);
    private static Dictionary<string, int> fx;

    public TournamentUI()
    {
      Name = "TournamentUI";
      debug("TournamentUI : Contruct ");
      // The static Wording is replaced each time a TournamentUI is constructed, so all instances
      // share the last one loaded.
      Wording = new MobiString("tournament_wording");
    }

    private StatesManager statesManager
    {
      get { return MainScene.Scene.StatesManager; }
    }

    private void onData(Notif n)
    {
      debug("ON_TOURNAMENT_DATA_RESULT : update()");
      update();
    }

    private void onError(Notif n)
    {
      debug("ON_TOURNAMENT_DATA_ERROR : " + (n as ErrorNotif).Error.Code);
    }

    private void update()
    {
 
      debug("update : BEGIN ");
      dailyFlow.update();
      createFlow.update();
      joinFlow.update();
      debug("update : END ");
    }
    
    //=============== PARAMS =============================
    public override void SetParams(object param)
    {
      debug("SetParams : BEGIN ");

      uiParam = null;
      if (param is TournamentUIParam)
      {
        uiParam = (TournamentUIParam) param;
      }
      else if (param is Hashtable)
      {
        // A Hashtable is expected to carry the actual parameters as a nested Hashtable under the
        // key TournamentUI.
        uiParam = new TournamentUIParam((Hashtable) ((Hashtable) param)["TournamentUI"]);
      }
      else
      {
        uiParam = new TournamentUIParam();
      }
      
      if (uiParam == null)
      {
        uiParam = new TournamentUIParam();
      }
      
      if (isInit)
      {
        update();
      }
    
      debug("SetParams : END ");
    }
    
    public override void InitializeUI()
    {
      debug("InitializeUI : BEGIN ");
      
      if (uiParam == null)
      {
        // Passing null falls through to a default TournamentUIParam.
        SetParams(null);
      }

      // Label 
      navigationBar = new NavigationBar(true, false);
      navigationBar.AddNotifListener("navigation_bar_back", onNavBack);
      AddChild(navigationBar);

      dailyFlow = new DailyTournamentFlow(this, FightsManager.TournamentType.Daily);
      AddChild(dailyFlow);

      createFlow = new CreateTournamentFlow(this, FightsManager.TournamentType.Created);
      AddChild(createFlow);

      joinFlow = new JoinTournamentFlow(this, FightsManager.TournamentType.Joined);
      AddChild(joinFlow);

      // Positions
      UDisplay.juxtV(dailyFlow, navigationBar, DisplayAlign.Bottom).Y -= modulMargin;
      UDisplay.juxtV(createFlow, dailyFlow, DisplayAlign.Bottom).Y -= modulMargin;
      UDisplay.juxtV(joinFlow, createFlow, DisplayAlign.Bottom).Y -= modulMargin;

      // Manager
      manager = MainScene.Scene.FightsManager;
      // Listeners are attached before the request, so a result dispatched during the call still
      // reaches onData.
      manager.AddNotifListener("onTournamentDataResult", onData);
      manager.AddNotifListener("onTournamentDataError", onError);

      // UIStatus
      isInit = true;
      manager.UpdateTournamentData();

      debug("InitializeUI : END ");
    }
    
    private void onNavBack(Notif n)
    {
      // Back returns to the fight search if that was the previous state, otherwise to main.
      switch (statesManager.PrevState)
      {
          case "searchfight":
              DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "searchfight"));
              break;
          default:
              DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main"));
              break;
      }
    }
    
    //----------------- DESTROY UI -------------------------
    public override void Destroy()
    {
      // Assumes InitializeUI ran, since it uses the bar, flows and manager created there.
      navigationBar.Destroy();
      dailyFlow.Destroy();
      createFlow.Destroy();
      joinFlow.Destroy();
      manager.RemoveNotifListener("onTournamentDataResult", onData);
      manager.RemoveNotifListener("onTournamentDataError", onError);
      base.Destroy();
    }
	}
}
