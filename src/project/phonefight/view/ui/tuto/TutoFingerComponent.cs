/*
 * Animated pointing hand for tutorials. SetTutoComponentParam stops the hand's running tweens,
 * then, according to the Action, snaps the hand into place, snaps it and starts a looping
 * animation, or glides it there while turning it toward the target and starts the loop on arrival.
 * Each loop pass ends with a tween command that calls back into the component to start the next
 * pass, so the loop runs until a new parameter or Destroy kills its tweens.
 */
using System;

using UnityEngine;

using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;

using com.nordevo.project.phonefight.utils;

using com.nordevo.project.phonefight.view.ui.tuto;

namespace com.nordevo.project.phonefight.view.ui.tuto
{
	public class TutoFingerComponent : TutoComponent
	{
		/// <summary>
		/// Hand sprite, taken from the CenteredContent pool in the constructor and destroyed in
		/// Destroy.
		/// </summary>
		protected CenteredContent finger;

		protected TutoFingerParam param;

		public TutoFingerComponent () : base()
		{
			ForcedZValue = -1230f;
			
			finger = Pools.CenteredContent.Create("shared_hand_pointing");
			AddChild (finger);
		}
		
		public override void SetTutoComponentParam (TutoComponentParam p)
		{
			// A parameter of another type returns before the reset, so the current param and any
			// running loop stay as they are.
			if (!(p is TutoFingerParam)) return;
			
			param = p as TutoFingerParam;
			
			resetAnimation ();
			
			// None snaps the hand without animating; Place snaps it and starts the animation.
			if (param.Action == TutoFingerParam.TutoFingerAction.None)
				place ();
			
			if (param.Action == TutoFingerParam.TutoFingerAction.Place) {
				place ();
				animate ();
			}
			
			// Move does not snap first, so the glide starts from wherever the hand is now.
			if (param.Action == TutoFingerParam.TutoFingerAction.Move)
				move ();
		}

		/// <summary>
		/// Scale and alpha go back to 1 because a Tap or Click pass can be killed partway, at a
		/// larger scale.
		/// </summary>
		protected void resetAnimation ()
		{
			Tween.KillTweensOf (finger);
			finger.Scale = 1f;
			finger.Alpha = 1f;
		}

		protected void place ()
		{
			finger.X = param.PosX;
			finger.Y = param.PosY;
			finger.Rotation = param.Rotation;
		}

		/// <summary>
		/// A 0.8 s glide to (PosX, PosY); MoveUpdate re-aims the hand on each update, and MoveEnd
		/// starts the loop.
		/// </summary>
		protected void move ()
		{
			Tween.Create (finger)
				.To (0.8f, 
					TweenParams.Create ()
					.Position(param.PosX, param.PosY)
					.OnUpdate(new TutoFingerComponentMoveUpdate(this))
					.OnComplete(new TutoFingerComponentMoveEnd(this))
				);
		}
		
		public void MoveEnd ()
		{
			animate ();
		}
		
		/// <summary>
		/// Uses the hand's live position, so the angle follows the glide rather than the final
		/// point.
		/// </summary>
		public void MoveUpdate ()
		{
			finger.Rotation = param.GetRotation(finger.XFloat, finger.YFloat);
		}

		/// <summary>
		/// Only Tap, Click and Point start a tween; any other Animation value leaves the hand
		/// still, with no loop.
		/// </summary>
		protected void animate ()
		{
			// Tap: jump to scale 1.3, shrink to 1 over 0.2 s, wait 0.1 s, then repeat, a 0.3 s
			// cycle.
			if (param.Animation == TutoFingerParam.TutoFingerAnimation.Tap) {
				Tween.Create (finger)
					.Apply (
						TweenParams.Create ().Scale (1.3f).Alpha (1f)
					)
					.To (0.2f, TweenParams.Create ().Scale (1f).Alpha (1f))
					.To (0.1f, 
						TweenParams.Create ().OnComplete (new TutoFingerComponentRepeatAnimation (this))
					);
			}

			// Click: grow to 1.3 over 0.2 s, shrink back over 0.1 s, hold 1 s, then repeat, a 1.3
			// s cycle.
			if (param.Animation == TutoFingerParam.TutoFingerAnimation.Click) {
				Tween.Create (finger)
					.To (0.2f, TweenParams.Create ().Scale (1.3f).Alpha (1f))
					.To (0.1f, TweenParams.Create ().Scale (1f).Alpha (1f))
					.To (1f, 
						TweenParams.Create ().OnComplete (new TutoFingerComponentRepeatAnimation (this))
					);
			}

			// Point: snap to (PosX, PosY), slide MobiDisplay.Get(50) along the Rotation angle over
			// 0.5 s, hold 0.5 s, then repeat; Rotation 0 gives +50 scaled in X, and Rotation 90
			// gives -50 in Y.
			if (param.Animation == TutoFingerParam.TutoFingerAnimation.Point) {
				Tween.Create (finger)
					.Apply (
						TweenParams.Create ().Scale (1f).PositionX (param.PosX).PositionY (param.PosY)
					)
					.To (0.5f, 
						TweenParams.Create ()
						.PositionX (param.PosX + (Mathf.Cos (param.Rotation * Mathf.Deg2Rad))*MobiDisplay.Get(50))
						.PositionY (param.PosY + (Mathf.Sin (-param.Rotation * Mathf.Deg2Rad))*MobiDisplay.Get(50))
					)
					.To (0.5f, 
						TweenParams.Create ().OnComplete (new TutoFingerComponentRepeatAnimation (this))
					);
			}
		}
		
		public void RepeatAnimation ()
		{
			animate ();
		}
		
		/// <summary>
		/// Tweens are killed before the hand is destroyed, so no pending move or repeat command
		/// calls back into it.
		/// </summary>
		public override void Destroy ()
		{
			if (finger != null) {
				Tween.KillTweensOf (finger);
				finger.Destroy ();
			}
			base.Destroy ();
		}
	}

	public class TutoFingerComponentMoveEnd : com.nordevo.fw.unity.tween.TweenCommand
	{
		private TutoFingerComponent comp;

		public TutoFingerComponentMoveEnd(TutoFingerComponent c)
		{
			comp = c;
		}

		public override void Execute()
		{
			comp.MoveEnd();
		}

		public override void Dispose()
		{
		}
	}

	/// <summary>
	/// Completion callback of each animation pass; it starts the next pass through RepeatAnimation.
	/// </summary>
	public class TutoFingerComponentRepeatAnimation : com.nordevo.fw.unity.tween.TweenCommand
	{
		private TutoFingerComponent comp;

		public TutoFingerComponentRepeatAnimation(TutoFingerComponent c)
		{
			comp = c;
		}

		public override void Execute()
		{
			comp.RepeatAnimation();
		}

		public override void Dispose()
		{
		}
	}

	public class TutoFingerComponentMoveUpdate : com.nordevo.fw.unity.tween.TweenCommand
	{
		private TutoFingerComponent comp;

		public TutoFingerComponentMoveUpdate(TutoFingerComponent c)
		{
			comp = c;
		}

		public override void Execute()
		{
			comp.MoveUpdate();
		}

		public override void Dispose()
		{
		}
	}
}
