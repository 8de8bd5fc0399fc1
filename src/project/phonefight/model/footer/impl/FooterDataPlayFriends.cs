/*
 * Footer entry that opens the player list. When no customized action exists, it builds a list
 * parameter with type "friends" and sends it with a state change to the list screen.
 */
using System.Collections;

namespace com.nordevo.project.phonefight.model.footer.impl
{
	public class FooterDataPlayFriends : FooterData
	{
		public FooterDataPlayFriends () : base (FooterType.PLAY_FRIENDS)
        {

        }

        public FooterDataPlayFriends (Hashtable htJson) : base (htJson)
        {

        }

		public override global::com.nordevo.fw.unity.notif.Notif ActionNotif {
			get {
				bool isActionCustomized = base.ActionNotif != null;
				if (isActionCustomized)
				{
					return base.ActionNotif;
				}
				else
				{
					// A fresh parameter object is built per access, so callers that change it do
					// not affect later actions.
					global::com.nordevo.project.phonefight.view.ui.friendslist.MobisListUIParam mulp = new global::com.nordevo.project.phonefight.view.ui.friendslist.MobisListUIParam ();
					mulp.Type = "friends";
					return new notif.SetStateNotif ("NTF_CMD_SET_STATE", "mobislist", mulp);
				}
				
			}
		}

    }
}
