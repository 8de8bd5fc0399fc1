/*
 * A free strong currency offer paid by watching a video, built in the constructor with one
 * SpriteAssetID for every size.
 */
using System.Collections.Generic;

using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.model.shop.dto.nec {
	public class ShopItemNecSimFree : ShopPack {

		private GainLoss gain;

		public ShopItemNecSimFree() : base() {
			this.name = "ShopItemNecSimFree";
			this.desc = string.Empty;
			this.subtitle = string.Empty;
			this.id = "ShopItemNecSimFree";
			this.spriteAssetIdGrouped = this.spriteAssetIdBig = this.spriteAssetIdMedium = new SpriteAssetID("popup_nec_buy_sim_free", "nec");
			this.price = new WatchVideoPrice();
			this.gain = new GainLoss("state.StrongCurrency", GainLossOperation.ADDITION, false, dbManager.GameSettings.GetInt("NecFreeGainSim"));
			gains = new List<GainLoss>() { gain };
		}


		/// <summary>
		/// Refreshes the amount from NecFreeGainSim each read. IsOwned's setter executes whatever
		/// value was last stored.
		/// </summary>
		override public List<GainLoss> Gains {
			get {
				gain.GainValue = (object) dbManager.GameSettings.GetInt("NecFreeGainSim");
				return base.Gains;
			}
		}
	}
}
