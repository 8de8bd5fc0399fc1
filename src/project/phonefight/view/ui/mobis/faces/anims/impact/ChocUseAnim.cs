/*
 * Shows a looping clip centred on the anim for a fixed half second. It then removes and destroys
 * the clip and dispatches COMPLETE from the anim before destroying the anim itself.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact
{
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.tween;
    using com.nordevo.fw.unity.tween.commands;
    using com.nordevo.fw.unity.view.display;

    public class ChocUseAnim : MovieClipAnim
    {
        public ChocUseAnim()
        {
            this.mc = new MovieClip("speed_effect", 1, 2);
            this.mc.Exposition = 5;
            // A looping clip never ends by itself, so the 0.5 s tween on this anim below decides
            // when it stops.
            this.mc.Loop = true;
            this.mc.X = -(int)(this.mc.Width * 0.5f);
            this.mc.Y = -(int)(this.mc.Height * 0.5f);
            this.AddChild(this.mc);

            WaiterCommand cmd = new WaiterCommand();
            cmd.AddNotifListener(Notif.COMPLETE, this.animCompleteHandler);

            Tween.Create(this).
                Delay(0.5f).
                Apply(TweenParams.Create().OnComplete(cmd));
        }

        private void animCompleteHandler(Notif n)
        {
            this.RemoveChild(this.mc);
            this.mc.Destroy();
            this.mc = null;

            // The notif's CurrentTarget is the waiter that fired, so its listener can be detached
            // through it.
            WaiterCommand cmd = (WaiterCommand)n.CurrentTarget;
            cmd.RemoveNotifListener(Notif.COMPLETE, this.animCompleteHandler);

            this.DispatchNotif(new Notif(Notif.COMPLETE));
            this.Destroy();
        }
    }
}
