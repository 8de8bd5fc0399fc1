/*
 * Handles back requests. When back is allowed it dispatches the saved BACK_SET_STATE_NOTIF, lets
 * FightsManager leave the after-fight screen, or falls back to the main state. The static fields
 * are public, so any code can set a back target or lock back handling, and each successful back
 * clears the saved target so it is used once.
 */
#region Using Directives

using System;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui.tuto;

#endregion

namespace com.nordevo.project.phonefight.controller.command.states
{
	public class CmdBack : Command
	{
		public static Notif BACK_SET_STATE_NOTIF;
		public static bool BACK_LOCKED = false;

		public CmdBack()
		{
		}

		public override bool Execute(Notif n)
		{
			DebugUtils.Channel("cmdBackMarlo").LogError("CmdBack");

			base.Execute(n);
			
			var states = MainScene.Scene.StatesManager;
			
			// Back is ignored while locked, while a state change is running, and in states listed
			// as prohibited for the launch flow.
			if (BACK_LOCKED || states.IsRunning)
				return false;
			
			string currentState = MainScene.Scene.StatesManager.CurrentState;
			
			if (States.LAUNCH_FLOW_PROHIBITED_CURRENT_STATES_LIST.Contains(currentState))
				return false;

			// The hardware back button is further blocked while a popup is open, before the
			// tutorial phase is complete, while the tutorial UI is not cleared and while the
			// awakening UI exists; other notif types skip these checks.
			if (n.Type == "onAndroidBackBtnPressed") {
				if ( isPopupOpen() ) {
					return false;
				}
				if ( !MainScene.Scene.MissionsManager.IsTutoPhaseComplete ) {
					return false;
				}

				if ( states.GetUI("uiTuto") != null ) {
					TutoUI ui = (states.GetUI("uiTuto") as TutoUI);
					if ( ui != null && !ui.Cleared ) {
						return false;
					}
				}

				// Trop cheaper de return sans rien faire quand on back pendant l'éclosion
				if (states.GetUI("uiAwakening") != null) {
					return false;
				}
			}

			// With no saved target back goes to main; when already on main it returns true without
			// dispatching anything.
			if (BACK_SET_STATE_NOTIF == null)
			{
				if (currentState != "main")
				{
					MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main"));
				}
				return true;
			}
			
			// A saved notif of type FightsManager is a marker handled by a direct call instead of
			// being dispatched.
			if (BACK_SET_STATE_NOTIF.Type == "FightsManager")
			{
				MainScene.Scene.FightsManager.BackFromAfterFight();
			}
			else
			{
				MainScene.Scene.DispatchNotif(BACK_SET_STATE_NOTIF);
			}
			BACK_SET_STATE_NOTIF = null;
			
			return true;
		}

		/// <summary>
		/// True if the current state is a popup state or the message popup UI holds messages.
		/// </summary>
		private bool isPopupOpen() {
			bool ret = false;
			if ( States.LIST_OF_POPUP_STATES.Contains(MainScene.Scene.StatesManager.CurrentState) ) {
				ret = true;
			}
			if ( MainScene.Scene.StatesManager.GetUI("uiPopupMessage") != null ) {
				if ( !(MainScene.Scene.StatesManager.GetUI("uiPopupMessage") as PopupMessageUI).IsEmpty ) {
					ret = true;
				}
			}
			return ret;
		}
	}
}
