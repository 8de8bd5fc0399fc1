/*
 * Forwards an input-field request as a new FillInputFieldNotif that keeps the original text field
 * and character limit, clears the placeholder, and names NTF_CMD_EXECUTE_MIL_CMD as the notif to
 * send on completion. The change and complete handlers are not carried over.
 */
namespace com.nordevo.project.phonefight.controller.command.input
{
	using com.nordevo.fw.unity.controller.command.impl;
	using com.nordevo.fw.unity.notif;

	public class CmdFillInputMilCmd : Command 
	{
		
		public override bool Execute(Notif n) 
		{
			if(!(n is FillInputFieldNotif)) return false;
			base.Execute(n);

			FillInputFieldNotif fillInputFieldNotif = n as FillInputFieldNotif;
			FillInputFieldNotif newFillInputFieldNotif = new FillInputFieldNotif();
			newFillInputFieldNotif.MaxChar = fillInputFieldNotif.MaxChar;
			newFillInputFieldNotif.OnCompleteNotifType = "NTF_CMD_EXECUTE_MIL_CMD";
			newFillInputFieldNotif.PlaceHolder = string.Empty;
			newFillInputFieldNotif.TextField = fillInputFieldNotif.TextField;

			MainScene.Scene.DispatchNotif(newFillInputFieldNotif);
			return true;
		}
	}
}
