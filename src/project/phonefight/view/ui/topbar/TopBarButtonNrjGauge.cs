/*
 * Draws an energy gauge of five fill cells over a background icon and refreshes it from
 * MobiState.ActionNRJ on each Update call. Cells below the energy count are shown at once, and
 * cells at or above it pulse out if they were still visible. The background blinks while energy is
 * zero or less, and Destroy removes that blink listener.
 */
using UnityEngine;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.tween;

namespace com.nordevo.project.phonefight.view.ui.topbar
{
  public class TopBarButtonNrjGauge : Container 
  {
    public Shape bg;
    public Container fills;

    public int currentNrjValue;
    private float blinkSpeed = 0.03f;

    public TopBarButtonNrjGauge()
    {
      bg = Pools.Shape.Create("topbar_icon_energy_bg");
      this.AddChild(bg);

      fills = Pools.Container.Create();
      this.AddChild(fills);
      fills.X = MobiDisplay.Get(2);
      fills.Y = MobiDisplay.Get(12);

      {
        Shape s;
        // Cells sit side by side, each one cell width plus 1 display unit after the previous, and
        // start hidden with scale and alpha 0.
        for (int n=0; n < 5; n ++)
        {
          s = Pools.Shape.Create("topbar_icon_energy_fill");
          s.X = (s.Width + MobiDisplay.Get(1)) * n;
          fills.AddChild(s);
          s.ScaleX = 0;
          s.Alpha = 0;
        }
      }
    }

    public void Update()
    {
      int nrj = MainScene.Scene.MobiManager.MobiState.ActionNRJ;

      Shape s;
      float targetScale = 1;
      float targetAlpha = 0;
      for (int n=0; n < 5; n ++)
      {
        s = fills.GetChildAt(n) as Shape;

        // With nrj 3, cells 0 to 2 target full and cells 3 and 4 target empty; an nrj of 5 or more
        // fills all five.
        targetScale = (n >= nrj) ? 0 : 1;
        targetAlpha = (n >= nrj) ? 1 : 0;

        if (targetScale == 0)
        {
          // Any cell whose ScaleX is not already 0 animates: four passes that snap it to full and
          // shrink it to nothing over 0.6 each with a back ease, so a lost point flashes before
          // vanishing.
          if (targetScale != s.ScaleX)
          {
            Tween.Create(s)
              .Apply(TweenParams.Create().ScaleX(targetAlpha).Alpha(targetAlpha))
              .To(0.6f, TweenParams.Create().ScaleX(targetScale).Alpha(targetScale).Easing(com.nordevo.fw.unity.tween.easing.Back.EaseInOut))
              .Apply(TweenParams.Create().ScaleX(targetAlpha).Alpha(targetAlpha))
              .To(0.6f, TweenParams.Create().ScaleX(targetScale).Alpha(targetScale).Easing(com.nordevo.fw.unity.tween.easing.Back.EaseInOut))
              .Apply(TweenParams.Create().ScaleX(targetAlpha).Alpha(targetAlpha))
              .To(0.6f, TweenParams.Create().ScaleX(targetScale).Alpha(targetScale).Easing(com.nordevo.fw.unity.tween.easing.Back.EaseInOut))
              .Apply(TweenParams.Create().ScaleX(targetAlpha).Alpha(targetAlpha))
              .To(0.6f, TweenParams.Create().ScaleX(targetScale).Alpha(targetScale).Easing(com.nordevo.fw.unity.tween.easing.Back.EaseInOut));
          }
        }
        else
        {
          s.ScaleX = 1;
          s.Alpha = 1;
        }
      }

      // Energy of zero or less starts the same clamped 0.03 alpha bounce on the background; any
      // positive energy stops it and restores full alpha.
      if (nrj <= 0)
      {
        MainScene.Scene.Framer.AddEnterFrameListener(onBlink);
      }
      else
      {
        MainScene.Scene.Framer.RemoveEnterFrameListener(onBlink);
        bg.Alpha = 1;
      }
    }

    public override void Destroy()
    {
      MainScene.Scene.Framer.RemoveEnterFrameListener(onBlink);
      base.Destroy();
    }

    private void onBlink(com.nordevo.fw.unity.notif.Notif n)
    {
      bg.Alpha += blinkSpeed;

      if (bg.Alpha < 0)
      {
        bg.Alpha = 0;
        blinkSpeed *= -1;
      }
      else if (bg.Alpha > 1)
      {
        bg.Alpha = 1;
        blinkSpeed *= -1;
      }
    }

  }
}
