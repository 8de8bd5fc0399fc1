using System;
using System.Collections.Generic;					// to use Dictionary<>
using System.Collections;							// to use Hashtable
using System.Text;  								// to use StringBuilder

using com.nordevo.fw.unity.notif;					// to use Notif

using com.nordevo.project.phonefight.view.ui.popup;			// to use PopupMessageParam

// -----------------------------------------------------------
namespace com.nordevo.project.phonefight.notif {


	/// ---------------------------------------------------
	/// class PopupMessageNotif
	/// ---------------------------------------------------
	public class PopupMessageNotif : Notif {
	

		/// <summary>
		/// The value is spelled "mesage"; listeners compare against the exact string, so it must
		/// stay as it is.
		/// </summary>
		public const string POPUP = "popup_mesage_notif_popup";

		public PopupMessageParam Param = null;


		/// ----------------------------
		/// PopupMessageNotif
		/// ----------------------------
		public PopupMessageNotif(string type, PopupMessageParam param):base(type, true) {
			// The param is stored by reference with no null check, so a listener may receive a
			// null Param.
			Param = param;
		}

		public override Notif Clone() {
			// The copy shares the same PopupMessageParam instance, so a change made through one
			// notif shows in the other.
			PopupMessageNotif b = new PopupMessageNotif(Type, Param);
			return b;
		}

	} // End of class PopupMessageNotif

} // End of namespace com.nordevo.project.phonefight.notif
