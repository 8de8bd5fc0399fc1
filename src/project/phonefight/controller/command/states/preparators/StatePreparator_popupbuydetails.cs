/*
 * Prepares the buy-details popup for an item or a care action. An unowned item that is gold,
 * hidden from the shop or locked never reaches the popup. Instead, an explanatory message popup is
 * dispatched, the webview is asked to close, and prepare returns false. If no state is open yet,
 * the main state is opened first and the request replays itself once that state has opened.
 * Otherwise the item, family and care action sprites are stacked for uiPopupBuyDetails and the
 * popup gets its forced z level.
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
using com.nordevo.project.phonefight.enums;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_popupbuydetails : StatePreparator
	{
		public StatePreparator_popupbuydetails (object param) : base ("popupbuydetails", param)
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
				// With no usable param it returns true without stacking and without calling base
				// prepare.
				return true;
			}
			
			// Only unowned ItemDto items of the item details type are screened; owned items and
			// other types go straight to asset stacking.
			if (param.DetailsType == "PopupBuyDetailsParamTypeItem" &&
				param.Item != null &&
				!param.Item.IsOwned &&
				param.Item is ItemDto)
			{
				ItemDto itemDto = param.Item as ItemDto;

				// -- si l'item est un gold ou un item Rare ou un item lock dans la webview, on retourne sur la map et un popup est lancé pour expliquer au joueur pourquoi
				if (itemDto.IsGold || !MainScene.Scene.ShopManager.IsVisibleInShop(itemDto) || itemDto.IsLocked)
				{
					// When no state is open, the main state is requested first and a listener
					// waits for it to open. stateParam still holds the raw input here, because it
					// is only overwritten at the end, so the replay carries the original request.
					// On the replay a state exists, and the checks below run.
					if (statesManager.CurrentState == null)
					{
						statesManager.AddNotifListener("onEndStateOpen", onStatesManagerReady);
						MainScene.Scene.DispatchNotif ( new SetStateNotif ( "NTF_CMD_SET_STATE", "main", null ) );
						return true;
					}
				}
				
				// The three checks run in order and the first match wins: a gold item that is also
				// locked gets only the gold message.
				if (itemDto.IsGold)
				{
					PopupMessageParam popup = new PopupMessageParam();
					popup.MessagePictureSpriteAssetID = new SpriteAssetID("popup_message_uncomplete_family", "popupmessage");
					popup.Message = MobiString.GetString("txt_shared_wording", "POPUP_ITEM_GOLD_ERROR_MESSAGE");
					// Closing falls back to the shop state when the param names none, and the
					// action button opens that same state.
					popup.AfterCloseStateId = param.AfterCloseStateId != null ? param.AfterCloseStateId : "shop";
					popup.CloseTouchJson = param.CloseTouchJson;
					popup.MessageActionNotif = new SetStateNotif("NTF_CMD_SET_STATE", popup.AfterCloseStateId, null);
					popup.IsClosable = true;
					popup.MessageActionText = MobiString.GetString("txt_shared_wording", "POPUP_ITEM_GOLD_ERROR_BUTTON");
					MainScene.Scene.DispatchNotif(new PopupMessageNotif ("popup_mesage_notif_popup",popup));
					MainScene.Scene.DispatchNotif (new Notif ("NTF_CMD_CLOSE_WEBVIEW"));
					return false;
				}
				
				// For an item hidden from the shop, closing falls back to luckybubble, and the
				// action button always opens luckybubble whatever AfterCloseStateId says.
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
				
				if (itemDto.IsLocked)
				{
					PopupMessageParam popup = new PopupMessageParam();
					popup.MessagePictureSpriteAssetID = new SpriteAssetID("popup_message_uncomplete_family", "popupmessage");
					// The locked message receives the item's unlocking level index as its single
					// format argument.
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
				// In the family prompt, the medium sprite of every item in the same family is
				// stacked; param.Item is read as an ItemDto here.
				List<ItemDto> itemsForFamily = MainScene.Scene.ShopManager.GetItemsForFamily((param.Item as ItemDto).FamiliyId);
				
				for (int i = 0; i < itemsForFamily.Count; i++)
				{
					stackAsset(itemsForFamily[i].SpriteAssetIdMedium.AssetID, "uiPopupBuyDetails");
				}
			}
			
			if (param.Item != null)
			{
				stackAsset(param.Item.SpriteAssetIdBig.AssetID, "uiPopupBuyDetails");
			}
			
			if (param.CareAction != null)
			{
				stackAsset(param.CareAction.SpriteAssetIdBig.AssetID, "uiPopupBuyDetails");
			}
			
			// The z level is set only after all checks pass, on the param the popup state will
			// receive.
			param.ForcedZLevel = ZSortLevel.POP_UP_BUYDETAILS;
			
			stateParam = param;
			
			return base.prepare();
		}
		
		
		/// <summary>
		/// One-shot handler: it unregisters itself before replaying the set-state request for
		/// popupbuydetails with the stored stateParam, so later state openings do not trigger it
		/// again.
		/// </summary>
		private void onStatesManagerReady(Notif n)
		{
			statesManager.RemoveNotifListener("onEndStateOpen", onStatesManagerReady);
			MainScene.Scene.DispatchNotif ( new SetStateNotif ( "NTF_CMD_SET_STATE", "popupbuydetails", stateParam ) );
		}
	}
}
