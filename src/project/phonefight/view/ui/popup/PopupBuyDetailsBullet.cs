/*
 * Adds a promo badge to a popup when the purchase is on promotion. The badge asset id is built
 * from the promo percentage, for example 20 gives "popupbuydetails_bullet_promo_20". Percentages
 * of zero or below add nothing.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.view.shared;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class PopupBuyDetailsBullet : Container
	{
		protected CenteredContent bullet;
		
		public PopupBuyDetailsBullet(IPurchasable purchase)
		{
			if (purchase.IsPromo)
			{
				int p = PurchaseUtilities.GetPromoPercent(purchase);
				
				if (p > 0)
				{
					initBullet("popupbuydetails_bullet_promo_" + p);
				}
			}
		}
		
		/// <summary>
		/// Creates the badge from the pool only when none exists yet, so the container never holds
		/// more than one.
		/// </summary>
		private void initBullet(string sid)
		{
			if (bullet == null)
			{
				bullet = Pools.CenteredContent.Create(sid);
				AddChild(bullet);
			}
		}

		public override void Destroy()
		{
			if (bullet != null) 
			{
				bullet.Destroy();
				bullet = null;
			}

			base.Destroy();
		}
	}
}
