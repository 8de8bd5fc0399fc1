/*
 * Category footer with no item: CategId is always "animal", so its tap action opens that shop page
 * if the category exists with a non-negative Ranking.
 */
using System.Collections;
using com.nordevo.project.phonefight.model.shop;

namespace com.nordevo.project.phonefight.model.footer.impl
{
	public class FooterDataCategAnimal:AbstractFooterShop
	{
		public FooterDataCategAnimal():base(FooterType.SHOP_CATEG_ANIMAL)
		{
		}
		public FooterDataCategAnimal(Hashtable htJson):base(htJson)
		{
		}
		
		public override IShopItem Item {
			get{return null;}
		}
		public override string CategId {
			get {
				return "animal";
			}
		}
	}
}
