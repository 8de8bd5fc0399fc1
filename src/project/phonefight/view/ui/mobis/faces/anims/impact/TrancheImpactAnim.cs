/*
 * Plays the non-looping "tranche_" clip centred on the anim with a sound effect. It then frees the
 * clip and re-dispatches COMPLETE before destroying the anim.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact
{
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.view.display;

	public class TrancheImpactAnim : MovieClipAnim
    {
		public TrancheImpactAnim()
		{
            this.addSoundFX("sound_fx_fight_impact_tranche", 0f);

			this.mc = new MovieClip("tranche_", 1, 5);
			this.mc.Loop = false;
			this.mc.Exposition = 5;
			// Truncating half the size to an int keeps the offset a whole number: a height of 75
			// gives Y = -37.
			this.mc.X = -(int)(this.mc.Width * 0.5f);
			this.mc.Y = -(int)(this.mc.Height * 0.5f);
			this.AddChild(this.mc);

			this.mc.AddNotifListener(Notif.COMPLETE, this.animCompleteHandler);
		}

		private void animCompleteHandler(Notif n)
        {
			this.mc.RemoveNotifListener(Notif.COMPLETE, this.animCompleteHandler);
			this.RemoveChild(this.mc);
			this.mc.Destroy();
			this.mc = null;

            this.DispatchNotif(new Notif(Notif.COMPLETE));
            this.Destroy();
		}
	}
}
