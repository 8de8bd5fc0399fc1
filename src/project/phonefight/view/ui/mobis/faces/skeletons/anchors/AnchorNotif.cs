/*
 * Notification carrying anchor change types; Clone keeps the same type string.
 */
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors

{
	public class AnchorNotif : Notif
	{
		public const string SKIN_CHANGE = "AnchorNotifSkinChange";
		public const string ACCESSORY_CHANGE = "AnchorNotifAccessoryChange";
		
	    public AnchorNotif(string type) : base(type)
		{
		}
		
		public override Notif Clone()
		{
		    return new AnchorNotif(type);
		}
	}
}
