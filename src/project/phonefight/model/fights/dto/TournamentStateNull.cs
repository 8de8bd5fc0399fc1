/*
 * Tournament phase that keeps only a price, a gain, a join code and a total fighter count that
 * starts at -1. The fight-related members return null, false, -1 or TimeSpan.MaxValue and ignore
 * their setters.
 */
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;
using System;


namespace com.nordevo.project.phonefight.model.fights.dto {
    public class TournamentStateNull : IDestroyable, INew, IRankable, ITournament, IPurchasable {
        private IPrice price;
        private GainLoss gain;
        private string joinCode;
        /// <summary>
        /// Stays -1 until set, matching the -1 that NumFightersRegistered and CurrentRound return
        /// in this phase.
        /// </summary>
        private int numFightersTot = -1;

        public TournamentStateNull() {
        }

        public string ID{
            get { return Tournament.STATE_ID_NULL; }
            set { }
        }

        public string JoinCode{
            get { return joinCode; }
            set { joinCode = value; }
        }

        public TimeSpan TimeToNextFight{
            // Same value as in the waiting-fighters phase, and the setter is ignored.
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
            get { return -1; }
            set { }
        }
        public int CurrentRound{
            get { return -1; }
            set { }
        }
        public GainLoss Gain{
            get { return gain; }
            set { gain = value; }
        }

        public void Destroy() {
        }

        public IPrice Price{
            // This is the only phase that keeps a price. The other three return null for Price.
            get { return price; }
            set { price = value; }
        }

        public bool IsNew{
            get { return false; }
            set { }
        }

        /// <summary>
        /// PromoPrice is fixed at null, so this is always false.
        /// </summary>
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
