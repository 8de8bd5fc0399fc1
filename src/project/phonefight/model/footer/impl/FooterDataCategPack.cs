/*
 * Category footer with no item: CategId is always "pack", so its tap action opens that shop page
 * if the category exists with a non-negative Ranking.
 */
using System.Collections;
using com.nordevo.project.phonefight.model.shop;

namespace com.nordevo.project.phonefight.model.footer.impl
{
	public class FooterDataCategPack:AbstractFooterShop
	{
		public FooterDataCategPack():base(FooterType.SHOP_CATEG_PACK)
		{
		}
		public FooterDataCategPack(Hashtable htJson):base(htJson)
		{
		}

		public override IShopItem Item {
			get {
				return null;
			}
		}
		public override string CategId {
			get {
				return "pack";
			}
		}
	}
}
