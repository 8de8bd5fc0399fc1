/*
 * Shows the first step of a tournament: an enter button whose label depends on the flow type.
 * Touching it removes the button and then either asks the manager to join the daily tournament,
 * shows the BuyTournament offers, or opens a JoinTournament panel. A joined flow that already has
 * a join ID skips the button and opens the panel with that ID. Destroy tears down whichever panel
 * was created.
 */
namespace com.nordevo.project.phonefight.view.ui.tournaments {
    using com.nordevo.fw.unity.notif;
    using com.nordevo.project.phonefight.model.fights;
    using com.nordevo.project.phonefight.utils;

    public class StateEnterTournament : TournamentStateContainer {

        public TournamentEnterBt enterBt;

        public JoinTournament btJoin;

        public BuyTournament btBuy;

        public string title;

        public StateEnterTournament(TournamentFlow tournamentFlow) : base(tournamentFlow) {
            this.enterBt = new TournamentEnterBt(string.Empty);
            this.enterBt.AddNotifListener(TouchNotif.UP, this.onEnterBtTouchUp);
            this.enterBt.Y = MobiDisplay.Get(56);
            this.AddChild(this.enterBt);
            switch (this.flow.Type) {
                case FightsManager.TournamentType.Daily:
                    this.enterBt.setValue(TournamentUI.Wording.Get("DAILY_ENTER"));
                    break;
                case FightsManager.TournamentType.Created:
                    this.enterBt.setValue(TournamentUI.Wording.Get("CREATE_ENTER"));
                    break;
                case FightsManager.TournamentType.Joined:
                    this.enterBt.setValue(TournamentUI.Wording.Get("JOIN_ENTER"));
                    // Any JoinID other than the empty string takes this path, including null. The
                    // enter button, already added to this container, is removed through its
                    // parent, and the panel is validated at once.
                    if (this.flow.TournamentUI.uiParam.JoinID != string.Empty) {
                        this.enterBt.Parent.RemoveChild(this.enterBt);
                        this.btJoin = new JoinTournament(this.flow.TournamentUI.uiParam.JoinID);
                        this.AddChild(this.btJoin);
                        this.btJoin.validate();
                    }
                    break;
            }
        }

        private void onEnterBtTouchUp(Notif n) {
            // The button is removed in every case; for Daily nothing replaces it here.
            this.enterBt.Parent.RemoveChild(this.enterBt);
            switch (this.flow.Type) {
                case FightsManager.TournamentType.Daily:
                    this.flow.Manager.JoinDailyTournament();
                    break;
                case FightsManager.TournamentType.Created:
                    this.btBuy = new BuyTournament();
                    this.AddChild(this.btBuy);
                    break;
                case FightsManager.TournamentType.Joined:
                    // Without a join ID, the panel shows the literal text "Code ?".
                    this.btJoin = new JoinTournament("Code ?");
                    this.AddChild(this.btJoin);
                    break;
            }
        }

        public override void update() {
        }

        public override void Destroy() {
            // Only the panels created on demand need explicit teardown, and each may be null;
            // base.Destroy runs last.
            if (this.btJoin != null) {
                this.btJoin.Destroy();
            }
            if (this.btBuy != null) {
                this.btBuy.Destroy();
            }

            base.Destroy();
        }
    }
}
