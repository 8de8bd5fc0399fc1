/*
 * Adds server-side counterparts of the four IJsonable JSON and Hashtable conversion methods.
 */
using System;
using System.Collections;

namespace com.nordevo.fw.unity.utils
{
	public interface IServerJsonable : IJsonable
	{
		bool FromServerJson (String json);
		
		bool FromServerHashtable (Hashtable ht);
		
		String ToServerJson ();
		
		Hashtable ToServerHashtable ();
	}
}
