/*
 * Notification that carries the SkinItem picked in a skin list, under the SELECTED type string;
 * Clone rebuilds it with the same type, bubbles flag and item.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.skins;

namespace com.nordevo.project.phonefight.view.ui.skins.list {
public class SkinListItemNotif : Notif {

    //Data
    public SkinItem SkinItem;

    //Constructor

    public SkinListItemNotif(string type) : this(type, false) {
    }

    /// <summary>
    /// The one-argument constructor sends false here, so those notifications do not bubble.
    /// </summary>
    public SkinListItemNotif(string type, bool bubbles) : base(type, bubbles) {
    }

    //Static

    public static string SELECTED = "skinScrollerItemSelected";
    
    public override Notif Clone() {
        return new SkinListItemNotif(type, bubbles) {SkinItem = SkinItem};
    }
}
}
