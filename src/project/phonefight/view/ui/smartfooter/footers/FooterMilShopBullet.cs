/*
 * Corner badge for shop footers: a promo badge when a promo value is set, otherwise a "new" badge,
 * otherwise an empty container.
 */
using UnityEngine;


using com.nordevo.project.phonefight.model.footer.impl;

using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.project.phonefight.view.ui.smartfooter.footers
{
	public class FooterMilShopBullet : Container
	{
		protected CenteredContent bullet;

		public FooterMilShopBullet (AbstractFooterShop shopData) : base ()
		{
			// int.MinValue marks the absence of a promo. A promo of 20 would load
			// "smartfooter_bullet_promo_20", and a promo takes precedence over IsNew.
			if (shopData.Promo != int.MinValue) {
				initBullet ("smartfooter_bullet_promo_" + shopData.Promo);
				return;
			}

			if (shopData.IsNew) {
				initBullet("smartfooter_bullet_new");
				return;
			}
		}

		private void initBullet(string sid) {
			if (bullet == null) {
				bullet = Pools.CenteredContent.Create (sid);
				AddChild (bullet);
			}
		}


		override public void Destroy ()
		{
			if (bullet != null) {
				bullet.Destroy ();
				bullet = null;
			}

			base.Destroy ();
		}
	}
}
