/*
 * Builds the status part of the top bar and keeps it in step with the scene's MobiState. The parts
 * are an XP bar, a tappable background, a care icon, a chrono bubble, a level label and a
 * countdown. The constructor subscribes to XP, level-up and care-need notifications, and each
 * handler refreshes its own part. updateXP and updateLevel both end in updateBonusCare, so the
 * icon and bubble colour follow every XP or level change. The countdown shows the remaining time
 * of the shortest care need cached in currentCareNeed, which must be filled before the chrono is
 * built.
 */
using System;
using UnityEngine;
using com.nordevo.project.phonefight.view.display ;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.tween;

namespace com.nordevo.project.phonefight.view.ui.topbar
{
  public class StatusBar : Container
  {
    //--- ELEMENTS ---//
    private Shape xpBar;
    private MobiBt background;
    private Shape mobiIcon;
    private Shape chronoBar;
    private TextField tfLevel;
    /// <summary>
    /// XP value seen at the previous updateXP; it starts at 0, so the first update on creation
    /// flashes the bar whenever XP is nonzero.
    /// </summary>
    private int tmpXp;
    private CareNeed currentCareNeed ;
    private Chrono chrono ;
    private int lastBonusCareMultiplier = -1;
    
    public StatusBar()
    {
      //-- LISTENERS ---//
      mobiState.AddNotifListener("ON_XP_CHANGED", xpChangedHandler);
      mobiState.AddNotifListener("ON_LEVEL_UP", levelHandler);
      mobiState.AddNotifListener("ON_CARE_NEEDS_CHANGED", careNeedsChangedHandler);

      //-- BAR XP ---//
      xpBar = Pools.Shape.Create("topbar_xp_bar");
      xpBar.X = MobiDisplay.Get(98);
      xpBar.Y = MobiDisplay.Get(38);
      this.AddChild(xpBar);
      
      //--- BACKGROUND ---//
      background = new MobiBt("topbar_status_bg");
      background.AddNotifListener(BtNotif.ACTIVATE, onBackgroundActivate);
      this.AddChild(background);
      
      //--- ICON ---//
      mobiIcon = Pools.Shape.Create();
      mobiIcon.X = MobiDisplay.Get(6);
      mobiIcon.Y = MobiDisplay.Get(12);
      this.AddChild(mobiIcon);
      
      //--- BULLE CHRONO ---//
      chronoBar = Pools.Shape.Create();
      chronoBar.X = MobiDisplay.Get(65);
      chronoBar.Y = MobiDisplay.Get(5);
      this.AddChild(chronoBar);

      //--- LEVEL ---//
      tfLevel = Pools.TextField.Create("font_tekton_25_white");
      tfLevel.X = MobiDisplay.Get(172);
      tfLevel.Y = MobiDisplay.Get(47);
      tfLevel.ForcedZValue = -1000;
      this.AddChild(tfLevel);
      
      //--- CHRONO ---//
      createChrono();
      
      //--- UPDATE ---//
      update();
    }
    
    /// <summary>
    /// Read through MainScene on every access, so Destroy unsubscribes from whichever MobiState the
    /// scene holds at that moment; it has to be the object the constructor subscribed to.
    /// </summary>
    private MobiState mobiState
    {
      get { return MainScene.Scene.MobiManager.MobiState; }
    }

    private void xpChangedHandler(Notif n)
    {
      MainAlsarex.Debug("xpChangedHandler : " + MainScene.Scene.MobiManager.MobiState.XP + " / " + MainScene.Scene.MobiManager.MobiState.LevelProgress);
      updateXP();
    }
    
    private void levelHandler(Notif n)
    {
      updateLevel();
    }

    private void careNeedsChangedHandler(Notif n)
    {
      updateBonusCare();
    }

    /// <summary>
    /// Runs whenever the chrono raises chrono_need_update, and once directly from createChrono to
    /// push the time at once; the notif is not read, so null is accepted.
    /// </summary>
    private void chronoNeedUpdateHandler(Notif n)
    {
      TimeSpan remaining = currentCareNeed.GetRealRemainingTime() ;
      chrono.setTime(remaining);
    }

