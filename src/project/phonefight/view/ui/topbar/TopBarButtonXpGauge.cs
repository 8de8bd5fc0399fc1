/*
 * Draws the level number and an XP progress bar under a foreground frame, rebuilt from MobiState
 * on each Update call, including once from the constructor.
 */
using UnityEngine;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.tween;

namespace com.nordevo.project.phonefight.view.ui.topbar
{
  public class TopBarButtonXpGauge : Container
  {
    public Shape fg;
    public Shape bar;
    public components.MobiTextField lvl;

    public TopBarButtonXpGauge()
    {
      bar = Pools.Shape.Create("topbar_xp_bar");
      bar.ScaleX = 0;
      bar.ScaleY = 0.8f;
      this.AddChild(bar);

      fg = Pools.Shape.Create("topbar_xp_fg");
      this.AddChild(fg);

      lvl = new components.MobiTextField("font_tekton_25_white", components.MobiTextField.MobiTextFieldAlign.Center);
      this.AddChild(lvl);

      Update();
    }

    public void Update()
    {
      lvl.Text = MainScene.Scene.MobiManager.MobiState.LevelIndex.ToString();
      lvl.X = MobiDisplay.Get(158) - lvl.Width/2;
      lvl.Y = MobiDisplay.Get(14);

      // Resets scale first so the width below starts from the unscaled asset; the width is
      // Get(125) times clamped progress times 0.9, so progress 0.5 gives Get(125) × 0.45.
      bar.Scale = 1;
      bar.ScaleY = 0.8f;
      bar.X = MobiDisplay.Get(25);
      bar.Y = MobiDisplay.Get(4);

      float maxSize = MobiDisplay.Get(125);
      float p = MainScene.Scene.MobiManager.MobiState.LevelProgress;
      if (p < 0) p = 0;
      if (p > 1) p = 1;
      bar.Width = maxSize * p * 0.9f;

      // endX reads back the scale that setting Width produced; every Update then flashes the bar
      // four times between that scale at full alpha and 80% of it at zero alpha, 0.2 per step.
      float endX = bar.ScaleX;
      float minX = endX * 0.8f;
      Tween.Create(bar)
        .To(0.2f, TweenParams.Create().Alpha(0).ScaleX(minX))
        .To(0.2f, TweenParams.Create().Alpha(1).ScaleX(endX))
        .To(0.2f, TweenParams.Create().Alpha(0).ScaleX(minX))
        .To(0.2f, TweenParams.Create().Alpha(1).ScaleX(endX))
        .To(0.2f, TweenParams.Create().Alpha(0).ScaleX(minX))
        .To(0.2f, TweenParams.Create().Alpha(1).ScaleX(endX))
        .To(0.2f, TweenParams.Create().Alpha(0).ScaleX(minX))
        .To(0.2f, TweenParams.Create().Alpha(1).ScaleX(endX));
    }

    public override void Destroy()
    {
      base.Destroy();
    }
  }
}
