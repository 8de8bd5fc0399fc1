/*
 * Plays a non-looping clip. When the clip ends, the anim dispatches APPLY_GAINLOSS and fades the
 * clip out over one second with a quadratic ease-in. A KillAnimPoisonCommand then calls Kill,
 * which frees the clip and dispatches COMPLETE, so the gain-or-loss notif precedes COMPLETE by the
 * length of the fade.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact
{
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.tween;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.project.phonefight.view.fights.notifs;

    public class PoisonImpactAnim : MovieClipAnim
    {
        public PoisonImpactAnim()
        {
            this.mc = new MovieClip("effect_poison_", 1, 6);
            this.mc.Exposition = 5;
            this.mc.Loop = false;
            this.mc.X = -(int)(this.mc.Width * 0.5f);
            this.mc.Y = -(int)(this.mc.Height * 0.5f);
            this.AddChild(this.mc);

            this.mc.AddNotifListener(Notif.COMPLETE, this.animCompleteHandler);
        }

        private void animCompleteHandler(Notif n)
        {
            DispatchNotif(new FightRoundNotif(FightRoundNotif.APPLY_GAINLOSS));

            // Kill anim
            Tween.Create(this.mc).To(1f, TweenParams.Create().Alpha(0f).Easing(com.nordevo.fw.unity.tween.easing.Quadratic.EaseIn).OnComplete(new KillAnimPoisonCommand(this)));
        }

        /// <summary>
        /// Called by KillAnimPoisonCommand when the fade ends. Teardown follows the same order as
        /// the other impact anims: detach, remove, destroy, null, dispatch, then Destroy.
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
