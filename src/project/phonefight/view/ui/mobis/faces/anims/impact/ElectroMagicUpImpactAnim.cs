/*
 * Plays a non-looping clip and, when it ends, dispatches APPLY_GAINLOSS and fades the clip out
 * over one second. Only after that fade does Kill tear everything down and dispatch COMPLETE.
 * Observers therefore receive APPLY_GAINLOSS about a second before COMPLETE.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact
{
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.tween;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.project.phonefight.view.fights.notifs;

    public class ElectroMagicUpImpactAnim : MovieClipAnim
    {
        public ElectroMagicUpImpactAnim()
        {
            this.mc = new MovieClip("effect_electro_magic_up_", 1, 9);
            this.mc.Exposition = 5;
            this.mc.Loop = false;
            this.mc.X = -(int)(this.mc.Width * 0.5f);
            this.mc.Y = -(int)(this.mc.Height * 0.5f);
            this.AddChild(this.mc);

            this.mc.AddNotifListener(Notif.COMPLETE, this.animCompleteHandler);
        }

        private void animCompleteHandler(Notif n)
        {
            // Sent as soon as the clip ends, before the fade starts, while the clip is still fully
            // visible.
            DispatchNotif(new FightRoundNotif(FightRoundNotif.APPLY_GAINLOSS));
            
            // Kill anim
            Tween.Create(this.mc).To(1f, TweenParams.Create().Alpha(0f).Easing(com.nordevo.fw.unity.tween.easing.Quadratic.EaseIn).OnComplete(new KillAnimCommand(this)));
        }

        /// <summary>
        /// Ends the anim after the fade: it detaches the COMPLETE listener, removes, destroys and
        /// nulls the clip, then dispatches COMPLETE before Destroy.
        /// </summary>
        public void Kill()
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
