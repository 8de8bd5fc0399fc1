/*
 * Chooses the view for a joined tournament from the current state ID, after the base
 * buildNewState. It stores the container in tournamentState, adds it as a child, and calls
 * setPrize for every state except the null one. An unmatched ID adds nothing.
 */
namespace com.nordevo.project.phonefight.view.ui.tournaments {
    using com.nordevo.fw.unity.utils;
    using com.nordevo.project.phonefight.model.fights;

    public class JoinTournamentFlow : TournamentFlow {

        public JoinTournamentFlow(TournamentUI ui, FightsManager.TournamentType tournamentType) : base(ui, tournamentType) {
        }

        public override void buildNewState() {
            base.buildNewState();

            switch (this.stateID) {
                case "TournamentStateIdNull":
                this.tournamentState = new StateEnterTournament(this);
                this.AddChild(this.tournamentState);
                break;
                case "TournamentStateIdWaitingFighters":
                this.tournamentState = new StateWaitingForFighters(this);
                this.AddChild(this.tournamentState);
                this.setPrize();
                break;
                case "TournamentStateIdWaitingNextFight":
                this.tournamentState = new StateWaitingForNextRound(this);
                this.AddChild(this.tournamentState);
                this.setPrize();
                break;
                case "TournamentStateIdNextFightReady":
                this.tournamentState = new StateWaitingForNextRound(this);
                this.AddChild(this.tournamentState);
                // Only this state calls Discover on the prize item, and it does so before
                // setPrize; TournamentPrizeContainer creates that item in secret mode.
                this.prizeContainer.item.Discover();
                this.setPrize();
                break;
            }
        }
    }
}
