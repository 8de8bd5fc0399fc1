/*
 * A tween completion command that ends a PoisonImpactAnim by calling its Kill. Disposing it drops
 * the reference to the anim.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact
{
    using com.nordevo.fw.unity.tween;

    public class KillAnimPoisonCommand : TweenCommand
    {
        private PoisonImpactAnim pia;

        public KillAnimPoisonCommand(PoisonImpactAnim pia)
        {
            this.pia = pia;
        }

        public override void Execute()
        {
            this.pia.Kill();
        }

        public override void Dispose()
        {
            this.pia = null;
        }
    }
}
