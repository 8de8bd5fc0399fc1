/*
 * Builds the contact section: a button labelled with the feedback mail address read from the game
 * settings database and tagged GOTO_EMAIL, then a localized message, under a localized title and a
 * contact icon.
 */
using com.nordevo.project.phonefight.model.settings;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.settings
{
	public class SettingsModuleContact : SettingsModule
	{
		public SettingsModuleContact() : base()
		{
			//Module content
			SettingsModuleContent content = new SettingsModuleContent () ;
			content.AddSettingsModuleOptionBar(new SettingsModuleSimpleButton(MainScene.Scene.DbManager.GameSettings.GetString("mailFeedback"), SettingsUI.SettingsAction.GOTO_EMAIL));
			content.AddSettingsModuleOptionBar(new SettingsModuleSimpleText(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_CONTACT_MESSAGE")));
			base.Init(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_CONTACT_TITLE"), "settings_module_contact_icon", content) ;
		}
	}
}
