/*
 * Top-bar button that shows the XP gauge and a counted-up "XP / XP to achieve" label. Update
 * ignores its argument and acts only when the level index or XP differs from the last seen values.
 * Those values start at -1, so the first call always runs. It refreshes the gauge and starts an
 * enter-frame step that removes itself once the shown value reaches the current XP.
 */
using UnityEngine;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.topbar
{
  public class TopBarButtonXp : TopBarButton
  {
    public TopBarButtonXp(float w, float h) : base(w, h)
    {
      typedContent = new TopBarButtonXpGauge();
      typedContentYZero = typedContent.Y = MobiDisplay.Get(30);
      // Right-aligns the gauge with a 6-unit inset from the button's edge.
      typedContent.X = btWidth - typedContent.Width - MobiDisplay.Get(6);
      this.AddChild(typedContent);
    }

    protected override void animate()
    {
      (typedContent as TopBarButtonXpGauge).Update();
    }

    protected override void animateValue(Notif n)
    {
      currentValue = getNextValueStep(currentValue, targetValue);
      txt.Text = currentValue + " / " + MainScene.Scene.MobiManager.MobiState.Level.XpToAchieve;
      UDisplay.alignH(txt, typedContent, DisplayAlign.Center);

      if (currentValue == targetValue)
      {
        MainScene.Scene.Framer.RemoveEnterFrameListener(animateValue);
      }
    }

    private int currentLevelIndex = -1;
    private int currentXp = -1;

    public override void Update(int newValue)
    {
      if (currentLevelIndex != MainScene.Scene.MobiManager.MobiState.LevelIndex
        || currentXp != MainScene.Scene.MobiManager.MobiState.XP)
      {
        currentLevelIndex = MainScene.Scene.MobiManager.MobiState.LevelIndex;
        currentXp = MainScene.Scene.MobiManager.MobiState.XP;
        targetValue = currentXp;
        animate();
        MainScene.Scene.Framer.AddEnterFrameListener(animateValue);
      }
    }
  }
}
