/*
 * Twin of the coin video entry for sims: it gives the base class the sims settings key and the
 * helper type for getting sims with a video, and nothing else.
 */
using System.Collections;
using com.nordevo.project.phonefight.model.purchase.helpers;

namespace com.nordevo.project.phonefight.model.footer.impl
{
    public class FooterDataWatchVideoWinSims : AbstractFooterDataAsynPurch
    {
        public FooterDataWatchVideoWinSims () : base (FooterType.WATCH_VIDEO_WIN_SIMS)
        {

        }

        public FooterDataWatchVideoWinSims (Hashtable htJson) : base (htJson)
        {

        }

        /// <summary>
        /// It must stay paired with GetSimsWithVideo below, or the setting and the reward would
        /// disagree.
        /// </summary>
        protected override string gameSettingsKey {
            get {
                return "WatchVideoGainSims";
            }
        }

        protected override PurchasableHelperType purchasableHelperType {
            get {
                return PurchasableHelperType.GetSimsWithVideo;
            }
        }
    }
}
