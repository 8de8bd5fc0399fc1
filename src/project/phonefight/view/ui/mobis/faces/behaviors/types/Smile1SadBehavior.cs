/*
 * Defines "smile1_sad" with exactly the timings and coordinates of Smile1Behavior; only the
 * mouth's skins differ. The mouth opens and closes on Sad instead of "closed", while its middle
 * Apply still sets "happy". As in the other behaviors, the constructor runs init once, and each
 * chain is registered with AddTweenModel under its AnchorId. Any change to the shared motion has
 * to be made in both files to keep them alike.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
	public class Smile1SadBehavior : Behavior
	{
		public Smile1SadBehavior()
			: base("smile1_sad", 1.9f)
		{
			init();
		}

		/// <summary>
		/// Step amounts total 1.11 for the eyes and nose and 1.09 for the mouth
		/// (0.07+0.1+0.03+0.13+0.03+0.4+0.23+0.03+0.07), against the 1.9 given to the base.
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
				.Delay(0.47f)
				.To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(572)))
				.To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(569)))
				;
			// The eye goes 562, 565, holds 0.47, then 572 and back to its starting 569.
			AddTweenModel(AnchorId.EyeR, tweenEyeR);

			// eye left
			var tweenEyeL = TweenModel.Create()
				.Delay(0f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(569)).OnComplete(new SkinCommand("normal")))
				.Delay(0.07f)
				.To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(562)))
				.To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(565)))
				.Delay(0.47f)
				.To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(571)))
				.To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(569)))
				;
			// The left eye matches the right except for x 176 and 571 in the fourth step.
			AddTweenModel(AnchorId.EyeL, tweenEyeL);

			// nose
			var tweenNose = TweenModel.Create()
				.Delay(0f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(321)).PositionY(MobiDisplay.Get(530)))
				.Delay(0.07f)
				.To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(525)))
				.To(0.17f, TweenParams.Create().PositionY(MobiDisplay.Get(530)))
				.Delay(0.47f)
				.To(0.2f, TweenParams.Create().PositionY(MobiDisplay.Get(535)))
				.To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(530)))
				;
			// The nose moves around 530 by 5 units in the eyes' rhythm without any skin change.
			AddTweenModel(AnchorId.Nose, tweenNose);

			// mouth
			var tweenMouth = TweenModel.Create()
				.Delay(0f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(365)).OnComplete(new SkinCommand(Sad)))
				.Delay(0.07f)
				.To(0.1f, TweenParams.Create().PositionX(MobiDisplay.Get(317.95f)).PositionY(MobiDisplay.Get(359.4f)).ScaleX(1.02f))
				.Delay(0.03f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(342.4f)).ScaleX(1.1f).ScaleY(0.70f).Rotation(-3f).OnComplete(new SkinCommand("happy")))
				.To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(338.2f)).ScaleX(1f).ScaleY(1f).Rotation(-3f))
				.Delay(0.03f)
				.Delay(0.4f)
				.To(0.23f, TweenParams.Create().PositionY(MobiDisplay.Get(349.4f)).ScaleX(1.1f).ScaleY(0.65f).Rotation(-3f))
				.Delay(0.03f)
				.Apply(TweenParams.Create().PositionY(MobiDisplay.Get(369)).ScaleX(1.02f).ScaleY(1).Rotation(0f).OnComplete(new SkinCommand(Sad)))
				.To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(365)).ScaleX(1f))
				;
			// The first and last Apply pass Sad where Smile1Behavior passes "closed", so the mouth
			// shows Sad before and after the "happy" phase.
			AddTweenModel(AnchorId.Mouth, tweenMouth);
		}
	}
}
