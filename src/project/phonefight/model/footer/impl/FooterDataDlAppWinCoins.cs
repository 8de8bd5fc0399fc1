/*
 * Binds the purchase-helper footer to the game setting "DownloadAppGainCoins" and to the
 * GetCoinsWithDlApp helper type. Together these supply the amount shown, the gain and the default
 * tap action.
 */
using System;
using System.Collections;
using com.nordevo.project.phonefight.model.purchase.helpers;

namespace com.nordevo.project.phonefight.model.footer.impl
{
	public class FooterDataDlAppWinCoins:AbstractFooterDataAsynPurch
	{
		public FooterDataDlAppWinCoins():base(FooterType.DOWNLOAD_APP_WIN_COINS)
		{
		}
		public FooterDataDlAppWinCoins(Hashtable htJson):base(htJson)
		{
		}

		protected override String gameSettingsKey {
			get{
				return "DownloadAppGainCoins";
			}
		}
		protected override PurchasableHelperType purchasableHelperType {
			get {
				return PurchasableHelperType.GetCoinsWithDlApp;
			}
		}
	}
}
