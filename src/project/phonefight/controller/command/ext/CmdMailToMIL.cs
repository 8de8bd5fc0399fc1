/*
 * Sends a SendEmail request to the native side. The subject comes from the notification's string
 * or its "subject" JSON key. The address is always the "mailFeedback" game setting. While
 * StatesManager is running, the send waits for its "onEndStateOpen" event.
 */
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.view;

namespace com.nordevo.project.phonefight.controller.command.ext
{
    public class CmdMailToMIL : Command
    {
        private string sSubject;
     
        public CmdMailToMIL () : base()
        {
            
        }
        
        override public bool Execute(Notif n)
        {
            if (!(n is StringNotif)
			    && !(n is JsonNotif))
                return false; 
            
            if (n is StringNotif)
                sSubject = (n as StringNotif).TheString;
            else
                sSubject = (string)(n as JsonNotif).HashData["subject"];

			if (mStates.IsRunning) {
				mStates.AddNotifListener("onEndStateOpen", onStatesManagerReady);
				return true;
			}
			onStatesManagerReady(null);
            return true; 
        }

		private void onStatesManagerReady (Notif n) {
			// The listener is dropped before sending, so one state opening triggers at most one
			// mail request.
			mStates.RemoveNotifListener("onEndStateOpen", onStatesManagerReady);
			
			MainScene.Scene.NativeBridge.CallNative("{\"type\":\"SendEmail\", \"param\":{\"subject\":\""+escapeJson(sSubject)+"\", \"mailTo\":\""+escapeJson(mDb.GameSettings.GetString("mailFeedback"))+"\"}}");
            // The subject is cleared after each send so a later request never reuses it.
            sSubject = null;
        }

		private static string escapeJson (string s) {
			if (s == null)
				return null;
			return s.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

		private StatesManager mStates{ get { return MainScene.Scene.StatesManager; } }
		private DbManager mDb{ get { return MainScene.Scene.DbManager; } }
    }
}
