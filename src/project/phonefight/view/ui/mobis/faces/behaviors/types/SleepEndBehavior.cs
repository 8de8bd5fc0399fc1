/*
 * Builds the "sleep_end" face animation, and the constructor registers one timeline each for both
 * eyes, the nose and the mouth. The eyes stay on the "closed" skin and the mouth on Sleep, while
 * each anchor rises once and falls back to its starting pose. These timelines match
 * SleepRepeatBehavior's, except that there is no hair timeline and the nose does not scale.
 */
using UnityEngine;
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
public class SleepEndBehavior : Behavior
	{
		public SleepEndBehavior () : base("sleep_end", 0.4f)
		{
			init ();
		}

		private void init ()
		{
			// Right eye schedule: a 0.1 delay, a 0.97 rise from Y 551 to 557, a 0.37 hold, a 1.07
			// fall back to 551 and a 0.3 hold, for 2.81 in total.
			TweenModel tm = TweenModel.Create()
				.Delay (0.0f)
				.Apply (TweenParams.Create ()
					.PositionX (MobiDisplay.Get(459f))
					.PositionY (MobiDisplay.Get (551f))
					.OnComplete (new SkinCommand ("closed"))
				)
				.Delay (0.1f)
				.To (0.97f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (557f))
				)
				.Delay (0.37f)
				.To (1.07f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (551f))
				)
				.Delay (0.3f)
			;
			AddTweenModel (AnchorId.EyeR, tm);

			// The left eye matches the right eye at X 175, but adds an Apply setting Y 556 after
			// the hold, just before the 1.07 fall to 551.
			tm = TweenModel.Create()
				.Delay (0.0f)
				.Apply (TweenParams.Create ()
					.PositionX (MobiDisplay.Get(175f))
					.PositionY (MobiDisplay.Get (551f))
					.OnComplete (new SkinCommand ("closed"))
				) 
				.Delay (0.1f)
				.To (0.97f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (557f))
				)
				.Delay (0.37f)
				.Apply (TweenParams.Create ()
					.PositionY (MobiDisplay.Get (556f))
				)
				.To (1.07f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (551f))
				)
				.Delay (0.3f)
			;
			AddTweenModel (AnchorId.EyeL, tm);

			// The nose rises from Y 519 to 529 and back on the same 0.1/0.97/0.37/1.07/0.3
			// schedule as the eyes.
			tm = TweenModel.Create()
				.Delay (0.0f)
				.Apply (TweenParams.Create ()
					.PositionX (MobiDisplay.Get (321f))
					.PositionY (MobiDisplay.Get (519f))
				)
				.Delay (0.1f)
				.To (0.97f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (529f))
				)
				.Delay (0.37f)
				.To (1.07f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (519f))
				)
				.Delay (0.3f)
			;
			AddTweenModel (AnchorId.Nose, tm);

			// The mouth scale goes from (0.61, 0.24) to (0.78, 0.53) and back, with the Sleep skin
			// set at the start. Its steps sum to 2.8, which is 0.01 shorter than the eye and nose
			// timelines.
			tm = TweenModel.Create()
				.Delay (0.0f)
				.Apply (TweenParams.Create ()
					.PositionX (MobiDisplay.Get (319.15f))
					.PositionY (MobiDisplay.Get (361.55f))
					.ScaleX (0.61f)
					.ScaleY (0.24f)
					.OnComplete (new SkinCommand (Sleep))
				)
				.Delay (0.03f)
				.To (1.17f, TweenParams.Create ()
					.PositionX (MobiDisplay.Get (319f))
					.PositionY (MobiDisplay.Get (366.85f))
					.ScaleX (0.78f)
					.ScaleY (0.53f)
				)
				.Delay (0.17f)
				.To (1.23f, TweenParams.Create ()
					.PositionX (MobiDisplay.Get (319.15f))
					.PositionY (MobiDisplay.Get (361.55f))
					.ScaleX (0.61f)
					.ScaleY (0.24f)
				)
				.Delay (0.2f)
			;
			AddTweenModel (AnchorId.Mouth, tm);
		}


	}
}
