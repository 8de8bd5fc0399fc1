/*
 * Notification holding a list of GainLoss entries, given directly or parsed on first access from
 * the hash data of its JsonNotif base. Constructors taking JSON or a Hashtable leave the list
 * unset until Gains is read, and the single-entry constructor wraps its GainLoss in a one-element
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.notif
{
    public class GainLossNotif : JsonNotif
    {
        private List<GainLoss> gls;

        public GainLossNotif(string type, bool bubbles) : base(type, bubbles)
        {
        }

        public GainLossNotif(string type, bool bubbles, string json) : base(type, bubbles, json)
        {
        }

        public GainLossNotif(string type, bool bubbles, Hashtable hashtable) : base(type, bubbles, hashtable)
        {
        }

        public GainLossNotif(string type, bool bubbles, List<GainLoss> gains) : base(type, bubbles)
        {
            gls = gains;
        }

        public GainLossNotif(string type, bool bubbles, GainLoss gainLoss) : this(type, bubbles, new List<GainLoss>
        {
            gainLoss
        })
        {
        }

        public List<GainLoss> Gains
        {
            get
            {
                if (gls != null)
                    return gls;

                // Returns null without caching when there is neither a list nor HashData, so a
                // later read can still parse data assigned afterwards.
                if (HashData == null)
                    return null;

                gls = new List<GainLoss>();

                // A "gains" key must hold an ArrayList whose elements are Hashtables, each
                // becoming one entry; without that key the whole HashData is read as a single
                // GainLoss.
                if (HashData["gains"] != null)
                {
                    ArrayList arr = (ArrayList) HashData["gains"];

                    foreach (Hashtable ht in arr)
                    {
                        gls.Add(new GainLoss(ht));
                    }

                    return gls;
                }

                gls.Add(new GainLoss(HashData));

                return gls;
            }
            set { gls = value; }
        }

        public override Notif Clone()
        {
            return new GainLossNotif(type, bubbles)
            {
                HashData = HashData,
                JsonData = JsonData,
                gls = gls
            };
        }
    }
}
