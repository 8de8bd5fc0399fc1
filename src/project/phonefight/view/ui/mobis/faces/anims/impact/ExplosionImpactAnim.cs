/*
 * Plays the non-looping "explosion_" clip centred on the anim with a sound effect. It then frees
 * the clip and passes COMPLETE on to the anim's own listeners.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact
{
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.view.display;

    public class ExplosionImpactAnim : MovieClipAnim
    {
        public ExplosionImpactAnim()
        {
            this.mc = new MovieClip("explosion_", 1, 5);
            this.mc.Loop = false;
            this.mc.Exposition = 5;
            this.mc.X = -(int)(this.mc.Width * 0.5f);
            this.mc.Y = -(int)(this.mc.Height * 0.5f);
            this.AddChild(this.mc);

            this.mc.AddNotifListener(Notif.COMPLETE, this.animCompleteHandler);

            this.addSoundFX("sound_fx_fight_impact_explosion", 0f);
        }

        private void animCompleteHandler(Notif n)
        {
            // Teardown runs in order: the listener is detached, the clip is removed, destroyed and
            // nulled, and COMPLETE is dispatched while the anim still exists, before Destroy.
            this.mc.RemoveNotifListener(Notif.COMPLETE, this.animCompleteHandler);
            this.RemoveChild(this.mc);
            this.mc.Destroy();
            this.mc = null;
            this.DispatchNotif(new Notif(Notif.COMPLETE));
            this.Destroy();
        }
    }
}
