
/*
 * Command that locks or unlocks every opened UI implementing ILockableUI, using the flag carried
 * by a BoolNotif.
 */
using com.nordevo.fw.unity.notif;

using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.controller.command.impl;

using com.nordevo.projet.phonefight.view.display;

namespace com.nordevo.project.phonefight.controller.command
{
	public class CmdLockLockableUIs : Command
	{
		#region contructor

		public CmdLockLockableUIs () 
		{}
		#endregion constructor

		#region protected/internal methods
		public override bool Execute (Notif n)
		{
			// Any other notification type is refused with false before base.Execute runs.
			if( !(n is BoolNotif) )
				return false;
			
			base.Execute(n);
			
			BoolNotif bn = n as BoolNotif;
			
			foreach(com.nordevo.fw.unity.view.display.UI ui in MainScene.Scene.StatesManager.GetOpenedUIs())
			{
				// UIs that do not implement the interface are skipped.
				if(ui is ILockableUI)
					(ui as ILockableUI).LockUI(bn.TheBool);
			}
			return true;
		}
		#endregion protected/internal methods
	}
}
