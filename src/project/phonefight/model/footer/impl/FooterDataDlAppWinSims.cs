/*
 * Binds the purchase-helper footer to the game setting "DownloadAppGainSims" and to the
 * GetSimsWithDlApp helper type. Together these supply the amount shown, the gain and the default
 * tap action.
 */
using System;
using System.Collections;
using com.nordevo.project.phonefight.model.purchase.helpers;

namespace com.nordevo.project.phonefight.model.footer.impl
{
	public class FooterDataDlAppWinSims:AbstractFooterDataAsynPurch
	{
		public FooterDataDlAppWinSims():base(FooterType.DOWNLOAD_APP_WIN_SIMS)
		{
		}
		public FooterDataDlAppWinSims(Hashtable htJson):base(htJson)
		{
		}

		protected override String gameSettingsKey {
			get{
				return "DownloadAppGainSims";
			}
		}
		protected override PurchasableHelperType purchasableHelperType {
			get {
				return PurchasableHelperType.GetSimsWithDlApp;
			}
		}
	}
}
