/*
 * Prepares the popupbuydetailsbis state with the same screening as the buy-details popup. It reads
 * the PopupBuyDetailsUI entry. Unowned items that are gold, hidden from the shop or locked get a
 * message popup, a webview close and a false result, and it defers to the main state when none is
 * open. Accepted params have their item, family and care action sprites stacked for
 * uiPopupBuyDetailsBis and receive a fixed forced z level.
 */
using System.Collections;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.model;

using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.assets;
using com.nordevo.project.phonefight.model.fights;
using com.nordevo.project.phonefight.model.item.dto;

using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui.actioncarelist;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_popupbuydetails_bis : StatePreparator
	{
		public StatePreparator_popupbuydetails_bis (object param) : base ("popupbuydetailsbis", param)
		{
		    
		}
		
		
		public override bool prepare ()
		{
			PopupBuyDetailsParam param = null;
			
			if (stateParam != null)
			{
				Hashtable stateParamHashtable = getHashtableForUI(stateParam, "PopupBuyDetailsUI");
				
				if (stateParamHashtable != null)
				{
					param = new PopupBuyDetailsParam(stateParamHashtable);
				}
				else if (stateParam is PopupBuyDetailsParam)
				{
					param = (PopupBuyDetailsParam)stateParam;			
				}
			}			
			
			if (param == null)
			{
				// Returns true untouched when the param cannot be resolved; nothing is stacked and
				// base prepare is skipped.
				return true;
			}
			
			// Screening applies only to an unowned ItemDto of the item details type.
			if (param.DetailsType == "PopupBuyDetailsParamTypeItem" &&
				param.Item != null &&
				!param.Item.IsOwned &&
				param.Item is ItemDto)
			{
				ItemDto itemDto = param.Item as ItemDto;

				// -- si l'item est un gold ou un item Rare ou un item lock dans la webview, on retourne sur la map et un popup est lancé pour expliquer au joueur pourquoi
				if (itemDto.IsGold || !MainScene.Scene.ShopManager.IsVisibleInShop(itemDto) || itemDto.IsLocked)
				{
					// With no open state, it asks for the main state and waits for onEndStateOpen.
					// The raw stateParam is still in place for the replay, since it is only
					// reassigned at the end.
					if (statesManager.CurrentState == null)
					{
						statesManager.AddNotifListener("onEndStateOpen", onStatesManagerReady);
						MainScene.Scene.DispatchNotif ( new SetStateNotif ( "NTF_CMD_SET_STATE", "main", null ) );
						return true;
					}
				}
				
				// Gold is checked first, so it takes precedence over the hidden and locked cases;
				// closing defaults to the shop state.
				if (itemDto.IsGold)
				{
					PopupMessageParam popup = new PopupMessageParam();
					popup.MessagePictureSpriteAssetID = new SpriteAssetID("popup_message_uncomplete_family", "popupmessage");
					popup.Message = MobiString.GetString("txt_shared_wording", "POPUP_ITEM_GOLD_ERROR_MESSAGE");
					popup.AfterCloseStateId = param.AfterCloseStateId != null ? param.AfterCloseStateId : "shop";
					popup.CloseTouchJson = param.CloseTouchJson;
					popup.MessageActionNotif = new SetStateNotif("NTF_CMD_SET_STATE", popup.AfterCloseStateId, null);
					popup.IsClosable = true;
					popup.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_ITEM_GOLD_ERROR_BUTTON");
					MainScene.Scene.DispatchNotif(new PopupMessageNotif ("popup_mesage_notif_popup",popup));
					MainScene.Scene.DispatchNotif (new Notif ("NTF_CMD_CLOSE_WEBVIEW"));
					return false;
				}
				
				// Hidden items default to luckybubble on close, and their action button always
				// targets luckybubble.
				if (!MainScene.Scene.ShopManager.IsVisibleInShop(itemDto))
				{
					PopupMessageParam popup = new PopupMessageParam();
					popup.MessagePictureSpriteAssetID = new SpriteAssetID("popup_message_uncomplete_family", "popupmessage");
					popup.Message = MobiString.GetString("txt_shared_wording", "POPUP_ITEM_RARE_ERROR_MESSAGE");
					popup.AfterCloseStateId = param.AfterCloseStateId != null ? param.AfterCloseStateId : "luckybubble";
					popup.CloseTouchJson = param.CloseTouchJson;
					popup.MessageActionNotif = new SetStateNotif("NTF_CMD_SET_STATE", "luckybubble", null);
					popup.IsClosable = true;
					popup.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_ITEM_RARE_ERROR_BUTTON");
					MainScene.Scene.DispatchNotif(new PopupMessageNotif ("popup_mesage_notif_popup",popup));
					MainScene.Scene.DispatchNotif (new Notif ("NTF_CMD_CLOSE_WEBVIEW"));
					return false;
				}
				
				// Locked items pass their unlocking level index into the message text.
				if (itemDto.IsLocked)
				{
					PopupMessageParam popup = new PopupMessageParam();
					popup.MessagePictureSpriteAssetID = new SpriteAssetID("popup_message_uncomplete_family", "popupmessage");
					popup.Message = MobiString.GetString("txt_shared_wording", "POPUP_ITEM_LOCKED_ERROR_MESSAGE", new string[]{ itemDto.UnlockingLevelIndex.ToString() });
					popup.AfterCloseStateId = param.AfterCloseStateId != null ? param.AfterCloseStateId : "shop";
					popup.CloseTouchJson = param.CloseTouchJson;
					popup.MessageActionNotif = new SetStateNotif("NTF_CMD_SET_STATE", popup.AfterCloseStateId, null);
					popup.IsClosable = true;
					popup.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_ITEM_LOCKED_ERROR_BUTTON");
					MainScene.Scene.DispatchNotif(new PopupMessageNotif ("popup_mesage_notif_popup",popup));
					MainScene.Scene.DispatchNotif (new Notif ("NTF_CMD_CLOSE_WEBVIEW"));
					return false;
				}	
			}
			
			if (param.DetailsType == "PopupBuyDetailsParamTypePromptFamily")
			{
				// Every item of the selected item's family contributes its medium sprite to this
				// popup's UI.
				List<ItemDto> itemsForFamily = MainScene.Scene.ShopManager.GetItemsForFamily((param.Item as ItemDto).FamiliyId);
				
				for (int i = 0; i < itemsForFamily.Count; i++)
				{
					stackAsset(itemsForFamily[i].SpriteAssetIdMedium.AssetID, "uiPopupBuyDetailsBis");
				}
			}
			
			if (param.Item != null)
			{
				stackAsset(param.Item.SpriteAssetIdBig.AssetID, "uiPopupBuyDetailsBis");
			}
			
			if (param.CareAction != null)
			{
				stackAsset(param.CareAction.SpriteAssetIdBig.AssetID, "uiPopupBuyDetailsBis");
			}
			
			// The forced z level is the same fixed value for every accepted param, set only after
			// screening passes.
			param.ForcedZLevel = -1350;
			
			stateParam = param;
			
			return base.prepare();
		}
		
		
		/// <summary>
		/// Removes itself first so it fires only once, then dispatches a set-state request for the
		/// popupbuydetails state carrying the stored stateParam.
		/// </summary>
		private void onStatesManagerReady(Notif n)
		{
			statesManager.RemoveNotifListener("onEndStateOpen", onStatesManagerReady);
			MainScene.Scene.DispatchNotif ( new SetStateNotif ( "NTF_CMD_SET_STATE", "popupbuydetails", stateParam ) );
		}
	}
}
