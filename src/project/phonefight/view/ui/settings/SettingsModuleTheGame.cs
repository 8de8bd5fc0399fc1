/*
 * Builds the game section with two simple buttons, change phone and FAQ, each tagged with a
 * SettingsAction that SettingsUI acts on when clicked, under a localized title and a null icon id.
 */
using com.nordevo.project.phonefight.utils;

using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.settings
{
	public class SettingsModuleTheGame : SettingsModule
	{
		public SettingsModuleTheGame() : base()
		{
			SettingsModuleContent content = new SettingsModuleContent () ;
			content.AddSettingsModuleOptionBar(new SettingsModuleSimpleButton(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_GAME_CHANGEPHONE_BT"), SettingsUI.SettingsAction.GOTO_PHONE_CHANGE));
			content.AddSettingsModuleOptionBar(new SettingsModuleSimpleButton(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_GAME_FAQ_BT"), SettingsUI.SettingsAction.GOTO_FAQ));
			base.Init(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_GAME_TITLE"), null, content) ;
		}
	}
}
