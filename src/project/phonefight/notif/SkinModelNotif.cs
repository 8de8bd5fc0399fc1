/*
 * Notifies a skin change, carrying an anchor, an item type and a skin description that can come
 * from Target or from a stored field.
 */
using System;

using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.model.skins;

using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;

namespace com.nordevo.project.phonefight.notif {
	public class SkinModelNotif : Notif
	{
		public const string ON_SKIN_CHANGED = "notifChange";
		
		public const string ON_SKIN_CHANGED_ALL = "notifChangeAll";

		public AnchorId AnchoId = AnchorId.None;

		public SkinDescription.ItemType ItemType = SkinDescription.ItemType.None;

		private SkinDescription skin = null;

		public SkinModelNotif(string type, SkinDescription skin) : base(type) {
			this.skin = skin;
		}

		public SkinModelNotif(string type) : base(type) {
		}

		public override Notif Clone() {
			// Prefers the stored skin over Target, which is the reverse of the Skin getter.
			// AnchoId and ItemType are not copied and reset to None.
			return new SkinModelNotif(Type, skin != null ? skin : Target is SkinDescription ? Target as SkinDescription : null);
		}

		public SkinDescription Skin {
			// Target wins when it is a SkinDescription, so while it holds one, the setter has no
			// visible effect.
			get { return Target is SkinDescription ? Target as SkinDescription : skin; }
			set { skin = value; }
		}
	}
}
