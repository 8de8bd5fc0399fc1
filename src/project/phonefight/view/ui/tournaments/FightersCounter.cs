/*
 * Shows a Mobi icon followed by a line of text, which StateWaitingForFighters fills with the
 * number of missing fighters. The text starts empty, and setValue replaces it without aligning it
 * again.
 */
namespace com.nordevo.project.phonefight.view.ui.tournaments {
    using com.nordevo.fw.unity.collections.pools;
    using com.nordevo.fw.unity.utils;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.project.phonefight.utils;

    public class FightersCounter : Container {

        public Shape icon;

        public TextField txt;

        public FightersCounter() {
            this.icon = Pools.Shape.Create("tournament_menu_mobi_icon");
            this.txt = Pools.TextField.Create("font_tekton_25");
            this.txt.Text = string.Empty;
            this.AddChild(this.icon);
            this.AddChild(this.txt);
            // The text is centred vertically on the icon and starts 10 scaled units past the
            // icon's right edge.
            UDisplay.alignV(this.txt, this.icon, DisplayAlign.Center).X = this.icon.X + this.icon.Width + MobiDisplay.Get(10);
        }

        public void setValue(string s) {
            this.txt.Text = s;
        }
    }
}
