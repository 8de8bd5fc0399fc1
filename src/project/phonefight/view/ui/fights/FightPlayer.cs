/*
 * Plays a fight's rounds one after another. Play takes the fight's next round and builds a round
 * view for it through FightRoundFactory, using the faces and models registered with AddFace. It
 * then subscribes to that view, starts it and dispatches ROUND_START carrying it. When the view
 * dispatches COMPLETE, the player unsubscribes and calls Play again, so rounds chain until
 * HasNextRound is false; the player then dispatches its own COMPLETE. Stop detaches the current
 * round and makes every later Play call return at once.
 */
using UnityEngine;
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.view.ui.mobis.faces;
using com.nordevo.project.phonefight.view.fights.notifs;
using com.nordevo.project.phonefight.view.ui.scenarios;

namespace com.nordevo.project.phonefight.view.ui.fights
{
    public class FightPlayer : NotifDispatcher {

        private Fight fight;

        public FightPlayer(Fight fight) {
            this.fight = fight;

            // Keyed by model Id and handed to each round view as the same instances, so AddFace
            // must register every fighter before Play builds a round that refers to it.
            facesByID = new Dictionary<string, Face>();
            modelsByID = new Dictionary<string, FightMobiModel>();
        }

        private Dictionary<string,Face> facesByID;
        private Dictionary<string,FightMobiModel> modelsByID;
        /// <summary>
        /// Set only by Stop; once true, Play neither starts a round nor dispatches COMPLETE.
        /// </summary>
        private bool skipped;

        private FightRoundBase round; 

        private void useItemHandler(Notif n) {
            DispatchNotif(n);
        }

        private void shakeHandler(Notif n) {
            DispatchNotif(n);
        }

        /// <summary>
        /// Listeners are removed before Play replaces the round field, so the finished round can no
        /// longer call back into this player.
        /// </summary>
        private void roundCompleteHandler(Notif n) {
            this.cleanRound();
            Play();
        }

        private void cleanRound() {
            if(round != null) {
                round.RemoveNotifListener(FightRoundNotif.USE_ITEM, this.useItemHandler);
                round.RemoveNotifListener(FightRoundNotif.SHAKE, this.shakeHandler);
                round.RemoveNotifListener(Notif.COMPLETE, this.roundCompleteHandler);
            }
        }

        public void AddFace(FightMobiModel model, Face face) {
            // Indexer assignment means adding the same Id again replaces the earlier face and
            // model instead of throwing.
            facesByID[model.Id] = face;
            modelsByID[model.Id] = model;
        }

        public void Play() {
            if(skipped) {
                return;
            }

            if(fight.HasNextRound()) {
                // The round's type picks the view class: ATTACK gives FightRoundAttack and EFFECT
                // gives FightRoundEffect.
                round = FightRoundFactory.CreateRound(facesByID, modelsByID, fight.NextRound());
                // USE_ITEM and SHAKE notifs dispatched by a round are forwarded by this player.
                round.AddNotifListener(FightRoundNotif.USE_ITEM, this.useItemHandler);
                round.AddNotifListener(FightRoundNotif.SHAKE, this.shakeHandler); 
                round.AddNotifListener(Notif.COMPLETE, this.roundCompleteHandler); 
                // round.Play can complete at once, as an effect round with no animations does,
                // which re-enters Play through roundCompleteHandler before the ROUND_START lines
                // below run.
                round.Play();

                FightRoundNotif n = new FightRoundNotif(FightRoundNotif.ROUND_START);
                n.Round = round;
                DispatchNotif(n);
            } else {
                // Reached when no rounds remain, including a fight with no rounds at all.
                DispatchNotif(new Notif(Notif.COMPLETE));
            }
        }

        /// <summary>
        /// The round is detached but not destroyed, so its later COMPLETE reaches no handler here.
        /// </summary>
        public void Stop() {
            this.cleanRound();
            skipped = true;
        }

        /// <summary>
        /// Only the current round view is unsubscribed and destroyed before the dispatcher's own
        /// teardown.
        /// </summary>
        public override void Destroy() {
            if(round != null) {
                this.cleanRound();
                round.Destroy();
            }

            base.Destroy();
        }
    }
}
