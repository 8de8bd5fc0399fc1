using System;
using System.Collections.Generic;					// to use Dictionary<>
using System.Collections;							// to use Hashtable
using System.Text;  								// to use StringBuilder

using com.nordevo.fw.unity.notif;					// to use Notif
using com.nordevo.fw.unity.utils;					// to use Error

using com.nordevo.project.phonefight.model.purchase;	// to use IPurchasable

// -----------------------------------------------------------
namespace com.nordevo.project.phonefight.notif {

	/// ---------------------------------------------------
	/// class PurchaseNotif
	/// ---------------------------------------------------
	public class PurchaseNotif : Notif {
	
		// Purchase sucessfull result
		private IPurchasable purchasable = null;

		// Additionnal info about the purchase
		private Hashtable info = null;

		// Error information is purchase failed
		public Error Error = null;

		/// <summary>
		/// Listeners match on these exact values, so the spelling "Pruchase" has to stay.
		/// </summary>
		public const string ON_ASYNCH_PURCHASE_RESULT = "onAsynchPruchaseResultNTF";
		public const string ON_ASYNCH_PURCHASE_ERROR = "onAsynchPruchaseErrorNTF";

		//An error that was received from in app billing with an explicit purpose
		public String AndrInAppBillingErrorType = null;


		public PurchaseNotif
			(string type, IPurchasable purchasable, Hashtable info) : base(type) {
			// A null purchasable is accepted; on the error path the details are in Error and
			// AndrInAppBillingErrorType.
			this.purchasable = purchasable;
			this.info = info;
		}

		public IPurchasable Purchasable {
			get { return this.purchasable; }
			set { this.purchasable = value; }
		}

		public Hashtable Info {
			get { return this.info; }
		}

		public override Notif Clone() {
			// Error and AndrInAppBillingErrorType are not constructor parameters, so they have to
			// be copied one by one. The Info table and the purchasable are shared with the source,
			// not duplicated.
			return new PurchaseNotif(this.Type,
				this.Purchasable, this.Info) {
				Error = this.Error,
				AndrInAppBillingErrorType = this.AndrInAppBillingErrorType
			};
		}

	} // End of class PurchaseNotif

} // End of namespace com.nordevo.project.phonefight.notif
