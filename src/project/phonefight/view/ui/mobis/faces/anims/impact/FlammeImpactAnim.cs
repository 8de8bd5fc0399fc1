/*
 * Shows a looping clip that fades in over 0.2 s, holds for 0.7 s and fades out over 0.2 s, so it
 * is visible for about 1.1 s. The end of the fade fires a waiter, whose COMPLETE frees the clip
 * and makes the anim dispatch COMPLETE and destroy itself.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact
{
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.tween;
    using com.nordevo.fw.unity.tween.commands;
    using com.nordevo.fw.unity.view.display;

    public class FlammeImpactAnim : MovieClipAnim
    {
		public FlammeImpactAnim()
        {
            this.addSoundFX("sound_fx_fight_impact_flamme", 0f);

            this.mc = new MovieClip("flamme_", 1, 6);
            this.mc.Exposition = 4;
            this.mc.Loop = true;
            this.mc.X = -(int)(this.mc.Width * 0.5f);
            this.mc.Y = -(int)(this.mc.Height * 0.5f);
            this.AddChild(this.mc);

            // The clip starts transparent so that the first tween step fades it in from 0 to 1.
            this.mc.Alpha = 0f;

            WaiterCommand cmd = new WaiterCommand();
            cmd.AddNotifListener(Notif.COMPLETE, this.animCompleteHandler);

            Tween.Create(this.mc).
                To(0.2f, TweenParams.Create().Alpha(1f)).
                Delay(0.7f).
                To(0.2f, TweenParams.Create().Alpha(0f).OnComplete(cmd));
		}

		private void animCompleteHandler(Notif n)
        {
            // CurrentTarget is the waiter handed to the final fade-out step.
            WaiterCommand cmd = (WaiterCommand)n.CurrentTarget;
            cmd.RemoveNotifListener(Notif.COMPLETE, this.animCompleteHandler);

            this.RemoveChild(this.mc);
            this.mc.Destroy();
            this.mc = null;

            this.DispatchNotif(new Notif(Notif.COMPLETE));
            this.Destroy();
        }
	}
}
