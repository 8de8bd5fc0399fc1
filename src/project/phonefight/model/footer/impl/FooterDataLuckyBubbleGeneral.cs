/*
 * Footer entry whose action falls back to a state-change notification. When the base class has no
 * customized action, it builds one that switches the scene state to the lucky bubble screen, with
 * no parameter.
 */
using System.Collections;

namespace com.nordevo.project.phonefight.model.footer.impl
{
    public class FooterDataLuckyBubbleGeneral : FooterData
    {
        public FooterDataLuckyBubbleGeneral () : base (FooterType.LUCKY_BUBBLE_GENERAL)
        {

        }

        public FooterDataLuckyBubbleGeneral (Hashtable htJson) : base (htJson)
        {

        }

        public override nordevo.fw.unity.notif.Notif ActionNotif {
            get {
                bool isActionCustomized = base.ActionNotif != null;
                if (isActionCustomized)
                {
                    return base.ActionNotif;
                }
                else
                {
                    // A new notification instance is built on each access.
                    return new notif.SetStateNotif ("NTF_CMD_SET_STATE", "luckybubble", null);
                }

            }
        }
    }
}
