/*
 * Wraps an impact animation's Kill call in a tween command: Execute stops the animation, and
 * Dispose drops the held reference afterwards.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact {
    public class KillAnimCommand : com.nordevo.fw.unity.tween.TweenCommand {
        private ElectroMagicUpImpactAnim anim;
        public KillAnimCommand(ElectroMagicUpImpactAnim anim) {
            this.anim = anim;
        }
        public override void Execute() {
            anim.Kill();
        }
        public override void Dispose() {
            anim = null;
        }
    }
}
