
namespace com.nordevo.project.phonefight.model.purchase.helpers{
	/**
	 * The difference between a IPurhcase and an helper. 
	 * 
	 * The IPurchase allow the user to get packages for a price. You need to go on Apple's store
	 * before validating a purchase.
	 * 
	 * The IPurchaseHelper permits the user to get a reward without paying with his/her credit card.
	 * So the result is the same : you get the an amount coins, an amount of perlas, or an amount of SIM.
	 */

	public enum PurchasableHelperType {
		/// <summary>
		/// Each value names the reward and the free action that earns it, as GetWhatWithHow; values
		/// are ordinal, so reordering changes any stored number.
		/// </summary>
		GetCoinsWithDlApp,
		GetCoinsWithFbInviteFriend,
		GetCoinsWithFbShareFight,
		GetCoinsWithVideo,
		GetNrjsWithVideo,
		GetSimsWithDlApp,
		GetSimsWithFbFirstConnect,
		GetSimsWithVideo,
		GetSimsWithRateApp,
		GetSimsWithLikeFbPage
	}
}
