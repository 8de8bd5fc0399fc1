using UnityEngine;
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.view.ui.mobis.faces;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims.use;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.view.fights.notifs;


namespace com.nordevo.project.phonefight.view.ui.fights
{
    /// <summary>
    /// Plays a round's effect animations on the attacker, the defender, or both, depending on which
    /// animation IDs the round has. Each started animation raises animCount. A face's onEndFaceAnim
    /// raises animFinished, and when the two counts match the life changes are applied and COMPLETE
    /// is dispatched. An animation's APPLY_GAINLOSS only makes that side shake. With no animations,
    /// the life changes and COMPLETE happen within Play itself.
    /// </summary>
    public class FightRoundEffect : FightRoundBase
    {

        public FightRoundEffect(Dictionary<string,Face> facesByID, Dictionary<string,FightMobiModel> modelsByID, FightRound round) : base (facesByID, modelsByID, round)
        {

        }

        /// <summary>
        /// Only shakes the attacker's display; the life change itself waits until every animation
        /// has ended.
        /// </summary>
        private void applyAttackerGainLoss(Notif n) {
            FightRoundNotif af = new FightRoundNotif(FightRoundNotif.SHAKE);
            af.TargetID = attackerModel.Id;
            this.DispatchNotif(af);
        }

        private void applyDefenderGainLoss(Notif n) {
            FightRoundNotif af = new FightRoundNotif(FightRoundNotif.SHAKE);
            af.TargetID = defenderModel.Id;
            this.DispatchNotif(af);
        }

        /// <summary>
        /// Ranges from 0 to 2: one for each side whose animation ID is non-null and non-empty.
        /// </summary>
        private int animCount;
        private int animFinished;

        private void animCompleteHandler(Notif n) {
            // Unsubscribing from the face that sent the notif makes each face count once. Example:
            // with both animations, animCount is 2; the first end brings animFinished to 1 and the
            // second to 2, which completes the round.
            n.Target.RemoveNotifListener("onEndFaceAnim", this.animCompleteHandler);

            animFinished ++;
            if(animFinished == animCount) {
                attackerModel.LifePoints += round.AttackerLifeAdd;
                defenderModel.LifePoints += round.DefenderLifeAdd;

                DispatchNotif(new Notif(Notif.COMPLETE));
            }
        }

        /// <summary>
        /// Overwritten when both sides animate, so it then refers to the defender's animation.
        /// </summary>
        private Anim anim;

        private Anim getAnim(string animID) {
            return AnimManager.Instance.GetImpactAnim(
                AnimManager.Instance.GetImpactAnimEnum(animID)
            );
        }

        public override void Play () {

            // A null or empty ID both mean this side plays no animation.
            if(round.AttackerAnimID != null && round.AttackerAnimID != string.Empty) {
                anim = getAnim(round.AttackerAnimID);
                attackerFace.PlayAnim(anim);
                anim.AddNotifListener(FightRoundNotif.APPLY_GAINLOSS, this.applyAttackerGainLoss);

                // Completion is tracked through the face's onEndFaceAnim rather than through the
                // animation object.
                attackerFace.AddNotifListener("onEndFaceAnim", this.animCompleteHandler);
                animCount ++;
            }

            if(round.DefenderAnimID != null && round.DefenderAnimID != string.Empty) {
                anim = getAnim(round.DefenderAnimID);
                defenderFace.PlayAnim(anim);
                anim.AddNotifListener(FightRoundNotif.APPLY_GAINLOSS, this.applyDefenderGainLoss);

                defenderFace.AddNotifListener("onEndFaceAnim", this.animCompleteHandler);
                animCount ++;
            }

            // Completing here dispatches COMPLETE before Play returns, and FightPlayer reacts by
            // starting the next round straight away.
            if(animCount == 0) {
                attackerModel.LifePoints += round.AttackerLifeAdd;
                defenderModel.LifePoints += round.DefenderLifeAdd;
                DispatchNotif(new Notif(Notif.COMPLETE));
            }
        }

        public override void Destroy() {
            // Listeners are removed and the animation destroyed only if Play created at least one
            // animation.
            if(anim != null) {
                anim.RemoveNotifListener(FightRoundNotif.APPLY_GAINLOSS, this.applyAttackerGainLoss);
                attackerFace.RemoveNotifListener("onEndFaceAnim", this.animCompleteHandler);
                defenderFace.RemoveNotifListener("onEndFaceAnim", this.animCompleteHandler);

                anim.Destroy();
            }

            base.Destroy();
        }
        
        public void debug(string message) {
            // Logged at error level on the "debugFight" channel, with a "FightRoundEffect > "
            // prefix.
            DebugUtils.Channel("debugFight").LogError("FightRoundEffect > " + message);
        }

    }
}
