/*
 * A skin menu screen parameter with no fields: ToHashtable returns an empty table, and
 * FromHashtable only reports whether the given table is non-null.
 */
using System.Collections;

namespace com.nordevo.project.phonefight.view.ui.skins.menu
{
	public class SkinMenuUIParam : MMUIParam
	{
		//--------------------------------------
		// CONSTRUCTOR
		//--------------------------------------

		public SkinMenuUIParam() {}

		public SkinMenuUIParam(Hashtable json)
		{
			FromHashtable(json);
		}

		public override Hashtable ToHashtable()
		{
			Hashtable ht = new Hashtable();
			return ht;
		}

		public override bool FromHashtable(Hashtable ht)
		{
			if(ht == null) return false;
			return true;
		}
	}
}
