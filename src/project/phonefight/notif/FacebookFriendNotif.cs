/*
 * Carries one FacebookFriend under the given type, and Clone passes that same FacebookFriend value
 * to the copy.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.user.dto;

namespace com.nordevo.project.phonefight.notif {
	public class FacebookFriendNotif : Notif {
		public FacebookFriend FacebookFriend;

		public FacebookFriendNotif (string type, FacebookFriend ff) : base(type, true) {
			FacebookFriend = ff;
		}

		public override Notif Clone () {
			return new FacebookFriendNotif(Type, FacebookFriend);
		}
	}
}
