/*
 * Defines the "sleep_start" face animation. The constructor calls init once, and init builds one
 * chained TweenModel per face part (hair, both eyes, nose, mouth) and registers each with
 * AddTweenModel under its AnchorId. Each chain is a sequence of Delay, Apply and To steps. Some
 * Apply steps attach a SkinCommand through OnComplete.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
	public class SleepStartBehavior : Behavior
	{
		public SleepStartBehavior()
			: base("sleep_start", 1.5f)
		{
			// Models are built and registered only here, during construction; the class keeps no
			// other state of its own.
			init();
		}

		/// <summary>
		/// Per anchor, the To and Delay amounts add up to 1.47 for hair and nose, 1.46 for each eye
		/// (0.13+0.03+0.1+0.33+0.17+0.57+0.13) and 1.42 for the mouth, all just under the 1.5
		/// passed to the base constructor.
		/// </summary>
		private void init()
		{
			// hair
			var tweenHair = TweenModel.Create()
				.To(0.27f, TweenParams.Create().RelativePositionY(MobiDisplay.Get(-6)))
				.To(0.33f, TweenParams.Create().RelativePositionY(MobiDisplay.Get(5)))
				.Delay(0.17f)
				.To(0.57f, TweenParams.Create().RelativePositionY(MobiDisplay.Get(-10)))
				.Delay(0.13f)
				;
			// Hair is the only part moved with RelativePositionY offsets (-6, 5, -10) instead of
			// PositionX/PositionY. It has no leading Apply fixing a start point.
			AddTweenModel(AnchorId.Hair, tweenHair);

			// eye right
			var tweenEyeR = TweenModel.Create()
				.Delay(0f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(463)).PositionY(MobiDisplay.Get(569)).OnComplete(new SkinCommand("normal")))
				.To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(564)).ScaleY(0.95f))
				.Delay(0.03f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(459)).PositionY(MobiDisplay.Get(551)).ScaleY(1).OnComplete(new SkinCommand("closed")))
				.To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(547)))
				.To(0.33f, TweenParams.Create().PositionY(MobiDisplay.Get(556)))
				.Delay(0.17f)
				.To(0.57f, TweenParams.Create().PositionY(MobiDisplay.Get(551)))
				.Delay(0.13f)
				;
			// Each eye is placed with the "normal" skin and squashed to ScaleY 0.95 over 0.13.
			// After 0.03 it jumps lower with ScaleY back at 1 and the "closed" skin, then moves
			// through Y 547, 556 and 551.
			AddTweenModel(AnchorId.EyeR, tweenEyeR);

			// eye left
			var tweenEyeL = TweenModel.Create()
				.Delay(0f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(176)).PositionY(MobiDisplay.Get(569)).OnComplete(new SkinCommand("normal")))
				.To(0.13f, TweenParams.Create().PositionY(MobiDisplay.Get(563.95f)).ScaleY(0.95f))
				.Delay(0.03f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(175)).PositionY(MobiDisplay.Get(551)).ScaleY(1).OnComplete(new SkinCommand("closed")))
				.To(0.1f, TweenParams.Create().PositionY(MobiDisplay.Get(547)))
				.To(0.33f, TweenParams.Create().PositionY(MobiDisplay.Get(556)))
				.Delay(0.17f)
				.To(0.57f, TweenParams.Create().PositionY(MobiDisplay.Get(551)))
				.Delay(0.13f)
				;
			// Mirrors the right eye at x 176/175 instead of 463/459. The only other difference is
			// the first target, 563.95 rather than 564.
			AddTweenModel(AnchorId.EyeL, tweenEyeL);

			// nose
			var tweenNose = TweenModel.Create()
				.Delay(0f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(321)).PositionY(MobiDisplay.Get(530)))
				.To(0.27f, TweenParams.Create().PositionY(MobiDisplay.Get(524)))
				.To(0.33f, TweenParams.Create().PositionY(MobiDisplay.Get(529)))
				.Delay(0.17f)
				.To(0.57f, TweenParams.Create().PositionY(MobiDisplay.Get(519)))
				.Delay(0.13f)
				;
			// The nose has no skin change. After its 0.27 opening step it follows the same 0.33 /
			// 0.17 / 0.57 / 0.13 rhythm as the hair and eyes, which keeps the parts moving
			// together.
			AddTweenModel(AnchorId.Nose, tweenNose);

			// mouth
			var tweenMouth = TweenModel.Create()
				.Delay(0f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(318)).PositionY(MobiDisplay.Get(365)).OnComplete(new SkinCommand("closed")))
				.To(0.13f, TweenParams.Create().PositionX(MobiDisplay.Get(318.15f)).PositionY(MobiDisplay.Get(359.8f)).ScaleX(0.9f).ScaleY(0.66f))
				.Delay(0.03f)
				.Apply(TweenParams.Create().PositionX(MobiDisplay.Get(319)).PositionY(MobiDisplay.Get(350)).ScaleX(0.75f).ScaleY(0.45f).OnComplete(new SkinCommand(Sleep)))
				.To(0.43f, TweenParams.Create().PositionY(MobiDisplay.Get(367)).ScaleX(0.78f).ScaleY(0.66f))
				.Delay(0.1f)
				.To(0.73f, TweenParams.Create().PositionX(MobiDisplay.Get(319.15f)).PositionY(MobiDisplay.Get(361.55f)).ScaleX(0.61f).ScaleY(0.24f))
				;
			// The mouth keeps its own timing (0.43, 0.1, 0.73). It takes the Sleep skin at the
			// second Apply and finishes shrunk to ScaleX 0.61, ScaleY 0.24.
			AddTweenModel(AnchorId.Mouth, tweenMouth);
		}
	}
}
