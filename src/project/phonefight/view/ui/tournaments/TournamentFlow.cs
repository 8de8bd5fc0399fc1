/*
 * Base panel for one tournament type: a background bar, a loader and a prize box, laid out in the
 * constructor. update takes the first tournament of its type from FightsManager and calls
 * buildNewState whenever that tournament's State string differs from the last one seen. Once
 * tournamentState exists, update hides the loader and forwards the call to it. In this class
 * buildNewState only destroys the previous container and nothing assigns tournamentState, so the
 * loader stays unless an override supplies one.
 */
using System;
using UnityEngine;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.fights;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.fw.unity.utils;
namespace com.nordevo.project.phonefight.view.ui.tournaments
{
  public class TournamentFlow : Container
  {
    public ExpandableBar bg;
    public MiniLoaderAnim loaderAnim;
    public TournamentPrizeContainer prizeContainer;

    protected TournamentUI tournamentUI;
    protected FightsManager manager;
    protected Tournament tournament;
    protected FightsManager.TournamentType type;
    protected TournamentStateContainer tournamentState;

    protected string assetsStackId;
    protected string stateID = string.Empty;
    protected string lastStateID = string.Empty;

	  public TournamentFlow(TournamentUI ui, FightsManager.TournamentType tournamentType)
    {
      tournamentUI = ui;
      manager = MainScene.Scene.FightsManager;
      type = tournamentType;

      bg = new ExpandableBar(
        Color.white, 
        MobiDisplay.Get(629f), 
        "tournament_menu_bar_bg_ending", 
        ExpandableBar.ExpandableBarEndingSide.Right);
      loaderAnim = new MiniLoaderAnim();

      AddChild(bg);
      AddChild(loaderAnim);
      // Centres the loader on the bar, then moves it 90 display units to the left.
      UDisplay.align(loaderAnim, bg, DisplayAlign.Center).X -= MobiDisplay.Get(90f);

      prizeContainer = new TournamentPrizeContainer();
      AddChild(prizeContainer);
      // Aligns the prize box's right edge with the bar's right edge.
      prizeContainer.X = bg.Width - prizeContainer.Width;
    }

    public virtual void update()
    {
      // Re-added on every update so it shows while there is no tournament or state container; it
      // is removed again below once a container exists.
      AddChild(loaderAnim);

      // Uses the first tournament of this type; with none, the loader stays.
      if (manager.GetTournamentsWithType(type).Count == 0) return;
      tournament = manager.GetTournamentsWithType(type)[0];
      stateID = tournament.State;
      // lastStateID starts empty, so the first non-empty State triggers a build; an unchanged
      // State only refreshes the existing container.
      if (stateID != lastStateID)
      {
        buildNewState();
        lastStateID = stateID;
      }
      if(tournamentState != null)
      {
          RemoveChild(loaderAnim);
          tournamentState.update();
      } 
    }

    /// <summary>
    /// Needs update to have found a tournament first, since it reads tournament.Gain.
    /// </summary>
    public virtual void setPrize()
    {
       prizeContainer.setPrize(tournament.Gain);

       prizeContainer.item.Discover();
    }

    public virtual void buildNewState()
    {
        if (tournamentState != null)
        {
            tournamentState.Destroy();
            tournamentState = null;
        }
    }

    public TournamentUI TournamentUI
    {
      get { return tournamentUI; }
    }

    public FightsManager Manager
    {
      get { return manager; }
    }

    public Tournament Tournament
    {
      get { return tournament; }
    }

    public FightsManager.TournamentType Type
    {
      get { return type; }
    }

    public string StringType
    {
      get
      {
        if (Type == FightsManager.TournamentType.Daily)
        {
          return "Daily";
        }
        if (Type == FightsManager.TournamentType.Created)
        {
          return "Created";
        }
        if (Type == FightsManager.TournamentType.Joined)
        {
          return "Joined";
        }
        // Any other tournament type yields null.
        return null;
      }
    }

    //-------------- DESTROY -----------//
    public override void Destroy()
    {
      // Each child part is destroyed only if it is set, then the base container.
      if (assetsStackId != null)
      {
        MainScene.Scene.AssetsManager.CancelStackForUis(assetsStackId);
      }
      if (bg != null)
        bg.Destroy();
      if (loaderAnim != null)
        loaderAnim.Destroy();
      if (prizeContainer != null)
        prizeContainer.Destroy();
      if (tournamentState != null)
        tournamentState.Destroy();

      base.Destroy();
    }
  }
}
