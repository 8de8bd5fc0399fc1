/*
 * Defines the in-game purchasable helper whose gain adds the FbLikeMobiMasterGainSims game setting
 * to state.StrongCurrency. Only the helper type and the gain differ from the base class.
 */
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.purchase.helpers
{
    /*
	 * Like FB page
	 */
    public class PurchHelperGetSimsWithLikeFbPage : InGamePurchasableHelper
    {
        public PurchHelperGetSimsWithLikeFbPage() : base()
        {
        }

      	public override PurchasableHelperType HelperType
		{
			get {return PurchasableHelperType.GetSimsWithLikeFbPage;}
		}

        protected override GainLoss buildGain()
        {
            // The amount is read from mDb.GameSettings when this runs, so the reward follows the
            // configured value rather than a constant.
            return new GainLoss(
                "state.StrongCurrency",
                GainLossOperation.ADDITION, 
                false,
                mDb.GameSettings.GetInt("FbLikeMobiMasterGainSims")
            );
        }
    }
}
