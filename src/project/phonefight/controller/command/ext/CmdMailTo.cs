/*
 * Sends a SendEmail request to the native side. The address comes from a StringNotif, or from
 * "mail" plus an optional "subject" in a JsonNotif. Both values wait in fields until the request
 * is built. While StatesManager is running, the send is deferred to its "onEndStateOpen" event.
 */
using System.Collections;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.view;
using System;

namespace com.nordevo.project.phonefight.controller.command.ext
{
    public class CmdMailTo : Command
    {
        private string sSubject;
        private string sMail;
     
        public CmdMailTo () : base()
        {
            
        }
        
        override public bool Execute(Notif n)
        {
            if (!(n is StringNotif)
			    && !(n is JsonNotif))
                return false; 
            
            if (n is StringNotif)
                sMail = (n as StringNotif).TheString;
            else
            {
                Hashtable ht = (n as JsonNotif).HashData;
                if (ht == null)
                    return false;
                if (ht["mail"] == null)
                    return false;
                sMail = (string)ht["mail"];
                if(ht["subject"]!=null)
                    sSubject = (string)ht["subject"];
            }

			// Returning true here means the request was accepted, not that it has been sent yet.
			if (mStates.IsRunning) {
				mStates.AddNotifListener("onEndStateOpen", onStatesManagerReady);
				return true;
			}
			onStatesManagerReady(null);
            return true; 
        }

		private void onStatesManagerReady (Notif n) {
			// The listener is removed first so a later state opening cannot send again. This
			// method is also called directly, when no listener was added.
			mStates.RemoveNotifListener("onEndStateOpen", onStatesManagerReady);
			
			string json = "{\"type\":\"SendEmail\", \"param\":{";
			// Without a subject, the "subject" key is left out of the param object.
			if(sSubject != null)
				json += "\"subject\":\""+escapeJson(sSubject)+"\",";
			json += "\"mailTo\":\""+escapeJson(sMail)+"\"}}";
			MainScene.Scene.NativeBridge.CallNative(json);
            // Clearing both fields keeps an old subject out of the next request, since a
            // StringNotif never sets sSubject.
            sSubject = null;
            sMail = null;
        }

		private static string escapeJson (string s) {
			if (s == null)
				return null;
			// Backslashes are doubled before quotes are escaped, so the backslashes added for
			// quotes are not doubled again: a"b becomes a\"b.
			return s.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

		private StatesManager mStates{ get { return MainScene.Scene.StatesManager; } }
		private DbManager mDb{ get { return MainScene.Scene.DbManager; } }
    }
}
