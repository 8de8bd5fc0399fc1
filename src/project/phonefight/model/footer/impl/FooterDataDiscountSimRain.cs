/*
 * Discount footer for one item: isItemDefined is forced true, so Item always tries to resolve. An
 * itemId set in params wins; otherwise the shop item "item_sim_pluie_promo" is used.
 * IsItemToPromptOnFooter is always false.
 */
using System.Collections;
using com.nordevo.project.phonefight.model.shop;

namespace com.nordevo.project.phonefight.model.footer.impl
{
	public class FooterDataDiscountSimRain:AbstractFooterShop
	{
		public FooterDataDiscountSimRain():base(FooterType.DISCOUNT_SIM_RAIN)
		{
		}
		public FooterDataDiscountSimRain(Hashtable htJson):base(htJson)
		{
		}
		
		protected override bool isItemDefined {
			get {
				return true;
			}
		}
		
		public override bool IsItemToPromptOnFooter {
			get {
				return false;
			}
		}
		
		protected override IShopItem definedItem {
			get {
				if (base.isItemDefined) {
					return base.definedItem;
				}
				return this.mShop.GetItem ("item_sim_pluie_promo");
			}
		}
	}
}
