/*
 * Runs when the app returns to the foreground. It notifies the launch and push-notification
 * managers, stops a pending purchase if the payload asks for it, and counts the session per day
 * and overall. It then reports the session to analytics, updates missions, and may hide the native
 * loader.
 */
namespace com.nordevo.project.phonefight.controller.command.lifecycle
{
	using System;
	using System.Collections;

	using com.nordevo.fw.unity.controller.command.impl;
	using com.nordevo.fw.unity.notif;
	using com.nordevo.fw.unity.utils.parsing;
	using com.nordevo.project.phonefight.model.launch;
	using com.nordevo.project.phonefight.model.missions;
	using com.nordevo.project.phonefight.model.purchase;
	using com.nordevo.project.phonefight.model.pushnotif;

	public class CmdAppDidBecomeActive : Command 
	{
		public override bool Execute( Notif n ) {
			base.Execute(n);

			mLaunch.AppDidBecomeActive();
			mPN.AppDidBecomeActive();

			if(n is JsonNotif) {
				string jsonData = (n as JsonNotif).JsonData;
				if(jsonData != null) {
					Hashtable dataHT = MainScene.Scene.JsonParser.DecodeToHashtable(jsonData);
					// The purchase manager is called only when shouldStopPurchase is present and
					// true.
					if(dataHT["shouldStopPurchase"] != null && (bool)dataHT["shouldStopPurchase"]) {
						mPurchase.AppDidBecomeActive();
					}
				}
			}

			// Session stat
			if(MainScene.Scene.PPHelper.HasKey("stats_sessions")) {
				// Per-day session counts are stored as a JSON table keyed by the local date as
				// yyyyMMdd. Today's entry is incremented, or created at 1, and entries for earlier
				// days stay in the table.
				var sessionsDays = jsonParser.DecodeToHashtable(MainScene.Scene.PPHelper.GetStringSafe("stats_sessions", 1));
				string eq_key = DateTime.Now.ToString("yyyyMMdd");
				if(sessionsDays.ContainsKey(eq_key)) {
					// Convert.ToInt32 accepts whichever numeric type the JSON parser produced for
					// the stored count.
					int val = Convert.ToInt32(sessionsDays[eq_key]);
					val++;
					sessionsDays[eq_key] = val;
				} else {
					sessionsDays.Add(eq_key, 1);
				}
				MainScene.Scene.PPHelper.SetStringSafe("stats_sessions", jsonParser.EncodeHashtable(sessionsDays), 1);
			} else {
				Hashtable h = new Hashtable();
				h.Add(DateTime.Now.ToString("yyyyMMdd"), 1);
				MainScene.Scene.PPHelper.SetStringSafe("stats_sessions", jsonParser.EncodeHashtable(h), 1);
			}

			// The overall session id defaults to 0 when absent, so the first session gets 1. It is
			// saved before analytics uses it as the GameSession timed event id.
			int sessionId = MainScene.Scene.PPHelper.GetIntSafe("MIL_MM_SESSION_ID", 2, 0);
			sessionId++;
			MainScene.Scene.PPHelper.SetIntSafe("MIL_MM_SESSION_ID", sessionId, 2);
			MainScene.Scene.PPHelper.Save();

			AnalyticsNotif analytics = new AnalyticsNotif();
			analytics.InitTimedEventStart("GameSession", "" + sessionId);
			MainScene.Scene.DispatchNotif(analytics);

			analytics = new AnalyticsNotif();
			analytics.InitSimpleEvent("OneSessionMoreInLevel");
			MainScene.Scene.DispatchNotif(analytics);

			// Call Missions Manager
			mMissions.OnSessionsNumUpdate();

			// The loader is hidden only when a state exists and, in addition, either the launch is
			// not processing or the current state is awakening.
			if(MainScene.Scene.StatesManager.CurrentState != null) {
				if(!mLaunch.IsProcessing || MainScene.Scene.StatesManager.CurrentState == "awakening") {
					MainScene.Scene.NativeBridge.CallNative(
						"{\"type\":\"HideNativeLoader\"}"
					);
				}
			}

			return true;
		}
		
		private LaunchManager mLaunch { get {return MainScene.Scene.LaunchManager;} }
		private PushNotifManager mPN { get {return MainScene.Scene.PushNotifManager;} }
		private PurchaseManager mPurchase { get {return MainScene.Scene.PurchaseManager;} }
		private MissionsManager mMissions {get {return MainScene.Scene.MissionsManager;}}

		private IStringToObject jsonParser {get {return MainScene.Scene.JsonParser;}}
	}
}