    /// <summary>
    /// After the tutorial, a tap toggles between the main and care states and then re-dispatches
    /// the same notif to this bar's own listeners; before it, a tap always sends the player to main
    /// and is not forwarded.
    /// </summary>
    private void onBackgroundActivate(Notif n)
    {
      if (MainScene.Scene.MissionsManager.IsTutoPhaseComplete == true)
      {
        if (MainScene.Scene.StatesManager.CurrentState == "main")
        {
          MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "care"));
        }
        else
        {
          MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main"));
        }
        
        DispatchNotif(n);
      }
      else
      {
        MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main"));
      }
    }
    
    
    private void createChrono()
    {
      // Must come first, because the Chrono constructor and the immediate chronoNeedUpdateHandler
      // call both read currentCareNeed.
      updateCareNeed();

      //Create Chrono
      chrono = new Chrono(currentCareNeed.GetRealRemainingTime(), "font_tekton_25_white");
      chrono.UpdateFrameDelay = Scene.DefaultScene.Framer.FrameRate;
      chrono.AddNotifListener("chrono_need_update", chronoNeedUpdateHandler);
      chrono.start();
      chrono.X = MobiDisplay.Get(80);
      chrono.Y = MobiDisplay.Get(10);
      chrono.ForcedZValue = -1000;
      this.AddChild(chrono);
      
      chronoNeedUpdateHandler(null);
    }

    private void updateCareNeed()
    {
      MobiState state = MainScene.Scene.MobiManager.MobiState;
      currentCareNeed = state.GetShortestCareNeed();
    }
    
    private void update()
    {
      updateBonusCare();
      updateXP();
      updateLevel();
    }

    public void Update()
    {
      update();
    }

    /// <summary>
    /// Before the Mission_P_S4_Care parallel mission is achieved and while the level index is under
    /// 4, the icon and bubble keep the green 75% look and blinking is left alone. Otherwise
    /// blinking is stopped and the care multiplier picks the look: 0 gives red with a blinking
    /// icon, 1 and 2 give orange, 3 gives green, and any other value keeps the previous assets.
    /// </summary>
    private void updateBonusCare()
    {
      if (MainScene.Scene.MobiManager.MobiState.HasAchievedParallelMission("Mission_P_S4_Care") == false
        && MainScene.Scene.MobiManager.MobiState.LevelIndex < 4)
      {
        mobiIcon.AssetId = "topbar_icon_mobi_75p_big";
        chronoBar.AssetId = "topbar_chrono_bulle_green";
        return;
      }

      BlinkCare(false);
      int careBonus = MainScene.Scene.MobiManager.MobiState.CareBonusMultiplier;
      if (lastBonusCareMultiplier == careBonus) return;

      switch (careBonus)
      {
        case 0:
          mobiIcon.AssetId = "topbar_icon_mobi_25p_big";
          chronoBar.AssetId = "topbar_chrono_bulle_red";
          BlinkCare(true);
          break;
        case 1:
          mobiIcon.AssetId = "topbar_icon_mobi_50p_big";
          chronoBar.AssetId = "topbar_chrono_bulle_orange";
          break;
        case 2:
          mobiIcon.AssetId = "topbar_icon_mobi_50p_big";
          chronoBar.AssetId = "topbar_chrono_bulle_orange";
          break;
        case 3:
          mobiIcon.AssetId = "topbar_icon_mobi_75p_big";
          chronoBar.AssetId = "topbar_chrono_bulle_green";
          break;
      }
      updateCareNeed();
    }
    
    /// <summary>
    /// Alpha step per frame, bounced by onBlinkCare: at 0 or 1 it clamps and flips sign, so one
    /// fade from 1 down to 0 takes about 34 frames (1 / 0.03 ≈ 33.3).
    /// </summary>
    private float blinkSpeed = 0.03f;
    /// <summary>
    /// Starting registers onBlinkCare as an enter-frame listener; stopping removes it and restores
    /// full alpha so the icon is not left half-faded.
    /// </summary>
    public void BlinkCare(bool shouldBlink)
    {
      if (shouldBlink)
      {
        MainScene.Scene.Framer.AddEnterFrameListener(onBlinkCare);
      }
      else
      {
        MainScene.Scene.Framer.RemoveEnterFrameListener(onBlinkCare);
        mobiIcon.Alpha = 1;
      }
    }

    private void onBlinkCare(Notif n)
    {
      mobiIcon.Alpha += blinkSpeed;
      if (mobiIcon.Alpha < 0)
      {
        mobiIcon.Alpha = 0;
        blinkSpeed *= -1;
      }
      else if (mobiIcon.Alpha > 1)
      {
        mobiIcon.Alpha = 1;
        blinkSpeed *= -1;
      }
    }

    /// <summary>
    /// Clamps LevelProgress to 0..1 and maps it to a horizontal scale of at most 0.9, after
    /// resetting Scale to 1; for example progress 0.5 gives ScaleX 0.45.
    /// </summary>
    private void updateXP()
    {
      MainAlsarex.Debug("updateXP : " + MainScene.Scene.MobiManager.MobiState.XP + " / " + MainScene.Scene.MobiManager.MobiState.LevelProgress);
      xpBar.Scale = 1;
      float p = MainScene.Scene.MobiManager.MobiState.LevelProgress;
      if (p < 0) p = 0;
      if (p > 1) p = 1;
      xpBar.ScaleX = p * 0.9f;

      // Only when XP changed since the last call, the bar flashes six times: twelve 0.2 steps
      // alternating between invisible at half the target scale (0.225 in the example) and visible
      // at the target.
      if (tmpXp != MainScene.Scene.MobiManager.MobiState.XP)
      {
        float endX = xpBar.ScaleX;
        float minX = endX / 2;
        Tween.Create(xpBar)
          .To(0.2f, TweenParams.Create().Alpha(0).ScaleX(minX))
          .To(0.2f, TweenParams.Create().Alpha(1).ScaleX(endX))
          .To(0.2f, TweenParams.Create().Alpha(0).ScaleX(minX))
          .To(0.2f, TweenParams.Create().Alpha(1).ScaleX(endX))
          .To(0.2f, TweenParams.Create().Alpha(0).ScaleX(minX))
          .To(0.2f, TweenParams.Create().Alpha(1).ScaleX(endX))
          .To(0.2f, TweenParams.Create().Alpha(0).ScaleX(minX))
          .To(0.2f, TweenParams.Create().Alpha(1).ScaleX(endX))
          .To(0.2f, TweenParams.Create().Alpha(0).ScaleX(minX))
          .To(0.2f, TweenParams.Create().Alpha(1).ScaleX(endX))
          .To(0.2f, TweenParams.Create().Alpha(0).ScaleX(minX))
          .To(0.2f, TweenParams.Create().Alpha(1).ScaleX(endX));
      }
      tmpXp = MainScene.Scene.MobiManager.MobiState.XP;
      updateBonusCare();
    }
    
    private void updateLevel()
    {
      tfLevel.Text = MainScene.Scene.MobiManager.MobiState.LevelIndex.ToString();
      // Centres the label on x = 180 display units using its width after the new text is set; a
      // 20-unit-wide label starts 10 units left of that point.
      tfLevel.X = MobiDisplay.Get(180) - tfLevel.Width/2;
      tfLevel.Y = MobiDisplay.Get(48);
      updateBonusCare();
    }

    /// <summary>
    /// Stops the blink first, since its frame listener would otherwise keep changing the icon, then
    /// unsubscribes the three MobiState handlers.
    /// </summary>
    public override void Destroy()
    {
      BlinkCare(false);
      mobiState.RemoveNotifListener("ON_XP_CHANGED", xpChangedHandler);
      mobiState.RemoveNotifListener("ON_LEVEL_UP", levelHandler);
      mobiState.RemoveNotifListener("ON_CARE_NEEDS_CHANGED", careNeedsChangedHandler);
      base.Destroy();
    }

    public void LockUI(bool isLocked)
    {
      if (isLocked)
      {
        background.Deactivate();
      }
      else
      {
        background.Activate();
      }
    }
  }
}
