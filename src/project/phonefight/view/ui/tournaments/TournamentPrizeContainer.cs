/*
 * Frames a tournament prize: a background shape with an ItemDisplayer aligned to its top and
 * raised 6 scaled units. The item starts in secret mode. setPrize only assigns the gain, and
 * JoinTournamentFlow calls Discover on the item when the next fight is ready.
 */
namespace com.nordevo.project.phonefight.view.ui.tournaments {
    using com.nordevo.fw.unity.collections.pools;
    using com.nordevo.fw.unity.utils;
    using com.nordevo.fw.unity.view.display;
    using com.nordevo.project.phonefight.model.gainandloss;
    using com.nordevo.project.phonefight.utils;
    using com.nordevo.project.phonefight.view.shared;

    public class TournamentPrizeContainer : Container {

        public Shape bg;

        public ItemDisplayer item;

        public TournamentPrizeContainer() {
            this.bg = Pools.Shape.Create("tournament_menu_prize_bg");
            this.AddChild(this.bg);

            this.item = new ItemDisplayer();
            this.item.IsSecret = true;
            this.AddChild(this.item);
            UDisplay.align(this.item, this.bg, DisplayAlign.Top).Y -= MobiDisplay.Get(6);
        }

        public void setPrize(GainLoss gain) {
            this.item.Gain = gain;
        }
    }
}
