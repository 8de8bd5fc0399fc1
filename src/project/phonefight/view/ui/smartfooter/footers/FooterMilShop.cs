/*
 * Shop variant of FooterMil that adds a promo or "new" bullet and, when the shop data asks for it,
 * an item picture. When the item is to be shown, readiness waits for the item displayer's own
 * asset load instead of the background, and onItemReady sends FOOTER_READY. Show runs the base
 * entrance first, then adds the item and the bullet with fixed delays of 0.3 and 0.4 seconds.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.geom;

using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.model.footer.impl;

using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.smartfooter.footers
{
	public class FooterMilShop : FooterMil
	{
		protected FooterMilShopBullet bullet;
		protected FooterMilShopItemDisplayer item;

		protected AbstractFooterShop shopData;

		public FooterMilShop (AbstractFooterShop data) : base(data)
		{
			shopData = data;
		}

		protected override void build ()
		{
			// The bullet is created before the base parts because it needs only shopData.
			initBullet ();
			base.build ();
		}

		override protected void onBgComplete (Notif n)
		{
			// Without an item, or when the item is not to be prompted, readiness follows the base
			// behaviour.
			if (shopData.Item == null || !shopData.IsItemToPromptOnFooter) {
				base.onBgComplete (n);
			} else {
				initItem ();
			}
		}

		protected void initBullet ()
		{
			bullet = new FooterMilShopBullet (shopData);
		}

		protected void initItem ()
		{
			item = new FooterMilShopItemDisplayer (shopData);
			item.AddNotifListener (Notif.COMPLETE, onItemReady);
		}

		protected void onItemReady (Notif n)
		{
			item.RemoveNotifListener (Notif.COMPLETE, onItemReady);
			DispatchNotif (new Notif (Footer.FOOTER_READY, true));
		}

		override public void Destroy ()
		{
			if (bullet != null) {
				bullet.Destroy ();
				bullet = null;
			}

			if (item != null) {
				item.RemoveNotifListener (Notif.COMPLETE, onItemReady);
				item.Destroy ();
				item = null;
			}

			base.Destroy ();
		}

		public override void Show ()
		{
			base.Show ();

			if (item != null) {
				// These positions are fixed scaled values and are not derived from the other
				// parts' sizes.
				item.X = MobiDisplay.Get(396);
				item.Y = MobiDisplay.Get(0);
				Tween.Create (item).Apply (TweenParams.Create ().ScaleY (0)).Delay(0.3f).To (0.2f, TweenParams.Create ().ScaleY(1));
				AddChild (item);
			}

			if (bullet != null) {
				bullet.X = MobiDisplay.Get (520);
				bullet.Y = MobiDisplay.Get(60);
				// The bullet grows from nothing while spinning back from a rotation of 1000 to 0.
				Tween.Create (bullet).Apply (TweenParams.Create ().Scale (0).Rotation(1000)).Delay(0.4f).To (0.2f, TweenParams.Create ().Scale (1).Rotation(0));
				AddChild (bullet);
			}
		}
	}
}
