/*
 * A square colour button, 50 units a side. When activated, it switches the scene to the awakening
 * state and passes its constructor string as the awakening action.
 */
using System;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.utils;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.awakening
{
	public class AwakeningTestBt : BtColor
	{
		private String testId;
		
		public AwakeningTestBt( String s )
			: base( MobiDisplay.Get(50), MobiDisplay.Get(50), Color.green, Color.red ) {
			testId = s;
			AddNotifListener(BtNotif.ACTIVATE, new NotifHandler(onActivate));
		}

		private void onActivate(Notif n) {
			AwakeningUIParam awuiParam = new AwakeningUIParam();
			awuiParam.AwakengingAction = testId;
			
			// TimeManager.Sleep(false) is called before the state change is dispatched. The action
			// travels in an AwakeningUIParam.
			MainScene.Scene.TimeManager.Sleep (false);
			MainScene.Scene.DispatchNotif ( new SetStateNotif("NTF_CMD_SET_STATE", "awakening", awuiParam ) );
		}
	}
}
