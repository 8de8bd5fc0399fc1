/*
 * Shows or hides the omnipresent loader for one action ID carried in a SetStateNotif's StateParam:
 * the lock notif type calls ActivateFor and the unlock type calls DesactivateFor. Other notif
 * types or a missing loader UI change nothing, and Execute returns false on every path.
 */
#region Using Directives

using System;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.loader;
using com.nordevo.project.phonefight.conf;

#endregion

namespace com.nordevo.project.phonefight.controller.command.states
{
	public class CmdLockViewWithLoader : Command
	{
		private OmnipresentLoaderUI loader;

		public CmdLockViewWithLoader()
		{
		}

		public override bool Execute(Notif n)
		{
			if ( !(n is SetStateNotif) )
				return false;

			SetStateNotif stateN = (n as SetStateNotif);
			
			base.Execute(n);

			if (MainScene.Scene.StatesManager.GetUI("uiOmnipresentLoader") != null) {
				loader = (MainScene.Scene.StatesManager.GetUI("uiOmnipresentLoader") as OmnipresentLoaderUI);
				if ( loader != null ) {
					if ( stateN.Type == "NTF_CMD_LOCK_VIEW_FOR_ACTION_ID" ) {
						// A StateParam that is not a string reaches the loader as null.
						loader.ActivateFor(stateN.StateParam as string);
					}
					if ( stateN.Type == "NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID" ) {
						loader.DesactivateFor(stateN.StateParam as string);
					}
				}
			}
			return false;
		}
	}
}
