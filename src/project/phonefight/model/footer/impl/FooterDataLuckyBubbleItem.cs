/*
 * Shop-style footer entry for a lucky bubble item. It answers the base class's defined-value
 * hooks: an item is always defined, and shop visibility is defined and forced to false. A
 * customized action wins; otherwise its action is a state change to the lucky bubble screen, as
 * for the general lucky bubble entry.
 */
using System.Collections;

namespace com.nordevo.project.phonefight.model.footer.impl
{
    public class FooterDataLuckyBubbleItem : AbstractFooterShop
    {
        public FooterDataLuckyBubbleItem () : base (FooterType.LUCKY_BUBBLE_ITEM)
        {

        }

		public FooterDataLuckyBubbleItem (Hashtable htJson) : base (htJson)
		{

		}

        protected override bool isItemDefined {
            get {
                return true;
            }
        }

        protected override bool isShopVisibleDefined {
            get {
                return true;
            }
        }

        /// <summary>
        /// This value is only meaningful because isShopVisibleDefined returns true; together they
        /// make the shop hidden whatever the base data says.
        /// </summary>
        protected override bool definedIsShopVisible {
            get {
                return false;
            }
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
					return new notif.SetStateNotif ("NTF_CMD_SET_STATE", "luckybubble", null);
				}
				
			}
		}
	}
}
