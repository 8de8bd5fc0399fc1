/*
 * Assembles the Facebook settings block. It holds a login button whose wording depends on whether
 * the user's Facebook session is connected, followed by two toggle rows for publishing fights and
 * items, each starting from the current stored setting. The content is fully filled before Init,
 * because Init lays out at once using its height.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.settings;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.utils;
using System.Text;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.view.ui.settings
{
    public class SettingsModuleFacebook : SettingsModule
    {
        //construtor
        public SettingsModuleFacebook()
        {
            SettingsModuleContent content = new SettingsModuleContent();

            //fb connect button
            if (MainScene.Scene.UserModel.SessionState == FbSessionState.FbSessionStateConnected)
            {
                content.AddSettingsModuleOptionBar(new SettingsModuleFbButton(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_FACEBOOK_DISCONNECT_BT"), "FACEBOOK_LOGIN"));
            }
            else
            {
                content.AddSettingsModuleOptionBar(new SettingsModuleFbButton(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_FACEBOOK_CONNECT_BT"), "FACEBOOK_LOGIN"));
            }
            //option fb fight publish

            content.AddSettingsModuleOptionBar(new SettingsModuleToggleOptionBar(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_FACEBOOK_PUBLISH_FIGHT_LABEL"), SettingsType.OPENGRAPH_FIGHT, MainScene.Scene.SettingsManager.GetSettingsValue(SettingsType.OPENGRAPH_FIGHT)));

            //option fb item publish
            content.AddSettingsModuleOptionBar(new SettingsModuleToggleOptionBar(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_FACEBOOK_PUBLISH_ITEM_LABEL"), SettingsType.OPENGRAPH_ITEM, MainScene.Scene.SettingsManager.GetSettingsValue(SettingsType.OPENGRAPH_ITEM)));

            //init
            Init(MobiString.GetString("txt_shared_wording", "SETTINGS_MODULE_FACEBOOK_TITLE"), null, content);
        }
    }
}
