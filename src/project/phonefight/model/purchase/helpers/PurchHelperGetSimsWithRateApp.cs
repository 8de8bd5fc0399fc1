/*
 * Defines the in-game purchasable helper whose gain adds the RateMobiMasterGainSims game setting
 * to state.StrongCurrency. Only the helper type and the gain are overridden.
 */
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.purchase.helpers
{
    /*
	 * RateApp
	 */
    public class PurchHelperGetSimsWithRateApp : InGamePurchasableHelper
    {
        public PurchHelperGetSimsWithRateApp() : base()
        {
        }

      	public override PurchasableHelperType HelperType
		{
			get {return PurchasableHelperType.GetSimsWithRateApp;}
		}

        protected override GainLoss buildGain()
        {
            // The amount is looked up in mDb.GameSettings at call time, so the reward follows the
            // configured value rather than a constant here.
            return new GainLoss(
                "state.StrongCurrency",
                GainLossOperation.ADDITION, 
                false,
                mDb.GameSettings.GetInt("RateMobiMasterGainSims")
            );
        }        
    }
}
