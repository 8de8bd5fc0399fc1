/*
 * Conversion contract to and from a JSON string and a Hashtable.
 */
using System;
using System.Collections;

namespace com.nordevo.fw.unity.utils
{
	public interface IJsonable
	{
		bool FromJson (String json);

		bool FromHashtable (Hashtable ht);
		
		String ToJson ();
		
		Hashtable ToHashtable ();
	}
}
