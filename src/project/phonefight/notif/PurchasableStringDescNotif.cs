using System.Collections.Generic;					// to use Dictionary<>
using System.Collections;							// to use Hashtable
using System.Text;  								// to use StringBuilder

using com.nordevo.fw.unity.notif;					// to use Notif

using com.nordevo.project.phonefight.model.purchase;		// to use PurchasableStringDesc

// -----------------------------------------------------------
namespace com.nordevo.project.phonefight.notif {
	/// ---------------------------------------------------
	/// class PurchasableStringDescNotif
	/// Used to fetch the description and price of an in app
	/// product from a str dictionary defining the IPurchasable
	/// ---------------------------------------------------
	public class PurchasableStringDescNotif : Notif {
	
		// Purchasable description
		private PurchasableStringDesc purchDesc = null;


		/// <summary>
		/// The type depends on the description: a null Purchasable selects the "with string desc"
		/// command, otherwise the "string desc" command. purchDesc itself must not be null, or
		/// reading Purchasable throws before the base call.
		/// </summary>
		public PurchasableStringDescNotif
			(PurchasableStringDesc purchDesc) : base (
				purchDesc.Purchasable == null ?
				NtfList.NTF_CMD_GET_PURCHASABLE_WITH_STRING_DESC :
				NtfList.NTF_CMD_GET_PURCHASABLE_STRING_DESC, true
			) {
			this.purchDesc = purchDesc;
		}

		public PurchasableStringDesc PurchasableDesc {
			get { return this.purchDesc; }
		}
		
		public override Notif Clone() {
			// Going back through the constructor works out the type again from the current
			// Purchasable, so a copy made after Purchasable changes can carry a different type.
			return new PurchasableStringDescNotif(this.purchDesc);
		}

	} // End of class PurchasableStringDescNotif
	
} // End of namespace com.nordevo.project.phonefight.notif
