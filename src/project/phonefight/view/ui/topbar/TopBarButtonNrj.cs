/*
 * Energy counter that shows current over maximum energy, with the text placed by UDisplay.alignH
 * against a gauge instead of right aligned. The cover is widened 10 units to the left. Its animate
 * override refreshes the gauge on each new target value in place of the base jump.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.utils;


namespace com.nordevo.project.phonefight.view.ui.topbar
{
	public class TopBarButtonNrj : TopBarButton
	{
		public TopBarButtonNrj (float w, float h): base(w, h)
		{
			cover.Width += MobiDisplay.Get(10);
			cover.X -= MobiDisplay.Get(10);
			typedContent = new TopBarButtonNrjGauge();
			typedContent.Y = typedContentYZero = MobiDisplay.Get(30);
			typedContent.X = btWidth - typedContent.Width - MobiDisplay.Get(6);
			
			AddChild(typedContent);

		}

		protected override void animateValue(Notif n)
		{
			currentValue = getNextValueStep(currentValue, targetValue);
			
			txt.Text = currentValue + " / " + MainScene.Scene.MobiManager.MobiState.ActionNRJMax;
			UDisplay.alignH(txt, typedContent);
			if (currentValue == targetValue) {
				MainScene.Scene.Framer.RemoveEnterFrameListener(animateValue);
			}
		}

		protected override void animate()
		{
			(typedContent as TopBarButtonNrjGauge).Update();
		}
	}
}
