/*
 * Describes another player's mobi as seen from this device: its state, its data, its distance, and
 * the ids of its user and Facebook account. The constructor that takes a Facebook friend builds a
 * sleeper entry with empty state and data, named after the friend's nickname. The FacebookFriend
 * property looks the friend up again on each read, through the scene's user model.
 */
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
namespace com.nordevo.project.phonefight.model.user.dto {
	public class DistantMobiDescription  {

		public MobiState MobiState;
		public MobiDto MobiDto;
		public double Distance;
		public string UserID;
		public string FbUserID;
		public bool IsSleeper;
		public DistantMobiDescription() {}
		public DistantMobiDescription (FacebookFriend fbf ) {
			IsSleeper = true;
			MobiState = new MobiState();
			MobiDto = new MobiDto();
			FbUserID = fbf.Id;
			MobiDto.Name = fbf.Nickname;
		}
		public bool IsFullyQualified {
			get {
				// True only when the skin is a SkinDescription and has an item set on the nose
				// anchor.
				return MobiState.Skin is SkinDescription && (MobiState.Skin.GetSkinItemID(AnchorId.Nose) != null);
			}
		}
		public FacebookFriend FacebookFriend {
			get {
				if (FbUserID == null) {
					return null;
				}
				return mUser.User.GetFacebookFriendWithFbID(FbUserID);
			}
		}
		
		private UserModel mUser { 
			get { 
				return MainScene.Scene.UserModel;
			}
		}

		
		
	}
	

	
}
