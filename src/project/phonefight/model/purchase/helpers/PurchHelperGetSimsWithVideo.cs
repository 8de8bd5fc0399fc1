/*
 * Defines the in-game purchasable helper that adds the WatchVideoGainSims game setting to
 * state.StrongCurrency. Unlike the similar helpers, it also replaces the price with a
 * WatchVideoPrice.
 */
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.purchase.helpers
{
    /**
	 * Gain paid for by watching a video
	 */
    public class PurchHelperGetSimsWithVideo : InGamePurchasableHelper
	{			
        public PurchHelperGetSimsWithVideo() : base()
        {
           
        }
      
		public override PurchasableHelperType HelperType
		{
			get {return PurchasableHelperType.GetSimsWithVideo;}
		}
       

        protected override GainLoss buildGain()
        {
            // The amount is read from mDb.GameSettings at call time, so the reward tracks the
            // configured value.
            return new GainLoss(
                "state.StrongCurrency",
                GainLossOperation.ADDITION, 
                false,
                mDb.GameSettings.GetInt("WatchVideoGainSims")
            );
        }


        protected override void buildPrice()
        {
            // This override is the only difference from the other StrongCurrency helpers, which
            // keep the base class price.
            price = new WatchVideoPrice();
        }
    }
}
