/*
 * Shows a single "bullet_" clip at a fixed offset, with the same sound id as RafaleImpactAnim. The
 * clip starts only when Play is called. Its COMPLETE removes and destroys the clip, and the anim
 * then dispatches COMPLETE and destroys itself.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact
{
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.project.phonefight.utils;

	public class TirImpactAnim : Anim
    {
		private MovieClip mc1;

		public TirImpactAnim()
		{
            this.addSoundFX("sound_fx_fight_impact_rafale", 0f);

			this.mc1 = new MovieClip("bullet_", 1, 4);
			this.mc1.Loop = false;
			this.mc1.Exposition = 5;
			this.mc1.X = -MobiDisplay.Get(142);
			this.mc1.Y = -MobiDisplay.Get(173);
			this.mc1.AddNotifListener(Notif.COMPLETE, this.animCompleteHandler);
			this.AddChild(this.mc1);
		}

		private void animCompleteHandler(Notif n)
		{
			this.mc1.RemoveNotifListener(Notif.COMPLETE, this.animCompleteHandler);
			this.RemoveChild(this.mc1);
			this.mc1.Destroy();

			this.DispatchNotif(new Notif(Notif.COMPLETE));
            this.Destroy();
        }

		public override void Play()
		{
			this.mc1.Play();
		}
	}
}
