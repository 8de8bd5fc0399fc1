/*
 * Carries an action concerning a distant mobi as a JSON-backed notification. The type string names
 * the action, and MobiDistantID identifies which distant mobi it concerns. The two-argument
 * constructor supplies an empty JSON payload.
 */
using System;
using System.Collections.Generic;					// to use Dictionary<>
using System.Collections;							// to use Hashtable
using System.Text;  								// to use StringBuilder

using com.nordevo.fw.unity.notif;

// -----------------------------------------------------------
namespace com.nordevo.project.phonefight.notif {


	/// ---------------------------------------------------
	/// class MobiDistantActionNotif	
	/// ---------------------------------------------------
	public class MobiDistantActionNotif : JsonNotif {

		/// <summary>
		/// Type keys for the type argument. Each value is distinct, so a receiver can switch on the
		/// type to choose the action.
		/// </summary>
		public const String FIGHT = "mobiDistantActionNotifFight";
		public const String GIFT_ENERGY = "mobiDistantActionNotifGiftEnergy";
		public const String GIFT_SURPRISE = "mobiDistantActionNotifGiftSurprise";
		public const String MESSAGE = "mobiDistantActionNotifMessage";
		public const String VISIT = "mobiDistantActionNotifVisit";
		public const String SERVER_ACTION = "mobiDistantActionNotifServerAction";

		/// <summary>
		/// Empty until a constructor runs, and both constructors overwrite it with the id they are
		/// given.
		/// </summary>
		public String MobiDistantID = string.Empty;

		/// ----------------------------
		/// MobiDistantActionNotif
		/// ----------------------------
		public MobiDistantActionNotif(String type, String mobiDistantId, String json):base(type, true, json) {
			// Stored as given with no check, so a null id stays null rather than falling back to
			// the empty default.
			MobiDistantID = mobiDistantId;
		}

		/// ----------------------------
		/// MobiDistantActionNotif
		/// ----------------------------
		public MobiDistantActionNotif(String type, String mobiDistantId):this(type, mobiDistantId, string.Empty) {
		}

		/// ----------------------------
		/// Clone
		/// ----------------------------
		public override Notif Clone() {
			// Rebuilds from type, id and JSON data only.
			return new MobiDistantActionNotif(Type, MobiDistantID, JsonData);
		}

	} // End of class MobiDistantActionNotif
	
} // End of namespace
