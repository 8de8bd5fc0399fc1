/*
 * Draws the enter button: a blue expandable bar 460 scaled units wide, with a white label 20 units
 * in from its left. The bar is made interactive, and StateEnterTournament attaches the touch
 * listener to this container and sets the label through setValue.
 */
namespace com.nordevo.project.phonefight.view.ui.tournaments {
    using com.nordevo.fw.unity.collections.pools;
    using com.nordevo.fw.unity.utils;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.project.phonefight.enums;
    using com.nordevo.project.phonefight.utils;
    using com.nordevo.project.phonefight.view.shared;

    public class TournamentEnterBt : Container {

        public ExpandableBar bg;

        public TextField txt;

        public TournamentEnterBt(string title) : base() {

            string assetId = "tournament_menu_enter_bg_ending";
            this.bg = new ExpandableBar(ColorEnum.BLUE, MobiDisplay.Get(460f), assetId, ExpandableBar.ExpandableBarEndingSide.Right);
            this.bg.Interactive = true;
            this.AddChild(this.bg);

            this.txt = Pools.TextField.Create("font_tekton_25_white");
            this.txt.Text = title;
            this.txt.X = MobiDisplay.Get(20);
            this.AddChild(this.txt);
            UDisplay.alignV(this.txt, this.bg, DisplayAlign.Center);
        }

        public void setValue(string s) {
            // The label is centred vertically again after each text change, so a new string stays
            // centred on the bar.
            this.txt.Text = s;
            UDisplay.alignV(this.txt, this.bg, DisplayAlign.Center);
        }

    }
}
