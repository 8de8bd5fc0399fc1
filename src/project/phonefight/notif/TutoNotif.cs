/*
 * Commands the tutorial layer. Each type string names one operation, and the notif carries the
 * TutoComponentParam list it works on. That list is built from a list, from a single param wrapped
 * into a one-element list, or set to null by the type-only constructor.
 */
using System;
using System.Collections.Generic;					// to use Dictionary<>
using System.Collections;							// to use Hashtable
using System.Text;  								// to use StringBuilder

using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.view.ui.tuto; // to use TutoComponentParam

// -----------------------------------------------------------
namespace com.nordevo.project.phonefight.notif {


	/// ---------------------------------------------------
	/// class TutoNotif
	/// ---------------------------------------------------
	public class TutoNotif : Notif {

		/// <summary>
		/// Type keys for the type argument. Lock and unlock keys come in pairs for the top bar, its
		/// icons and the footer.
		/// </summary>
		public const String NTF_CMD_TUTO_CLEAR = "NTF_CMD_TUTO_CLEAR";
		public const String NTF_CMD_TUTO_ADD = "NTF_CMD_TUTO_ADD";
		public const String NTF_CMD_TUTO_REMOVE = "NTF_CMD_TUTO_REMOVE";
		public const String NTF_CMD_TUTO_REPLACE = "NTF_CMD_TUTO_REPLACE";
		public const String NTF_CMD_TUTO_UPDATE = "NTF_CMD_TUTO_UPDATE";
		public const String NTF_CMD_TUTO_COVER = "NTF_CMD_TUTO_COVER";
		public const String NTF_CMD_TUTO_UNCOVER = "NTF_CMD_TUTO_UNCOVER";
		public const String NTF_CMD_TUTO_LOCK_TOPBAR = "NTF_CMD_TUTO_LOCK_TOPBAR";
		public const String NTF_CMD_TUTO_UNLOCK_TOPBAR = "NTF_CMD_TUTO_UNLOCK_TOPBAR";
		public const String NTF_CMD_TUTO_LOCK_TOPBAR_ICONS = "NTF_CMD_TUTO_LOCK_TOPBAR_ICONS";
		public const String NTF_CMD_TUTO_UNLOCK_TOPBAR_ICONS = "NTF_CMD_TUTO_UNLOCK_TOPBAR_ICONS";
		public const String NTF_CMD_TUTO_UPDATE_TOPBAR = "NTF_CMD_TUTO_UPDATE_TOPBAR";

		public const String NTF_CMD_TUTO_LOCK_FOOTER = "NTF_CMD_TUTO_LOCK_FOOTER";
		public const String NTF_CMD_TUTO_UNLOCK_FOOTER = "NTF_CMD_TUTO_UNLOCK_FOOTER";


		/// <summary>
		/// Holds a reference to the caller's list, not a copy, so later changes to that list show
		/// through here.
		/// </summary>
		public List<TutoComponentParam> ComponentParams;

		/// ----------------------------
		/// TutoNotif
		/// ----------------------------
		public TutoNotif(String type, List<TutoComponentParam> listParams):base(type, true) {
			ComponentParams = listParams;
		}

		/// ----------------------------
		/// TutoNotif
		/// ----------------------------
		public TutoNotif(String type, TutoComponentParam param):this(type,  new List<TutoComponentParam>(){param}) {
		}

		/// ----------------------------
		/// TutoNotif
		/// ----------------------------
		public TutoNotif(String type) : base(type, true) {
			// Set to null rather than an empty list, so any code reading ComponentParams has to
			// handle null.
			ComponentParams = null;
		}

		/// ----------------------------
		/// Clone
		/// ----------------------------
		public override Notif Clone() {
			// The copy shares the same list instance, so adding or removing an entry through
			// either notif changes both. A null list stays null.
			TutoNotif toCpy = new TutoNotif(Type, ComponentParams);
			return toCpy;
		}

	} // End of class TutoNotif

} // End of namespace
