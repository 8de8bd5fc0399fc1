/*
 * Holds the parameters of the care screen, which come down to a single mobi ID that chooses
 * between viewing a distant mobi and the local one. ViewMode is worked out from that ID on every
 * read. DistantMobi, MobiState and MobiDto branch on it and ask the scene's MobiManager each time,
 * so nothing is cached here. Only the ID goes through ToHashtable and FromHashtable.
 */
using System;
using System.Collections;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;

namespace com.nordevo.project.phonefight.view.ui.care
{

	public class CareUIParam:MMUIParam
	{

		public const string MODE_VISIT ="care_mode_visit";
		public const string MODE_CARE ="care_mode_care";

		protected string mobiID;
		protected string viewMode;

		public CareUIParam ()
		{
			// Resets the name and the ID before any parsing, so a parameter built from missing
			// data stays in care mode.
			initValues ();
		}

		public CareUIParam (Hashtable jsParam)
		{
			initValues ();
			
			FromHashtable (jsParam);
		}

		public CareUIParam (string jsParam)
		{
			initValues ();

			FromJson (jsParam);
		}

		private MobiManager mobiManager {
			get {
				return MainScene.Scene.MobiManager;
			}
		}

		public virtual void initValues ()
		{
			uiParamName = "CareUIParam";
			mobiID = null;
		}

		public String MobiID {
			get	{
				return mobiID;
			}
			set {
				mobiID = value;
			}
		}

		public String ViewMode {
			get {
				// A null ID means care mode, and any non-null ID means visit mode.
				if (MobiID == null) {
					return MODE_CARE;
				}
				return MODE_VISIT;
			}
		}

		public DistantMobiDescription DistantMobi {
			get {
				if (ViewMode == MODE_VISIT) {
					// A new lookup runs on every read, so in visit mode MobiState and MobiDto each
					// start another one.
					return mobiManager.GetMobiDetails (MobiID, true);
				}
				return null;
			}
		}

		public MobiState MobiState {
			get {
				if (ViewMode == MODE_VISIT) {
					return DistantMobi.MobiState;
				} else {
					return mobiManager.MobiState;
				}
				
			}
		}

		public MobiDto MobiDto {
			get {
				
				if (ViewMode == MODE_VISIT) {
					return DistantMobi.MobiDto;
				} else {
					return mobiManager.Dto;
				}
			}
		}

		public override Hashtable ToHashtable ()
		{
			Hashtable h = new Hashtable ();
			h.Add ("MobiID", MobiID);
			return h;
		}
		
		public override bool FromHashtable (Hashtable ht)
		{			
			
			// A null table returns false and leaves the current ID as it was.
			if (ht == null) {
				return false;
			}

			// A Hashtable returns null for a missing key, so a table without "MobiID" switches the
			// screen back to MODE_CARE.
			MobiID = (string)ht ["MobiID"];
			
			return true;
		}

	}

}
