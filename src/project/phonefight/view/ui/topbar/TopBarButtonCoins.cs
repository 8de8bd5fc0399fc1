/*
 * Coins counter whose button is narrowed to 106 units and shifted 36 units left, with the cover
 * matched to it and a coin icon on the right. The promo badge appears beside the icon only while
 * the shop has a positive promo percentage for the "coin" category and the level index has reached
 * the TopbarLevelAtWhichWeDisplayPromos setting. This rule is checked once at construction and
 * again on level up and on shop database updates.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.utils;


namespace com.nordevo.project.phonefight.view.ui.topbar
{
	public class TopBarButtonCoins : TopBarButton
	{
		public TopBarButtonCoins (float w, float h): base(w, h)	{
			bt.Width = MobiDisplay.Get(106);
			bt.X -= MobiDisplay.Get(36);
			cover.Width = bt.Width;
			cover.X = bt.X;
			typedContent  = Pools.Shape.Create("topbar_icon_coin");
			typedContent.Y = typedContentYZero = MobiDisplay.Get(30);
			typedContent.X = btWidth - typedContent.Width - MobiDisplay.Get(6);
			
			AddChild(typedContent);

			MainScene.Scene.MobiManager.MobiState.AddNotifListener("ON_LEVEL_UP", updateShopPromo);
			MainScene.Scene.ShopManager.AddNotifListener("ON_DB_UPDATE", updateShopPromo);
			updateShopPromo(null);
		}

		private void updateShopPromo(Notif n) {
			if (MainScene.Scene.ShopManager.GetPromoPercentageForCateg("coin") > 0 && MainScene.Scene.MobiManager.MobiState.LevelIndex >= MainScene.Scene.DbManager.GameSettings.GetInt("TopbarLevelAtWhichWeDisplayPromos")) {
				AddChild(promo);
				promo.X = typedContent.X + typedContent.Width - MobiDisplay.Get(34);
				promo.Y = typedContent.Y;
			} else {
				RemoveChild(promo);
			}
		}

	}
}
