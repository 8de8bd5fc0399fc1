/*
 * Shows one scroller row of up to four item displayers built from an ItemsHolderModel, with plus
 * and equal icons between them when the row is a family. Equipment and shop notifications, like a
 * plain Update call, all lead into updateData, which defers the real refresh to the next frame.
 * onDeferedUpdateData then reassigns items only when the model reference changes, and it
 * recomputes the rare, buyable, ok and covered flags on every run. Clicks on the displayers either
 * equip the item, open the buy-details state or dispatch an explanatory popup, each only while the
 * scroller reports item touches available. Destroy removes every subscription and cancels any
 * pending deferred refresh.
 */
using System.Collections.Generic;

using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.utils;
using UnityEngine;
using com.nordevo.project.phonefight.view.components.scrolls;

namespace com.nordevo.project.phonefight.view.ui.listobjects
{
	public class ListObjectsItem : ScrollerItem
	{
		/// <summary>
		/// The three separator icons are created once here, then added or removed on each refresh
		/// depending on whether the row is a family.
		/// </summary>
		private Shape iconPlus1;
		private Shape iconPlus2;
		private Shape iconEqual;
		
		/// <summary>
		/// A fixed pool of four displayers, created in the constructor and reused for every model
		/// the row receives; slots the model does not fill are detached, not destroyed.
		/// </summary>
		private List<ItemDisplayer> holders;

		/// <summary>
		/// The last model applied; onDeferedUpdateData compares it by reference to decide whether
		/// displayers must be reset and given new items.
		/// </summary>
		private ItemsHolderModel itemsHolderModel;

		public ListObjectsItem () : base()
		{
			iconPlus1 = Pools.Shape.Create( "shared_icon_plus" );
			iconPlus2 = Pools.Shape.Create( "shared_icon_plus" );
			iconEqual = Pools.Shape.Create( "shared_icon_equal" );
			iconPlus1.ForcedZValue = -850;
			iconPlus2.ForcedZValue = -850;
			iconEqual.ForcedZValue = -850;
			
			// The icons share one y and are spaced 156 design units apart from 140, so they sit at
			// 140, 296 and 452 before MobiDisplay.Get is applied.
			iconPlus1.Y = iconPlus2.Y = iconEqual.Y = MobiDisplay.Get( 68 );

			iconPlus1.X = MobiDisplay.Get( 140 );
			iconPlus2.X = iconPlus1.X + MobiDisplay.Get( 156 );
			iconEqual.X = iconPlus2.X + MobiDisplay.Get( 156 );

			holders = new List<ItemDisplayer>();

			ItemDisplayer itemdisp;

			// Displayers start at x 12 and advance by 157 units, giving 12, 169, 326 and 483; each
			// icon falls in the gap between two neighbours.
			float accX = MobiDisplay.Get( 12 );
			
			for (int i = 0; i < 4; i++)
			{
				itemdisp = new ItemDisplayer();
				itemdisp.ForcedZValue = -800;
				itemdisp.bg.ForcedZValue = -600;
				itemdisp.icon.ForcedZValue = -700;
				
				// The change and ok clicks both equip the item, while the buy click and a plain
				// click both open the details state.
				itemdisp.AddNotifListener( "ItemDisplayer_click_change", onItemClickChange );
				itemdisp.AddNotifListener( "ItemDisplayer_click_ok", onItemClickChange );

				itemdisp.AddNotifListener( "ItemDisplayer_click_buy", onInfosRequest );
				itemdisp.AddNotifListener( "ItemDisplayer_click" , onInfosRequest );

				itemdisp.AddNotifListener( "ItemDisplayer_click_gold", onItemClickGold );
				itemdisp.AddNotifListener( "ItemDisplayer_click_rare", onItemClickRare );
				itemdisp.AddNotifListener( "ItemDisplayer_click_locked", onItemClickLocked );

				itemdisp.X = accX;
				itemdisp.Y = MobiDisplay.Get( 14 );
				AddChild( itemdisp );
				holders.Add( itemdisp );

				accX += MobiDisplay.Get( 157 );
			}

			// These four subscriptions keep the row in step with equipment and shop changes;
			// Destroy removes each of them.
			MainScene.Scene.MobiManager.MobiState.AddNotifListener( "ON_EQUIPMENT_CHANGED", onEquipmentChanged );
			MainScene.Scene.MobiManager.MobiState.AddNotifListener( "ON_EQUIPMENT_SLOT_ID_FOR_CHANGE_CHANGE", onEquipmentSlotIdChanged );
			MainScene.Scene.ShopManager.AddNotifListener( "ON_ITEM_OWNED", onItemOwned );
			MainScene.Scene.ShopManager.AddNotifListener( "ON_ITEM_UNLOCKED", onItemUnlocked );
		}

		public void Update ()
		{
			updateData();
		}

		private void onItemOwned ( Notif n )
		{
			Update();
		}
		
		private void onItemUnlocked ( Notif n )
		{
			Update();
		}

