/*
 * Shows a round icon with "current/total" text for a tournament. The total is
 * floor(log2(NumFightersTotal)), the number of times the field can be halved, and it is computed
 * once in the constructor. setValue overwrites the whole text without aligning it again.
 */
namespace com.nordevo.project.phonefight.view.ui.tournaments {
    using com.nordevo.fw.unity.collections.pools;
    using com.nordevo.fw.unity.utils;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.project.phonefight.model.fights.dto;
    using com.nordevo.project.phonefight.utils;
    using System;

    public class RoundCounter : Container {

        public Shape icon;

        public TextField txt;

        public RoundCounter(Tournament t) {
            this.icon = Pools.Shape.Create("tournament_menu_round_icon");
            this.txt = Pools.TextField.Create("font_tekton_25");
            int currentRound = t.CurrentRound;
            double fighters = (double)t.NumFightersTotal;
            // For 8 fighters this gives 3, so round one reads "1/3"; for 6 fighters log2 is about
            // 2.58, which truncates to 2.
            int rounds = (int)(Math.Log(fighters) / Math.Log(2));
            this.txt.Text = currentRound.ToString() + "/" + rounds.ToString();
            this.AddChild(this.icon);
            this.AddChild(this.txt);
            // The text is centred vertically on the icon, 10 scaled units past its right edge.
            UDisplay.alignV(this.txt, this.icon, DisplayAlign.Center).X = this.icon.X + this.icon.Width + MobiDisplay.Get(10);
        }

        public void setValue(string s) {
            this.txt.Text = s;
        }
    }
}
