
/*
 * Command that shows a PopupMessageNotif's message in the popup message UI. When that UI is not
 * open, it first switches to the MAIN state and pushes the message once the state finishes
 * opening.
 */
using com.nordevo.fw.unity.notif;

using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.controller.command.impl;


using com.nordevo.fw.unity.view.display;

using com.nordevo.project.phonefight.notif;

using com.nordevo.project.phonefight.conf;

using com.nordevo.project.phonefight.view.ui.popup;
	
namespace com.nordevo.project.phonefight.controller.command
{
	public class CmdPopupMessage : Command
	{
		#region contructor

		public CmdPopupMessage () 
		{}
		#endregion constructor
        
		#region Properties
		/// <summary>
		/// A UI that is found but is not a PopupMessageUI yields null through the as cast.
		/// </summary>
		private PopupMessageUI ui {
			get{ if( MainScene.Scene.StatesManager.GetUI(UIs.POPUP_MESSAGE) != null )
					return MainScene.Scene.StatesManager.GetUI(UIs.POPUP_MESSAGE) as PopupMessageUI;
				else
					return null;
			}
		}
		
		
		#endregion Properties

		#region protected/internal methods
		/// <summary>
		/// Kept in a field so the deferred handler can reach it; a second Execute before that
		/// handler fires replaces it.
		/// </summary>
		private PopupMessageNotif pmn;
		public override bool Execute (Notif n)
		{
			if(!(n is PopupMessageNotif))
				return false;

			pmn = n as PopupMessageNotif;
			
			if(pmn.Param != null)
			{
				if(ui != null)
				{
					ui.PushMessage(pmn.Param);
				}
				else
				{
				// The listener is registered before the state change is dispatched, in case the
				// state opens during that dispatch.
				MainScene.Scene.StatesManager.AddNotifListener("onEndStateOpen", onStatesManagerReady);
				MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", States.MAIN, null));
				}
			}
			
			return true;
		}
		
		private void onStatesManagerReady(Notif n)
		{
			// Removing itself first makes the handler run once per registration.
			MainScene.Scene.StatesManager.RemoveNotifListener("onEndStateOpen", onStatesManagerReady);
			
			if(pmn != null && pmn.Param != null)
				ui.PushMessage(pmn.Param);
		}
		
		#endregion protected/internal methods
	}
}
