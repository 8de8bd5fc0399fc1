/*
 * Re-dispatches an input-field request for editing the mobi's status. The new FillInputFieldNotif
 * copies the text field, character limit and both handlers from the incoming one, shows the mobi's
 * default status as placeholder, and sends NTF_CMD_CHANGE_MOBI_STATUS when input completes. Other
 * notif types are rejected with false.
 */
namespace com.nordevo.project.phonefight.controller.command.input
{
	using com.nordevo.fw.unity.controller.command.impl;
	using com.nordevo.fw.unity.notif;

	public class CmdFillInputMobiStatus : Command 
	{
		
		public override bool Execute(Notif n) 
		{
			if(!(n is FillInputFieldNotif)) return false;
			base.Execute(n);

			FillInputFieldNotif fillInputFieldNotif = n as FillInputFieldNotif;
			FillInputFieldNotif newFillInputFieldNotif = new FillInputFieldNotif();
			newFillInputFieldNotif.MaxChar = fillInputFieldNotif.MaxChar;
			newFillInputFieldNotif.OnCompleteNotifType = "NTF_CMD_CHANGE_MOBI_STATUS";
			newFillInputFieldNotif.OnTfChangedHandler = fillInputFieldNotif.OnTfChangedHandler;
			newFillInputFieldNotif.OnTfCompleteHandler = fillInputFieldNotif.OnTfCompleteHandler;
			newFillInputFieldNotif.PlaceHolder = MainScene.Scene.MobiManager.Dto.DefaultMobiStatus;
			newFillInputFieldNotif.TextField = fillInputFieldNotif.TextField;

			MainScene.Scene.DispatchNotif(newFillInputFieldNotif);
			return true;
		}
	}
}
