/*
 * Assembles the Google+ settings block: a single connect or disconnect button chosen from the
 * user's Google session state. The module is then initialised with a fixed title and no icon.
 */
using System;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.settings;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.utils;
using System.Text;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.view.ui.settings
{
    public class SettingsModuleGoogle : SettingsModule
    {
        //construtor
        public SettingsModuleGoogle()
        {
            SettingsModuleContent content = new SettingsModuleContent();

            //google connect button
            string buttonText;
            if (MainScene.Scene.UserModel.GoogleSessionState == GoogleSessionState.GoogleSessionStateConnected)
            {
                buttonText = MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_FACEBOOK_DISCONNECT_BT");
            }
            else
            {
                buttonText = MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_FACEBOOK_CONNECT_BT");
            }
            // Reuses the Facebook wording and replaces the exact, case-sensitive word FACEBOOK
            // with GOOGLE+, so the label changes only if the localised text contains that word.
            buttonText = buttonText.Replace("FACEBOOK", "GOOGLE+");
            content.AddSettingsModuleOptionBar(new SettingsModuleSimpleButton(buttonText, "GOOGLE_LOGIN"));

            //init
            Init("GOOGLE+", null, content);
        }
    }
}
