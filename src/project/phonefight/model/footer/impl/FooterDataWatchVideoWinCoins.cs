/*
 * Video reward footer entry that only supplies its two hooks to the abstract base: the game
 * settings key for coin rewards and the purchasable helper type for getting coins with a video.
 */
using System.Collections;
using com.nordevo.project.phonefight.model.purchase.helpers;

namespace com.nordevo.project.phonefight.model.footer.impl
{
    public class FooterDataWatchVideoWinCoins : AbstractFooterDataAsynPurch
    {
        public FooterDataWatchVideoWinCoins () : base (FooterType.WATCH_VIDEO_WIN_COINS)
        {

        }

        public FooterDataWatchVideoWinCoins (Hashtable htJson) : base (htJson)
        {

        }

        /// <summary>
        /// The base class reads this key from game settings; it must match the coin video entry
        /// there.
        /// </summary>
        protected override string gameSettingsKey {
            get {
                return "WatchVideoGainCoins";
            }
        }

        protected override PurchasableHelperType purchasableHelperType {
            get {
                return PurchasableHelperType.GetCoinsWithVideo;
            }
        }
    }
}
