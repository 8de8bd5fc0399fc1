/*
 * Sends the shared basic parameters plus two fixed extra entries, a string and an integer, and
 * keeps RaBasic's error handling.
 */
using System.Collections;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.service
{
		public class RaGetDbVersion:RaBasic
		{
			public override Hashtable GetParams ()
			{
				Hashtable p = getBasicParams ();
				p.Add ("StrTest", "test string blablabla");
				p.Add ("IntTest", 35);
				return p;
			}

}
}
