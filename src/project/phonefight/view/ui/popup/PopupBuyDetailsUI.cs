/*
 * Hosts the buy-details popup as a UI state and decides where the app goes when it closes.
 * SetParams accepts either a ready param or a JSON string. InitializeUI opens the popup only if a
 * param was set. On close the popup is destroyed and the first matching rule picks the next state:
 * the family prompt, an explicit after-close state, the forced content list, an already open UI,
 * the content list, or the previous state. For tutorial mission "2" it also re-dispatches the
 * mission step once the popup closes.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.view.ui.shop;
using com.nordevo.project.phonefight.view.ui.actioncarelist;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.model.item.dto;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class PopupBuyDetailsUI : PopupUI, INotifDispatcher, IStepByStepMissionAware
	{
		protected string itemID;
		
		protected PopupBuyDetailsParam uiParam;

		private static Dictionary<string, int> fd;

		public PopupBuyDetailsUI()
		{
		}
		
		/// <summary>
		/// Other parameter types leave uiParam as it was; popupParam mirrors uiParam for the base
		/// class either way.
		/// </summary>
		public override void SetParams(object param)
		{
			if (param is string)
			{
				uiParam = new PopupBuyDetailsParam((string)param);
			}

			if (param is PopupBuyDetailsParam)
			{
				uiParam = (PopupBuyDetailsParam)param;
			}

			popupParam = uiParam;
			
			if (isInit) 
			{
			}
		}
		
		public override void InitializeUI()
		{
			if (uiParam != null)
			{
				popup = new PopupBuyDetails(uiParam);
				popup.Open();
				AddChild(popup);
			}

			isInit = true;
		}

		/// <summary>
		/// Rule order matters. For a won item whose param also names "luckybubble" as after-close
		/// state, the family prompt still takes priority when its conditions hold.
		/// </summary>
		protected override void onPopupClose(Notif n)
		{
			destroyPopup();
			
			if (uiParam != null) 
			{

				if (onPopupCloseCheckFamily())
				{
					// Reuses the same param for the second popup state. Its type is now
					// PROMPT_FAMILY rather than ITEM_WON, so closing that popup cannot trigger the
					// family prompt again.
					uiParam.DetailsType = PopupBuyDetailsParam.PopupBuyDetailsParamType.PROMPT_FAMILY;
					DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupbuydetailsbis", uiParam));
				}
				else if (uiParam.AfterCloseStateId != string.Empty && uiParam.AfterCloseStateId != null) 
				{
					DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", popupParam.AfterCloseStateId, null));
				}
				else if (uiParam.ForceGotoContentState && onPopupCloseGotoContentState())
				{

				}
				else if (onPopupCloseCheckOpenUis())
				{
				}
				else if (onPopupCloseGotoContentState())
				{
				}
				else
				{
					DispatchNotif(new SetStateNotif("NTF_CMD_SET_PREVIOUS_STATE"));
				}
			}
			else
			{
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_PREVIOUS_STATE"));
			}
		}

		/// <summary>
		/// True only after the tutorial phase is complete, for an ITEM_WON popup whose item is the
		/// only owned one in its family.
		/// </summary>
		private bool onPopupCloseCheckFamily()
		{
			if (!MainScene.Scene.MissionsManager.IsTutoPhaseComplete)
				return false;

			if (uiParam.Item != null && MainScene.Scene.ShopManager.IsTheOnlyOwnedItemInFamily(uiParam.ItemId) && uiParam.DetailsType == PopupBuyDetailsParam.PopupBuyDetailsParamType.ITEM_WON)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks open UIs in a fixed order and returns to the first one found. A fight UI leads to
		/// "searchfight". A webview is reloaded through a notif rather than by changing state.
		/// </summary>
		private bool onPopupCloseCheckOpenUis()
		{
			if (MainScene.Scene.StatesManager.GetUI("uiLuckyBubble") != null)
			{
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "luckybubble", null));
				return true;
			}
			
			if (MainScene.Scene.StatesManager.GetUI("uiSkinList") != null)
			{
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "skinlist", null));
				return true;
			}

			if (MainScene.Scene.StatesManager.GetUI("uiListObjects") != null)
			{
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "listobjects", null));
				return true;
			}

			if (MainScene.Scene.StatesManager.GetUI("uiFight") != null)
			{
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "searchfight", null));
				return true;
			}
			
			if (MainScene.Scene.StatesManager.GetUI("uiMainFace") != null)
			{
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main", null));
				return true;
			}
			
			if (MainScene.Scene.StatesManager.GetUI("uiShop") != null)
			{
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "shop", null));
				return true;
			}
			
			if (MainScene.Scene.StatesManager.GetUI("uiWebview") != null)
			{
				DispatchNotif(new Notif("reloadWebviewHistory", true));
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// For an item, returns false without navigating when the shop does not show it, so the
		/// caller falls through to the next rule. For a care action, it opens the care list
		/// filtered by the action's need type.
		/// </summary>
		private bool onPopupCloseGotoContentState()
		{
			if (uiParam.ItemId != null) 
			{
				if (!MainScene.Scene.ShopManager.IsVisibleInShop(uiParam.Item))
				{
					return false;
				}
				
				ShopUIParam p = new ShopUIParam();
				p.ShopCategId = uiParam.Item.CategoryId;
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "shop", p));

				return true;
			}
			
			if (uiParam.CareActionId != null) 
			{
				ActionCareListUIParam p = new ActionCareListUIParam();
				p.NeedType = uiParam.CareAction.NeedType;
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "actioncarelist", p));

				return true;
			}

			return false;
		}
		
		public string UniqueName
		{
			get
			{
			return Name;
			}
		}
		
		/// <summary>
		/// Removes the mission listener in case the popup is destroyed before it closes.
		/// </summary>
		public override void Destroy()
		{
			RemoveNotifListener("close_popup", onPopupClose_Mission_Tuto_2_FirstFight);
			
			base.Destroy();
		}
		
		/// <summary>
		/// Stores the step and, for mission "2" only, registers a listener for the popup's close
		/// notif.
		/// </summary>
		public void SetMissionStep(MissionStepNotif ntf)
		{
			currentMissionStepNotif = ntf;

			DebugUtils.Channel("missionDebug").LogError(UniqueName + " > SetMissionStep > " + currentMissionStepNotif.StepId);
			
			switch (currentMissionStepNotif.MissionId)
			{
			case "2":
				AddNotifListener("close_popup", onPopupClose_Mission_Tuto_2_FirstFight);
				break;
			}
		}
		
		/// <summary>
		/// One-shot: unsubscribes itself first, then forwards the stored mission step notif.
		/// </summary>
		private void onPopupClose_Mission_Tuto_2_FirstFight(Notif n)
		{
			RemoveNotifListener("close_popup", onPopupClose_Mission_Tuto_2_FirstFight);
			DispatchNotif(currentMissionStepNotif);
		}
		
		public void InitWithMissionsHistory(List<string> successSbsMissionsIds)
		{
			succededMissionsIds = successSbsMissionsIds;
			DebugUtils.Channel("missionDebug").LogError(UniqueName + " > InitWithMissionsHistory " );
		}
	}
}
