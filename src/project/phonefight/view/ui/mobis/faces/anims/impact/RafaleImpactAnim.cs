/*
 * Shows three "bullet_" clips at fixed offsets around the origin, staggered in time, and ends when
 * the last-started one finishes. Play starts the first clip at once and schedules the other two
 * through property-less tweens whose completion runs LaunchMcCommand. All three clips share one
 * COMPLETE handler, which frees whichever clip reported. On the third clip it also dispatches
 * COMPLETE and destroys the anim.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact
{
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.tween;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.project.phonefight.utils;

	public class RafaleImpactAnim : Anim
    {
        private MovieClip mc1;
        private MovieClip mc2;
        private MovieClip mc3;
        
		public RafaleImpactAnim()
		{
            this.addSoundFX("sound_fx_fight_impact_rafale", 0f);

			this.mc1 = new MovieClip("bullet_", 1, 4);
			this.mc1.Loop = false;
			this.mc1.Exposition = 5;
			this.mc1.X = -MobiDisplay.Get(142);
			this.mc1.Y = -MobiDisplay.Get(173);
			this.mc1.AddNotifListener(Notif.COMPLETE, this.animCompleteHandler);
			this.AddChild(this.mc1);

			this.mc2 = new MovieClip("bullet_", 1, 4);
			this.mc2.Loop = false;
			this.mc2.Exposition = 5;
			this.mc2.X = -MobiDisplay.Get(230);
			this.mc2.Y = 0f;
			this.mc2.AddNotifListener(Notif.COMPLETE, this.animCompleteHandler);
			this.AddChild(this.mc2);

			this.mc3 = new MovieClip("bullet_", 1, 4);
			this.mc3.Loop = false;
			this.mc3.Exposition = 5;
			this.mc3.X = MobiDisplay.Get(80);
			this.mc3.Y = MobiDisplay.Get(124);
			this.mc3.AddNotifListener(Notif.COMPLETE, this.animCompleteHandler);
			this.AddChild(this.mc3);
		}

		private void animCompleteHandler(Notif n)
		{
            // CurrentTarget tells which of the three clips finished.
            MovieClip mc = (MovieClip)n.CurrentTarget;

            mc.RemoveNotifListener(Notif.COMPLETE, this.animCompleteHandler);

            this.RemoveChild(mc);
            mc.Destroy();

            // mc3 is started last, 0.2 s after mc1, with the same clip settings, so its completion
            // is taken as the end of the whole set.
            if (mc == this.mc3)
            {
                this.mc1 = null;
                this.mc2 = null;
                this.mc3 = null;

			    this.DispatchNotif(new Notif(Notif.COMPLETE));
                this.Destroy();
            }
		}

		public override void Play()
		{
			this.mc1.Play();

			// A delayed tween that changes no properties serves only as a timer here, starting mc2
			// after 0.075 s.
			Tween.Create(this.mc2).
                Delay(0.075f).
                Apply(TweenParams.Create().OnComplete(new LaunchMcCommand(this.mc2)));

			Tween.Create(this.mc3).
                Delay(0.2f).
                Apply(TweenParams.Create().OnComplete(new LaunchMcCommand(this.mc3)));
		}
	}

    /// <summary>
    /// A tween completion command that starts the given clip playing. Dispose drops the clip
    /// reference.
    /// </summary>
    public class LaunchMcCommand : TweenCommand
    {
        private MovieClip mc;

        public LaunchMcCommand(MovieClip mc)
        {
            this.mc = mc;
        }

        public override void Execute()
        {
            this.mc.Play();
        }

        public override void Dispose()
        {
            this.mc = null;
        }
    }
}
