/*
 * Parameter object for the care action list UI that holds which care need to show. It defaults to
 * feeding and can be loaded from JSON or a hashtable. The need is stored and read as a lowercase
 * string key.
 */
using System.Collections;
using com.nordevo.project.phonefight.model.care;

namespace com.nordevo.project.phonefight.view.ui.actioncarelist
{
	public class ActionCareListUIParam : MMUIParam
	{
		public const string AFFECTION = "affection";

		public const string FEEDING = "feeding";

		public const string FUN = "fun";

		// the need type displayed in this UI
		protected CareNeed.Type needType;

		#region constructor

		public ActionCareListUIParam()
			: base()
		{
			initValues();
		}

		public ActionCareListUIParam(string jsParam)
			: base()
		{
			initValues();
			// initValues runs first, so values loaded afterwards override the feeding default.
			FromJson(jsParam);
		}

		public ActionCareListUIParam(Hashtable jsParam)
			: base()
		{
			initValues();
			FromHashtable(jsParam);
		}

		public virtual void initValues()
		{
			uiParamName = "ActionCareListUIParam";
			NeedType = CareNeed.Type.FEEDING;
		}

		#endregion

		#region getter/setter

		public CareNeed.Type NeedType
		{
			get { return needType; }
			set { needType = value; }
		}

		#endregion

		#region utils

		public CareNeed.Type GetNeedTypeFromString(string s)
		{
			if(s == AFFECTION)
				return CareNeed.Type.AFFECTION;

			if(s == FEEDING)
				return CareNeed.Type.FEEDING;

			if(s == FUN)
				return CareNeed.Type.FUN;

			// Unknown or null strings fall back to affection, not to the feeding default set in
			// initValues.
			return CareNeed.Type.AFFECTION;
		}

		#endregion

		#region serializable part

		public override Hashtable ToHashtable()
		{
			Hashtable ht = new Hashtable();
			// Stored as the enum's name in lower case, so reading it back relies on those names
			// matching the lowercase constants above.
			ht.Add("NeedType", NeedType.ToString().ToLowerInvariant());
			return ht;
		}

		public override bool FromHashtable(Hashtable ht)
		{
			if(ht == null)
				return false;

			// A missing key gives null, which the fallback above maps to affection. A non-string
			// value makes the cast throw.
			NeedType = GetNeedTypeFromString((string)ht["NeedType"]);

			return true;
		}

		#endregion
	}
}
