/*
 * Passes one smart face card to the smart face UI that is already loaded: Execute builds a
 * StatePreparator_smartface from the notif's Param and, if prepare succeeds, hands its StateParam
 * to SmartFaceUI.SetParams. Nothing happens for other notif types or without uiSmartFace, and
 * Execute returns false in every case.
 */
#region Using Directives

using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.controller.command.states.preparators;
using com.nordevo.project.phonefight.view.ui.smartface;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.gainandloss;

#endregion

namespace com.nordevo.project.phonefight.controller.command.smartdata
{
	public class CmdSmartFace : Command
	{
		private StatePreparator_smartface preparator;
		private SmartFaceUI ui;

		public CmdSmartFace()
		{

		}

		public override bool Execute(Notif n)
		{
			if ( !(n is SmartFaceNotif) ){
				return false;
			}

			if (MainScene.Scene.StatesManager.GetUI("uiSmartFace") == null)
			{
				return false;
			}

			base.Execute(n);
			
			ui = MainScene.Scene.StatesManager.GetUI("uiSmartFace") as SmartFaceUI;
			
			preparator = new StatePreparator_smartface(((n as SmartFaceNotif).Param));
			if (preparator.prepare())
			{
				ui.SetParams(preparator.StateParam);
			}

			return false;
		}
	}
}
