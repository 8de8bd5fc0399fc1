/*
 * Notif carrying a single Hashtable; Clone hands the same Hashtable reference to the copy, so both
 * notifs see any change made to it.
 */
using System.Collections;

namespace com.nordevo.fw.unity.notif
{
	public class HashtableNotif : Notif
	{
		public Hashtable TheHashtable;

		public HashtableNotif(string type, bool bubbles) : base(type, bubbles)
		{
		}

		public HashtableNotif(string type, bool bubbles, Hashtable theHashtable) : base(type, bubbles)
		{
			this.TheHashtable = theHashtable;
		}

		public override Notif Clone()
		{
			return new HashtableNotif(Type, Bubbles, TheHashtable);
		}
	}
}
