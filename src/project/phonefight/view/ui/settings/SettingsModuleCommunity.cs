/*
 * Builds the community section: a Facebook button tagged FACEBOOK_LIKE, which SettingsUI turns
 * into a page-like call, then a localized message, under a localized title with a null icon id.
 */
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.settings
{
	public class SettingsModuleCommunity : SettingsModule
	{
		public SettingsModuleCommunity() : base()
		{
			SettingsModuleContent content = new SettingsModuleContent () ;
			content.AddSettingsModuleOptionBar(new SettingsModuleFbButton(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_COMMUNITY_LIKE_BT"), SettingsUI.SettingsAction.FACEBOOK_LIKE));
			content.AddSettingsModuleOptionBar(new SettingsModuleSimpleText(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_COMMUNITY_LIKE_MESSAGE")));
			base.Init(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_COMMUNITY_TITLE"), null, content) ;
		}
	}
}
