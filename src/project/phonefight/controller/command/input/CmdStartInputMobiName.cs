/*
 * Opens the name input on the action care list UI and returns that call's result, or returns false
 * when the states manager has no such UI.
 */
namespace com.nordevo.project.phonefight.controller.command.input
{
	using com.nordevo.fw.unity.controller.command.impl;
	using com.nordevo.fw.unity.notif;
	using com.nordevo.fw.unity.view.display;
	using com.nordevo.project.phonefight.view.ui.actioncarelist;

	public class CmdStartInputMobiName : Command 
	{	
		public override bool Execute(Notif n) 
		{
			base.Execute(n);

			UI ui = MainScene.Scene.StatesManager.GetUI("uiActionCareList");
			if(ui == null) return false;
			return (ui as ActionCareListUI).OpenNameInput();
		}
	}
}
