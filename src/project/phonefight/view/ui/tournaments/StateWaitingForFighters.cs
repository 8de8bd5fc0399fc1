/*
 * Shows the waiting-for-fighters step. A fighters counter sits at the top left, plus either a
 * waiting image for daily tournaments or a JoinTournament panel showing the tournament's ID for
 * created and joined ones. update recomputes the missing-fighter count from the flow's tournament
 * each time it is called.
 */
namespace com.nordevo.project.phonefight.view.ui.tournaments {
    using com.nordevo.fw.unity.collections.pools;
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.project.phonefight.model.fights;
    using com.nordevo.project.phonefight.notif;
    using com.nordevo.project.phonefight.utils;
    using UnityEngine;

    public class StateWaitingForFighters : TournamentStateContainer {

        public Shape bg;

        public FightersCounter counter;

        public JoinTournament join;

        public StateWaitingForFighters(TournamentFlow tournamentFlow) : base(tournamentFlow) {
            this.counter = new FightersCounter();
            this.AddChild(this.counter);
            this.counter.Y = MobiDisplay.Get(5);
            this.counter.X = MobiDisplay.Get(5);
            switch (this.flow.Type) {
                case FightsManager.TournamentType.Daily:
                    this.bg = Pools.Shape.Create("tournament_menu_waiting_fighters");
                    this.bg.Y = MobiDisplay.Get(80);
                    this.AddChild(this.bg);
                    break;
                case FightsManager.TournamentType.Created:
                    this.join = new JoinTournament(tournamentFlow.Tournament.ID);
                    this.AddChild(this.join);
                    break;
                case FightsManager.TournamentType.Joined:
                    this.join = new JoinTournament(tournamentFlow.Tournament.ID);
                    this.AddChild(this.join);
                    break;
            }
        }

        public override void update() {
            // Missing fighters are total minus registered, never shown as fewer than one. With 8
            // total and 5 registered the text reads "WAITING FOR 3 FIGHTERS"; with 8 of 8 it reads
            // "WAITING FOR 1 FIGHTERS".
            int miss = this.flow.Tournament.NumFightersTotal - this.flow.Tournament.NumFightersRegistered;
            if (miss <= 0) miss = 1;

            this.counter.setValue("WAITING FOR " + miss + " FIGHTERS");
        }

        public override void Destroy() {
            // Each part is null-checked because bg exists only for daily flows and join only for
            // created or joined ones.
            if (this.bg != null) {
                this.bg.Destroy();
            }
            if (this.join != null) {
                this.join.Destroy();
            }
            if (this.counter != null) {
                this.counter.Destroy();
            }

            base.Destroy();
        }
    }
}
