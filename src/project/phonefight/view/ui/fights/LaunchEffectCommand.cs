/*
 * Tween completion command that calls LaunchEffect on its FightRoundAttack, which schedules it to
 * run after the use animation.
 */
using UnityEngine;
using com.nordevo.fw.unity.tween;
namespace com.nordevo.project.phonefight.view.ui.fights
{
    public class LaunchEffectCommand : TweenCommand
    {
        private FightRoundAttack round;
        public LaunchEffectCommand(FightRoundAttack round) {
            this.round = round;
        }

        public override void Execute ()
        {
            round.LaunchEffect();
        }

        public override void Destroy() {
            round = null;
        }
    }
}
