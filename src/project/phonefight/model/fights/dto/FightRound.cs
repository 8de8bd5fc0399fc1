/*
 * Holds one round of a fight, stored from the attacker's side and the defender's side. Each side
 * has an ID, item, animation, gain list and life change. The My and Opponent properties read these
 * same fields through iAmAttacker, which is fixed at construction, so callers can ask about the
 * local fighter without knowing its role. Only the attacker and defender forms have setters.
 */
using System.Collections.Generic;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.fights.dto {
    public class FightRound {
        /// <summary>
        /// Since ATTACK is the first member, a round whose type is never set reads as ATTACK.
        /// </summary>
        public enum Type{ATTACK, EFFECT}
        private Type roundType;

        private string
                attackerID, defenderID,
                attackerItemID, defenderItemID,
                attackerAnimID, defenderAnimID;

        /// <summary>
        /// These are null until set, and the My and Opponent gain lists return them unchanged.
        /// </summary>
        private List<GainLoss>
                attackerGainLoss, defenderGainLoss;

        /// <summary>
        /// Life change for each side in this round, 0 when never set.
        /// </summary>
        private int
                attackerLifeAdd, defenderLifeAdd;

        /// True if the current mobi is the attacker. False if is the defender.
        private bool iAmAttacker;

        /// <summary>
        /// The role cannot change after construction, so every My and Opponent read for this round
        /// uses the same side.
        /// </summary>
        public FightRound(bool iAmAttacker) {
            this.iAmAttacker = iAmAttacker;
        }

        public string MyID{
            // For a round built with false, MyID returns defenderID and OpponentID returns
            // attackerID.
            get { return iAmAttacker ? attackerID : defenderID; }
        }

        public string OpponentID{
            get { return iAmAttacker ? defenderID : attackerID; }
        }

        public string MyItemID{
            // Reads the field directly, so unlike AttackerItemID and DefenderItemID it can return
            // an empty string.
            get { return iAmAttacker ? attackerItemID : defenderItemID; }
        }

        public string OpponentItemID{
            get { return iAmAttacker ? defenderItemID : attackerItemID; }
        }

        public string MyAnimID{
            get { return iAmAttacker ? attackerAnimID : defenderAnimID; }
        }

        public string OpponentAnimID{
            get { return iAmAttacker ? defenderAnimID : attackerAnimID; }
        }

        public List<GainLoss> MyGainLoss{
            get { return iAmAttacker ? attackerGainLoss : defenderGainLoss; }
        }

        public List<GainLoss> OpponentGainLoss{
            get { return iAmAttacker ? defenderGainLoss : attackerGainLoss; }
        }

        public int MyLifeAdd{
            get { return iAmAttacker ? attackerLifeAdd : defenderLifeAdd; }
        }

        public int OpponentLifeAdd{
            get { return iAmAttacker ? defenderLifeAdd : attackerLifeAdd; }
        }

        public bool IAmAttacker{
            get { return iAmAttacker; }
        }

        public bool IAmDefender{
            get { return !iAmAttacker; }
        }

        public string AttackerAnimID{
            get { return attackerAnimID; }
            set { attackerAnimID = value; }
        }

        public List<GainLoss> AttackerGainLoss{
            get { return attackerGainLoss; }
            set { attackerGainLoss = value; }
        }

        public string AttackerID{
            get { return attackerID; }
            set { attackerID = value; }
        }

        public string AttackerItemID{
            get {
                // An empty string comes back as null, so callers of this property need only one
                // check for "no item".
                if ( attackerItemID != null && attackerItemID.Length > 0 ) return attackerItemID;
                return null;
            }
            set { attackerItemID = value; }
        }

        public int AttackerLifeAdd{
            get { return attackerLifeAdd; }
            set { attackerLifeAdd = value; }
        }

        public string DefenderAnimID{
            get { return defenderAnimID; }
            set { defenderAnimID = value; }
        }

        public List<GainLoss> DefenderGainLoss{
            get { return defenderGainLoss; }
            set { defenderGainLoss = value; }
        }

        public string DefenderID{
            get { return defenderID; }
            set { defenderID = value; }
        }

        public string DefenderItemID{
            get {
                if ( defenderItemID != null && defenderItemID.Length > 0 ) return defenderItemID;
                return null;
            }
            set { defenderItemID = value; }
        }

        public int DefenderLifeAdd{
            get { return defenderLifeAdd; }
            set { defenderLifeAdd = value; }
        }

        public Type RoundType{
            get { return roundType; }
            set { roundType = value; }
        }
    }
}
