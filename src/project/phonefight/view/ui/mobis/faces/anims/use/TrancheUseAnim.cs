/*
 * Plays the "tranche" use effect. The wrapped object fades in and drops, then after a pause swings
 * up and to the right with a Back overshoot and fades out. The swing is mirrored when the
 * animation's ScaleX is flipped. A WaiterCommand fires on the fade-out's completion; its handler
 * re-dispatches that completion from this animation and then destroys it.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.commands;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.use {
	public class TrancheUseAnim : UseAnim {
		public TrancheUseAnim(DisplayObject objectToAnimate) : base (objectToAnimate) {
			useAnimSoundId = "sound_fx_fight_use_tranche";
		}
		
		/************************************* HANDLERS *************************************/
		private void animCompleteHandler(Notif n) {
			NotifDispatcher target = n.CurrentTarget;
			target.RemoveNotifListener(Notif.COMPLETE, new NotifHandler(animCompleteHandler));
			DispatchNotif(n);
			Destroy();
		}
		
		/************************************* PROTECTED METHODS *************************************/
		protected override void updateDuration() {
			// Delay, plus 0.7 s, plus 0.15 s. With Delay 0.2 this gives Duration 1.05.
			Duration = Delay + 0.7f + 0.15f;
		}

		/************************************* PUBELIC METHODS *************************************/
		public override void Play() {
			float rot;
			// When mirrored (ScaleX <= 0), the start and end rotations change so the swing still
			// reads correctly. Unmirrored it goes from 25 to -25 degrees; mirrored it goes from
			// -65 to 65.
			if (ScaleX > 0) {
				cnt.Rotation = 25;
				rot = -25;
			} else {
				cnt.Rotation = -65;
				rot = 65;
			}
			// Delay + 0.5 s fade-in + 0.7 s pause puts the sound on the start of the swing. With
			// Delay 0.2, the sound plays at 1.4 s.
			addSoundFX(UseAnimSoundId, Delay + 0.5f + 0.7f);
			// This runs before the tweens are built, so the swing target below is computed from
			// the already-shifted X.
			cnt.X -= MobiDisplay.Get(60);
			Tween.Create(cnt).Delay(Delay).To(0.5f, TweenParams.Create().Alpha(1).PositionY(cnt.Y + MobiDisplay.Get(75))).Delay(0.7f).To(0.3f, TweenParams.Create().Rotation(rot).Position(cnt.X + MobiDisplay.Get(150), cnt.Y - MobiDisplay.Get(125)).Easing(Back.EaseOut));
			
			WaiterCommand cmd = new WaiterCommand();
			cmd.AddNotifListener(Notif.COMPLETE, new NotifHandler(animCompleteHandler));
			// This is a separate tween on cnt that starts at Delay + 1.6 s, after the 0.3 s swing.
			// It fades out over 0.2 s and then triggers cmd.
			Tween.Create(cnt).Delay(1.6f + Delay).To(0.2f, TweenParams.Create().Alpha(0).OnComplete(cmd));		
		}
	}
}
