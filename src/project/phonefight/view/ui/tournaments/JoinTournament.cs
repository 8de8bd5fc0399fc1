/*
 * Shows a tournament code on a background panel, with two buttons below it. The code text comes
 * from the constructor, and the panel is the only part wired for touch. validate only logs the
 * current code. Callers pass in a join ID, the literal "Code ?" or the tournament's own ID.
 */
namespace com.nordevo.project.phonefight.view.ui.tournaments {
    using com.nordevo.fw.unity.collections.pools;
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.utils;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.project.phonefight.enums;
    using com.nordevo.project.phonefight.model.fights.dto;
    using com.nordevo.project.phonefight.utils;
    using com.nordevo.project.phonefight.view.components;

    public class JoinTournament : Container {

        public Shape bg;

        public TextField code;

        public Shape iconValid;

        public Shape iconInvalid;

        public MobiBt fbt;

        public MobiBt mbt;

        public Tournament tournament;

        public JoinTournament(string codeTxt) {
            this.bg = Pools.Shape.Create("tournament_menu_code_bg");
            // The panel is positioned first because the code text and both buttons are aligned to
            // it afterwards.
            this.bg.Y = MobiDisplay.Get(137);
            this.bg.X = MobiDisplay.Get(20);

            this.code = Pools.TextField.Create("font_tekton_38");
            this.code.Text = codeTxt;
            // The code is aligned to the panel's left side and then moved 20 scaled units inward.
            UDisplay.align(this.code, this.bg, DisplayAlign.Left).X += MobiDisplay.Get(20);

            this.iconValid = Pools.Shape.Create("tournament_menu_code_valid");
            this.iconInvalid = Pools.Shape.Create("tournament_menu_code_invalid");

            this.fbt = new MobiBt("shared_nav_fb_bt");
            // Each button sits just below the panel, raised 10 scaled units; the first lines up
            // with the panel's left edge and the second starts 20 scaled units right of the first.
            UDisplay.juxtV(this.fbt, this.bg, DisplayAlign.Bottom).Y -= MobiDisplay.Get(10);
            UDisplay.alignH(this.fbt, this.bg, DisplayAlign.Left);
            this.AddChild(this.fbt);

            this.mbt = new MobiBt("shared_nav_friends_bt");
            UDisplay.juxtV(this.mbt, this.bg, DisplayAlign.Bottom).Y -= MobiDisplay.Get(10);
            UDisplay.juxtH(this.mbt, this.fbt, DisplayAlign.Right).X += MobiDisplay.Get(20);
            this.AddChild(this.mbt);

            this.AddChild(this.bg);
            this.AddChild(this.code);

            this.bg.Interactive = true;
            // Only the panel registers for TouchNotif.UP, so through this registration only the
            // panel branch in onJoinTouchUp can match.
            this.bg.AddNotifListener(TouchNotif.UP, this.onJoinTouchUp);
        }

        private void onJoinTouchUp(Notif n) {

            // A touch on the panel only logs a message.
            if (n.CurrentTarget == this.bg) {
                DebugUtils.Channel("dev").Log("Tournament Join : Ouverture Clavier Natif ?");
            }
            if (n.CurrentTarget == this.fbt) {
            }
            if (n.CurrentTarget == this.mbt) {
            }

        }

        /// <summary>
        /// Logs the code currently in the text field; nothing else changes.
        /// </summary>
        public void validate() {
            DebugUtils.Channel("dev").Log("Tournament Join : validate code : " + this.code.Text);
        }
    }
}
