/*
 * Shows cnt at the origin, shrinking from scale 1.2 to 1 while fading in. It holds for 0.7 s and
 * fades out over 0.3 s. A waiter then ends the anim by re-dispatching COMPLETE and destroying it.
 * No sound is scheduled.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.use
{
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.tween;
    using com.nordevo.fw.unity.tween.commands;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.project.phonefight.utils;

	public class ProtectionUseAnim : UseAnim
	{
		public ProtectionUseAnim(DisplayObject objectToAnimate): base(objectToAnimate)
		{
            // Kept hidden and placed at the origin until Play fades it in.
            this.cnt.Alpha = 0f;
            this.cnt.X = 0f;
            this.cnt.Y = 0f;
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
			// This matches the tween chain: with Delay 0.2, 0.2 + 0.25 + 0.7 + 0.3 = 1.45 s.
			this.Duration = this.Delay + 0.25f + 0.7f + 0.3f;
		}

		public override void Play()
		{
            WaiterCommand waiter = new WaiterCommand();
            waiter.AddNotifListener(Notif.COMPLETE, this.animCompleteHandler);

            this.cnt.ScaleX = this.cnt.ScaleY = 1.2f;
            
            Tween.Create(this.cnt).
				Delay(this.Delay).
				    To(0.25f, TweenParams.Create().Scale(1f, 1f).Alpha(1f).Easing(com.nordevo.fw.unity.tween.easing.Back.EaseOut)).
				Delay(0.7f).
				    To(0.3f, TweenParams.Create().Alpha(0f).Easing(com.nordevo.fw.unity.tween.easing.Quadratic.EaseIn)).
                Apply(TweenParams.Create().OnComplete(waiter));
		}
	}
}
