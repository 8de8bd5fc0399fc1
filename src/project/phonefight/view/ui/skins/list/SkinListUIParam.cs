/*
 * Holds an optional skin category id for the skin list screen and stores it in a Hashtable under
 * the "SkinCatId" key. ToHashtable and FromHashtable read and write that one key.
 */
using System.Collections;

namespace com.nordevo.project.phonefight.view.ui.skins.list
{

	/**
	 * SkinListUI parameters.
	 */
	public class SkinListUIParam : MMUIParam
	{
		//--------------------------------------
		// PUBLIC VARIABLES
		//--------------------------------------

		// skin categ id
		public string SkinCatId;

		//--------------------------------------
		// CONSTRUCTOR
		//--------------------------------------

		public SkinListUIParam() : this(string.Empty) {}

		public SkinListUIParam(string id)
		{
			// An empty id is stored as null, so the parameterless constructor and an empty id both
			// mean "no category".
			if(id == string.Empty) id = null;
			SkinCatId = id;
		}

		public SkinListUIParam(Hashtable json)
		{
			FromHashtable(json);
		}

		//--------------------------------------
		// PUBLIC METHODS
		//--------------------------------------

		public override Hashtable ToHashtable()
		{
			Hashtable ht = new Hashtable();
			ht.Add("SkinCatId",SkinCatId);
			return ht;
		}

		public override bool FromHashtable(Hashtable ht)
		{
			if(ht == null) return false;
			// A missing key gives null, and a value that is not a string makes the cast throw
			// InvalidCastException.
			SkinCatId = (string)ht["SkinCatId"];
			return true;
		}
	}
}
