/*
 * Tournament phase in which the player's next fight is ready. It stores the opponent ID, the Fight
 * itself, whether that fight is the player's last, the fighter count, the current round and the
 * gain. The join code, countdown, price and promotion members return fixed values, and their
 * setters discard the value.
 */
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;
using System;


namespace com.nordevo.project.phonefight.model.fights.dto {
    public class TournamentStateNextFightReady : IDestroyable, INew, IRankable, ITournament, IPurchasable {
        /// <summary>
        /// NumFightersRegistered also returns this count, and its own setter is ignored.
        /// </summary>
        private int numFightersTot = 0;
        private int currentRound;
        private GainLoss gain = null;
        private string nextFightOpponentID;
        private Fight nextFight;
        private bool isNextFightLastOneForMe;

        public TournamentStateNextFightReady() {
        }

        public string ID{
            get { return Tournament.STATE_ID_NEXT_FIGHT_READY; }
            // The setter is ignored because the ID is fixed by the class.
            set { }
        }

        public string JoinCode{
            get { return null; }
            set { }
        }

        public TimeSpan TimeToNextFight{
            // Always zero here, whereas the null and waiting-fighters phases return
            // TimeSpan.MaxValue.
            get { return TimeSpan.Zero; }
            set { }
        }


        public string NextFightOpponentID{
            get { return nextFightOpponentID; }
            set { nextFightOpponentID = value; }
        }
        public Fight NextFight{
            get { return nextFight; }
            set { nextFight = value; }
        }
        public bool IsNextFightLastOneForMe{
            get { return isNextFightLastOneForMe; }
            set { isNextFightLastOneForMe = value; }
        }
        public int NumFightersTotal{
            get { return numFightersTot; }
            set { numFightersTot = value; }
        }
        public int NumFightersRegistered{
            get { return numFightersTot; }
            set { }
        }
        public int CurrentRound{
            get { return currentRound; }
            set { currentRound = value; }
        }
        public GainLoss Gain{
            get { return gain; }
            set { gain = value; }
        }

        /// <summary>
        /// Nothing to release in this phase.
        /// </summary>
        public void Destroy() {
        }

        public IPrice Price{
            get { return null; }
            set { }
        }

        public bool IsNew{
            get { return false; }
            set { }
        }

        public bool IsPromo {
            // PromoPrice is fixed at null, so this is always false.
            get { return PromoPrice != null; }
        }

        public int Ranking{
            get { return 0; }
            set { }
        }

        public IPrice PromoPrice{
            get { return null; }
            set { }
        }

        public string PromoString{
            get { return null; }
        }

        public bool IsDirectPurchase {
            get { return false; }
        }
    }
}
