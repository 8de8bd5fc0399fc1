/*
 * Notif carrying a single int, left at 0 by the two-argument constructor; Clone copies Type,
 * Bubbles and value.
 */
namespace com.nordevo.fw.unity.notif
{
	public class IntNotif : Notif
	{
		public int TheInt;

		public IntNotif(string type, bool bubbles) : base(type, bubbles)
		{
		}

		public IntNotif(string type, bool bubbles, int theInt) : base(type, bubbles)
		{
			this.TheInt = theInt;
		}

		public override Notif Clone()
		{
			return new IntNotif(Type, Bubbles, TheInt);
		}
	}
}
