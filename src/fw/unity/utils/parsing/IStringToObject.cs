/*
 * String codec contract: Decode turns a string into an object, or into a Hashtable, ArrayList,
 * Double, String, bool or int, and the two Encode methods turn a Hashtable or ArrayList back into
 * a string.
 */
using System;
using System.Collections;

using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.utils.parsing
{
	public interface IStringToObject
	{
		Object Decode(String input);
		Hashtable DecodeToHashtable(String input);
		ArrayList DecodeToArrayList(String input);
		Double DecodeToDouble(String input);
		String DecodeToString(String input);
		bool DecodeToBool(String input);
		int DecodeToInt(String input);

		String EncodeHashtable(Hashtable input);
		String EncodeArrayList(ArrayList input);
	}
}
