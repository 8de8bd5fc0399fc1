/*
 * Builds the notifications settings section with six toggle rows. Each row pairs a localized label
 * with one SettingsType and starts from that type's current value in the scene's settings manager.
 * The rows are added in the order written here, and the base module is initialised with title,
 * icon and content only once all six are in place. Changing a row means keeping its wording key,
 * its SettingsType and the value lookup for that same type together, because the label, the
 * setting that is switched and the initial state are supplied separately.
 */
using com.nordevo.project.phonefight.model.settings;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.settings
{
	public class SettingsModuleNotifications : SettingsModule
	{
		public SettingsModuleNotifications() : base()
		{
			//Module content
			SettingsModuleContent content = new SettingsModuleContent () ;
			// Rows one to three and six use NOTIF_LOC types; rows four and five use NOTIF_SRV
			// types.
			content.AddSettingsModuleOptionBar(new SettingsModuleToggleOptionBar(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_NOTIF_BONUSCARE_LABEL"),
			                                                                     SettingsType.NOTIF_LOC_CARE_BONUS, MainScene.Scene.SettingsManager.GetSettingsValue(SettingsType.NOTIF_LOC_CARE_BONUS)));
			content.AddSettingsModuleOptionBar(new SettingsModuleToggleOptionBar(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_NOTIF_DAILYREWARD_LABEL"),
			                                                                     SettingsType.NOTIF_LOC_DAILY_REWARD, MainScene.Scene.SettingsManager.GetSettingsValue(SettingsType.NOTIF_LOC_DAILY_REWARD)));
			content.AddSettingsModuleOptionBar(new SettingsModuleToggleOptionBar(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_NOTIF_NEWSKIN_LABEL"),
			                                                                     SettingsType.NOTIF_LOC_SKIN_READY, MainScene.Scene.SettingsManager.GetSettingsValue(SettingsType.NOTIF_LOC_SKIN_READY)));
			content.AddSettingsModuleOptionBar(new SettingsModuleToggleOptionBar(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_NOTIF_FRIENDCONNECT_LABEL"),
			                                                                     SettingsType.NOTIF_SRV_FRIEND_CONNECTED, MainScene.Scene.SettingsManager.GetSettingsValue(SettingsType.NOTIF_SRV_FRIEND_CONNECTED)));
			content.AddSettingsModuleOptionBar(new SettingsModuleToggleOptionBar(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_NOTIF_PROMOS_LABEL"),
			                                                                     SettingsType.NOTIF_SRV_PROMO_NEW_EVENT, MainScene.Scene.SettingsManager.GetSettingsValue(SettingsType.NOTIF_SRV_PROMO_NEW_EVENT)));
			// Same label, type and value pattern, though this wording key has no _LABEL suffix,
			// unlike the others.
			content.AddSettingsModuleOptionBar(new SettingsModuleToggleOptionBar(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_NOTIF_NRJ_RECOVERY"),
			                                                                     SettingsType.NOTIF_LOC_NRJ_RECOVERY, MainScene.Scene.SettingsManager.GetSettingsValue(SettingsType.NOTIF_LOC_NRJ_RECOVERY)));
			
			
			base.Init(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_NOTIF_TITLE"), "settings_module_notif_icon", content) ;
		}
	}
}
