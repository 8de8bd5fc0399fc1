/*
 * Plays a defeat sequence centred on screen: a broken sword and a winning sword converge, and a
 * white flash covers the screen. During the flash, the broken sword is replaced by flying pieces
 * and a defeat message. Play starts the first tweens and a timeline on the anim itself, whose
 * FlashCommand calls Flash. Flash's timeline runs a BreakCommand that calls Break, and Break's
 * message tween ends with an AnimateCommand that calls Animate. The per-frame drift is registered
 * with the framer and removed in Destroy. After that timeline's further 2.5 s delay, this anim
 * re-dispatches the COMPLETE notification of a WaiterCommand.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.commands;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims;

using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.fights.ui.anims {

	public class LooseAnim : Anim {

		private Container cnt;
		private Shape shadow;

		/// <summary>
		/// swordWin starts below the screen and rises to the centre; swordBroken starts up and to
		/// the left with its shape rotated, and slides to the centre.
		/// </summary>
		private Container swordWin;
		private Container swordBroken;

		//parts de l'épée cassée
		private Container swordBrokenPart1;
		private Container swordBrokenPart2;
		/// <summary>
		/// These pieces are built in the constructor but only added to cnt in Break.
		/// </summary>
		private Container swordBrokenParts;

		//message de défaite
		private Container cntLooseMessage;
		private Container looseMessage;

		//blanc pour le flash
		private Shape white;

		//valeurs d'animations
		private float sin05;
		private float cos05;
		/// <summary>
		/// mod05 is the phase in radians driving the drift, advanced by 0.05 per frame.
		/// </summary>
		private float mod05;
		private float mod035;

		public LooseAnim() {
			// The anim's own origin is the screen centre, so every child position below is an
			// offset from it.
			X = (int)(MainScene.WIDTH * 0.5f);
			Y = (int)(MainScene.HEIGHT * 0.5f); 

			//le container.
			cnt = Pools.Container.Create();
			AddChild(cnt);

			//l'ombre.
			shadow = Pools.Shape.Create("fight_shadow");
			shadow.X = -(int)(shadow.Width * 0.5f);
			shadow.Y = -(int)(shadow.Height * 0.5f);
			shadow.Alpha = 0;
			cnt.AddChild(shadow);

			//l'épée qui est gagnante.
			swordWin = Pools.Container.Create();
			Shape shape = Pools.Shape.Create("fight_youloose_sword_big");
			shape.X = -(int)(shape.Width * 0.5f);
			shape.Y = -(int)(shape.Height * 0.5f);
			swordWin.AddChild(shape);
			// Starts a full screen height below the centre, out of view, and Play raises it to 0.
			swordWin.Y = MainScene.HEIGHT;
			cnt.AddChild(swordWin);

			//l'épée cassée
			swordBroken = Pools.Container.Create();
			shape = Pools.Shape.Create("fight_youloose_sword_big");
			// Rotating the inner shape tilts this sword, while the container keeps plain
			// coordinates for its slide to (0, 0).
			shape.Rotation = 120;
			shape.X = -(int)(shape.Width * 0.5f);
			shape.Y = -(int)(shape.Height * 0.5f);
			swordBroken.AddChild(shape);
			swordBroken.X = MobiDisplay.Get(-400);
			swordBroken.Y = MobiDisplay.Get(-325);
			swordBroken.Alpha = 0;
			cnt.AddChild(swordBroken);

			//les bouts de l'épée cassée
			swordBrokenPart1 = Pools.Container.Create();
			shape = Pools.Shape.Create("fight_youloose_sword_firstpart");
			shape.X = -(int)(shape.Width * 0.5f);
			shape.Y = -(int)(shape.Height * 0.5f);
			swordBrokenPart1.AddChild(shape);

			swordBrokenPart2 = Pools.Container.Create();
			shape = Pools.Shape.Create("fight_youloose_sword_eclat_big");
			shape.X = -(int)(shape.Width * 0.5f);
			shape.Y = -(int)(shape.Height * 0.5f);
			swordBrokenPart2.AddChild(shape);

			swordBrokenParts = Pools.Container.Create();
			shape = Pools.Shape.Create("fight_youloose_eclats_small");
			shape.X = -(int)(shape.Width * 0.5f);
			shape.Y = -(int)(shape.Height * 0.5f);
			swordBrokenParts.AddChild(shape);

			cntLooseMessage = Pools.Container.Create();
			looseMessage = Pools.Container.Create();
			shape = Pools.Shape.Create("fight_youloose");
			shape.X = -(int)(shape.Width * 0.5f);
			shape.Y = -(int)(shape.Height * 0.5f);
			looseMessage.AddChild(shape);
			looseMessage.Alpha = 0;
			// Starts at double size and fully transparent; Break shrinks it to 1 while fading it
			// in.
			looseMessage.Scale = 2;
			cntLooseMessage.X = MobiDisplay.Get(-30);
			cntLooseMessage.Y = MobiDisplay.Get(-130);
			cntLooseMessage.AddChild(looseMessage);

			//le blanc
			white = Pools.Shape.Create(MainScene.WIDTH, MainScene.HEIGHT, Color.white);
			// white is a screen-sized rectangle; with the anim at the screen centre, shifting it
			// by half its size makes it cover the whole screen.
			white.X = -white.Width * 0.5f;
			white.Y = -white.Height * 0.5f;
			white.Alpha = 0;
			AddChild(white);
		}

		private void enterFrameHandler(Notif n) {
			// Positions are incremented rather than set, so each piece accumulates the wave:
			// summing 0.25·cos(0.05k) swings about 0.25/0.05 = 5 either side, the sin terms drift
			// between 0 and about 10 below the start, and swordBrokenParts, at 0.15, swings about
			// 3.
			sin05 = Mathf.Sin(mod05);
			cos05 = Mathf.Cos(mod05);

			float sin1 = sin05 * 0.25f;
			float cos1 = cos05 * 0.25f;

			mod035 += 0.035f;
			mod05 += 0.05f;

			swordWin.Y += cos1;
			swordBrokenPart1.Y += sin1;
			swordBrokenPart2.Y += sin1;
			swordBrokenParts.Y += cos05 * 0.15f;
			cntLooseMessage.Y += cos1;
		}

		private void animEndHandler(Notif n) {
			// Forwards the waiter's COMPLETE notification unchanged, so listeners on this anim
			// receive the same Notif object.
			DebugUtils.LOG("anim end");
			DispatchNotif(n);
		}

		public override void Play() {
			Tween.Create(shadow).
				  To(0.25f, TweenParams.Create().
							   Alpha(1));

			// The broken sword arrives in 0.225 s, slightly before the winning sword's 0.25 s.
			Tween.Create(swordBroken).
				  To(0.225f, TweenParams.Create().
								 Position(0, 0).
								 Alpha(1).
								 Easing(new EasingFunction(Quadratic.EaseIn)));

			Tween.Create(swordWin).
				  To(0.25f, TweenParams.Create().
								PositionY(0).
								Easing(new EasingFunction(Quadratic.EaseIn)));

			MainScene.Scene.Framer.AddEnterFrameListener(enterFrameHandler);

			WaiterCommand waiter = new WaiterCommand();
			waiter.AddNotifListener(Notif.COMPLETE, animEndHandler);

			// The flash is scheduled at 0.235 s, just before the swords finish moving, and the
			// waiter completes 2.5 s after that.
			Tween.Create(this).
				  Delay(0.25f - 0.015f).
				  Apply(TweenParams.Create().OnComplete(new FlashCommand(this))).
				  Delay(2.5f).
				  Apply(TweenParams.Create().OnComplete(waiter));
		}

		public void Flash() {
			// The white appears at once, the sword is swapped 0.1 s later while the screen is
			// fully white, and then the white fades over 0.25 s.
			Tween.Create(white).
				  Apply(TweenParams.Create().Alpha(1)).
				  Delay(0.1f).
				  Apply(TweenParams.Create().OnComplete(new BreakCommand(this))).
				  To(0.25f, TweenParams.Create().Alpha(0));
		}

		public void Break() {
			// Removing the whole sword and adding its pieces at the same moment hides the swap
			// behind the flash.
			cnt.RemoveChild(swordBroken);

			cnt.AddChild(swordBrokenPart1);
			cnt.AddChild(swordBrokenPart2);
			cnt.AddChild(swordBrokenParts);

			cnt.AddChild(cntLooseMessage);

			// Back.EaseOut makes each piece pass its target slightly before settling, giving the
			// impact a recoil.
			Tween.Create(swordWin).
				  To(0.25f, TweenParams.Create().
								PositionY(MobiDisplay.Get(130)).
								Easing(Back.EaseOut));

			Tween.Create(swordBrokenPart1).
				  To(0.25f, TweenParams.Create().
								Position(MobiDisplay.Get(-91), MobiDisplay.Get(50)).
								Easing(Back.EaseOut));
			Tween.Create(swordBrokenPart2).
				  To(0.25f, TweenParams.Create().
								Position(MobiDisplay.Get(84), MobiDisplay.Get(65)).
								Easing(Back.EaseOut));
			Tween.Create(swordBrokenParts).
				  To(0.25f, TweenParams.Create().
								Position(MobiDisplay.Get(20), MobiDisplay.Get(-25)).
								Easing(Back.EaseOut));

			// When the message finishes its entrance, AnimateCommand starts the idle drift.
			Tween.Create(looseMessage).
				  To(0.25f, TweenParams.Create().
								Scale(1).
								Alpha(1).
								OnComplete(new AnimateCommand(this)));
		}

		public void Animate() {
			MainScene.Scene.Framer.AddEnterFrameListener(enterFrameHandler);
		}

		public override void Destroy() {
			// Each part is destroyed through its own field, including the pieces and message that
			// are only attached to cnt once Break has run.
			if(cnt != null) {
				cnt.Destroy();
			}

			if(shadow != null) {
				shadow.Destroy();
			}

			if(swordWin != null) {
				swordWin.Destroy();
			}

			if(swordBroken != null) {
				swordBroken.Destroy();
			}

			if(swordBrokenPart1 != null) {
				swordBrokenPart1.Destroy();
			}

			if(swordBrokenPart2 != null) {
				swordBrokenPart2.Destroy();
			}

			if(swordBrokenParts != null) {
				swordBrokenParts.Destroy();
			}

			if(cntLooseMessage != null) {
				cntLooseMessage.Destroy();
			}

			if(looseMessage != null) {
				looseMessage.Destroy();
			}

			if(white != null) {
				white.Destroy();
			}

			// Removing the listener ends the drift, so the handler stops moving the destroyed
			// containers.
			MainScene.Scene.Framer.RemoveEnterFrameListener(enterFrameHandler);
		}
	}

	/// <summary>
	/// FlashCommand, BreakCommand and AnimateCommand each forward to one LooseAnim step when the
	/// tween reaches them, and drop their reference in Destroy.
	/// </summary>
	public class FlashCommand : TweenCommand {

		private LooseAnim anim;

		public FlashCommand(LooseAnim anim) {
			this.anim = anim;
		}

		public override void Execute() {
			anim.Flash();
		}

		public override void Destroy() {
			anim = null;
		}
	}

	public class BreakCommand : TweenCommand {

		private LooseAnim anim;

		public BreakCommand(LooseAnim anim) {
			this.anim = anim;
		}

		public override void Execute() {
			anim.Break();
		}

		public override void Destroy() {
			anim = null;
		}
	}

	public class AnimateCommand : TweenCommand {

		private LooseAnim anim;

		public AnimateCommand(LooseAnim anim) {
			this.anim = anim;
		}

		public override void Execute() {
			anim.Animate();
		}

		public override void Destroy() {
			anim = null;
		}
	}
}
