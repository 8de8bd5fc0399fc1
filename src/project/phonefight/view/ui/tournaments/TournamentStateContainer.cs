/*
 * Base for the tournament state views: it keeps the owning flow for subclasses, offers an empty
 * update hook, and passes Destroy straight through.
 */
namespace com.nordevo.project.phonefight.view.ui.tournaments {
    using com.nordevo.fw.unity.view.display;

    public class TournamentStateContainer : Container {

        protected TournamentFlow flow;

        public TournamentStateContainer(TournamentFlow tournamentFlow) {
            this.flow = tournamentFlow;
        }

        public virtual void update() {
        }

        public override void Destroy() {
            base.Destroy();
        }
    }
}
