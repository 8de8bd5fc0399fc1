/*
 * Notification carrying a collectable gain under one of four event type strings, with the gain
 * given at construction, set later, or taken from Target.
 */
using System;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.notif
{
    public class CollectableGainNotif : Notif
    {
        public const string ON_FIELD_CHANGED = "ON_FIELD_CHANGED";
        public const string ON_GAIN_REMOVED = "ON_GAIN_REMOVED";
        public const string ON_GAIN_ADDED = "ON_GAIN_ADDED";
        public const string ON_GAIN_COLLECTED = "ON_GAIN_COLLECTED";

        private CollectableGain gain;

        public CollectableGainNotif(string type) : this(type, null)
        {
        }

        public CollectableGainNotif(string type, CollectableGain gain) : base(type)
        {
            this.gain = gain;
        }

        public CollectableGain Gain
        {
            // Once a gain is stored, later reads keep returning it even if Target changes; with no
            // stored gain and a Target that is not a CollectableGain this returns null.
            get
            {
                if (gain == null && Target is CollectableGain)
                {
                    gain = (CollectableGain) Target;
                }
                return gain;
            }
            set { gain = value; }
        }

        public override Notif Clone()
        {
            return new CollectableGainNotif(Type, gain);
        }
    }
}
