/*
 * Builds the audio settings section with two toggle rows, sound effects and background music. Each
 * row gets a label from the shared wording table and the current value read from the scene's
 * settings manager. The localized title, an icon asset id and the content then go to the base
 * Init, after both rows have been added.
 */
using com.nordevo.project.phonefight.model.settings;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.settings
{
	public class SettingsModuleAudio : SettingsModule
	{
		public SettingsModuleAudio() : base()
		{
			//Module content
			SettingsModuleContent content = new SettingsModuleContent () ;
			content.AddSettingsModuleOptionBar(new SettingsModuleToggleOptionBar(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_AUDIO_FX_LABEL"),
			                                                                     SettingsType.SOUND_FX, MainScene.Scene.SettingsManager.GetSettingsValue(SettingsType.SOUND_FX)));
			content.AddSettingsModuleOptionBar(new SettingsModuleToggleOptionBar(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_AUDIO_MUSIC_LABEL"),
			                                                                     SettingsType.SOUND_BG, MainScene.Scene.SettingsManager.GetSettingsValue(SettingsType.SOUND_BG)));
			
			base.Init(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_AUDIO_TITLE"), "settings_module_audio_icon", content) ;
		}
	}
}
