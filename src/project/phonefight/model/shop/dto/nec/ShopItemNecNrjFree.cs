/*
 * A free energy offer paid by watching a video, with fields set in the constructor instead of
 * parsed, and one SpriteAssetID shared by all three sizes.
 */
using System.Collections.Generic;

using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.shop.dto.nec {
	public class ShopItemNecNrjFree : ShopPack {

		private GainLoss gain;

		public ShopItemNecNrjFree() : base() {
			this.name = "ShopItemNecNrjFree";
			this.desc = string.Empty;
			this.subtitle = string.Empty;
			this.id = "ShopItemNecNrjFree";
			this.spriteAssetIdGrouped = this.spriteAssetIdBig = this.spriteAssetIdMedium = new SpriteAssetID("popup_nec_buy_energy_free", "nec");
			this.price = new WatchVideoPrice();
			this.gain = new GainLoss("state.ActionNRJ", GainLossOperation.ADDITION, false, dbManager.GameSettings.GetInt("NecFreeGainNrj"));
			gains = new List<GainLoss>() { gain };
		}

		/// <summary>
		/// Re-reads NecFreeGainNrj on each access, so a changed setting applies without rebuilding
		/// the item.
		/// </summary>
		override public List<GainLoss> Gains {
			get {
				gain.GainValue = (object) dbManager.GameSettings.GetInt("NecFreeGainNrj");
				return base.Gains;
			}
		}
	}
}
