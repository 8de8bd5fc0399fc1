using System.Collections;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;

namespace com.nordevo.project.phonefight.view.ui
{
	/// <summary>
	/// The base class for screen parameters saved as JSON. Subclasses override the hashtable
	/// conversion.
	/// </summary>
	public class MMUIParam : IJsonable
	{
		//-------------------------------- fields --------------------------------
		protected string uiParamName = "undefined";
		
		//------------------------------- accessors ------------------------------
		
		public MMUIParam (){}

		/// <summary>
		/// Stays "undefined" unless a subclass sets it. It is used in the debug messages.
		/// </summary>
		public string UIParamName {
			get {
				return uiParamName;
			}
		}

		protected IStringToObject jsonParser {
			get {
				return MainScene.Scene.JsonParser;
			}
		}

		//----------------------------------------------------- protected methods
		
		protected void debug( string m )
		{
			DebugUtils.Channel("MMUIParam").LogError( "MMUIParam > " + uiParamName + " > " + m );
		}
		
		/***********************************************************************
		 * IJSONABLE IMPLEMENTATION ********************************************
		 **********************************************************************/

		public virtual string ToJson()
		{
			// The base ToHashtable returns null, so subclasses must override it to give useful
			// JSON.
			return jsonParser.EncodeHashtable(ToHashtable());
		}

		/// <summary>
		/// Fills this parameter from a json string.
		/// </summary>
		/// <returns><c>true</c>, if json was converted, <c>false</c> otherwise.</returns>
		/// <param name="json">The json string.</param>
		public virtual bool FromJson(string json){
			// The base FromHashtable always returns false, so a subclass must override it for this
			// to return true.
			return FromHashtable(jsonParser.DecodeToHashtable(json));
		}

		public virtual Hashtable ToHashtable()
		{
			return null;
		}

		/// <summary>
		/// Fills this parameter from a hashtable.
		/// </summary>
		/// <returns><c>true</c>, if hashtable was converted, <c>false</c> otherwise.</returns>
		/// <param name="ht">The hashtable.</param>
		public virtual bool FromHashtable(Hashtable ht){
			return false;
		}
	}
}
