/*
 * Represents a tournament whose behaviour depends on its phase. The constructor picks one of four
 * state objects from the state ID string, and almost every property reads or writes through that
 * object. The states differ in which values they keep: setting a value the current state ignores
 * has no effect, and reading it returns that state's fixed value. The state field is assigned only
 * in the constructor, so moving to another phase means building a new Tournament with the new ID.
 */
using System;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;


namespace com.nordevo.project.phonefight.model.fights.dto {
    public class Tournament : IDestroyable, INew, IRankable, ITournament, IPurchasable {
        /// <summary>
        /// These are the state IDs the constructor accepts and that each state's ID property
        /// returns.
        /// </summary>
        public const string STATE_ID_NULL = "TournamentStateIdNull";
        public const string STATE_ID_WAITING_FIGHTERS = "TournamentStateIdWaitingFighters";
        public const string STATE_ID_WAITING_NEXT_FIGHT = "TournamentStateIdWaitingNextFight";
        public const string STATE_ID_NEXT_FIGHT_READY = "TournamentStateIdNextFightReady";

        /// <summary>
        /// The phase object that backs most members.
        /// </summary>
        private ITournament state;

        /// <summary>
        /// Held on the tournament itself rather than in the state object.
        /// </summary>
        private string id;

        public Tournament(string state) {
            // The argument is expected to be one of the four constants above. The default branch
            // assigns no state, and the forwarding members depend on having one.
            switch ( state ) {
            case STATE_ID_NULL:
                this.state = new TournamentStateNull();
                break;
            case STATE_ID_WAITING_FIGHTERS:
                this.state = new TournamentStateWaitingFighters();
                break;
            case STATE_ID_WAITING_NEXT_FIGHT:
                this.state = new TournamentStateWaitingNextFight();
                break;
            case STATE_ID_NEXT_FIGHT_READY:
                this.state = new TournamentStateNextFightReady();
                break;
            default:
                break;
            }
        }

        public string State{
            get { return state.ID; }
        }

        public string ID{
            get { return id; }
            set { id = value; }
        }

        public string JoinCode{
            get { return state.JoinCode; }
            set { state.JoinCode = value; }
        }

        /// <summary>
        /// In the waiting-next-fight phase this is a live countdown, while the other phases return
        /// a fixed value.
        /// </summary>
        public TimeSpan TimeToNextFight{
            get { return state.TimeToNextFight; }
            set { state.TimeToNextFight = value; }
        }

        public string NextFightOpponentID{
            get { return state.NextFightOpponentID; }
            set { state.NextFightOpponentID = value; }
        }

        public Fight NextFight{
            get { return state.NextFight; }
            set { state.NextFight = value; }
        }

        public bool IsNextFightLastOneForMe{
            get { return state.IsNextFightLastOneForMe; }
            set { state.IsNextFightLastOneForMe = value; }
        }

        public int NumFightersTotal{
            get { return state.NumFightersTotal; }
            set { state.NumFightersTotal = value; }
        }

        public int NumFightersRegistered{
            get { return state.NumFightersRegistered; }
            set { state.NumFightersRegistered = value; }
        }

        public int CurrentRound{
            get { return state.CurrentRound; }
            set { state.CurrentRound = value; }
        }

        public GainLoss Gain{
            get { return state.Gain; }
            set { state.Gain = value; }
        }

        public IPrice Price{
            get { return state.Price; }
            set { state.Price = value; }
        }

        public bool IsNew{
            get { return state.IsNew; }
            set { state.IsNew = value; }
        }

        public bool IsPromo {
            get { return state.IsPromo; }
        }

        public int Ranking{
            get { return state.Ranking; }
            set { state.Ranking = value; }
        }

        public IPrice PromoPrice{
            get { return state.PromoPrice; }
            set { state.PromoPrice = value; }
        }

        public string PromoString{
            get { return state.PromoString; }
        }

        public bool IsDirectPurchase {
            // Fixed at false rather than forwarded to the state.
            get { return false; }
        }

        public void Destroy() {
            // Lets the state release what it holds. Of the four phases, only the
            // waiting-next-fight phase has something to stop: its stopwatch.
            state.Destroy();
        }
    }
}
