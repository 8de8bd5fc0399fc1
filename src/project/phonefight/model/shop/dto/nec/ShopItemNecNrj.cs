/*
 * An energy offer priced as a GainLoss adding -2 strong currency. Gains is not overridden, so the
 * ActionNRJMax amount is fixed when the object is constructed.
 */
using System.Collections.Generic;

using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.shop.dto.nec {
	public class ShopItemNecNrj : ShopPack {

		public ShopItemNecNrj() : base() {
			this.name = "ShopItemNecNrj";
			this.desc = string.Empty;
			this.subtitle = string.Empty;
			this.id = "ShopItemNecNrj";
			this.spriteAssetIdGrouped = this.spriteAssetIdBig = this.spriteAssetIdMedium = new SpriteAssetID("popup_nec_buy_energy_normal", "nec");
			this.price = new GainLoss("state.StrongCurrency", GainLossOperation.ADDITION, false, -2);
			gains = new List<GainLoss>() { new GainLoss("state.ActionNRJ", GainLossOperation.ADDITION, false, mobiState.ActionNRJMax) };
		}
	}
}
