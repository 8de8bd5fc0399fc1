/*
 * Sims counter with a sim icon. It shows the promo badge under the same rule as the coins counter,
 * but for the "sim" shop category. The rule is checked once at construction and again on level up
 * and on shop database updates.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.test;


namespace com.nordevo.project.phonefight.view.ui.topbar
{
	public class TopBarButtonSims : TopBarButton
	{
		public TopBarButtonSims (float w, float h): base(w, h)
		{
			typedContent = Pools.Shape.Create("topbar_icon_sim");
			typedContent.Y = typedContentYZero = MobiDisplay.Get(30);
			typedContent.X = btWidth - typedContent.Width - MobiDisplay.Get(6);

			AddChild(typedContent);

			MainScene.Scene.MobiManager.MobiState.AddNotifListener("ON_LEVEL_UP", updateShopPromo);
			MainScene.Scene.ShopManager.AddNotifListener("ON_DB_UPDATE", updateShopPromo);
			updateShopPromo(null);
		}
		
		private void updateShopPromo(Notif n) {
			if (MainScene.Scene.ShopManager.GetPromoPercentageForCateg("sim") > 0 && MainScene.Scene.MobiManager.MobiState.LevelIndex >= MainScene.Scene.DbManager.GameSettings.GetInt("TopbarLevelAtWhichWeDisplayPromos")) {
				AddChild(promo);
				promo.X = typedContent.X + typedContent.Width - MobiDisplay.Get(34);
				promo.Y = typedContent.Y;
			} else {
				RemoveChild(promo);
			}
		}

		/// <summary>
		/// The base step right aligns the text first, then UDisplay.alignH realigns it against the
		/// icon, so this second position is the one shown.
		/// </summary>
		protected override void animateValue(Notif n)
		{
			base.animateValue(n);
			UDisplay.alignH(txt, typedContent);
		}

	}
}
