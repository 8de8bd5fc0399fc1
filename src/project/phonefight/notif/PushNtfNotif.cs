/*
 * Notif of a caller-chosen type that carries a cancel flag or a received JsonNotif, both exposed
 * read-only.
 */
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.notif
{
    public class PushNtfNotif : Notif
    {
        bool cancel = false;
        JsonNotif receivedJsonNotif = null;

        public PushNtfNotif(string type, bool cancel)
            : base(type, true)
        {
            this.cancel = cancel;
        }

        public PushNtfNotif(string type)
            : this(type, false)
        {
        }

        /// <summary>
        /// This constructor leaves cancel false.
        /// </summary>
        public PushNtfNotif(string type, JsonNotif receivedJsonNotif) : base(type, true)
        {
            this.receivedJsonNotif = receivedJsonNotif;
        }

        public bool Cancel
        {
            get { return cancel; }
        }

        public JsonNotif ReceivedJsonNotif
        {
            get { return receivedJsonNotif; }
        }

        public override Notif Clone()
        {
            // Sets the private field through an initializer because no constructor takes both the
            // cancel flag and a JsonNotif.
            return new PushNtfNotif(this.Type, this.cancel) {
                receivedJsonNotif = this.receivedJsonNotif
            };
        }
    }
}
