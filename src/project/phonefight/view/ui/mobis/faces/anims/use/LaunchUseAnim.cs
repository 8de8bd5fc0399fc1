/*
 * Moves cnt through four steps: it fades in while shifting by Get(90) on Y, holds for 0.7 s, pulls
 * back, then moves away rotating 500 and fading out. A separate tween fades cnt again later and
 * fires the waiter that ends the anim. The sound is timed to the start of the final move.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.use
{
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.tween;
    using com.nordevo.fw.unity.tween.commands;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.project.phonefight.utils;

	public class LaunchUseAnim : UseAnim
	{
		public LaunchUseAnim(DisplayObject objectToAnimate) : base(objectToAnimate)
		{
            this.useAnimSoundId = "sound_fx_fight_use_lancer";
		}

		private void animCompleteHandler(Notif n)
		{
            NotifDispatcher cmd = n.CurrentTarget;
            cmd.RemoveNotifListener(Notif.COMPLETE, this.animCompleteHandler);

			this.DispatchNotif(n);
            this.Destroy();
		}

		protected override void updateDuration()
		{
			// With Delay 0.3 this gives 0.3 + 0.7 + 0.15 = 1.15 s.
			this.Duration = this.Delay + 0.7f + 0.15f;
		}

		public override void Play()
		{
            // Delay + 1.4 s is the end of the 0.5 s appearance, the 0.7 s hold and the 0.2 s
            // pull-back, which is when the 0.3 s final move starts.
            this.addSoundFX(this.UseAnimSoundId, this.Delay + 0.5f + 0.7f + 0.2f);

            this.cnt.X -= MobiDisplay.Get(80);
            this.cnt.Y += MobiDisplay.Get(20);

            // Every target is computed once, from cnt's position after the shift above, not from
            // where the previous step ended.
            Tween.Create(this.cnt).
                Delay(this.Delay).
                    To(0.5f, TweenParams.Create().Alpha(1f).PositionY(this.cnt.Y + MobiDisplay.Get(90))). // apparition + pos y
				Delay(0.7f).
                    To(0.2f, TweenParams.Create().Position(this.cnt.X + MobiDisplay.Get(75), this.cnt.Y + MobiDisplay.Get(150)).Easing(com.nordevo.fw.unity.tween.easing.Back.EaseIn)). // retour légerement en arrière pour tirer
					To(0.3f, TweenParams.Create().Position(this.cnt.X + MobiDisplay.Get(350), this.cnt.Y - MobiDisplay.Get(200)).Rotation(500).Alpha(0f).Easing(com.nordevo.fw.unity.tween.easing.Linear.EaseNone)); //  meteore + alpha + rotation
			
            WaiterCommand waiter = new WaiterCommand();
			waiter.AddNotifListener(Notif.COMPLETE, this.animCompleteHandler);

            // Runs on the same cnt as the chain above. It starts at Delay + 1.8 s, after that
            // chain has ended at Delay + 1.7 s.
            Tween.Create(this.cnt).
                  Delay(1.8f + this.Delay).
                  To(0.2f, TweenParams.Create().Alpha(0f).OnComplete(waiter));
        }
	}
}
