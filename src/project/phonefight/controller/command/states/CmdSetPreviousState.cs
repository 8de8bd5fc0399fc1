/*
 * Returns to StatesManager.PrevState by dispatching NTF_CMD_SET_STATE, so the switch itself is
 * done by whatever handles that notif. With no previous state, or one in NO_RETURN_STATES_LIST, it
 * goes to main instead. Other notifs are ignored, and Execute returns false on every path.
 */
using System;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.model;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.controller.command.states.preparators;
using com.nordevo.project.phonefight.conf;

namespace com.nordevo.project.phonefight.controller.command.states
{
	public class CmdSetPreviousState : Command
	{
		string prevStateID;

		public CmdSetPreviousState()
		{
		}

		public override bool Execute(Notif n)
		{
			if ( !(n is SetStateNotif) )
				return false;
			
			base.Execute(n);
			
			prevStateID = MainScene.Scene.StatesManager.PrevState;
			
			// on limite certains return vers off.
			if (prevStateID == null) {
				prevStateID = "main";
			}
			if (States.NO_RETURN_STATES_LIST.Contains(prevStateID))
				MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main"));
			else
				MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", prevStateID));
			
			return false;
		}
	}
}
