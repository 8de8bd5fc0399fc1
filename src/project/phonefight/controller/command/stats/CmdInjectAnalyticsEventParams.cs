/*
 * Adds common context fields to the analytics hashtable carried by a HashtableNotif. The fields
 * are the Fb session state, the level index, the MID, and whether the server was reachable at the
 * last check. Each field is added only if its key is absent, so a value the sender already set is
 * kept. Any other notif type returns false before base.Execute runs.
 */
using System.Collections;
using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.controller.command.stats
{
	public class CmdInjectAnalyticsEventParams : Command
	{
		/*//-------------------------------------
		//	PUBLIC
		//-------------------------------------*/
		
		public CmdInjectAnalyticsEventParams()
		{
		}
		
		override public bool Execute(Notif n) {
			if (n is HashtableNotif == false) {
				return false;
			}

			base.Execute (n);

			com.nordevo.project.phonefight.model.user.UserModel userModel = MainScene.Scene.UserModel;
			com.nordevo.project.phonefight.model.user.MobiManager mobiManager = MainScene.Scene.MobiManager;
			HashtableNotif theHtNotif = (HashtableNotif)n;

			if (userModel != null) {
				if (userModel.SessionState == com.nordevo.project.phonefight.model.user.FbSessionState.FbSessionStateConnected) {
					fill(theHtNotif.TheHashtable, "FbConnected", "1");
				} else {
					fill(theHtNotif.TheHashtable, "FbConnected", "0");
				}
			} else {
				// A missing user model gives "undefined", which is distinct from "0" for a session
				// that is not connected.
				fill(theHtNotif.TheHashtable, "FbConnected", "undefined");
			}

			// LevelInd is stored as an int, with -1 when the mobi manager or its state is missing;
			// the other fields are strings.
			fill(theHtNotif.TheHashtable, "LevelInd", (mobiManager != null && mobiManager.MobiState != null) ?
			     mobiManager.MobiState.LevelIndex : -1);

			fill(theHtNotif.TheHashtable, 
			     "MID", 
			     mobiManager != null && mobiManager.Dto != null && mobiManager.Dto.MobiID != null ? mobiManager.Dto.MobiID : "undefined"
			     );

			fill(theHtNotif.TheHashtable, "WebConnected",
			     MainScene.Scene.ServerChecker.WasReachableAtTheLastCheck ? "1" : "0");
		    return true;
		}

		private void fill(Hashtable ht, string key, object val) {
			if (ht.ContainsKey(key)) {
				return;
			}
			ht.Add(key, val);
		}

	}
}
