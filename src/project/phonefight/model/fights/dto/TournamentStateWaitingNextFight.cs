/*
 * Tournament phase in which the player waits for the next fight, with a countdown driven by a
 * Stopwatch. Setting TimeToNextFight stores the remaining time and restarts the watch. Reading it
 * subtracts the elapsed time, and once the result reaches zero it stops the watch and holds the
 * value at zero. Destroy also stops the watch.
 */
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;
using System;
using System.Diagnostics;


namespace com.nordevo.project.phonefight.model.fights.dto {
    public class TournamentStateWaitingNextFight : IDestroyable, INew, IRankable, ITournament, IPurchasable {
        private int numFightersTot;
        private int currentRound;
        private GainLoss gain;
        /// <summary>
        /// Null until TimeToNextFight is first set, and null again after the countdown ends or
        /// Destroy runs.
        /// </summary>
        private Stopwatch watch;
        /// <summary>
        /// The remaining time as it stood when the watch was started.
        /// </summary>
        private TimeSpan timeToNextFight;
        private string nextFightOpponentID;

        public TournamentStateWaitingNextFight() {
        }

        public string ID{
            get { return Tournament.STATE_ID_WAITING_NEXT_FIGHT; }
            set { }
        }

        public string JoinCode{
            get { return null; }
            set { }
        }

        public TimeSpan TimeToNextFight{
            get {
                // With no watch, the stored value is returned unchanged: zero before any set, or
                // zero after the countdown has ended.
                if ( watch == null ) return timeToNextFight;
                // If set to 30 s and read after 12 s, this gives 18 s. Read after 31 s, it gives
                // -1 s, which the branch below handles.
                TimeSpan ret = timeToNextFight.Add(watch.Elapsed.Negate());
                if ( ret.TotalMilliseconds <= 0 ) {
                    // Drops the watch and stores zero, so later reads take the no-watch branch and
                    // keep returning zero.
                    destroyWatch();
                    timeToNextFight = TimeSpan.Zero;
                    return timeToNextFight;
                }
                return ret;
            }
            set {
                // Stops any earlier watch first so only one countdown runs, and each set starts
                // again from the new value.
                destroyWatch();
                timeToNextFight = value;
                watch = new Stopwatch();
                watch.Start();
            }
        }

        public string NextFightOpponentID{
            get { return nextFightOpponentID; }
            set { nextFightOpponentID = value; }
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
            // Returns the total count, and setting this has no effect.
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

        public void Destroy() {
            destroyWatch();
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

        /// <summary>
        /// Returns at once when there is no watch, so Destroy and the countdown can both call it
        /// without conflict.
        /// </summary>
        private void destroyWatch() {
            if ( watch == null ) return;
            watch.Stop();
            watch = null;
        }
    }
}
