using UnityEngine;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.view.ui.fights
{
    /// <summary>
    /// Tween completion command that dispatches COMPLETE from the given round, as if the round
    /// itself had finished. FightPlayer reacts to that by moving to the next round.
    /// </summary>
    public class RoundCompleteCommand : TweenCommand
    {
        private FightRoundBase round;

        public RoundCompleteCommand(FightRoundBase round) {
            this.round = round;
        }

        public override void Execute ()
        {
            round.DispatchNotif(new Notif(Notif.COMPLETE));
        }

        public override void Dispose() {
            round = null;
        }
    }
}
