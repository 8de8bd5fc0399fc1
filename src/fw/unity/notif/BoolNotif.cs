/*
 * Notif carrying a single bool; Clone builds a new instance with the same Type, Bubbles and value.
 */
namespace com.nordevo.fw.unity.notif
{
	public class BoolNotif : Notif
	{
		public bool TheBool;

		public BoolNotif(string type, bool bubbles) : base(type, bubbles)
		{
		}

		public BoolNotif(string type, bool bubbles, bool theBool) : base(type, bubbles)
		{
			this.TheBool = theBool;
		}

		public override Notif Clone()
		{
			return new BoolNotif(Type, Bubbles, TheBool);
		}
	}
}
