/*
 * Plays a win celebration centred on the screen: a shadow, two rotating sun rays, two swords
 * swinging in, a flash and a win message, all pooled and hidden at construction. Play starts
 * staggered entry tweens. When the sun, sword and message tweens finish, their commands set public
 * flags that turn on idle motion in enterFrameHandler, which Play registers with the scene framer.
 * A waiter tween completes after 3 s and its notification is passed on to this object's listeners.
 * Destroy releases the children and removes the frame listener.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.tween.commands;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.fights.ui.anims
{
	public class WinAnim : Anim
	{
		private Shape shadow;
		private Container sunLight1;
		private Container sunLight2;
		private Container swordLeft;
		private Container light1;
		private Container flash;
		private Container swordRight;
		private Container light2;
		private Container cntWinMessage;
		private Container winMessage;

		/// <summary>
		/// mod05 and mod035 are phases advanced by 0.05 and 0.035 each frame. sin05 and cos05 cache
		/// their sine and cosine for that frame.
		/// </summary>
		private float sin05;
		private float cos05;
		private float mod05;
		private float mod035;

		/// <summary>
		/// Flags set by the tween commands below to enable idle motion per group.
		/// </summary>
		public bool SunLightAnimatable;
		public bool SwordsAnimatable;
		public bool WinMessageAnimatable;

		public WinAnim ()
		{
			shadow = Pools.Shape.Create("fight_shadow");
			shadow.Alpha = 0;
			// Each piece is offset by half its size so it centres on its container's origin, which
			// makes rotation and scaling pivot on the middle.
			shadow.X = - (int)(shadow.Width * 0.5f);
			shadow.Y = - (int)(shadow.Height * 0.5f);
			AddChild(shadow);

			sunLight1 = Pools.Container.Create();
			Shape sl1 = Pools.Shape.Create("fight_youwin_sunlight1");
			sl1.X = -(int)(sl1.Width * 0.5f) + MobiDisplay.Get(18);
			sl1.Y = -(int)(sl1.Height * 0.5f);
			sunLight1.AddChild(sl1);
			sunLight1.Alpha = 0;
			sunLight1.Rotation = 40;
			AddChild(sunLight1);

			sunLight2 = Pools.Container.Create();
			Shape sl2 = Pools.Shape.Create("fight_youwin_sunlight1");
			sl2.X = -(int)(sl2.Width * 0.5f) + MobiDisplay.Get(18);
			sl2.Y = -(int)(sl2.Height * 0.5f);
			sunLight2.AddChild(sl2);
			sunLight2.Alpha = 0;
			sunLight2.Rotation = 0;
			AddChild(sunLight2);

			swordLeft = Pools.Container.Create();
			Shape sw1 = Pools.Shape.Create("fight_youwin_sword_left");
			sw1.X = -(int)(sw1.Width * 0.5f);
			sw1.Y = -(int)(sw1.Height * 0.5f);
			swordLeft.AddChild(sw1);
			swordLeft.Alpha = 0;
			AddChild(swordLeft);

			flash = Pools.Container.Create();
			Shape s3 = Pools.Shape.Create("fight_youwin_flash");
			s3.X = -(int)(s3.Width * 0.5f);
			s3.Y = -(int)(s3.Height * 0.5f);
			flash.AddChild(s3);
			flash.Alpha = 0;
			AddChild(flash);

			swordRight = Pools.Container.Create();
			Shape sw2 = Pools.Shape.Create("fight_youwin_sword_left");
			// Uses the same sword art mirrored. A mirrored shape extends leftward from its X, so
			// the offset is positive.
			sw2.X = (int)(sw2.Width * 0.5f);
			sw2.Y = -(int)(sw2.Height * 0.5f);
			sw2.ScaleX = -1;
			swordRight.AddChild(sw2);
			swordRight.Alpha = 0;
			AddChild(swordRight);

			cntWinMessage = Pools.Container.Create();
			winMessage = Pools.Container.Create();
			Shape s4 = Pools.Shape.Create("fight_youwin");
			s4.X = -(int)(s4.Width * 0.5f);
			s4.Y = -(int)(s4.Height * 0.5f);
			winMessage.AddChild(s4);
			winMessage.Alpha = 0;
			// The message sits 200 units up; enterFrameHandler later sways it around this height.
			cntWinMessage.Y = MobiDisplay.Get(-200);
			cntWinMessage.AddChild(winMessage);
			AddChild(cntWinMessage);

			// Places the animation's origin at the screen centre.
			X = (int) (MainScene.WIDTH * 0.5f);
			Y = (int) (MainScene.HEIGHT * 0.5f);
		}

		#region Animation sequence
		/// <summary>
		/// The rays rotate every frame; scaling, sword drift and message sway run only once their
		/// flags are set. The ray scale pulses by ±0.015.
		/// </summary>
		private void enterFrameHandler (Notif n)
		{
			sin05 = UnityEngine.Mathf.Sin (mod05);
			cos05 = UnityEngine.Mathf.Cos (mod05);

			sunLight1.Rotation += 0.25f;
			sunLight2.Rotation += 0.35f;

			float mod1 = sin05 * 0.25f;
			float mod2 = cos05 * 0.25f;
			float mod3 = sin05 * 0.015f;
			float mod4 = cos05 * 0.015f;

			if (SunLightAnimatable) {
				sunLight1.Scale = 1 + mod3;
				sunLight2.Scale = 1 + mod4;
			}
			if (SwordsAnimatable) {
				// These add to the position each frame. Summing 0.25·sin over 0.05 steps drifts a
				// sword by up to about 10 units and back.
				swordLeft.Y += mod1;
				swordRight.Y += mod2;
				swordLeft.Rotation += mod4;
				swordRight.Rotation += mod3;

				flash.Y += UnityEngine.Mathf.Sin (mod035) * 0.25f;
				flash.Rotation += mod3;
			}
			if (WinMessageAnimatable) {
				// Set absolutely rather than added, so the message sways ±4 units around its base
				// height without drifting.
				cntWinMessage.Y = MobiDisplay.Get (-200) + sin05 * 4;
				winMessage.Rotation += mod3;
			}
			mod035 += 0.035f;
			mod05 += 0.05f;
		}

		private void animEndHandler (Notif n)
		{
			// Passes the waiter's completion notification on to this animation's listeners.
			DispatchNotif (n);
		}
		#endregion

		public override void Play ()
		{
			Tween.Create (shadow).To (0.25f, TweenParams.Create().Alpha (1));

			// Each sword starts turned 180 and pushed 100 units outward. After 0.2 s it becomes
			// visible and swings back with Back easing. The target is read from the
			// already-shifted X, so the swing returns it to its start.
			swordLeft.Rotation = 180;
			swordLeft.X -= MobiDisplay.Get (100);
			Tween.Create (swordLeft).Delay (0.2f).Apply (
				TweenParams.Create().Alpha (1)).To (0.25f, TweenParams.Create().PositionX (swordLeft.X + MobiDisplay.Get (100)).Rotation (0).Easing (Back.EaseOut));
			swordRight.Rotation = -180;
			swordRight.X += MobiDisplay.Get (100);
			Tween.Create (swordRight).Delay (0.2f).Apply (
				TweenParams.Create().Alpha (1))
				.To (0.25f, TweenParams.Create().PositionX (swordRight.X - MobiDisplay.Get (100)).Rotation (0).Easing (Back.EaseOut).OnComplete (new SwordsCommand (this)));

			flash.ScaleX = flash.ScaleY = 0.4f;
			// The flash waits 0.325 s, pops from 0.4 to full size while moving down 100 units,
			// holds 1 s, then fades over 2 s.
			Tween.Create (flash).Delay (0.325f).To (0.25f, TweenParams.Create().Alpha (1).PositionY (flash.Y + MobiDisplay.Get (100)).Scale (1).Easing (Back.EaseOut)).Delay (1).To (2f, TweenParams.Create().Alpha (0).Easing (Back.EaseOut));

			sunLight1.ScaleX = sunLight1.ScaleY = 0.4f;
			// Only the first ray's tween carries the command, and that one flag enables the pulse
			// for both rays.
			Tween.Create (sunLight1).Delay (0.25f, false).To (0.3f, TweenParams.Create().Alpha (1).Scale (1).Easing (Back.EaseOut).OnComplete (new SunLightCommand (this)), false);

			sunLight2.ScaleX = sunLight2.ScaleY = 0.4f;
			Tween.Create (sunLight2).Delay (0.25f, false).To (0.3f, TweenParams.Create().Alpha (1).Scale (1).Easing (Back.EaseOut), false);

			winMessage.ScaleX = winMessage.ScaleY = 2;
			Tween.Create (winMessage).Delay (0.35f).To (0.25f, TweenParams.Create().Scale (1).Alpha (1).Easing (Back.EaseOut).OnComplete (new WinMessageCommand (this)));

			// Registered here, so the rays start turning at once, even while still transparent.
			MainScene.Scene.Framer.AddEnterFrameListener (enterFrameHandler);

			WaiterCommand w = new WaiterCommand ();
			w.AddNotifListener (Notif.COMPLETE, animEndHandler);

			// A bare 3 s delay on this object whose completion fires the waiter, marking the
			// animation's end.
			Tween.Create (this).Delay (3).Apply (
				TweenParams.Create().OnComplete (w));
		}

		public override void Destroy ()
		{
			if (shadow != null) {
				shadow.Destroy ();
			}
			if (sunLight1 != null) {
				sunLight1.Destroy ();
			}
			if (sunLight2 != null) {
				sunLight2.Destroy ();
			}
			if (swordLeft != null) {
				swordLeft.Destroy ();
			}
			if (light1 != null) {
				light1.Destroy ();
			}
			if (flash != null) {
				flash.Destroy ();
			}
			if (swordRight != null) {
				swordRight.Destroy ();
			}
			if (light2 != null) {
				light2.Destroy ();
			}
			if (cntWinMessage != null) {
				cntWinMessage.Destroy ();
			}
			if (winMessage != null) {
				winMessage.Destroy ();
			}
			// Removes the listener Play added so the handler stops moving released children.
			MainScene.Scene.Framer.RemoveEnterFrameListener (enterFrameHandler);
		}
	}

	/// <summary>
	/// Each of these commands sets one WinAnim flag when its tween completes.
	/// </summary>
	public class SunLightCommand : TweenCommand
	{
		private WinAnim anim;

		public SunLightCommand (WinAnim anim)
		{
			this.anim = anim;
		}

		public override void Execute ()
		{
			anim.SunLightAnimatable = true;
		}

		public override void Dispose ()
		{
			base.Dispose ();
		}
	}

	public class SwordsCommand : TweenCommand
	{
		private WinAnim anim;

		public SwordsCommand (WinAnim anim)
		{
			this.anim = anim;
		}

		public override void Execute ()
		{
			anim.SwordsAnimatable = true;
		}

		public override void Dispose ()
		{
			base.Dispose ();
		}
	}

	public class WinMessageCommand : TweenCommand
	{
		private WinAnim anim;

		public WinMessageCommand (WinAnim anim)
		{
			this.anim = anim;
		}

		public override void Execute ()
		{
			anim.WinMessageAnimatable = true;
		}

		public override void Dispose ()
		{
			base.Dispose ();
		}
	}
}
