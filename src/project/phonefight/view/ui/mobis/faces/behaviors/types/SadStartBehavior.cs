/*
 * Builds the "sad_start" face animation as one timeline per anchor: right eye, left eye, nose and
 * mouth. Each timeline is a chain of Delay, Apply and To steps, and OnComplete skin commands
 * switch an anchor's skin partway through. The constructor calls init, which builds each
 * TweenModel and registers it with AddTweenModel under its AnchorId. All four timelines therefore
 * exist as soon as the object is constructed. Positions go through MobiDisplay.Get, while scale
 * factors are passed as plain values.
 */
using UnityEngine;
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.behaviors.types
{
	public class SadStartBehavior : Behavior
	{
		/// <summary>
		/// The 1f passed to the base is a separate value from the timeline lengths below, which sum
		/// to 0.9 for the eyes and nose and to 0.86 for the mouth.
		/// </summary>
		public SadStartBehavior () : base("sad_start", 1f)
		{
			init ();
		}

		private void init ()
		{
			// Right eye timeline: it starts on the "normal" skin and squashes to ScaleY 0.94. It
			// drops to Y 554 on the "closed" skin, then reopens with the Sad skin and settles back
			// at 569 before a final squash. Time arguments: 0.1+0.03+0.03+0.03+0.2+0.27+0.17+0.07
			// = 0.9.
			TweenModel tm = TweenModel.Create()
				.Delay (0.0f)
				.Apply (TweenParams.Create ()
					.PositionX (MobiDisplay.Get (463f))
					.PositionY (MobiDisplay.Get (569f))
					.OnComplete (new SkinCommand ("normal"))
				)
				.To (0.1f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (564f))
					.ScaleY (0.94f)
				)
				.Delay (0.03f)
				.Apply (TweenParams.Create ()
					.PositionY (MobiDisplay.Get (554f))
					.ScaleY (1f)
					.OnComplete (new SkinCommand ("closed"))
				)
				.Delay (0.03f)
				.Apply (TweenParams.Create ()
					.PositionY (MobiDisplay.Get (556f))
				)
				.Delay (0.03f)
				.Apply (TweenParams.Create ()
					.PositionY (MobiDisplay.Get (564f))
					.ScaleY (0.94f)
					.OnComplete (new SkinCommand (Sad))
				)
				.To (0.2f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (569f))
					.ScaleY (1f)
				)
				.Delay (0.27f)
				.To (0.17f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (564f))
					.ScaleY (0.94f)
				)
				.Delay (0.07f)
			;
			AddTweenModel (AnchorId.EyeR, tm);

			// The left eye has the same step timing and skin changes as the right eye, but is
			// placed at X 176 instead of 463.
			tm = TweenModel.Create()
				.Delay (0.0f)
				.Apply (TweenParams.Create ()
					.PositionX (MobiDisplay.Get (176f))
					.PositionY (MobiDisplay.Get (569f))
					.OnComplete (new SkinCommand ("normal"))
				)
				.To (0.1f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (563.9f))
					.ScaleY (0.94f)
				)
				.Delay (0.03f)
				.Apply (TweenParams.Create ()
					.PositionY (MobiDisplay.Get (554f))
					.ScaleY (1f)
					.OnComplete (new SkinCommand ("closed"))
				) 
				.Delay (0.03f)
				.Apply (TweenParams.Create ()
					.PositionY (MobiDisplay.Get (556f))
				)
				.Delay (0.03f)
				.Apply (TweenParams.Create ()
					.PositionY (MobiDisplay.Get (564f))
					.ScaleY (0.94f)
					.OnComplete (new SkinCommand (Sad))
				)
				.To (0.2f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (569f))
					.ScaleY (1f)
				)
				.Delay (0.27f)
				.To (0.17f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (564f))
					.ScaleY (0.94f)
				)
				.Delay (0.07f)
			;
			AddTweenModel (AnchorId.EyeL, tm);

			// The nose never changes skin. It dips from Y 530 to 525, returns to 530, then dips to
			// 524, over 0.13+0.23+0.3+0.17+0.07 = 0.9.
			tm = TweenModel.Create()
				.Delay (0.0f)
				.Apply (TweenParams.Create ()
					.PositionX (MobiDisplay.Get (321f))
					.PositionY (MobiDisplay.Get (530f))
				)
				.To (0.13f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (525f))
				)
				.To (0.23f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (530f))
				)
				.Delay (0.3f)
				.To (0.17f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (524f))
				)
				.Delay (0.07f)
			;
			AddTweenModel (AnchorId.Nose, tm);

			// The mouth switches from "closed" to Sad at 0.16 (the 0.13 tween plus a 0.03 delay).
			// It widens to ScaleX 1.1 while closed and returns to 1 as it rises to Y 372. It ends
			// on the 0.2 tween with no trailing delay, for 0.86 in total.
			tm = TweenModel.Create()
				.Delay (0.0f)
				.Apply (TweenParams.Create ()
					.PositionX (MobiDisplay.Get (318f))
					.PositionY (MobiDisplay.Get (365f))
					.OnComplete (new SkinCommand ("closed"))
				)
				.To (0.13f, TweenParams.Create ()
					.PositionX (MobiDisplay.Get (317.8f))
					.PositionY (MobiDisplay.Get (370f))
					.ScaleX (1.1f)
				)
				.Delay (0.03f)
				.Apply (TweenParams.Create ()
					.PositionX (MobiDisplay.Get (318f))
					.PositionY (MobiDisplay.Get (364f))
					.OnComplete (new SkinCommand (Sad))
				)
				.To (0.23f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (372f))
					.ScaleX (1f)
				)
				.Delay (0.27f)
				.To (0.2f, TweenParams.Create ()
					.PositionY (MobiDisplay.Get (364f))
					.ScaleX (1.1f)
				)
			;
			AddTweenModel (AnchorId.Mouth, tm);
		}


	}
}
