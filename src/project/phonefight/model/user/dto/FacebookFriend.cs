/*
 * Pairs a Facebook id with a nickname, and Compare treats two friends as equal only when both
 * fields match.
 */
using UnityEngine;
namespace com.nordevo.project.phonefight.model.user.dto {
	public class FacebookFriend {
		public string Id;
		public string Nickname;
		
		public FacebookFriend( string id, string nickname ) {
			Id = id;
			Nickname = nickname;
		}

		public bool Compare(FacebookFriend otherFriend) {
			return Id == otherFriend.Id && Nickname == otherFriend.Nickname;
		}
		
	}
}
