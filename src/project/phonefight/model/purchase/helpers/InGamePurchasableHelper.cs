/*
 * Defines in-game ways to earn a reward, each pairing a gain with the price that unlocks it.
 * Subclasses supply HelperType and buildGain, which reads the amount from GameSettings, and may
 * supply buildPrice; the base class builds gain and price lazily and caches both. Running a helper
 * as a command rebuilds the gain from current settings and applies it. On success it records the
 * helper in the purchase manager's reward list. PurchaseUtilities hands out one shared instance
 * per helper type.
 */
using System;
using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.purchase.helpers
{
    public class InGamePurchasableHelper : ICommand, INew, IRankable, IPurchasable
    {
        /// <summary>
        /// Cached by GetGain and rebuilt only on request.
        /// </summary>
        private GainLoss gain;

        protected IPrice price;

        public InGamePurchasableHelper() {}

        public virtual PurchasableHelperType HelperType
        {
            get { throw new NotImplementedException(); }
        }

        public GainLoss GetGain() { return GetGain(false); }

        /// <summary>
        /// rebuild forces a fresh gain so that changed GameSettings values take effect; otherwise
        /// the first gain built is reused.
        /// </summary>
        public GainLoss GetGain(bool rebuild) {
            if (gain == null || rebuild) { gain = buildGain(); }
            return gain;
        }

        protected virtual GainLoss buildGain()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The default leaves no price, so helpers without an override, such as
        /// PurchHelperGetCoinsWithFbInviteFriend and PurchHelperGetCoinsWithFbShareFight, have no
        /// Price.
        /// </summary>
        protected virtual void buildPrice()
        {
            price = null;
        }

        protected DbManager mDb
        {
            get { return MainScene.Scene.DbManager; }
        }

        #region IPurchase

        public IPrice Price
        {
            // Built on first read; if buildPrice leaves it null, the getter throws
            // NotImplementedException. The setter ignores its value.
            get { if (price == null) { buildPrice(); } if (price == null) { throw new NotImplementedException(); } return price; }
            set { }
        }

        public bool IsNew
        {
            get { return false; }
            set { }
        }

        public bool IsPromo
        {
            // PromoPrice always returns null, so a helper is never a promo.
            get { return PromoPrice != null; }
        }

        public int Ranking
        {
            get { return 0; }
            set { }
        }

        public IPrice PromoPrice
        {
            get { return null; }
            set { }
        }

        public string PromoString
        {
            get { return null; }
        }

        public bool IsDirectPurchase
        {
            get { return false; }
        }

        #endregion IPurchase

        #region ICommand

        public bool Execute(Notif n)
        {
            // The gain is rebuilt and executed with no notification. Only a successful gain
            // registers the helper with the reward list, and a failure is returned unchanged.
            bool b = GetGain(true).Execute(null);
            if (!b) { return b; }
            MainScene.Scene.PurchaseManager._____addPurchasedToRewardList(this);
            return true;
        }

        public bool Cancel(Notif n)
        {
            // Helpers cannot be cancelled, and this always throws.
            throw new NotImplementedException();
        }

        #endregion ICommand
    }

    public class PurchHelperGetCoinsWithDlApp : InGamePurchasableHelper
    {
        public PurchHelperGetCoinsWithDlApp() {}

        public override PurchasableHelperType HelperType
        {
            get { return PurchasableHelperType.GetCoinsWithDlApp; }
        }

        protected override GainLoss buildGain()
        {
            // Adds the DownloadAppGainCoins setting to "state.WeakCurrency"; the amount is read
            // each time the gain is built.
            return new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, mDb.GameSettings.GetInt("DownloadAppGainCoins"));
        }

        protected override void buildPrice()
        {
            // Paid by downloading an app, so PurchaseUtilities gives it an APP hook.
            price = new DownloadAppPrice();
        }
    }

    public class PurchHelperGetCoinsWithFbInviteFriend : InGamePurchasableHelper
    {
        public PurchHelperGetCoinsWithFbInviteFriend() {}

        public override PurchasableHelperType HelperType
        {
            get { return PurchasableHelperType.GetCoinsWithFbInviteFriend; }
        }

        protected override GainLoss buildGain()
        {
            // Gain only: with no buildPrice override, reading Price throws.
            return new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, mDb.GameSettings.GetInt("FbInviteFriendGainCoins"));
        }
    }

    public class PurchHelperGetCoinsWithFbShareFight : InGamePurchasableHelper
    {
        public PurchHelperGetCoinsWithFbShareFight() {}

        public override PurchasableHelperType HelperType
        {
            get { return PurchasableHelperType.GetCoinsWithFbShareFight; }
        }

        protected override GainLoss buildGain()
        {
            return new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, mDb.GameSettings.GetInt("FbShareFightGainCoins"));
        }
    }

    public class PurchHelperGetCoinsWithVideo : InGamePurchasableHelper
    {
        public PurchHelperGetCoinsWithVideo() {}

        public override PurchasableHelperType HelperType
        {
            get { return PurchasableHelperType.GetCoinsWithVideo; }
        }

        protected override GainLoss buildGain()
        {
            return new GainLoss("state.WeakCurrency", GainLossOperation.ADDITION, false, mDb.GameSettings.GetInt("WatchVideoGainCoins"));
        }

        protected override void buildPrice()
        {
            price = new WatchVideoPrice();
        }
    }

    public class PurchHelperGetNrjsWithVideo : InGamePurchasableHelper
    {
        public PurchHelperGetNrjsWithVideo() {}
        
        public override PurchasableHelperType HelperType
        {
            get { return PurchasableHelperType.GetNrjsWithVideo; }
        }

        protected override GainLoss buildGain()
        {
            // Targets "state.ActionNRJ" rather than "state.WeakCurrency", so fillHelperPrice
            // treats it as the non-coin case and picks a SIMS footer hook.
            return new GainLoss("state.ActionNRJ", GainLossOperation.ADDITION, false, mDb.GameSettings.GetInt("WatchVideoGainNrjs"));
        }

        protected override void buildPrice()
        {
            price = new WatchVideoPrice();
        }
    }

    public class PurchHelperGetSimsWithDlApp : InGamePurchasableHelper
    {
        public PurchHelperGetSimsWithDlApp() {}

        public override PurchasableHelperType HelperType
        {
            get { return PurchasableHelperType.GetSimsWithDlApp; }
        }
        protected override GainLoss buildGain()
        {
            // Targets "state.StrongCurrency", which is not "state.WeakCurrency", so this helper
            // also gets SIMS footer hooks.
            return new GainLoss("state.StrongCurrency", GainLossOperation.ADDITION, false, mDb.GameSettings.GetInt("DownloadAppGainSims"));
        }
        protected override void buildPrice()
        {
            price = new DownloadAppPrice();
        }
    }
}
