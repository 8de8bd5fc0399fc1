using System;
using System.Collections.Generic;					// to use Dictionary<>
using System.Collections;							// to use Hashtable
using System.Text;  								// to use StringBuilder

using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;

// -----------------------------------------------------------
namespace com.nordevo.project.phonefight.notif {


	/// ---------------------------------------------------
	/// class MobiStateNotif
	/// ---------------------------------------------------
	public class MobiStateNotif : Notif {

		/// The loaded part of a mesh changed
		public const string ON_EQUIPMENT_CHANGED = "ON_EQUIPMENT_CHANGED";

		/// The slot of the loaded part of a mesh
		public const string ON_EQUIPMENT_SLOT_ID_FOR_CHANGE_CHANGE = "ON_EQUIPMENT_SLOT_ID_FOR_CHANGE_CHANGE";

		/// Weak currency changed
		public const string ON_WEAK_CURRENCY_CHANGED = "ON_WEAK_CURRENCY_CHANGED";

		/// Strong currency changed
		public const string ON_STRONG_CURRENCY_CHANGED = "ON_STRONG_CURRENCY_CHANGED";

		// Action Point changed
		public const string ON_ACTION_NRJ_CHANGED = "ON_ACTION_NRJ_CHANGED";

		// Action Point max value changed
		public const string ON_ACTION_NRJ_MAX_CHANGED = "ON_ACTION_NRJ_MAX_CHANGED";
	
		/// Experience changed
		public const string ON_XP_CHANGED = "ON_XP_CHANGED";

		/// Power changed
		public const string ON_POWER_CHANGED = "ON_POWER_CHANGED";
		
		/// Resistance changed
		public const string ON_RESISTANCE_CHANGED = "ON_RESISTANCE_CHANGED";

		/// Agility changed
		public const string ON_AGILITY_CHANGED = "ON_AGILITY_CHANGED";

		/// Intelligence changed
		public const string ON_INTELLIGENCE_CHANGED = "ON_INTELLIGENCE_CHANGED";

		/// Skill point changed
		public const string ON_SKILL_POINTS_CHANGED = "ON_SKILL_POINTS_CHANGED";

		///The number of lottery tickets changed
		public const string ON_LOTTERY_TICKETS_CHANGED = "ON_LOTTERY_TICKETS_CHANGED";

		///The lucky level
		public const string ON_LUCKY_LEVEL_CHANGED = "ON_LUCKY_LEVEL_CHANGED";

		/// Level of the mobi changed
		public const string ON_LEVEL_UP = "ON_LEVEL_UP";

		/// Care needs changed
		public const string ON_CARE_NEEDS_CHANGED = "ON_CARE_NEEDS_CHANGED";

		/// ----------------------------
		/// MobiStateNotif
		/// ----------------------------
		public MobiStateNotif(String type):base(type) {
		}

		/// ----------------------------
		/// Clone
		/// ----------------------------
		public override Notif Clone() {
			// Only the type is copied; a listener reads the changed stat from the model and not
			// from the notif.
			return new MobiStateNotif(Type);
		}

	} // End of class MobiStateNotif
	
} // End of namespace com.nordevo.project.phonefight.notif
