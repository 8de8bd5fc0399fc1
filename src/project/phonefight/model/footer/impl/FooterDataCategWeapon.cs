/*
 * Category footer with no item: CategId is always "weapon", so its tap action opens that shop page
 * if the category exists with a non-negative Ranking.
 */
using System.Collections;
using com.nordevo.project.phonefight.model.shop;

namespace com.nordevo.project.phonefight.model.footer.impl
{
	public class FooterDataCategWeapon:AbstractFooterShop
	{
		public FooterDataCategWeapon():base(FooterType.SHOP_CATEG_WEAPON)
		{
		}
		public FooterDataCategWeapon(Hashtable htJson):base(htJson)
		{
		}
		public override IShopItem Item {
			get{return null;}
		}
		public override string CategId {
			get {
				return "weapon";
			}
		}
	}
}
