/*
 * Shows one offer in the create-tournament strip: a separator, a button background, the fighter
 * count as "x N" beside a Mobi icon, and the price name to the left of the price's medium sprite.
 * Touching the button asks the FightsManager to create a tournament with that offer's fighter
 * count rather than its ID. Two offers with the same count therefore make the same call.
 */
namespace com.nordevo.project.phonefight.view.ui.tournaments {
    using com.nordevo.fw.unity.collections.pools;
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.utils;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.project.phonefight.model.fights.dto;
    using com.nordevo.project.phonefight.utils;
    using com.nordevo.project.phonefight.view.components;
    using com.nordevo.project.phonefight.view.shared;

    public class TournamentBuyBt : Container {

        public MobiBt bt;

        public Shape pipe;

        public TextField price;

        public Shape priceIcon;

        public TextField mobis;

        public Shape mobisIcon;

        public Tournament tournament;

        public TournamentBuyBt(Tournament t) {

            this.tournament = t;

            this.pipe = Pools.Shape.Create("tournament_menu_create_buy_separator");
            this.AddChild(this.pipe);

            this.bt = new MobiBt("tournament_menu_create_buy_price_bg");
            this.bt.X = MobiDisplay.Get(18);
            this.bt.AddNotifListener(TouchNotif.UP, this.onTouchUp);
            this.AddChild(this.bt);

            this.mobisIcon = Pools.Shape.Create("tournament_menu_mobi_icon");
            this.mobisIcon.X = MobiDisplay.Get(33);
            this.mobisIcon.Y = MobiDisplay.Get(67);
            this.AddChild(this.mobisIcon);

            this.mobis = Pools.TextField.Create("font_tekton_25");
            // An 8-fighter offer reads "x 8".
            this.mobis.Text = "x " + this.tournament.NumFightersTotal.ToString();
            UDisplay.alignV(this.mobis, this.mobisIcon, DisplayAlign.Center).X = this.mobisIcon.X + this.mobisIcon.Width + MobiDisplay.Get(10);
            this.AddChild(this.mobis);

            // The price icon is created empty and gets the price's medium sprite once the price
            // name has been set.
            this.priceIcon = Pools.Shape.Create();
            this.AddChild(this.priceIcon);
            this.price = Pools.TextField.Create("font_tekton_25_white");
            this.price.Text = this.tournament.Price.Name;

            this.priceIcon.SpriteAssetID = this.tournament.Price.SpriteAssetIdMedium;

            // The price icon is centred vertically on the button at 73 scaled units.
            UDisplay.alignV(this.priceIcon, bt, DisplayAlign.Center).X = MobiDisplay.Get(73);

            // The name ends 10 scaled units before the icon: if the scaled values are 73 and 10
            // and the name is 40 wide, it starts at 23. Its text is set first, so Width is that of
            // the price name.
            UDisplay.alignV(this.price, this.priceIcon, DisplayAlign.Center).X = this.priceIcon.X - this.price.Width - MobiDisplay.Get(10);

            this.AddChild(this.price);

        }

        private void onTouchUp(Notif n) {
            // An 8-fighter offer calls CreateTournament(8).
            MainScene.Scene.FightsManager.CreateTournament(this.tournament.NumFightersTotal);
        }
    }
}
