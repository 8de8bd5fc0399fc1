/*
 * Defines the in-game purchasable helper whose gain is an addition to state.StrongCurrency. The
 * amount comes from the FbFirstConnecionGainSims game setting, and price handling stays with the
 * base class.
 */
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.purchase.helpers
{
    /*
	 * 1st time Facebook connection
	 */
    public class PurchHelperGetSimsWithFbFirstConnect : InGamePurchasableHelper
    {
        public PurchHelperGetSimsWithFbFirstConnect() : base()
        {
        }

      	public override PurchasableHelperType HelperType
		{
			get {return PurchasableHelperType.GetSimsWithFbFirstConnect;}
		}


        protected override GainLoss buildGain()
        {
            // The amount is read from mDb.GameSettings each time this method runs, so changing the
            // setting changes the reward without touching this code.
            return new GainLoss(
                "state.StrongCurrency",
                GainLossOperation.ADDITION, 
                false,
                mDb.GameSettings.GetInt("FbFirstConnecionGainSims")
            );
        }
    }
}
