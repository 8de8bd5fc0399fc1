/*
 * Notifications carry a type string and a bubbling flag. Target, CurrentTarget and Phase are
 * public fields: the first two start unset and Phase starts at AT_TARGET. StringNotif adds a
 * single string payload.
 */
namespace com.nordevo.fw.unity.notif
{
    public class Notif
    {
        public static string COMPLETE = "notifComplete";
        public static string CHANGE = "notifChange";
        public static string ENTER_FRAME = "notifEnterFrame";
        protected string type;
        protected bool bubbles;
        public NotifDispatcher Target;
        public NotifDispatcher CurrentTarget;
        public NotifPhase Phase;
        public Notif(string type, bool bubbles)
        {
            this.type = type;
            this.bubbles = bubbles;
            Phase = NotifPhase.AT_TARGET;
        }

        /// <summary>
        /// A notification made from a type alone does not bubble.
        /// </summary>
        public Notif(string type) : this(type, false)
        { }

        public string Type
        {
            get
            {
                return type;
            }
        }

        public bool Bubbles
        {
            get
            {
                return bubbles;
            }
        }

        /// <summary>
        /// The copy keeps type, bubbles and Target. CurrentTarget is dropped, and Phase returns to
        /// AT_TARGET through the constructor.
        /// </summary>
        public virtual Notif Clone()
        {
            return new Notif(type, bubbles) { Target = Target };
        }

        public override string ToString()
        {
            return string.Format("[Notif: type={0} phase={1} target={2}]", type, Phase, Target);
        }
    }

    public class StringNotif : Notif
    {
        public string TheString;

        public StringNotif(string type, bool bubbles) : base(type, bubbles)
        {

        }

        public StringNotif(string type, bool bubbles, string theString) : base(type, bubbles)
        {
            TheString = theString;
        }

        /// <summary>
        /// The copy keeps type, bubbles and the string but not Target, because the base Clone is
        /// not called.
        /// </summary>
        public override Notif Clone()
        {
            return new StringNotif(Type, Bubbles, TheString);
        }
    }
}
