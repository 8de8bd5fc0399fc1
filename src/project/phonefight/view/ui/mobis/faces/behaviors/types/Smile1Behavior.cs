/*
 * Defines the "smile1" animation. The constructor runs init once, and init builds a TweenModel
 * chain for each eye, the nose and the mouth and registers each under its AnchorId. The chains
 * repeat the moves of Smile1StartBehavior, pause, then repeat the moves of Smile1EndBehavior, so
 * the three files share these coordinates and durations.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
	public class Smile1Behavior : Behavior
	{
		public Smile1Behavior()
			: base("smile1", 1.9f)
		{
			init();
		}

		/// <summary>
		/// Step amounts total 1.11 for the eyes and nose (0.07+0.13+0.17+0.47+0.2+0.07) and 1.09
		/// for the mouth, well under the 1.9 given to the base constructor.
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
			// The eye goes to 562, then 565, holds 0.47, goes to 572 and returns to 569, the Y it
			// was applied at. It therefore ends where it began.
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
			// Same as the right eye except for x 176 and 571 instead of 572 in the fourth step.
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
			// The nose moves 5 units each way around 530 in the eyes' rhythm and carries no
			// SkinCommand.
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
				.Delay(0.4f)
				.To(0.23f, TweenParams.Create().PositionY(MobiDisplay.Get(349.4f)).ScaleX(1.1f).ScaleY(0.65f).Rotation(-3f))
				.Delay(0.03f)
				.Apply(TweenParams.Create().PositionY(MobiDisplay.Get(369)).ScaleX(1.02f).ScaleY(1).Rotation(0f).OnComplete(new SkinCommand("closed")))
				.To(0.07f, TweenParams.Create().PositionY(MobiDisplay.Get(365)).ScaleX(1f))
				;
			// The second Apply swaps "closed" for "happy" with Rotation -3. The mouth then holds
			// 0.03 plus 0.4. A later Apply restores Rotation 0 and "closed" before the final To
			// back to 365.
			AddTweenModel(AnchorId.Mouth, tweenMouth);
		}
	}
}
