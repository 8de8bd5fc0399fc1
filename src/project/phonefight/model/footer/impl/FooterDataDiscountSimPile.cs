/*
 * Discount footer for one item: isItemDefined is forced true, so Item always tries to resolve. An
 * itemId set in params wins; otherwise the shop item "item_sim_pile" is used.
 * IsItemToPromptOnFooter is always true.
 */
using System.Collections;
using com.nordevo.project.phonefight.model.shop;

namespace com.nordevo.project.phonefight.model.footer.impl
{
	public class FooterDataDiscountSimPile:AbstractFooterShop
	{
		public FooterDataDiscountSimPile():base(FooterType.DISCOUNT_SIM_PILE)
		{
		}
		public FooterDataDiscountSimPile(Hashtable htJson):base(htJson)
		{
		}
		
		protected override bool isItemDefined {
			get {
				return true;
			}
		}
		
		public override bool IsItemToPromptOnFooter {
			get {
				return true;
			}
		}
		
		protected override IShopItem definedItem {
			get {
				if (base.isItemDefined) {
					return base.definedItem;
				}
				return this.mShop.GetItem ("item_sim_pile");
			}
		}
	}
}
