using UnityEngine;
using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.rank;

namespace com.nordevo.project.phonefight.model.purchase
{
	public interface IPurchasable : INew, IRankable {

		/// <summary>
		/// The regular price; PromoPrice is kept alongside it so a promotion never has to overwrite
		/// the normal price.
		/// </summary>
		IPrice Price {
			get;
			set;
		}

		IPrice PromoPrice {
			get;
			set;
		}

		string PromoString {
			get;
		}

		/// <summary>
		/// Read-only flag telling callers whether the promotional price and PromoString apply
		/// instead of Price.
		/// </summary>
		bool IsPromo {
			get;
		}

		/**
		 * The most of the time, the items offered in the shop have defaults prices, but could also be
		 * bought with a purchase IAP (Apple's one). But, the phonefight app also allow users to
		 * make a choice. 
		 * 
		 * Let's take the example of the SIM. The game let's you perla a SIM with coins.
		 * However, you could be lucky and have some perlas. In that case, 
		 * it's up to you to buy one or several perlas... 
		 * 
		 * For the default items team, we named this property "IsDirectPurchase", 
		 * because you definitly buy it with an IAP. Having a perla is not required.
		 * On the opposite, SIM are the default purchase, perla are not.
		 * Perla are the direct purchase.
		 */
		bool IsDirectPurchase {
			// True when the item is bought straight through an in-app purchase rather than with
			// the default currency.
			get;
		}

	}
}
