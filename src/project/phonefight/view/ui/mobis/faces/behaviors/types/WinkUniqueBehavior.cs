/*
 * Builds a one-shot face animation named "wink_unique" by registering a chained tween timeline for
 * each of four anchors: right eye, left eye, nose and mouth. Each timeline first places its anchor
 * at a fixed point scaled through MobiDisplay.Get. The two eyes share the same sequence: they
 * squash, switch to the "closed" skin, bounce back up and return to "normal". The nose dips and
 * returns, and the mouth takes the "closed" skin and dips.
 */
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.tween;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types

{
	public class WinkUniqueBehavior : Behavior
	{
		public WinkUniqueBehavior():base("wink_unique", 1)
		{
			init();
		}
		
		private void init()
		{
			// One local is reused for every timeline, so each AddTweenModel call must come before
			// the variable is reassigned.
			TweenModel tweenModel;
			
			// Right eye: it squashes to scaleY 0.94 over 0.07, then steps through 554, 556, 564
			// and 569 at 0.03 intervals; going by the listed times, that totals 0.07 + 4 × 0.03 =
			// 0.19.
			tweenModel = TweenModel.Create()
							.Delay(0)
							.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(463f)).PositionY(MobiDisplay.Get(569f)).OnComplete(new SkinCommand("normal")))
							.To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(564f)).ScaleY(0.94f))
							.Delay(0.03f)
							.Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554f)).ScaleY(1).OnComplete(new SkinCommand("closed")))
							.Delay(0.03f)
							.Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556f)))
							.Delay(0.03f)
							.Apply(TweenParams.Create().PositionY(MobiDisplay.Get(564f)).OnComplete(new SkinCommand("normal")))
							.Delay(0.03f)
							.Apply(TweenParams.Create().PositionY(MobiDisplay.Get(569f)))
							;
			
			AddTweenModel(AnchorId.EyeR, tweenModel);
			
			// The left eye mirrors the right eye at x 176 instead of 463; its squash target is
			// 563.9 rather than 564.
			tweenModel = TweenModel.Create()
							.Delay(0)
							.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176f)).PositionY(MobiDisplay.Get(569f)).OnComplete(new SkinCommand("normal")))
							.To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(563.9f)).ScaleY(0.94f))
							.Delay(0.03f)
							.Apply(TweenParams.Create().PositionY(MobiDisplay.Get(554f)).ScaleY(1).OnComplete(new SkinCommand("closed")))
							.Delay(0.03f)
							.Apply(TweenParams.Create().PositionY(MobiDisplay.Get(556f)))
							.Delay(0.03f)
							.Apply(TweenParams.Create().PositionY(MobiDisplay.Get(564f)).OnComplete(new SkinCommand("normal")))
							.Delay(0.03f)
							.Apply(TweenParams.Create().PositionY(MobiDisplay.Get(569f)))
							;
			
			AddTweenModel(AnchorId.EyeL, tweenModel);
			
			// The nose moves down 5 units and back over two 0.1 steps, 0.2 in total.
			tweenModel = TweenModel.Create()
							.Delay(0)
							.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(321f)).PositionY(MobiDisplay.Get(530f)))
							.To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(525f)))
							.To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(530f)))
							;
			
			AddTweenModel(AnchorId.Nose, tweenModel);
			
			// The mouth takes the "closed" skin as soon as it is placed, then dips 4 units and
			// returns over 0.2.
			tweenModel = TweenModel.Create()
							.Delay(0)
							.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318f)).PositionY(MobiDisplay.Get(365f)).OnComplete(new SkinCommand("closed")))
							.To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(361f)))
							.To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(365f)))
							;
			
			AddTweenModel(AnchorId.Mouth, tweenModel);
			
		}
	}
}