		private void onEquipmentChanged( Notif n )
		{
			Update();
		}
		
		private void onEquipmentSlotIdChanged( Notif n )
		{
			Update();
		}


		/// <summary>
		/// The refresh runs one frame later instead of immediately; Destroy cancels it so it cannot
		/// fire on a destroyed row.
		/// </summary>
		protected override void updateData ()
		{
			MainScene.Scene.Framer.DeferCallForNextFrame( onDeferedUpdateData );
		}
		
		private void onDeferedUpdateData( Notif n )
		{
			base.updateData();

			if (data != null)
			{
				ItemsHolderModel ihm = ( data[0] as ItemsHolderModel );
			
				// modelChanged ends up true only for a new model reference, so notifications that
				// keep the same model leave the displayers' items in place and only refresh their
				// flags.
				bool modelChanged = true;
				if (itemsHolderModel != ihm)
				{
					itemsHolderModel = ( data[0] as ItemsHolderModel );
					modelChanged = true;
				}
				else
					modelChanged = false;
				
				int i;
			
				ItemDisplayer itemHolder;
				ItemDto idto;
				
				int holdersNum = itemsHolderModel.Count;
				for (i = 0; i < 4; i++)
				{
					itemHolder = holders[i];
				
					// Positions past the model's Count, and null entries, are detached, so a short
					// row shows fewer than four items.
					if (i < holdersNum)
					{
						//um objeito existe nessa posicao
						idto = itemsHolderModel[i];
					
						// Resetting before Item is reassigned clears whatever the displayer showed
						// for the previous model.
						if ( modelChanged )
							itemHolder.reset();
					
						if ( itemsHolderModel[i] != null )
						{
							//this is a grouped objects scroller, the item displayers dont need to show their background bcause it will shadow the backgroud of item scroll holders
							itemHolder.GroupedAsset = true;
						
							if ( modelChanged )
								itemHolder.Item = idto;
						
							// Rare means not visible in the shop, not gold and not owned. Buyable
							// also requires the item to be unlocked and not rare, so no item is
							// both rare and buyable.
							bool its_rare = !MainScene.Scene.ItemsManager.IsVisibleInShop( idto ) && !idto.IsGold && !idto.IsOwned;
							itemHolder.IsRare = its_rare;
							itemHolder.IsBuyable = !idto.IsOwned && !idto.IsLocked && !idto.IsGold && !itemHolder.IsRare;
							// Ok needs the item owned, not equipped, and a slot picked for change
							// (an id other than -1); covered marks an owned item that is equipped.
							// For example, an owned, unequipped item while slot 2 is pending gives
							// IsOk true and IsCovered false.
							itemHolder.IsOk = !MainScene.Scene.MobiManager.MobiState.IsEquipedWith( idto.Id ) && MainScene.Scene.MobiManager.MobiState.EquipmentPotentialSlotIdForChange != -1 && idto.IsOwned;
							itemHolder.IsCovered = MainScene.Scene.MobiManager.MobiState.IsEquipedWith( idto.Id ) && idto.IsOwned;
							AddChild( itemHolder );
						}
						else
						{
							RemoveChild( itemHolder );
						}
					}
					else
					{
						RemoveChild( itemHolder );
					}
				}
			
				// Family rows show the plus, plus and equal icons between the four displayers.
				if (itemsHolderModel.IsFamily)
				{
					AddChild( iconPlus1 );
					AddChild( iconPlus2 );
					AddChild( iconEqual );
				}
				else
				{
					RemoveChild( iconPlus1 );
					RemoveChild( iconPlus2 );
					RemoveChild( iconEqual );
				}
			}
		}

		public override void Destroy ()
		{
			// Cancelling the deferred refresh first keeps onDeferedUpdateData from running on
			// displayers destroyed below.
			MainScene.Scene.Framer.CancelDeferedCall( onDeferedUpdateData );
			MainScene.Scene.MobiManager.MobiState.RemoveNotifListener( "ON_EQUIPMENT_CHANGED", onEquipmentChanged );
			MainScene.Scene.MobiManager.MobiState.RemoveNotifListener( "ON_EQUIPMENT_SLOT_ID_FOR_CHANGE_CHANGE", onEquipmentSlotIdChanged );
			MainScene.Scene.ShopManager.RemoveNotifListener( "ON_ITEM_OWNED", onItemOwned );
			MainScene.Scene.ShopManager.RemoveNotifListener( "ON_ITEM_UNLOCKED", onItemUnlocked );
			
			int i;
			int holdersNum = holders.Count;

			ItemDisplayer itemHolder;
			
			for (i = 0; i < holdersNum; i++)
			{
				itemHolder = holders[i];
				itemHolder.Destroy();
				itemHolder.RemoveNotifListener( "ItemDisplayer_click_change", onItemClickChange );
				itemHolder.RemoveNotifListener( "ItemDisplayer_click", onInfosRequest );
				itemHolder.RemoveNotifListener( "ItemDisplayer_click_ok", onItemClickChange );
				itemHolder.RemoveNotifListener( "ItemDisplayer_click_buy", onInfosRequest );
				itemHolder.RemoveNotifListener( "ItemDisplayer_click_gold", onItemClickGold );
				itemHolder.RemoveNotifListener( "ItemDisplayer_click_rare", onItemClickRare );
				itemHolder.RemoveNotifListener( "ItemDisplayer_click_locked", onItemClickLocked );
			}

			iconPlus1.Destroy();
			iconPlus2.Destroy();
			iconEqual.Destroy();
			
			base.Destroy();
		}

