/*
 * Builds the "sleep_repeat" face animation, and the constructor registers timelines for the hair,
 * both eyes, the nose and the mouth. The eye, nose and mouth timelines end on the positions they
 * start from, with the eyes held on the "closed" skin and the mouth on Sleep. These three
 * timelines match SleepEndBehavior's, and this class adds a hair timeline and a nose scale.
 */
using UnityEngine;
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
	public class SleepRepeatBehavior : Behavior
	{
		/// <summary>
		/// The base receives 2.75, while the eye and nose timelines sum to 2.81
		/// (0.1+0.97+0.37+1.07+0.3) and the mouth timeline sums to 2.8.
		/// </summary>
		public SleepRepeatBehavior () : base("sleep_repeat", 2.75f)
		{
			init ();
		}

		private void init ()
		{
			TweenModel tm;
			// The hair has no opening Apply and only relative Y steps: +2.5 over 0.97, then -2.5
			// over 1.07, which sum to zero. It uses the same 0.1/0.37/0.3 delays as the eyes, so
			// it moves on their schedule without setting any absolute position.
			tm = TweenModel.Create()
				.Delay (0.1f)
				.To (0.97f, TweenParams.Create ()
					.RelativePositionY (MobiDisplay.Get(2.5f))
				)
				.Delay (0.37f)
				.To (1.07f, TweenParams.Create ()
					.RelativePositionY (MobiDisplay.Get(-2.5f))
				)
				.Delay (0.3f)
			;
			AddTweenModel (AnchorId.Hair, tm);

			tm = TweenModel.Create()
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

			// The left eye matches the right eye at X 175 instead of 459, plus an Apply to Y 556
			// just before the 1.07 fall to 551.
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

			// As it rises from Y 519 to 529, the nose also scales to 1.05, and it returns to scale
			// 1 as it falls back.
			tm = TweenModel.Create()
				.Delay (0.0f)
				.Apply (TweenParams.Create ()
					.PositionX (MobiDisplay.Get (321f))
					.PositionY (MobiDisplay.Get (519f))
				)
				.Delay (0.1f)
				.To (0.97f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (529f))
					.Scale(1.05f)
				)
				.Delay (0.37f)
				.To (1.07f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (519f))
					.Scale(1f)
				)
				.Delay (0.3f)
			;
			AddTweenModel (AnchorId.Nose, tm);

			// Mouth timeline. It keeps the Sleep skin, and its pose returns to
			// (0.61, 0.24) at the end. Length: 0.03+1.17+0.17+1.23+0.2 = 2.8 s.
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
