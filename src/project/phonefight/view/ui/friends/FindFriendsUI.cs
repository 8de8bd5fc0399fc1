/*
 * An empty screen type; all its behaviour comes from MobiMasterUI.
 */
using com.nordevo.project.phonefight.view.display;

namespace com.nordevo.project.phonefight.view.ui.friends
{
    public class FindFriendsUI : MobiMasterUI
    {
        public FindFriendsUI() { }
    }
}
