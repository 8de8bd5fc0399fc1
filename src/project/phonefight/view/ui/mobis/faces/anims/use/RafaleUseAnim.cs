/*
 * Moves cnt through an appearance and a 0.7 s hold, then three hit-and-anticipation jerks, with
 * rotations chosen by the anim's horizontal orientation. A second tween fades cnt out later and
 * fires the waiter. Its COMPLETE is re-dispatched from this anim before the anim destroys itself.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.use
{
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.tween;
    using com.nordevo.fw.unity.tween.commands;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.project.phonefight.utils;

	public class RafaleUseAnim : UseAnim
	{
		public RafaleUseAnim(DisplayObject objectToAnimate) : base(objectToAnimate)
		{
            this.useAnimSoundId = "sound_fx_fight_use_rafale";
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
			// With Delay 0.4 this gives 0.4 + 0.7 + 0.6 = 1.7 s.
			this.Duration = this.Delay + 0.7f + 0.6f;
		}

		public override void Play()
		{
            // Delay + 1 s falls inside the 0.7 s hold, which runs from Delay + 0.5 to Delay + 1.2.
            addSoundFX(this.UseAnimSoundId, this.Delay + 1f);

            this.cnt.X -= MobiDisplay.Get(20);
            this.cnt.Y -= MobiDisplay.Get(50);

            float r1;
            float r2;
            float r3;

            // A positive ScaleX takes the first set: a start of -40, then -30, -28 and -30. Zero
            // or a negative value, such as a flip of -1, takes the second set: a start of 50, then
            // -20, -30 and -20.
            if (this.ScaleX > 0f)
            {
				this.cnt.Rotation = -40f;

                r1 = -30f;
                r2 = -28f;
                r3 = -30f;
            }
            else
            {
				this.cnt.Rotation = 50f;

                r1 = -20f;
                r2 = -30f;
                r3 = -20f;
            }

            // Targets are computed once from the shifted position. Each hit therefore returns cnt
            // to the same point, offset by (-Get(60), +Get(80)), and each anticipation to
            // (+Get(40), +Get(30)). The chain lasts Delay + 1.8 s.
            Tween.Create(this.cnt).
				Delay(this.Delay).
				    To(0.5f, TweenParams.Create().Alpha(1f).PositionY(this.cnt.Y + MobiDisplay.Get(50)).Rotation(r1)).
				Delay(0.7f).
				    To(0.1f, TweenParams.Create().Rotation(r2).Position(this.cnt.X - MobiDisplay.Get(60), this.cnt.Y + MobiDisplay.Get(80)).Easing(com.nordevo.fw.unity.tween.easing.Back.EaseOut)). // hit 1
					To(0.1f, TweenParams.Create().Rotation(r3).Position(this.cnt.X + MobiDisplay.Get(40), this.cnt.Y + MobiDisplay.Get(30))). // anticipation
					To(0.1f, TweenParams.Create().Rotation(r2).Position(this.cnt.X - MobiDisplay.Get(60), this.cnt.Y + MobiDisplay.Get(80)).Easing(com.nordevo.fw.unity.tween.easing.Back.EaseOut)). // hit 2
					To(0.1f, TweenParams.Create().Rotation(r3).Position(this.cnt.X + MobiDisplay.Get(40), this.cnt.Y + MobiDisplay.Get(30))). // anticipation
					To(0.1f, TweenParams.Create().Rotation(r2).Position(this.cnt.X - MobiDisplay.Get(60), this.cnt.Y + MobiDisplay.Get(80)).Easing(com.nordevo.fw.unity.tween.easing.Back.EaseOut)). // hit 3
					To(0.1f, TweenParams.Create().Rotation(r3).Position(this.cnt.X + MobiDisplay.Get(40), this.cnt.Y + MobiDisplay.Get(30))); // anticipation
			
            WaiterCommand waiter = new WaiterCommand();
			waiter.AddNotifListener(Notif.COMPLETE, this.animCompleteHandler);

			// Starts at Delay + 2 s, after the chain has finished, and fades alpha to 0 over 0.2 s
			// before the waiter fires.
			Tween.Create(this.cnt).
			      Delay(2f + this.Delay).
			      To(0.2f, TweenParams.Create().Alpha(0f).OnComplete(waiter));
        }
	}
}
