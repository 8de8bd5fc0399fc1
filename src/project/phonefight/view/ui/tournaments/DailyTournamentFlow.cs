/*
 * Builds the daily tournament's state view like the other flows, but shows the prize only once its
 * sprite has loaded. buildNewState adds the container for the current state ID and then calls
 * stackPrizeAsset for every state, including the null one. That method queues the prize's medium
 * sprite with the assets manager, and onPrizeAssetLoaded then calls setPrize. When the prize
 * target is neither an ItemDto nor a SkinItem, setPrize is called at once.
 */
namespace com.nordevo.project.phonefight.view.ui.tournaments {
    using com.nordevo.fw.unity.collections.pools;
    using com.nordevo.fw.unity.notif;
    using com.nordevo.fw.unity.utils;
    using com.nordevo.project.phonefight.model.fights;
    using com.nordevo.project.phonefight.model.gainandloss;
    using com.nordevo.project.phonefight.model.item.dto;
    using com.nordevo.project.phonefight.model.skins;
    using System.Collections.Generic;

    public class DailyTournamentFlow : TournamentFlow {

        public DailyTournamentFlow(TournamentUI ui, FightsManager.TournamentType tournamentType) : base(ui, tournamentType) {
        }

        public override void buildNewState() {
            base.buildNewState();

            DebugUtils.Channel("dev").LogError("DailyTournamentFlow > " + this.stateID);

            switch (this.stateID) {
                case "TournamentStateIdNull":
                this.tournamentState = new StateEnterTournament(this);
                this.AddChild(this.tournamentState);
                break;
                case "TournamentStateIdWaitingFighters":
                this.tournamentState = new StateWaitingForFighters(this);
                this.AddChild(this.tournamentState);
                break;
                case "TournamentStateIdWaitingNextFight":
                this.tournamentState = new StateWaitingForNextRound(this);
                this.AddChild(this.tournamentState);
                break;
                case "TournamentStateIdNextFightReady":
                this.tournamentState = new StateWaitingForNextRound(this);
                this.AddChild(this.tournamentState);
                break;
            }

            // Runs after the switch, so an unmatched state ID still triggers a prize load.
            this.stackPrizeAsset();
        }

        private void stackPrizeAsset() {

            // With no tournament or no Gain, nothing is loaded and setPrize is not called from
            // here, so the prize container keeps whatever it showed before.
            if (this.tournament != null) {
                DebugUtils.Channel("dev").Log("TournamentUI : DailyFlow : stackPrizeAsset : 1");
                if (this.tournament.Gain != null) {
                    DebugUtils.Channel("dev").Log("TournamentUI : DailyFlow : stackPrizeAsset : 2");
                    List<string> urlList = null;
                    // get ItemDto or SkinItem
                    if (this.tournament.Gain.Target is ItemDto) {
                        DebugUtils.Channel("dev").Log("TournamentUI : DailyFlow : stackPrizeAsset : " + this.tournament.Gain.TargetPropId);
                        urlList = new List<string>() { (this.tournament.Gain.Target as ItemDto).SpriteAssetIdMedium.AssetID };
                    } else if (this.tournament.Gain.Target is SkinItem) {
                        DebugUtils.Channel("dev").Log("TournamentUI : DailyFlow : stackPrizeAsset : " + this.tournament.Gain.TargetPropId);
                        urlList = new List<string>() { (this.tournament.Gain.Target as SkinItem).SpriteAssetIdMedium.AssetID };
                    }

                    if (urlList != null) {
                        // A load still pending from an earlier call is cancelled before a new one
                        // is stacked, so assetsStackId only ever refers to the latest request.
                        if (this.assetsStackId != null) {
                            MainScene.Scene.AssetsManager.CancelStackForUis(this.assetsStackId);
                        }
                        // The request is tagged for the "uiTournament" UI at very high priority;
                        // its ID is kept so that the next rebuild can cancel it.
                        this.assetsStackId = MainScene.Scene.AssetsManager.StackAssetsForUisAndLoad(urlList, new List<string>() { "uiTournament" }, Priority.VERY_HIGH, this.onPrizeAssetLoaded);
                    } else {
                        // Other target types have no sprite to wait for, so the prize is shown
                        // immediately.
                        this.setPrize();
                    }
                }
            }
        }

        private void onPrizeAssetLoaded(Notif n) {
            // The ID is cleared first to mark that no load is pending, so the next stackPrizeAsset
            // won't try to cancel a request that has already finished.
            this.assetsStackId = null;
            DebugUtils.Channel("dev").Log("TournamentUI : DailyFlow : onPrizeAssetLoaded");
            this.setPrize();
        }
    }
}
