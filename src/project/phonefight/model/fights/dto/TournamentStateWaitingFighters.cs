/*
 * Tournament phase in which players are still being gathered. It keeps the total fighter count,
 * the registered count, the gain and the join code. The fight-related members return null, false,
 * -1 or TimeSpan.MaxValue and discard whatever is set.
 */
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;
using System;

namespace com.nordevo.project.phonefight.model.fights.dto {
    public class TournamentStateWaitingFighters : IDestroyable, INew, IRankable, ITournament, IPurchasable {
        private int numFightersTot;
        /// <summary>
        /// The only phase with a separate registered count. The null phase returns -1 instead, and
        /// the two fight phases return the total.
        /// </summary>
        private int numFightersRegistered;
        private GainLoss gain;
        /// <summary>
        /// The join code is kept here and in the null phase, while the two fight phases return
        /// null.
        /// </summary>
        private string joinCode;

        public TournamentStateWaitingFighters() {
        }

        public string ID{
            get { return Tournament.STATE_ID_WAITING_FIGHTERS; }
            set { }
        }

        public string JoinCode{
            get { return joinCode; }
            set { joinCode = value; }
        }

        public TimeSpan TimeToNextFight{
            get { return TimeSpan.MaxValue; }
            set { }
        }

        public string NextFightOpponentID{
            get { return null; }
            set { }
        }
        public Fight NextFight{
            get { return null; }
            set { }
        }
        public bool IsNextFightLastOneForMe{
            get { return false; }
            set { }
        }
        public int NumFightersTotal{
            get { return numFightersTot; }
            set { numFightersTot = value; }
        }
        public int NumFightersRegistered{
            get { return numFightersRegistered; }
            set { numFightersRegistered = value; }
        }
        public int CurrentRound{
            // Returns -1 here, as in the null phase, and the setter is ignored.
            get { return -1; }
            set { }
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
