/*
 * Moves cnt through an appearance while it shifts by Get(50) on Y, a 0.7 s hold, and one quick hit
 * followed by a return step. A later tween fades cnt out, and its waiter ends the anim by
 * re-dispatching COMPLETE. The sound is timed to the hit.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.use
{
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.tween;
    using com.nordevo.fw.unity.tween.commands;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.project.phonefight.utils;

	public class TirUseAnim : UseAnim
	{
		public TirUseAnim(DisplayObject objectToAnimate) : base(objectToAnimate)
		{
            this.useAnimSoundId = "sound_fx_fight_use_tir";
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
			// This follows the chain exactly: with Delay 0.2, 0.2 + 0.5 + 0.7 + 0.1 + 0.1 = 1.6 s.
			this.Duration = this.Delay + 0.5f + 0.7f + 0.1f + 0.1f;
		}

		public override void Play()
		{
            // Delay + 1.2 s is the end of the appearance and the hold, which is when the 0.1 s hit
            // step starts.
            addSoundFX(this.UseAnimSoundId, this.Delay + 0.5f + 0.7f);

            this.cnt.X -= MobiDisplay.Get(20);
            this.cnt.Y -= MobiDisplay.Get(50);
            this.cnt.Rotation = -40f;

            Tween.Create(this.cnt).
                Delay(this.Delay).
                    To(0.5f, TweenParams.Create().Alpha(1f).PositionY(this.cnt.Y + MobiDisplay.Get(50)).Rotation(-30f)).
                Delay(0.7f).
                    To(0.1f, TweenParams.Create().Rotation(-28f).Position(this.cnt.X - MobiDisplay.Get(60), this.cnt.Y + MobiDisplay.Get(80)).Easing(com.nordevo.fw.unity.tween.easing.Back.EaseOut)). // hit 1
					To(0.1f, TweenParams.Create().Rotation(-30f).Position(this.cnt.X + MobiDisplay.Get(40), this.cnt.Y + MobiDisplay.Get(30))); // anticipation

			WaiterCommand waiter = new WaiterCommand();
			waiter.AddNotifListener(Notif.COMPLETE, this.animCompleteHandler);

			// Runs on the same cnt as the motion chain. It starts at Delay + 2 s, after that
			// motion has ended at Delay + 1.4 s.
			Tween.Create(this.cnt).
			      Delay(2f + this.Delay).
			      To(0.2f, TweenParams.Create().Alpha(0f).OnComplete(waiter));
		}
	}
}
