/*
 * Flips the boolean setting named by a SettingsNotif through SettingsManager, the same manager
 * whose values the push schedulers check. Unlike the other commands, it does not call
 * base.Execute.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.settings;

namespace com.nordevo.project.phonefight.controller.command.settings {
	public class CmdSwitchSetting : fw.unity.controller.command.impl.Command {
		
		public CmdSwitchSetting () {}
		
		
		public override bool Execute ( Notif n ) {
			
			if ( !( n is SettingsNotif ) ) {
				return false;
			}
			
			mSettings.SwitchSettingsValue ( (n as SettingsNotif).SettingsType );
			
			return true;
		}
		
		
		private SettingsManager mSettings {
			get {
				return MainScene.Scene.SettingsManager;
			}
		}
	}
}
