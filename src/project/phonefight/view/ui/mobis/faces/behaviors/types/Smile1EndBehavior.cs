/*
 * Defines the "smile1_end" animation. init, called once by the constructor, registers one
 * TweenModel per eye, nose and mouth under its AnchorId. Each chain opens with an Apply that sets
 * the values Smile1StartBehavior ends on, and then moves the parts back to the positions that file
 * starts from.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
	public class Smile1EndBehavior : Behavior
	{
		public Smile1EndBehavior()
			: base("smile1_end", 1f)
		{
			init();
		}

		/// <summary>
		/// Totals are 0.34 for the eyes and nose (0.07+0.2+0.07) and 0.33 for the mouth, against
		/// the 1f passed to the base.
		/// </summary>
		private void init()
		{
			// eye right
			var tweenEyeR = TweenModel.Create()
				.Delay(0f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(463)).PositionY(MobiDisplay.Get(565)).OnComplete(new SkinCommand("normal")))
				.Delay(0.07f)
				.To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(572)))
				.To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(569)))
				;
			AddTweenModel(AnchorId.EyeR, tweenEyeR);

			// eye left
			var tweenEyeL = TweenModel.Create()
				.Delay(0f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(565)).OnComplete(new SkinCommand("normal")))
				.Delay(0.07f)
				.To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(571)))
				.To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(569)))
				;
			// The left eye differs from the right only in x 176 and the 571 intermediate Y.
			AddTweenModel(AnchorId.EyeL, tweenEyeL);

			// nose
			var tweenNose = TweenModel.Create()
				.Delay(0f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(321)).PositionY(MobiDisplay.Get(530)))
				.Delay(0.07f)
				.To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(535)))
				.To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(530)))
				;
			// The nose goes to 535 and back to 530 on the same 0.07 / 0.2 / 0.07 timing as the
			// eyes.
			AddTweenModel(AnchorId.Nose, tweenNose);

			// mouth
			var tweenMouth = TweenModel.Create()
				.Delay(0f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(338.2f)).ScaleX(1f).ScaleY(1f).Rotation(-3f).OnComplete(new SkinCommand("happy")))
				.To(0.23f, TweenParams.Create().PositionY(MobiDisplay.Get(349.4f)).ScaleX(1.1f).ScaleY(0.65f).Rotation(-3f))
				.Delay(0.03f)
				.Apply(TweenParams.Create().PositionY(MobiDisplay.Get(369)).ScaleX(1.02f).ScaleY(1).Rotation(0f).OnComplete(new SkinCommand("closed")))
				.To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(365)).ScaleX(1f))
				;
			// Unlike the eyes, the mouth has no leading 0.07 delay and goes straight into its 0.23
			// flattening (ScaleX 1.1, ScaleY 0.65). 0.03 later it jumps to Y 369 with Rotation 0
			// and the "closed" skin.
			AddTweenModel(AnchorId.Mouth, tweenMouth);
		}
	}
}
