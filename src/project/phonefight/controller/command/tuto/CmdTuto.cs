/*
 * Drives the tutorial overlay and locks parts of the surrounding UI in response to a TutoNotif.
 * The notif's Type string picks actions on the tuto UI: clear, add, remove, replace or update
 * components, cover or uncover. It can also lock or unlock the top bar or its icons, refresh the
 * top bar, or lock or unlock the smart footer. Each UI is looked up by name from the states
 * manager on every access, so nothing is cached between calls. Nothing happens, and false is
 * returned, unless the notif is a TutoNotif and "uiTuto" exists.
 */
using System;
using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.tuto;
using com.nordevo.project.phonefight.view.ui.topbar;
using com.nordevo.project.phonefight.view.ui.smartfooter;

namespace com.nordevo.project.phonefight.controller.command.tuto
{
	/**
	 * La commande gérant l'interface du tuto
	 */
	public class CmdTuto : Command
	{

		/*//-------------------------------------
		//	PUBLIC
		//-------------------------------------*/
		public CmdTuto()
		{
		}

		/// <summary>
		/// Resolved on each access; the as cast gives null when "uiTuto" is registered with another
		/// UI type.
		/// </summary>
		private TutoUI ui
		{
			get
			{
				UI uiObj = MainScene.Scene.StatesManager.GetUI("uiTuto");
				if (uiObj != null)
				{
					return uiObj as TutoUI;
				}
				return null;
			}
		}

		private TopBarUI topbar
		{
			get
			{
				UI uiObj = MainScene.Scene.StatesManager.GetUI("uiTopBar");
				if (uiObj != null)
				{
					return uiObj as TopBarUI;
				}
				return null;
			}
		}

		private SmartFooterUI smartfooter
		{
			get
			{
				UI uiObj = MainScene.Scene.StatesManager.GetUI("uiSmartFooter");
				if (uiObj != null)
				{
					return uiObj as SmartFooterUI;
				}
				return null;
			}
		}
		override public bool Execute(Notif n) {
			if (n is TutoNotif == false) {
				return false;
			}
			if (ui == null)
			{
				return false;
			}
			TutoNotif notif = n as TutoNotif;
			if (notif.Type == "NTF_CMD_TUTO_CLEAR")
			{
				ui.ClearComponents();
			}
			if (notif.Type == "NTF_CMD_TUTO_ADD")
			{
				ui.AddComponents(notif.ComponentParams);
			}
			if (notif.Type == "NTF_CMD_TUTO_REMOVE")
			{
				ui.RemoveComponents(notif.ComponentParams);
			}
			if (notif.Type == "NTF_CMD_TUTO_REPLACE")
			{
				ui.ReplaceComponents(notif.ComponentParams);
			}
			if (notif.Type == "NTF_CMD_TUTO_UPDATE")
			{
				ui.UpdateComponents(notif.ComponentParams);
			}
			if (notif.Type == "NTF_CMD_TUTO_COVER")
			{
				ui.Covered = true;
			}
			if (notif.Type == "NTF_CMD_TUTO_UNCOVER")
			{
				ui.Covered = false;
			}

			if (notif.Type == "NTF_CMD_TUTO_LOCK_TOPBAR")
			{
				topbar.ForceLockUI(true);
			}

			if (notif.Type == "NTF_CMD_TUTO_UNLOCK_TOPBAR")
			{
				topbar.ForceLockUI(false);
			}
			if (notif.Type == "NTF_CMD_TUTO_LOCK_TOPBAR_ICONS")
			{
				topbar.ForceLockIcons(true);
			}

			if (notif.Type == "NTF_CMD_TUTO_UNLOCK_TOPBAR_ICONS")
			{
				topbar.ForceLockIcons(false);
			}

			if (notif.Type == "NTF_CMD_TUTO_UPDATE_TOPBAR")
			{
				topbar.Update();
			}

			if (notif.Type == "NTF_CMD_TUTO_LOCK_FOOTER")
			{
				smartfooter.ForceLockUI(true);
			}
			
			if (notif.Type == "NTF_CMD_TUTO_UNLOCK_FOOTER")
			{
				smartfooter.ForceLockUI(false);
			}



			// base.Execute runs after the actions and only for a TutoNotif with the tuto UI
			// present; an unmatched Type still reaches it and returns true.
			base.Execute (n);
		    return true;
		}
	}
}
