/*
 * Makes a pushed item touchable: releasing a touch opens the buy-details popup for that item, set
 * to return to the after-fight state on close, and reports an item-details analytics event tagged
 * PostFight.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.view.ui.afterfight {

	public class PushItemDisplayer:ItemDisplayer {
		public PushItemDisplayer(string itemID):base(itemID) {
			AddNotifListener(TouchNotif.UP, onTouchUp );
		}
		private void onTouchUp(Notif n) {
			PopupBuyDetailsParam param = new PopupBuyDetailsParam();
			param.ItemId = itemID;
			param.AfterCloseStateId = "afterfight";
			DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupbuydetails", param));
			DispatchNotif(new AnalyticsItemDetailsNotif("PostFight", itemID));
		}
	}

}
