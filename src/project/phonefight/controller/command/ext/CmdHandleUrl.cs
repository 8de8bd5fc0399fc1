/*
 * Routes an incoming URL to a notification. The URL arrives as a plain string or as "url" in a
 * JSON "result" table, and nothing runs until the missions tutorial phase is complete. "mil" URLs
 * name a notification, with an optional payload. "mailto:" URLs become a mail command, and fb URLs
 * that point at an item become a buy-details state action. Anything else becomes "navToUrl".
 * LaunchManager gets the result first.
 */
using System.Collections;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.fw.unity.view;
using System;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.coroutine;
using com.nordevo.fw.unity.model;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.view;
using com.nordevo.project.phonefight.view.ui.popup;
using UnityEngine;

namespace com.nordevo.project.phonefight.controller.command.ext
{
    public class CmdHandleUrl : Command
    {
        public CmdHandleUrl()
            : base()
        {
        }

        override public bool Execute(Notif n)
        {
            MissionsManager mim = MainScene.Scene.MissionsManager;
            // A missing MissionsManager counts as an unfinished tutorial, so early URLs are
            // dropped with false.
            if (mim == null || !mim.IsTutoPhaseComplete)
            {
                return false;
            }

            string url = null;
			bool isFromWebview = false;
            if (n is StringNotif)
            {
                url = (n as StringNotif).TheString;
            }
            else if (n is JsonNotif)
            {
                JsonNotif jn = n as JsonNotif;
                if (jn.HashData != null)
                {
                    if (jn.HashData["result"] != null && ((Hashtable)jn.HashData["result"])["url"] != null)
                        url = (string)((Hashtable)jn.HashData["result"])["url"];
                    if (jn.HashData["result"] != null && ((Hashtable)jn.HashData["result"])["fromWebview"] != null)
                        isFromWebview = (bool)((Hashtable)jn.HashData["result"])["fromWebview"];
                }
            }

            if (url == null)
            {
                DebugUtils.WARN("CmdHandleUrl.execute() => url undefined !");
                return false;
            }

            // base.Execute runs only once a URL has been found.
            base.Execute(n);

            DebugUtils.LOG("CmdHandleUrl.execute('" + url + "')");

            Notif nfToDispatch = null;
            bool dontSetStateAfterProcess = false;
            if (url.StartsWith("mil"))
            {
                // Cas mil://[NOM_DE_LA_NOTIF] ou mil://[NOM_DE_LA_NOTIF]/[NOM_DE_LA_NOTIF]/[PARAM_SI_EXISTE]							
                string urlParams = url.Substring(url.IndexOf("://") + 3);
                string[] tabParams = StringUtils.TrimSplit(urlParams, "/");
                var tatp = new ArrayList();
                // The flag starts true for mil URLs. A "noSetState" segment anywhere clears it and
                // is removed, so it never becomes the notification name or payload.
                dontSetStateAfterProcess = true;
                for (int i = 0; i < tabParams.Length; i++)
                {
                    if (tabParams[i] == "noSetState")
                        dontSetStateAfterProcess = false;
                    else
                        tatp.Add(tabParams[i]);
                }

                if (tatp.Count == 0)
                {
                    DebugUtils.WARN("CmdHandleUrl.execute() => url malformed ! ('" + url + "')");
                    return false;
                }

                string notifName = WWW.UnEscapeURL((string)tatp[0]);
                if (tatp.Count > 1)
                {
                    nfToDispatch = new JsonNotif(notifName, true, WWW.UnEscapeURL((string)tatp[1]));
					// The parsed table gets fromWebview added and is wrapped in a new JsonNotif.
					// Hashtable.Add throws if the payload already has that key.
					Hashtable htFin = ((JsonNotif)nfToDispatch).HashData;
					htFin.Add ("fromWebview", isFromWebview);
					nfToDispatch = new JsonNotif (notifName, true, htFin);
                }
                else
                    nfToDispatch = new Notif(notifName, true);
            }
            else if (url.StartsWith("mailto:"))
            {
                // Everything after "mailto:" is passed on, so any query part stays in the address
                // string.
                string mail = url.Substring(url.IndexOf("mailto:") + 7);
                nfToDispatch = new StringNotif("NTF_CMD_MAILTO", true, mail);
            }
            else if (url.StartsWith("fb"))
            {
                if (!url.Contains("target_url="))
                {
                    DebugUtils.LOG("CmdHandleUrl.execute() => facebook url not containing nordevo target ('" + url + "')");
                    return false;
                }

                // The target is cut at the first "&", unescaped, stripped of its "?" query and
                // split on "/". A target ending in /items/abc leaves "items" and "abc" last, and
                // "abc" is treated as an encrypted item ID.
                url = url.Substring(url.IndexOf("target_url=")+11);
                string[] urls = StringUtils.TrimSplit(url, "&");
                url = urls[0];
                url = WWW.UnEscapeURL(url);
                urls = StringUtils.TrimSplit(url, "?");
                url = urls[0];
                urls = StringUtils.TrimSplit(url, "/");
                if (urls.Length > 1 && urls[urls.Length - 2] == "items")
                {
                    string itemID = urls[urls.Length - 1];
                    itemID = MainScene.Scene.DbManager.getItemIdFromEncryptedId(itemID);
                    if(itemID.Length>0)
                    {
                        string jsonRes = "{\"type\":\"jsonActionSetState\", \"param\":{\"state\":\"popupbuydetails\", \"param\":{\"PopupBuyDetailsUI\":{\"ItemId\":\"" + itemID + "\",\"ForceGotoContentState\":true}}}}";
                        dontSetStateAfterProcess = true;
                        nfToDispatch = new JsonNotif("NTF_CMD_PROCESS_JSON_ACTION", true, jsonRes);
                        MainScene.Scene.DispatchNotif(new AnalyticsItemDetailsNotif("Facebook", itemID));
                    }
                }
            }

            // Unmatched URLs, including fb URLs without a resolved item, are sent as navToUrl. For
            // fb URLs, url already holds the shortened target at this point.
            if (nfToDispatch == null)
            {
                nfToDispatch = new StringNotif("navToUrl", true, url);
                dontSetStateAfterProcess = true;
            }

            // SetUrlToProcess receives the notification and flag first. The notification is
            // dispatched immediately only when it returns false.
            if(!MainScene.Scene.LaunchManager.SetUrlToProcess(nfToDispatch, dontSetStateAfterProcess))
            	MainScene.Scene.DispatchNotif(nfToDispatch);
            return true;
        }
    }
}
