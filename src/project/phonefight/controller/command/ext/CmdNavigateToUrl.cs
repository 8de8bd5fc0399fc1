/*
 * Two commands that pass web-view work to the native layer through NativeBridge.CallNative, each
 * waiting for any running state transition to finish first. When StatesManager.IsRunning is true,
 * a command registers a one-shot "onEndStateOpen" listener; otherwise it runs its callback at
 * once. CmdNavigateToUrl reads a URL, plus direct-out and reset-history flags, from the incoming
 * notif. It sends a JSON "NavigateToUrl" message and switches to the "webview" state unless the
 * navigation leaves the app directly. CmdReloadWebviewHistory sends a "ReloadWebViewHistory"
 * message and then always switches to "webview".
 */
using com.nordevo.fw.unity;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.controller.command.impl;

using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.model;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.model.purchase.helpers;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.settings;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.fights;
using com.nordevo.project.phonefight.model.footer;
using com.nordevo.project.phonefight.model.footer.impl;

namespace com.nordevo.project.phonefight.controller.command.ext
{
    public class CmdNavigateToUrl : Command
    {
        #region attributs
        /// <summary>
        /// URL carried from Execute to the possibly deferred callback; the callback clears it after
        /// sending.
        /// </summary>
        private string sUrl;
        /// <summary>
        /// Set only on the UrlNotif/JsonNotif path, so a StringNotif leaves it at its previous
        /// value on this instance, which is false on a fresh instance.
        /// </summary>
        private bool isDirectOut;
        private bool resetNavHistory;
	    #endregion
		
		#region ctor & methods
        public CmdNavigateToUrl() { }

        /// <summary>
        /// Returns false for any notif that is neither a StringNotif nor a JsonNotif. Otherwise it
        /// always returns true, even when the native call is deferred.
        /// </summary>
        public override bool Execute(Notif n)
        {
            if (!(n is StringNotif) && !(n is JsonNotif))
            {
                return false;
            }


            if (n is StringNotif)
            {
                sUrl = (n as StringNotif).TheString;
            }
            else
            {
                UrlNotif un = null;
                if (n is UrlNotif)
                {
                    un = n as UrlNotif;
                }
                else
                {
                    JsonNotif jn = n as JsonNotif;
                    // A plain JsonNotif is rebuilt as a UrlNotif from its type, bubbles and hash
                    // data, so the URL and flags are read the same way as for a real UrlNotif.
                    un = new UrlNotif(jn.Type, jn.Bubbles, jn.HashData);
                }
                
                sUrl = un.Url;
                isDirectOut = un.IsDirectOut;
                resetNavHistory = un.ResetNavHistory;
            }
                
            // While a state transition runs, sending is deferred until the states manager signals
            // "onEndStateOpen".
            if( mStates.IsRunning )
            {
                mStates.AddNotifListener("onEndStateOpen", onStatesManagerReady);
            }
            else
            {
                onStatesManagerReady(null);
            }
            return true;
        }

        private void onStatesManagerReady(Notif n)
        {
            // Removing the listener makes the deferred call one-shot; when called directly,
            // nothing was registered.
            mStates.RemoveNotifListener("onEndStateOpen", onStatesManagerReady);
           
            // The configured "WebViewUrl_facebook_like" URL is always sent as direct-out, whatever
            // the flag says.
            bool bDirectOut = isDirectOut || sUrl == MainScene.Scene.DbManager.GetSmartURL("WebViewUrl_facebook_like");
            // Backslashes are doubled before quotes are escaped, so the backslashes added for
            // quotes are not doubled again. For example, a"b becomes a\"b. A null URL concatenates
            // as an empty string.
            string sSafeUrl = sUrl == null ? null : sUrl.Replace("\\", "\\\\").Replace("\"", "\\\"");
            // bool.ToString gives "True"/"False", and ToLower turns these into the JSON literals
            // true/false.
            MainScene.Scene.NativeBridge.CallNative("{\"type\":\"NavigateToUrl\", \"param\":{\"url\":\"" + sSafeUrl + "\"" +
                ", \"directOut\":" + bDirectOut.ToString().ToLower() +
                ", \"resetNavHistory\":" + resetNavHistory.ToString().ToLower() + "}}");
            sUrl = null;

            // Only navigation that stays in the app moves the app into the "webview" state.
            if (!bDirectOut)
            {
                MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "webview", null));
            }
        }
		#endregion	 	

        #region GETTER & SETTER
        /// <summary>
        /// Resolved through MainScene.Scene on every access rather than cached.
        /// </summary>
        private StatesManager mStates
        {
            get { return MainScene.Scene.StatesManager; }
        }
        #endregion
    }

    /// <summary>
    /// Reloads the native web view's history and then shows the "webview" state, using the same
    /// deferral as CmdNavigateToUrl.
    /// </summary>
    public class CmdReloadWebviewHistory : Command
    {
        public CmdReloadWebviewHistory() : base() { }

        public override bool Execute(Notif n)
        {
            base.Execute(n);
            if (mStates.IsRunning)
            {
                mStates.AddNotifListener("onEndStateOpen", onStatesManagerReady);
            }
            else
            {
                onStatesManagerReady(null);
            }
            return true;
        }

        private void onStatesManagerReady(Notif n)
        {
            mStates.RemoveNotifListener("onEndStateOpen", onStatesManagerReady);

            MainScene.Scene.NativeBridge.CallNative("{\"type\":\"ReloadWebViewHistory\"}");
            MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "webview", null));
        }

        private StatesManager mStates
        {
            get { return MainScene.Scene.StatesManager; }
        }
    }

}
