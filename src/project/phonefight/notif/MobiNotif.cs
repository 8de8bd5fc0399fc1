using System;
using System.Collections.Generic;					// to use Dictionary<>
using System.Collections;							// to use Hashtable
using System.Text;  								// to use StringBuilder

using com.nordevo.fw.unity.notif;

// -----------------------------------------------------------
namespace com.nordevo.project.phonefight.notif {


	/// ---------------------------------------------------
	/// class MobiNotif
	/// ---------------------------------------------------
	public class MobiNotif : Notif {

		/// <summary>
		/// Type strings for MobiNotif; the notif carries no value, so a listener has to read the
		/// new life, gold or experience from the model itself.
		/// </summary>
		public const String LIFE_CHANGE = "mobiNotifLifeChange";
		public const String GOLD_CHANGE = "mobiNotifGoldChange";
		public const String EXP_CHANGE = "mobiNotifExpChange";

		/// ----------------------------
		/// MobiNotif
		/// ----------------------------
		public MobiNotif(String type):base(type) {
		}

		/// ----------------------------
		/// Clone
		/// ----------------------------
		public override Notif Clone() {
			// Only the type is copied, because this class holds no other state of its own.
			return new MobiNotif(Type);
		}

	} // End of class MobiNotif

} // End of namespace com.nordevo.project.phonefight.notif
