/*
 * Builds a versus loading screen from a lightning shape, V and S shapes and a chrono shape, all
 * hidden at first. Show shifts each piece away from its resting place and tweens it back with
 * staggered delays. When the S tween completes, a Waiter calls StartWaiting, which registers a
 * per-frame bob. Hide removes the bob and tweens every piece out of view. When the chrono tween
 * completes, a DispatchCommand sends "animNotifComplete". Destroy also removes the enter-frame
 * listener.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.commands;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.utils;

using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.fights.ui.anims {

	public class LoadingAnim : Container {

		/// <summary>
		/// Resting local positions of v and s inside their containers, kept so the bob can add an
		/// offset to a fixed base each frame.
		/// </summary>
		private Vector2 coordsV;
		private Vector2 coordsS;

		private Container cntLightning;
		/// <summary>
		/// Inner container that takes the rotation, scale and bob, so the outer cntLightning's
		/// position tween is not overwritten.
		/// </summary>
		private Container cntLightningRotation;
		private Shape lightning;

		private Container cntV;
		private Shape v;

		private Container cntS;
		private Shape s;

		private Shape chrono;

		/// <summary>
		/// Resting Y of chrono; chrono starts 50 less than this, and Show tweens it to this value.
		/// </summary>
		private float pyChrono;

		/// <summary>
		/// Phase angles in radians for the bob of v, s, lightning and chrono.
		/// </summary>
		private float vv;
		private float vs;
		private float vl;
		private float vc;

		public LoadingAnim() {
			cntLightning = Pools.Container.Create();
			cntLightning.Alpha = 0;

			cntLightningRotation = Pools.Container.Create();
			cntLightning.AddChild(cntLightningRotation);

			lightning = Pools.Shape.Create("fight_vs_lightning");
			lightning.X = -(int)(lightning.Width * 0.5f);
			lightning.Y = -(int)(lightning.Height * 0.5f);
			cntLightningRotation.AddChild(lightning);

			cntLightning.X = (int)(MainScene.WIDTH * 0.5f);
			cntLightning.Y = (int)(MainScene.HEIGHT * 0.5f);

			AddChild(cntLightning);

			cntV = Pools.Container.Create();
			cntV.Alpha = 0;

			v = Pools.Shape.Create("fight_vs_v");

			coordsV.x = -(int)(v.Width * 0.5f);
			coordsV.y = -(int)(v.Height * 0.5f);

			v.X = coordsV.x;
			v.Y = coordsV.y;

			cntV.AddChild(v);
			cntV.X = (int)(MainScene.WIDTH * 0.5f);
			cntV.Y = (int)(MainScene.HEIGHT * 0.5f);

			AddChild(cntV);

			cntS = Pools.Container.Create();
			cntS.Alpha = 0;

			s = Pools.Shape.Create("fight_vs_s");

			coordsS.x = -(int)(s.Width * 0.5f);
			coordsS.y = -(int)(s.Height * 0.5f);

			s.X = coordsS.x;
			s.Y = coordsS.y;

			cntS.AddChild(s);
			cntS.X = (int)(MainScene.WIDTH * 0.5f);
			cntS.Y = (int)(MainScene.HEIGHT * 0.5f);

			AddChild(cntS);

			chrono = Pools.Shape.Create("fight_vs_chrono");
			chrono.X = (int)((MainScene.WIDTH - chrono.Width) * 0.5f) - MobiDisplay.Get(50);
			chrono.Y = (int)((MainScene.HEIGHT - chrono.Height) * 0.5f) - MobiDisplay.Get(150);
			chrono.Alpha = 0;
			AddChild(chrono);

			pyChrono = chrono.Y + 50;
		}

		private void enterFrameHandler(Notif ntf) {
			// Each frame sets an absolute offset from the saved base, so the motion stays bounded:
			// v and s move up to 3.5 either side, the lightning 2.5 and chrono 4.
			v.Y = coordsV.y + Mathf.Sin(vv) * 3.5f;
			s.Y = coordsS.y + Mathf.Sin(vs) * 3.5f;
			cntLightningRotation.Y = Mathf.Sin(vl) * 2.5f;

			chrono.Y = pyChrono + Mathf.Sin(vc) * 4;

			// vv rises while vs falls, so V and S bob in opposite directions; at 0.05 rad per
			// frame, one cycle takes about 126 frames.
			vv += 0.05f;
			vs -= 0.05f;

			vl += 0.05f;
			vc -= 0.05f;
		}

		public void Show() {
			// tweenTime staggers the entrances: the lightning rotation starts at 1.2 s, its slide
			// at 1.5 s, V and S at 1.4 s, and chrono at 1.6 s.
			float tweenTime = 1;

			tweenTime += 0.2f;            
			// The container is pushed away first and the tween target subtracts the same offset,
			// so it returns to the screen centre set in the constructor.
			cntLightning.X += MobiDisplay.Get(300);
			cntLightning.Y += MobiDisplay.Get(300);
			Tween.Create(cntLightning).
					 Delay(tweenTime + 0.3f).
					 To(0.25f, TweenParams.Create().
								   Position(cntLightning.X - MobiDisplay.Get(300), cntLightning.Y - MobiDisplay.Get(300)).
								   Alpha(1).
								   Easing(Elastic.EaseOutWith(0.2f, 0.5f)));
			cntLightningRotation.ScaleX = 1.5f;
			cntLightningRotation.ScaleY = 1.5f;
			cntLightningRotation.Rotation = -25;
			Tween.Create(cntLightningRotation).
					 Delay(tweenTime).
					 To(0.25f, TweenParams.Create().
								   Rotation(0).
								   Scale(1));

			tweenTime += 0.2f;
			// V is shifted by MobiDisplay.Get(400) but returns only MobiDisplay.Get(365), so it
			// comes to rest left of centre; S mirrors this to the right, and its Y is lowered by
			// Get(150) but raised by Get(200).
			cntV.X -= MobiDisplay.Get(400);
			cntV.Y += MobiDisplay.Get(150);
			Tween.Create(cntV).
				  Delay(tweenTime).
				  To(0.5f, TweenParams.Create().
							   Position(cntV.X + MobiDisplay.Get(365), cntV.Y - MobiDisplay.Get(150)).
							   Alpha(1).
							   Easing(Elastic.EaseOutWith(0.2f, 0.5f)));

			cntS.X += MobiDisplay.Get(400);
			cntS.Y += MobiDisplay.Get(150);
			// The completion of this tween runs a Waiter, which starts the per-frame bob through
			// StartWaiting.
			Tween.Create(cntS).
				  Delay(tweenTime).
				  To(0.5f, TweenParams.Create().
							   Position(cntS.X - MobiDisplay.Get(365), cntS.Y - MobiDisplay.Get(200)).
							   Alpha(1).
							   Easing(Elastic.EaseOutWith(0.2f, 0.5f)).
							   OnComplete(new Waiter(this)));

			tweenTime += 0.2f;
			Tween.Create(chrono).
				  Delay(tweenTime).
				  To(0.25f, TweenParams.Create().
							   PositionY(pyChrono).
							   Alpha(1));
		}

		public void Hide() {
			// Stops the per-frame bob; the exit tweens then enlarge each container and send it to
			// a point off screen.
			MainScene.Scene.Framer.RemoveEnterFrameListener(enterFrameHandler);

			Tween.Create(cntV).
				  To(0.25f, TweenParams.Create().
							   Scale(4).
							   Alpha(0).
							   Position(MobiDisplay.Get(-200), MainScene.HEIGHT + MobiDisplay.Get(200)).
							   Easing(new EasingFunction(Cubic.EaseIn)));

			Tween.Create(cntS).
				  To(0.25f, TweenParams.Create().
							   Scale(4).
							   Position(MainScene.WIDTH + MobiDisplay.Get(200), MainScene.HEIGHT + MobiDisplay.Get(200)).
							   Alpha(0).
							   Easing(new EasingFunction(Cubic.EaseIn)));
			Tween.Create(cntLightningRotation).
				  To(0.25f, TweenParams.Create().Scale(3).Alpha(0).Easing(new EasingFunction(Cubic.EaseIn)));
			// Only the chrono tween carries a completion, so "animNotifComplete" is sent when its
			// 0.25 s exit finishes.
			Tween.Create(chrono).
				  To(0.25f, TweenParams.Create().
							   Scale(4).
							   Position(MobiDisplay.Get(-200), MobiDisplay.Get(-200)).
							   Alpha(0).
							   Easing(new EasingFunction(Cubic.EaseIn)).
							   OnComplete(new DispatchCommand(this, "animNotifComplete")));
		}

		public void StartWaiting() {
			// Called by Waiter when the S entrance ends; until then the shapes stay at their saved
			// positions.
			MainScene.Scene.Framer.AddEnterFrameListener(enterFrameHandler);
		}

		public override void Destroy() {
			// The listener is removed before the base teardown, so the framer no longer calls the
			// handler on this object's shapes.
			MainScene.Scene.Framer.RemoveEnterFrameListener(enterFrameHandler);
			base.Destroy();
		}
	}

	/// <summary>
	/// Tween completion callback that starts the idle bob of a LoadingAnim.
	/// </summary>
	public class Waiter : TweenCommand {

		private LoadingAnim la;

		public Waiter(LoadingAnim la) {
			this.la = la;
		}

		public override void Execute() {
			la.StartWaiting();
		}

		public override void Dispose() {
			base.Dispose();
			la = null;
		}
	}

	/// <summary>
	/// Tween completion callback that makes a LoadingAnim dispatch a notification with the given
	/// name.
	/// </summary>
	public class DispatchCommand : TweenCommand {

		private LoadingAnim la;
		private string notif;

		public DispatchCommand(LoadingAnim la, string notif) {
			this.la = la;
			this.notif = notif;
		}

		public override void Execute() {
			la.DispatchNotif(new Notif(notif));
		}

		public override void Dispose() {
			la = null;
		}
	}
}
