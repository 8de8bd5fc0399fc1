using System;
using System.Collections.Generic;					// to use Dictionary<>
using System.Collections;							// to use Hashtable
using System.Text;  								// to use StringBuilder

using com.nordevo.fw.unity.notif;

// -----------------------------------------------------------
namespace com.nordevo.project.phonefight.notif {


	/// ---------------------------------------------------
	/// class TimeNotif
	/// ---------------------------------------------------
	public class TimeNotif : Notif {

		/// <summary>
		/// The notif carries only this type; no countdown id or time value goes with it.
		/// </summary>
		public const String ON_END_COUNTDOWN = "onEndCountdown";

		/// ----------------------------
		/// TimeNotif
		/// ----------------------------
		public TimeNotif(String type):base(type) {
		}

		/// ----------------------------
		/// Clone
		/// ----------------------------
		public override Notif Clone() {
			// Only the type is copied, because this class has no other state.
			return new TimeNotif(Type);
		}

	} // End of class TimeNotif

} // End of namespace com.nordevo.project.phonefight.notif
