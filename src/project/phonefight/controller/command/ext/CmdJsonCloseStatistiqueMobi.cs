/*
 * Dispatches a navToUrl UrlNotif for the URL that DbManager.GetSmartURL returns for the
 * "WebViewUrl_leaderboard" key. It accepts any notification and always returns true.
 */
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.notif;
namespace com.nordevo.project.phonefight.controller.command.ext
{
    public class CmdJsonCloseStatistiqueMobi : Command
    {
        public CmdJsonCloseStatistiqueMobi() : base()
        {
        }

        override public bool Execute(Notif n)
        {
            base.Execute(n);

            MainScene.Scene.DispatchNotif(new UrlNotif("navToUrl", true, MainScene.Scene.DbManager.GetSmartURL("WebViewUrl_leaderboard"), false, true));

            return true;
        }
    }
}
