/*
 * Notification for skin requests that carries a part name and a skin id, with LOAD_LIST and
 * GENERATE_SKIN as type constants.
 */
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.view.ui.skins.notifs {
public class SkinNotif : Notif {

    //Consts

    public const string LOAD_LIST = "skinNotifLoadList";
    public const string GENERATE_SKIN = "generateSkin";

    //Data

    public string Part;
    public string SkinId;

    //Constructor

    public SkinNotif(string type) : this(type, false) {
    }

    public SkinNotif(string type, bool bubbles) : base(type, bubbles) {
    }

    //Lifecycle

    public override Notif Clone() {
        // Copying both fields into a new instance keeps the clone unchanged if this notification's
        // fields are reassigned later.
        return new SkinNotif(type, bubbles) {Part = Part, SkinId = SkinId};
    }
}
}