		private void onItemClickChange( Notif n )
		{
			if ( scroller.TouchItemAvailable )
			{
				ItemDisplayer itemdisp = n.CurrentTarget as ItemDisplayer;
				// Equips the clicked displayer's item by its id through MobiState.
				MainScene.Scene.MobiManager.MobiState.EquipWithItem( itemdisp.ItemID );
			}
		}
		
		private void onItemClickGold( Notif n )
		{
			if ( scroller.TouchItemAvailable )
			{
				ItemDisplayer itemdisp = n.CurrentTarget as ItemDisplayer;
				// The popup appears only for gold items that are not owned; any other click on a
				// gold item does nothing.
				if (itemdisp.Item is ItemDto && ((ItemDto)itemdisp.Item).IsGold && !itemdisp.Item.IsOwned)
				{
					PopupMessageParam param = new PopupMessageParam();
					param.Message = MobiString.GetString( "txt_shared_wording", "POPUP_ITEM_GOLD_CLICK_MESSAGE" );
					param.MessagePictureSpriteAssetID = new SpriteAssetID( "popup_message_uncomplete_family", "popupmessage" );
					param.MessageActionText = MobiString.GetString( "txt_shared_wording", "POPUP_ITEM_GOLD_CLICK_BUTTON" );
					MainScene.Scene.DispatchNotif( new PopupMessageNotif( "popup_mesage_notif_popup", param ) );
				}
			}
		}
		
		private void onItemClickRare( Notif n )
		{
			if ( scroller.TouchItemAvailable )
			{
				ItemDisplayer itemdisp = n.CurrentTarget as ItemDisplayer;
				if (!itemdisp.Item.IsOwned)
				{
					PopupMessageParam param = new PopupMessageParam();
					param.MessagePictureSpriteAssetID = new SpriteAssetID( "popup_message_uncomplete_family", "popupmessage" );
					param.Message = MobiString.GetString( "txt_shared_wording", "POPUP_ITEM_RARE_CLICK_MESSAGE" );
					param.IsClosable = true;
					param.MessageActionText = MobiString.GetString( "txt_shared_wording", "POPUP_ITEM_RARE_CLICK_BUTTON" );
					// The popup's action button switches to the luckybubble state.
					param.MessageActionNotif = new SetStateNotif( "NTF_CMD_SET_STATE", "luckybubble", null );
					MainScene.Scene.DispatchNotif( new PopupMessageNotif( "popup_mesage_notif_popup", param ) );
				}
			}
		}
		
		private void onItemClickLocked( Notif n )
		{
			if ( scroller.TouchItemAvailable )
			{
				ItemDisplayer itemdisp = n.CurrentTarget as ItemDisplayer;
				if (!itemdisp.Item.IsOwned)
				{
					PopupMessageParam param = new PopupMessageParam();
					param.MessagePictureSpriteAssetID = new SpriteAssetID( "popup_message_uncomplete_family", "popupmessage" );
					// The item's unlocking level index is passed as the message's single argument.
					param.Message = MobiString.GetString( "txt_shared_wording", "POPUP_ITEM_LOCKED_CLICK_MESSAGE", new string[] {itemdisp.Item.UnlockingLevelIndex.ToString()} );
					param.IsClosable = true;
					param.MessageActionText = MobiString.GetString( "txt_shared_wording", "POPUP_ITEM_LOCKED_CLICK_BUTTON" );
					MainScene.Scene.DispatchNotif( new PopupMessageNotif( "popup_mesage_notif_popup", param ) );
				}
			}
		}

		private void onInfosRequest( Notif n )
		{
			if ( scroller.TouchItemAvailable )
			{
				ItemDisplayer itemdisp = n.CurrentTarget as ItemDisplayer;

				PopupBuyDetailsParam param = new PopupBuyDetailsParam();
				param.DetailsType = "PopupBuyDetailsParamTypeItemEquipment";
				param.ItemId = itemdisp.ItemID;
				
				// When the details popup closes, control returns to the listobjects state.
				param.AfterCloseStateId = "listobjects";

				DispatchNotif( new SetStateNotif( "NTF_CMD_SET_STATE", "popupbuydetails", param ) );
				// An analytics notification for the opened equipment details follows the state
				// change.
				DispatchNotif( new AnalyticsItemDetailsNotif( "Equipment", itemdisp.ItemID ) );
			}
		}
	}
}
