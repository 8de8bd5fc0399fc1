/*
 * Switches the app to the state named by a SetStateNotif. Execute refuses while a state change is
 * running, turns care into actioncarelist with a feeding need, and lets LaunchManager.Process take
 * the notif first. Otherwise it picks the preparator for the state ID, falling back to the generic
 * StatePreparator; when prepare succeeds it sets that state and parameter, closes the web view
 * unless the state is webview, and starts the background sound. onEndStateOpen then locks or
 * unlocks lockable UIs for the prepared state.
 */
#region Using Directives

using System;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.controller.command.states.preparators;
using com.nordevo.project.phonefight.conf;

#endregion

namespace com.nordevo.project.phonefight.controller.command.states
{
	public class CmdSetState : Command
	{
		/// <summary>
		/// Kept as a field because onEndStateOpen reads its StateID after Execute has returned.
		/// </summary>
		private StatePreparator preparator;
		private string stateID;
		private object stateParam;

		public CmdSetState()
		{
		}

		public override bool Execute(Notif n)
		{
			if ( !(n is SetStateNotif) )
				return false;
			
			if (MainScene.Scene.StatesManager.IsRunning)
			{
				DebugFW.LOG("CmdSetState : Can't open state > MainScene.Scene.StatesManager.IsRunning");
				return false;
			}
			
			stateID = (n as SetStateNotif).StateID;
			stateParam = ((SetStateNotif)n).StateParam;

			// Any request for care opens the care action list filtered to feeding, replacing the
			// notif's parameter.
			if ( stateID == "care" ) {
				stateParam = new view.ui.actioncarelist.ActionCareListUIParam();
				((view.ui.actioncarelist.ActionCareListUIParam)stateParam).NeedType = model.care.CareNeed.Type.FEEDING;
				stateID = "actioncarelist";
			}

			// LaunchManager receives the original notif, not the rewritten state ID; when it takes
			// it, nothing else runs and false is returned.
			if ( MainScene.Scene.LaunchManager.Process((n as SetStateNotif)) )
				return false;
			
			base.Execute(n);
			
			switch (stateID)
			{
				case "awakening":
					preparator = new StatePreparator_awakening(stateParam);
					break;
				
			case "main":
				preparator = new StatePreparator_main(stateParam);
				break;

			case "popupbuydetails":
				preparator = new StatePreparator_popupbuydetails(stateParam);
				break;

			case "popupbuydetailsbis":
				preparator = new StatePreparator_popupbuydetails_bis(stateParam);
				break;
				
			case "popupgains":
				preparator = new StatePreparator_popupgains(stateParam);
				break;
				
			case "popupnec":
				preparator = new StatePreparator_popupnec(stateParam);
				break;
					
				case "care":
					preparator = new StatePreparator_care(stateParam);
					break;
				
				case "actioncarelist":
					preparator = new StatePreparator_actioncarelist(stateParam);
					break;
				
				case "fight":
					preparator = new StatePreparator_fight(stateParam);
					break;
				
				case "afterfight":
					preparator = new StatePreparator_afterfight(stateParam);
					break;

				case "tournament":
					preparator = new StatePreparator_tournament(stateParam);
					break;
				
				case "smartface":
					preparator = new StatePreparator_smartface(stateParam);
					break;

				case "listobjects":
					preparator = new StatePreparator_listobjects(stateParam);
					break;

				case "shop":
					preparator = new StatePreparator_shop(stateParam);
					break;

				case "skinlist":
					preparator = new StatePreparator_skinlist(stateParam);
					break;

				case "skinmenu":
					preparator = new StatePreparator_skinmenu(stateParam);
					break;

				case "searchfight":
					preparator = new StatePreparator_searchfight(stateParam);
					break;
				
				case "mobislist":
					preparator = new StatePreparator_mobislist(stateParam);
					break;
				
				case "luckybubble":
					preparator = new StatePreparator_luckybubble(stateParam);
					break;
				
				case "settings":
					preparator = new StatePreparator_settings(stateParam);
					break;
				
				case "popupfacebookconnect":
					preparator = new StatePreparator_popupfacebookconnect(stateParam);
					break;
				
				default:
					preparator = new StatePreparator(stateID, stateParam);
					break;
				}
				
				// Added before prepare runs; onEndStateOpen removes it on its first call.
				MainScene.Scene.StatesManager.AddNotifListener("onEndStateOpen", onEndStateOpen);
				
				// Setting the state, the web-view check and the lock choice all read
				// preparator.StateID, not the local stateID.
				if (preparator.prepare())
				{
					MainScene.Scene.StatesManager.SetState(preparator.StateID, preparator.StateParam);
					
					// 05/03/2013 hack to avoid the webview when it shouldn't
					if (preparator.StateID != "webview")
						MainScene.Scene.DispatchNotif(new Notif("NTF_CMD_CLOSE_WEBVIEW"));
					
					// music
					if (preparator.BgSoundId != string.Empty)
						MainScene.Scene.SoundManager.PlayBackground(preparator.BgSoundId);

					// True only when a state was actually set.
					return true;
				}
			return false;
		}

		/// <summary>
		/// The second BoolNotif flag is true only for states listed in
		/// NEED_LOCKABLE_UIS_TO_BE_LOCKED.
		/// </summary>
		private void onEndStateOpen(Notif n)
		{
			MainBen.DebugOptim("CmdSetState::onEndStateOpen");
			
			MainScene.Scene.StatesManager.RemoveNotifListener(
				"onEndStateOpen", onEndStateOpen);
			
			if (States.NEED_LOCKABLE_UIS_TO_BE_LOCKED.Contains(preparator.StateID))
			{
				MainScene.Scene.DispatchNotif(new BoolNotif("NTF_CMD_LOCK_LOCKABLE_UIS", true, true));
			}
			else
			{
				MainScene.Scene.DispatchNotif(new BoolNotif("NTF_CMD_LOCK_LOCKABLE_UIS", true, false));
			}
			
		}

		public void debug(string m)
		{
			DebugUtils.Channel("marlo").LogError("CmdSetState : " + m);
		}
	}
}
