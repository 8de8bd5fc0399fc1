/*
 * Chooses the view for a created tournament from the flow's current state ID, after the base
 * buildNewState has run. The matching state container is stored in tournamentState and added as a
 * child. The waiting-next-fight and next-fight-ready IDs both get a StateWaitingForNextRound, and
 * every state except the null one also calls setPrize. An ID that matches no case adds nothing.
 */
namespace com.nordevo.project.phonefight.view.ui.tournaments {
    using com.nordevo.fw.unity.utils;
    using com.nordevo.project.phonefight.model.fights;

    public class CreateTournamentFlow : TournamentFlow {

        public CreateTournamentFlow(TournamentUI ui, FightsManager.TournamentType tournamentType) : base(ui, tournamentType) {
        }

        public override void buildNewState() {
            base.buildNewState();

            DebugUtils.LOG("create tournament" + this.stateID);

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
                    this.setPrize();
                    break;
            }
        }
    }
}
