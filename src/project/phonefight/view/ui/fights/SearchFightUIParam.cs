/*
 * Holds one search-fight screen option, whether to force the Facebook popup open, and converts it
 * to and from a Hashtable. Every constructor resets it to false first, and only then applies any
 * Hashtable or string input.
 */
using System.Collections;

namespace com.nordevo.project.phonefight.view.ui.fights
{
	public class SearchFightUIParam : MMUIParam
	{
		protected bool forceOpenFacebookPopup ;

		public SearchFightUIParam() : base()
		{
			initValues();
		}
		
		public SearchFightUIParam(Hashtable jsParam) : base()
		{
			initValues();
			FromHashtable(jsParam);
		}
		
		public SearchFightUIParam(string jsParam) : base()
		{
			initValues();
			FromJson(jsParam);
		}

		public virtual void initValues()
		{
			uiParamName = "SearchFightUIParam";
			forceOpenFacebookPopup = false ;
		}

		public bool ForceOpenFacebookPopup {
			get
			{
				return forceOpenFacebookPopup ;
			}
			set
			{
				forceOpenFacebookPopup = value ;
			}
		}

		public override Hashtable ToHashtable ()
		{
			Hashtable ht = new Hashtable() ;
			ht.Add("ForceOpenFacebookPopup", forceOpenFacebookPopup) ;
			return ht ;
		}

		public override bool FromHashtable (Hashtable ht)
		{
			if(ht != null)
			{
				// A missing key returns null from the Hashtable, and unboxing null to bool throws,
				// so any non-null table must contain this key holding a boxed bool.
				ForceOpenFacebookPopup = (bool)ht["ForceOpenFacebookPopup"] ;
			}
			return true ;
		}
	}
}
