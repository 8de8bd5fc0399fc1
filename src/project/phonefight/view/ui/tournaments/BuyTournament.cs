/*
 * Builds the strip shown when creating a tournament. It is a white expandable bar with a grey band
 * over it, and one TournamentBuyBt per offered tournament placed side by side. The offers are read
 * once, in the constructor, from the FightsManager's Created-type tournaments, so later changes to
 * that list don't reach a strip that already exists.
 */
namespace com.nordevo.project.phonefight.view.ui.tournaments {
    using com.nordevo.fw.unity.collections.pools;
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.utils;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.fw.unity.view.display.materials;
    using com.nordevo.project.phonefight.enums;
    using com.nordevo.project.phonefight.model.fights;
    using com.nordevo.project.phonefight.model.fights.dto;
    using com.nordevo.project.phonefight.utils;
    using com.nordevo.project.phonefight.view.shared;
    using System.Collections.Generic;

    public class BuyTournament : Container {

        public ExpandableBar bg;

        public Shape bar;

        public BuyTournament() : base() {

            this.bg = new ExpandableBar(UnityEngine.Color.white, MobiDisplay.Get(629f), "tournament_menu_bar_bg_ending", ExpandableBar.ExpandableBarEndingSide.Right);
            this.AddChild(this.bg);

            // The grey band has the bar's width and is centred vertically on it, so every buy
            // button sits on the same band.
            this.bar = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.GREY), MobiDisplay.Get(629f), MobiDisplay.Get(111f));
            UDisplay.alignV(this.bar, this.bg, DisplayAlign.Center);
            this.AddChild(this.bar);

            // BUY BOX
            List<Tournament> list = MainScene.Scene.FightsManager.GetTournamentsWithType(FightsManager.TournamentType.Created);
            Tournament tournament;
            TournamentBuyBt bt;
            // At most five offers get buttons; with seven Created tournaments only the first five
            // appear, and an empty list leaves just the background.
            int maxSize = list.Count;
            if (maxSize > 5) maxSize = 5;
            for (int i = 0; i < maxSize; i++) {
                tournament = list[i];
                DebugUtils.LOG(tournament.ID + " : " + tournament.Price);
                bt = new TournamentBuyBt(tournament);
                // Each button is centred vertically on the bar and moved one button width further
                // right per index, less 2 scaled units; with a width of 120, index 2 lands at 240
                // minus MobiDisplay.Get(2). The width is taken from the current button, so the
                // spacing relies on all buttons being equally wide.
                UDisplay.alignV(bt, this.bg, DisplayAlign.Center).X = i * bt.Width - MobiDisplay.Get(2);
                this.AddChild(bt);
            }
        }
    }
}
