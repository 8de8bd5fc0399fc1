/*
 * A multi-purpose popup button whose label and click behaviour both come from the Action value.
 * Setting Action loads the matching wording string and re-centres the label on the button. A press
 * dispatches a notif chosen by the same value. Equip, Unequip, Congrate and PromptFamily each send
 * their own popup notif. EquipNoMoreSlot, GotoEquipment and GotoFamily all force-close the popup
 * and move the main scene to the "listobjects" state.
 */
using System;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class EquipBt : Container
	{
		/// <summary>
		/// The same value drives both the label in the setter and the click branch in onEquip, so a
		/// new member needs a case in each.
		/// </summary>
		public enum EquipBtActions { Equip, Unequip, Congrate, EquipNoMoreSlot, GotoEquipment, PromptFamily, GotoFamily }

		public MobiTextField txt;
		public MobiBt bar;
		
		public bool NeedFamilyPrompt;
		
		/// <summary>
		/// The label stays empty until Action is first set, because only the setter writes text.
		/// </summary>
		public EquipBt()
		{
			bar = new MobiBt("shared_popup_collect_bt");
			bar.AddNotifListener(BtNotif.ACTIVATE, onEquip);

			txt = new MobiTextField("font_tekton_38", MobiTextField.MobiTextFieldAlign.Center);
			txt.LineHeight = MobiDisplay.Get(30);

			AddChild(bar);
			AddChild(txt);
		}


		/// <summary>
		/// Starts as Equip, the enum default, so a press before any assignment dispatches the
		/// try-equip notif.
		/// </summary>
		private EquipBtActions action;
		public EquipBtActions Action
		{
			get
			{
				return action;
			}
			set
			{
				action = value;
				switch (action)
				{
				case EquipBtActions.Equip:
					txt.Text = MobiString.GetString("txt_shared_wording", "POPUP_BUYDETAILS_EQUIP_BUTTON_TEXT");
					break;
				case EquipBtActions.EquipNoMoreSlot:
					txt.Text = MobiString.GetString("txt_shared_wording", "POPUP_BUYDETAILS_EQUIP_NOMORESLOT_BUTTON_TEXT");
					break;
				case EquipBtActions.Unequip:
					txt.Text = MobiString.GetString("txt_shared_wording", "POPUP_BUYDETAILS_UNEQUIP_BUTTON_TEXT");
					break;
				case EquipBtActions.Congrate:
					txt.Text = MobiString.GetString("txt_shared_wording", "POPUP_BUYDETAILS_CONGRATE_BUTTON_TEXT");
					break;
				case EquipBtActions.GotoEquipment:
					txt.Text = MobiString.GetString("txt_shared_wording", "POPUP_BUYDETAILS_GOTO_EQUIPMENT_BUTTON_TEXT");
					break;
				case EquipBtActions.PromptFamily:
					txt.Text = MobiString.GetString("txt_shared_wording", "POPUP_BUYDETAILS_PROMPT_FAMILY_BUTTON_TEXT");
					break;
				case EquipBtActions.GotoFamily:
					txt.Text = MobiString.GetString("txt_shared_wording", "POPUP_BUYDETAILS_GOTO_FAMILY_BUTTON_TEXT");
					break;
				}

				// Runs after every assignment, including values without a case, so the label is
				// re-centred against its new text width.
				UDisplay.align(txt, bar, DisplayAlign.Center);
			}
		}

		void onEquip(Notif n)
		{
			switch (action)
			{
			case EquipBtActions.Equip:
				DispatchNotif(new Notif("popup_buy_details_try_equip", true));
				break;
			case EquipBtActions.EquipNoMoreSlot:
				// Closes the popup through the popup's own notif, then asks the scene directly to
				// change state.
				DispatchNotif(new Notif("force_close_popup", true));
				MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "listobjects", null));
				break;
			case EquipBtActions.Unequip:
				DispatchNotif(new Notif("popup_buy_details_try_unequip", true));
				break;
			case EquipBtActions.Congrate:
				DispatchNotif(new Notif("popup_buy_details_try_close", true));
				break;
			case EquipBtActions.GotoEquipment:
				DispatchNotif(new Notif("force_close_popup", true));
				MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "listobjects", null));
				break;
			case EquipBtActions.PromptFamily:
				DispatchNotif(new Notif("popup_buy_details_prompt_family", true));
				break;
			case EquipBtActions.GotoFamily:
				DispatchNotif(new Notif("force_close_popup", true));
				MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "listobjects", null));
				break;
			}
		}
	}
}
