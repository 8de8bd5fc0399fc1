/*
 * A strong currency offer paid by downloading an app, built in the constructor with one shared
 * SpriteAssetID.
 */
using System.Collections.Generic;

using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;


namespace com.nordevo.project.phonefight.model.shop.dto.nec {
	public class ShopItemNecSimFreeDlApp : ShopPack {

		private GainLoss gain;

		public ShopItemNecSimFreeDlApp() : base() {
			this.name = "ShopItemNecSimFreeDlApp";
			this.desc = string.Empty;
			this.subtitle = string.Empty;
			this.id = "ShopItemNecSimFreeDlApp";
			this.spriteAssetIdGrouped = this.spriteAssetIdBig = this.spriteAssetIdMedium = new SpriteAssetID("popup_nec_buy_sim_free", "nec");
			this.price = new DownloadAppPrice();
			// 100 holds only until Gains is first read, which replaces it with
			// DownloadAppGainSims. IsOwned's setter executes whichever value is stored then.
			this.gain = new GainLoss("state.StrongCurrency", GainLossOperation.ADDITION, false, 100);
			gains = new List<GainLoss>() { gain };
		}


		override public List<GainLoss> Gains {
			get {
				int nDlAppGainSims = dbManager.GameSettings.GetInt("DownloadAppGainSims");
				gain.GainValue = (object) nDlAppGainSims;
				return base.Gains;
			}
		}
	}
}
