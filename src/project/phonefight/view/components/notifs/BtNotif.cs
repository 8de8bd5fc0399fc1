/*
 * Button notification type; Clone builds a new instance carrying the same type string and bubbles
 * flag.
 */
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.view.components.notifs
{
	public class BtNotif: Notif
	{
		/// <summary>
		/// Type string that MobiBt listens for to play its click sound.
		/// </summary>
		public static string ACTIVATE = "btnotif_activate";
		
        public BtNotif(string type) : this(type, false)
        {
        }

        public BtNotif(string type, bool bubbles) : base(type, bubbles)
        {
        }

        public override Notif Clone ()
        {
            return new BtNotif(type, bubbles);
        }
	}
}
