/*
 * Defines "smile1_start", the opening part of the smile. init, run once from the constructor,
 * registers a TweenModel chain for each eye, the nose and the mouth under its AnchorId. Each chain
 * first applies the same starting pose as Smile1Behavior. It ends on the values Smile1EndBehavior
 * applies first, such as the eyes at 565 and the mouth at 338.2 with Rotation -3 and "happy".
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
	public class Smile1StartBehavior : Behavior
	{
		public Smile1StartBehavior()
			: base("smile1_start", 1f)
		{
			init();
		}

		/// <summary>
		/// The eyes and nose total 0.37 (0.07+0.13+0.17) and the mouth 0.36, under the 1f passed to
		/// the base.
		/// </summary>
		private void init()
		{
			// eye right
			var tweenEyeR = TweenModel.Create()
				.Delay(0f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(463)).PositionY(MobiDisplay.Get(569)).OnComplete(new SkinCommand("normal")))
				.Delay(0.07f)
				.To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(562)))
				.To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(565)))
				;
			AddTweenModel(AnchorId.EyeR, tweenEyeR);

			// eye left
			var tweenEyeL = TweenModel.Create()
				.Delay(0f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(569)).OnComplete(new SkinCommand("normal")))
				.Delay(0.07f)
				.To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(562)))
				.To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(565)))
				;
			// The left eye is the right eye's chain placed at x 176.
			AddTweenModel(AnchorId.EyeL, tweenEyeL);

			// nose
			var tweenNose = TweenModel.Create()
				.Delay(0f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(321)).PositionY(MobiDisplay.Get(530)))
				.Delay(0.07f)
				.To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(525)))
				.To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(530)))
				;
			// The nose goes to 525 and back to 530, ending where it was applied.
			AddTweenModel(AnchorId.Nose, tweenNose);

			// mouth
			var tweenMouth = TweenModel.Create()
				.Delay(0f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(365)).OnComplete(new SkinCommand("closed")))
				.Delay(0.07f)
				.To(0.1f, TweenParams.Create().PositionX(MobiDisplay.Get(317.95f)).PositionY(MobiDisplay.Get(359.4f)).ScaleX(1.02f))
				.Delay(0.03f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(342.4f)).ScaleX(1.1f).ScaleY(0.70f).Rotation(-3f).OnComplete(new SkinCommand("happy")))
				.To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(338.2f)).ScaleX(1f).ScaleY(1f).Rotation(-3f))
				.Delay(0.03f)
				;
			// The second Apply switches to "happy" midway. The trailing Delay(0.03) has no move
			// after it, so it only adds time to the chain.
			AddTweenModel(AnchorId.Mouth, tweenMouth);
		}
	}
}
