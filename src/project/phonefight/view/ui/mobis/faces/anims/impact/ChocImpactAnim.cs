/*
 * Plays a non-looping clip centred on this anim's origin along with a sound effect. When the clip
 * reports COMPLETE, the anim frees the clip, re-emits COMPLETE to its own listeners and destroys
 * itself.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact
{
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.view.display;

    public class ChocImpactAnim : MovieClipAnim
    {
        public ChocImpactAnim()
        {
            this.mc = new MovieClip("choc_global_", 1, 6);
            this.mc.Exposition = 5;
            this.mc.Loop = false;
            // Negative half-size offsets centre the clip on the origin; a width of 101 gives X =
            // -(int)50.5 = -50.
            this.mc.X = -(int)(this.mc.Width * 0.5f);
            this.mc.Y = -(int)(this.mc.Height * 0.5f);
            this.AddChild(this.mc);

            this.mc.AddNotifListener(Notif.COMPLETE, this.animCompleteHandler);

            this.addSoundFX("sound_fx_fight_impact_coup", 0f);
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
