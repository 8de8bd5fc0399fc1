/*
 * Represents one equipment slot, whose item comes from the equipment slot at equipmentIndex in the
 * scene's Mobi state. The display mode chooses the asset style and whether a cancel action is
 * offered, and update copies the slot's item id into ItemID. A click or a change click opens item
 * details or the object list, depending on the current state. A cancel click unequips the item.
 */
using System;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.popup;

namespace com.nordevo.project.phonefight.view.shared
{
	public class EquipmentItem : ItemDisplayer
	{
		private EquipmentDisplayer.EquipmentDisplayMode displayMode;
		public int equipmentIndex;

		public EquipmentItem(int index, EquipmentDisplayer.EquipmentDisplayMode dm)
		{
			equipmentIndex = index;
			displayMode = dm;
			// Changeable uses grouped assets without extension, while Static is extendable without
			// grouping.
			if (displayMode == EquipmentDisplayer.EquipmentDisplayMode.Changeable) {
				GroupedAsset = true;
				IsExtendable = false;
			} else {
				GroupedAsset = false;
				IsExtendable = true;
			}

			AddNotifListener(ITEM_CLICK_CHANGE, onItemClickChange);
			AddNotifListener(ITEM_CLICK_CANCEL, onItemClickCancel);
			AddNotifListener(ITEM_CLICK, onItemClick);

			update();
		}

		private System.Collections.Generic.List<String> equipments {
			get { return MainScene.Scene.MobiManager.MobiState.EquipedItemIds; }
		}

		private System.Collections.Generic.List<com.nordevo.project.phonefight.model.item.dto.ItemSlot> slots {
			get { return MainScene.Scene.MobiManager.MobiState.EquipmentSlots; }
		}

		/// <summary>
		/// Static never offers cancel or change. Changeable never offers change, and turns cancel
		/// on for a filled slot only when more than four items are owned. An empty slot shows no
		/// item. The slot list is indexed directly, so it needs an entry at equipmentIndex.
		/// </summary>
		public virtual void update()
		{
			String Id = null;
			if (displayMode == EquipmentDisplayer.EquipmentDisplayMode.Static)
			{
				IsCancel = false;
				if (slots[equipmentIndex] == null) {
					Id = null;
					IsChangeable = false;
				}
				else {
					Id = slots[equipmentIndex].ItemID;
					IsChangeable = false;
				}
			}
			else
			{
				IsChangeable = false;
				if (slots[equipmentIndex] == null) {
					Id = null;
					IsCancel = false;
				}
				else {
					Id = slots[equipmentIndex].ItemID;
					if (MainScene.Scene.MobiManager.MobiState.OwnedItems != null && MainScene.Scene.MobiManager.MobiState.OwnedItems.Count > 4)
					IsCancel = true;
				}
			}

			ItemID = Id;
		}

		public override void Destroy ()
		{
			RemoveNotifListener(ITEM_CLICK_CHANGE, onItemClickChange);
			RemoveNotifListener(ITEM_CLICK_CANCEL, onItemClickCancel);
			RemoveNotifListener(ITEM_CLICK, onItemClick);
			base.Destroy ();
		}

		protected virtual void onItemClick(Notif n)
		{
			processItemClick();
		}

		protected virtual void onItemClickCancel(Notif n)
		{
			MainScene.Scene.MobiManager.MobiState.UnEquipItem(ItemID);
		}

		protected virtual void onItemClickChange(Notif n)
		{
			processItemClick();
		}

		/// <summary>
		/// In the searchfight state, a filled slot opens the equipment details popup set to return
		/// to searchfight, and an empty slot goes to the object list. In any other state, a filled
		/// slot opens the popup set to return to the object list, and an empty slot does nothing.
		/// Each popup also sends an analytics notification.
		/// </summary>
		private void processItemClick()
		{
			if (MainScene.Scene.StatesManager.CurrentState == "searchfight")
			{
				if (ItemID != null)
				{
					PopupBuyDetailsParam pdp = new PopupBuyDetailsParam();
					pdp.ItemId = ItemID;
					pdp.DetailsType = "PopupBuyDetailsParamTypeItemGotoEquipment";
					pdp.AfterCloseStateId = "searchfight";

					DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupbuydetails", pdp));
					DispatchNotif(new AnalyticsItemDetailsNotif("Equipment", ItemID));
				}
				else
				{
					DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "listobjects", null));
				}
			}
			else
			{
				if (ItemID != null)
				{
					PopupBuyDetailsParam pdp = new PopupBuyDetailsParam();
					pdp.ItemId = ItemID;
					pdp.DetailsType = "PopupBuyDetailsParamTypeItemEquipment";
					pdp.AfterCloseStateId = "listobjects";
					
					DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupbuydetails", pdp));
					DispatchNotif(new AnalyticsItemDetailsNotif("Equipment", ItemID));
				}
			}
		}
	}
}
