/*
 * Discount footer for one item: isItemDefined is forced true, so Item always tries to resolve. An
 * itemId set in params wins; otherwise the shop item "item_bundle_pack_3_promo" is used.
 * IsItemToPromptOnFooter is always false.
 */
using System.Collections;
using com.nordevo.project.phonefight.model.shop;

namespace com.nordevo.project.phonefight.model.footer.impl
{
	public class FooterDataDiscountPackVip:AbstractFooterShop
	{
		public FooterDataDiscountPackVip():base(FooterType.DISCOUNT_PACK_VIP)
		{
		}
		public FooterDataDiscountPackVip(Hashtable htJson):base(htJson)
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
				return this.mShop.GetItem ("item_bundle_pack_3_promo");
			}
		}
	}
}
