/*
 * Shows the step between rounds: the local player's avatar and the next opponent's on either side
 * of a "vs" image, plus a round counter. A single slot above the image holds either a countdown or
 * a play button. The chrono's "chrono_need_update" notification calls update, which reloads the
 * time from the tournament and swaps in the play button once no time is left. Pressing play
 * requests the fight state with the tournament type.
 */
namespace com.nordevo.project.phonefight.view.ui.tournaments {
    using com.nordevo.fw.unity.collections.pools;
    using com.nordevo.fw.unity.file;
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.utils;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.project.phonefight.model.skins;
    using com.nordevo.project.phonefight.notif;
    using com.nordevo.project.phonefight.utils;
    using com.nordevo.project.phonefight.view.components;
    using com.nordevo.project.phonefight.view.shared;
    using com.nordevo.project.phonefight.view.ui.fights;
    using UnityEngine;

    public class StateWaitingForNextRound : TournamentStateContainer {

        public Shape vs;

        public RoundCounter counter;

        public Chrono timer;

        public AvatarDetails fighter1;

        public AvatarDetails fighter2;

        public MobiBt playBt;

        // fighters avatars and timers...
        public StateWaitingForNextRound(TournamentFlow tournamentFlow) : base(tournamentFlow) {

            this.vs = Pools.Shape.Create("tournament_menu_vs");
            this.vs.X = MobiDisplay.Get(185);
            this.vs.Y = MobiDisplay.Get(95);
            this.AddChild(this.vs);

            this.counter = new RoundCounter(tournamentFlow.Tournament);
            this.AddChild(this.counter);
            this.counter.Y = MobiDisplay.Get(5);
            this.counter.X = MobiDisplay.Get(5);

            this.timer = new Chrono("font_tekton_25");
            this.timer.UpdateFrameDelay = Scene.DefaultScene.Framer.FrameRate;
            this.timer.AddNotifListener("chrono_need_update", this.onChronoUpdate);
            // The timer and play button are both centred on the "vs" image and placed 10 scaled
            // units above it, so update keeps only one of them attached.
            UDisplay.alignH(this.timer, this.vs, DisplayAlign.Center).Y = this.vs.Y - this.timer.Height - MobiDisplay.Get(10);
            this.AddChild(this.timer);
            this.timer.start();

            this.playBt = new MobiBt("tournament_menu_play_bt");
            this.AddChild(this.playBt);
            this.playBt.AddNotifListener(TouchNotif.UP, this.onBtPlayUp);
            UDisplay.alignH(this.playBt, this.vs, DisplayAlign.Center).Y = this.vs.Y - this.playBt.Height - MobiDisplay.Get(10);

            this.fighter1 = new AvatarDetails();
            this.fighter1.X = MobiDisplay.Get(25);
            this.fighter1.Y = MobiDisplay.Get(48 + 0);
            // A skin with a thumbnail shows it; otherwise the shared default Mobi sprite is used.
            // The opponent, looked up in the cache by NextFightOpponentID, is handled the same
            // way.
            SkinDescription skinDesc = MainScene.Scene.MobiManager.MobiState.Skin;
            if (skinDesc.HasThumb) this.fighter1.AvatarURI = skinDesc.GetThumbURI();
            else this.fighter1.AvatarSpriteAssetID = new SpriteAssetID("shared_pnj_mobi", "shared");
            this.AddChild(this.fighter1);

            this.fighter2 = new AvatarDetails();
            this.fighter2.X = MobiDisplay.Get(330);
            this.fighter2.Y = MobiDisplay.Get(48 + 0);
            var distantUser = MainScene.Scene.MobiManager.GetCacheDataLightOrFull(this.flow.Tournament.NextFightOpponentID);

            skinDesc = distantUser.MobiState.Skin;
            if (skinDesc.HasThumb) this.fighter2.AvatarURI = skinDesc.GetThumbURI();
            else this.fighter2.AvatarSpriteAssetID = new SpriteAssetID("shared_pnj_mobi", "shared");
            this.AddChild(this.fighter2);

            // Called here so that, if the fight is already due, the play button replaces the
            // countdown straight away.
            update();
        }

        private void onBtPlayUp(Notif n) {
            FightUIParam param = new FightUIParam();
            param.TournamentType = flow.Type;
            this.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "fight", (object)param));
        }
        
        public override void update() {
            // The time is read from the tournament on each tick, so the display resyncs with the
            // model instead of counting down on its own.
            this.timer.setTime(this.flow.Tournament.TimeToNextFight);

            // With time left, the countdown is shown and the play button detached; at zero or
            // below, the chrono is stopped and the button takes its place. The Parent checks stop
            // repeated calls from adding or removing anything twice.
            if (this.timer.Time.TotalSeconds > 0) {
                if (this.timer.Parent == null) {
                    this.AddChild(this.timer);
                }
                if (this.playBt.Parent != null) {
                    this.RemoveChild(this.playBt);
                }

            } else {
                this.timer.stop();
                if (this.timer.Parent != null) {
                    this.RemoveChild(this.timer);
                }
                if (this.playBt.Parent == null) {
                    this.AddChild(this.playBt);
                }
            }
        }

        public void onChronoUpdate(Notif n) {
            this.update();
        }

        public override void Destroy() {
            this.vs.Destroy();
            this.counter.Destroy();
            this.timer.Destroy();
            this.fighter1.Destroy();
            this.fighter2.Destroy();
            base.Destroy();
        }
    }
}
