/*
 * Connects the game to the native push-notification layer through JSON messages on the scene's
 * NativeBridge. The constructor subscribes to native, settings, time and state notifications and
 * asks native for the authorization status. That answer arrives later in onNotifStatusResult,
 * which updates Status and dispatches ON_STATUS_CHANGED. Notifications that launch the app or
 * arrive while it runs are parsed, logged as an analytics event and re-dispatched as
 * ON_NOTIF_RECEIVED with their type and param. App lifecycle methods broadcast schedule commands
 * for each notification kind, and Init must run after construction so that the skin listener is
 * also registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.model.settings;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.time;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.model.pushnotif
{
	public class PushNotifManager : AbstractModel
	{
		/// <summary>
		/// Native status strings map here: "Denied" and "Authorized" become those values, and any
		/// other string becomes NotDetermined.
		/// </summary>
		public enum PushNotifStatus {NotDetermined, Denied, Authorized};
		
		public const string PushNotifManagerActorID = "PushNotifManager";
		public const string ON_STATUS_CHANGED = "onPushNotifStatusChanged";
		public const string ON_NOTIF_RECEIVED = "onPushNotifReceived";
		
		// IDs (must be unique)
		public const string PUSH_NTF_ID_AWAKENING = "PushNtfIdAwakening";
		public const string PUSH_NTF_ID_CARE_BONUS = "PushNtfIdCareBonus";
		public const string PUSH_NTF_ID_NRJ_RECOVERY = "PushNtfIdNrjRecovery";
		public const string PUSH_NTF_ID_SKIN_LAB_EYE = "PushNtfIdSkinLabEye";
		public const string PUSH_NTF_ID_SKIN_LAB_MOUTH = "PushNtfIdSkinLabMouth";
		public const string PUSH_NTF_ID_SKIN_LAB_NOSE = "PushNtfIdSkinLabNose";
		public const string PUSH_NTF_ID_SKIN_LAB_HAIR = "PushNtfIdSkinLabHair";
		public const string PUSH_NTF_ID_SKIN_LAB_BG = "PushNtfIdSkinLabSkin";		
		public const string PUSH_NTF_ID_DAILY_REWARD = "PushNtfIdDailyReward";
		public const string PUSH_NTF_ID_BACK_IN_GAME = "PushNtfIdBackInGame";
		public const string PUSH_NTF_ID_BACK_IN_GAME_TUTO = "PushNtfIdBackInGameTuto";
		
		/// <summary>
		/// Starts as NotDetermined, the enum's first value, and changes only through
		/// setStatusFromString.
		/// </summary>
		private PushNotifStatus status;
		
		/// <summary>
		/// Set by UpdateStatus; while it is true, a status result dispatches ON_STATUS_CHANGED even
		/// when the status is unchanged.
		/// </summary>
		private bool bIsStatusUpdated;
		
		/// <summary>
		/// Casts Scene to MainScene to reach its managers, so the scene must be a MainScene.
		/// </summary>
		public PushNotifManager(string sceneID) : base(PushNotifManagerActorID, sceneID)
		{			
			NativeBridge nativeBridge = (Scene as MainScene).NativeBridge;
			nativeBridge.AddNotifListener("onLaunchWithNotif",new NotifHandler(onLaunchWithNotif));
			nativeBridge.AddNotifListener("onReceiveNotif",new NotifHandler(onReceiveNotif));
			nativeBridge.AddNotifListener("onNotifStatusResult",new NotifHandler(onNotifStatusResult));
			
			SettingsManager settingsManager = (Scene as MainScene).SettingsManager;
			settingsManager.AddNotifListener("ON_SETTINGS_ONE_CHANGED",new NotifHandler(onSettingsChanged));
			
			TimeManager tm = (Scene as MainScene).TimeManager;
			tm.AddNotifListener(Notif.CHANGE,new NotifHandler(onGoToSleepOrWakeUp));
			
			StatesManager statesManager = Scene.StatesManager;
			statesManager.AddNotifListener("onEndStateOpen",new NotifHandler(onEndStateOpen));
			
			// The answer is asynchronous: the status stays NotDetermined until native replies
			// through onNotifStatusResult.
			Scene.NativeBridge.CallNative("{\"type\":\"GetPushNotifStatus\"}");
		}
		
		/// <summary>
		/// Registers the skin listener outside the constructor; Destroy removes it together with
		/// the constructor's listeners.
		/// </summary>
		public void Init()
		{
			// SKin Listener
            SkinManager skinManager = MainScene.Scene.SkinManager;
            skinManager.AddNotifListener("ON_SKIN_END_GENERATION", new NotifHandler(onSkinEndGeneration));
		}
		
		public void UpdateStatus()
		{
			bIsStatusUpdated = true;
			// Sends the same request as the constructor, but the flag set above guarantees that
			// listeners hear about the reply.
			Scene.NativeBridge.CallNative("{\"type\":\"GetPushNotifStatus\"}");
		}
		
		/// <summary>
		/// fireDate is formatted as "yyyy-MM-dd HH:mm:ss" with the invariant culture and no
		/// time-zone conversion. alertBody and alertAction are concatenated raw between quotes, and
		/// jsonUserInfo is inserted as-is, so it must already be a valid JSON value.
		/// </summary>
		public void ScheduleNotif(DateTime fireDate, string alertBody, string alertAction, string jsonUserInfo)
		{			
			string jsonParam = "{\"type\":\"ScheduleNotif\",\"param\":{"
				+"\t\"fireDate\":\""+fireDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)+"\","
				+"\"alertBody\":\""+alertBody+"\","
				+"\"alertAction\":\""+alertAction+"\","
				+"\"userInfo\":"+jsonUserInfo+"}}";
			
			Scene.NativeBridge.CallNative(jsonParam);
		}	
		
		public void CancelScheduledNotif(string id)
		{
			// Sends the id as userInfo.id, the same shape as the userInfo object passed to
			// ScheduleNotif.
			string jsonParam = "{\"type\":\"CancelNotif\",\"param\":{"
              +"\"userInfo\":{"
                  +"\"id\":\""+id+"\"}}}";
			
			Scene.NativeBridge.CallNative(jsonParam);
		}
		
		public void CancelAllScheduledNotif()
		{
			Scene.NativeBridge.CallNative("{\"type\":\"CancelAllNotif\"}");
		}
		
		private void onLaunchWithNotif(Notif n)
		{
			string sJson = (n as JsonNotif).JsonData;
			// A launch notification goes through the same parsing as one received while running;
			// the result is not used further.
			if (processPushNotif(n)) return;
		}
		
		private void onReceiveNotif(Notif n)
		{
			processPushNotif(n);
		}
		
		/// <summary>
		/// Expects {success, result:{pushNotif:{userInfo:{id, type, param}}}} and returns false
		/// when the data is null, unsuccessful or missing userInfo or type. The success key must be
		/// present and boolean, because it is unboxed directly.
		/// </summary>
		private bool processPushNotif(Notif n)
		{
			string sJson = (n as JsonNotif).JsonData;
			
			if (sJson == null) return false; 
			
			Hashtable ht = (MainScene.Scene.JsonParser.DecodeToHashtable(sJson)); 
			
			if (!(bool)ht["success"]) return false;
			
			// The checks short-circuit left to right, so each cast only touches a level already
			// known to be non-null.
			if (ht["result"] == null || ((Hashtable)ht["result"])["pushNotif"] == null || ((Hashtable)((Hashtable)ht["result"])["pushNotif"])["userInfo"] == null)
				return false;
			
			Hashtable hUserInfo = (Hashtable)((Hashtable)((Hashtable)ht["result"])["pushNotif"])["userInfo"];
			
			// analytics
            if (hUserInfo["id"] != null)
            {
                String id = (string)hUserInfo["id"];
                AnalyticsNotif evt = new AnalyticsNotif();
                Dictionary<String, String> aParams = new Dictionary<String, String>();
                aParams.Add("PnId", id);
                evt.InitSimpleEvent("LaunchPN", aParams);
                Scene.DispatchNotif(evt);
            }
			
			if (hUserInfo["type"] == null) return false;
			
			string type = (string)hUserInfo["type"];
			// param may be null when userInfo has none; listeners receive it as is.
			Hashtable param = (hUserInfo["param"] == null)?null:(Hashtable)hUserInfo["param"];	
			
			DispatchNotif(new PushNtfNotif(ON_NOTIF_RECEIVED,new JsonNotif(type,false,param)));
			
			return true;
		}
		
		private void onNotifStatusResult(Notif n)
		{
			// Reads result.authStatus only after success is true, so an unsuccessful reply leaves
			// the status untouched.
			Hashtable htBody = MainScene.Scene.JsonParser.DecodeToHashtable((n as JsonNotif).JsonData);
			
			if (!(bool)htBody["success"]) return;
			
			string sStatus = (string)((Hashtable)htBody["result"])["authStatus"];
			
			if (setStatusFromString(sStatus) || bIsStatusUpdated)
				DispatchNotif(new Notif(ON_STATUS_CHANGED));
		}
		
		public PushNotifStatus Status
		{
			get {return status;}
		}
		
		/// <summary>
		/// Returns whether the stored status changed. For example, "Authorized" received while
		/// NotDetermined sets Authorized and returns true, and the same string again returns false.
		/// </summary>
		private bool setStatusFromString(string s)
		{
			PushNotifStatus newStatus = PushNotifStatus.NotDetermined;
			
			if (s == "Denied") newStatus = PushNotifStatus.Denied;
			else if (s == "Authorized") newStatus = PushNotifStatus.Authorized;
			
			if (newStatus == status) return false;
			
			status = newStatus;
			return true;
		}

		private void onSettingsChanged(Notif n)
		{			
		}
		
		private void onGoToSleepOrWakeUp(Notif n)
		{
		}
		
		private void onEndStateOpen(Notif n)
		{
		}
		
        private void onSkinEndGeneration(Notif n)
        {
        }
		
		/// <summary>
		/// Broadcasts eleven schedule commands, six listed directly and five from the list below,
		/// each with the extra true argument.
		/// </summary>
		public void AppDidBecomeActive()
		{
			Scene.DispatchNotif(new PushNtfNotif("NTF_CMD_SCHEDULE_PUSH_NOTIF_BACK_IN_GAME",true));
			Scene.DispatchNotif(new PushNtfNotif("NTF_CMD_SCHEDULE_PUSH_NOTIF_BACK_IN_GAME_TUTO",true));
			Scene.DispatchNotif(new PushNtfNotif("NTF_CMD_SCHEDULE_PUSH_NOTIF_DAILY_REWARD",true));
			Scene.DispatchNotif(new PushNtfNotif("NTF_CMD_SCHEDULE_PUSH_NOTIF_NRJ_RECOVERY",true));
			Scene.DispatchNotif(new PushNtfNotif("NTF_CMD_SCHEDULE_PUSH_NOTIF_AWAKENING",true));
			Scene.DispatchNotif(new PushNtfNotif("NTF_CMD_SCHEDULE_PUSH_NOTIF_CARE_BONUS",true));
			
			StatesManager statesManager = MainScene.Scene.StatesManager;
            SkinManager skinManager = MainScene.Scene.SkinManager;
            List<string> actions = new List<string>() {
                "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_EYE",
                "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_MOUTH",
                "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_NOSE",
                "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_HAIR",
                "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_BG"
			};
            foreach (string action in actions)
                Scene.DispatchNotif(new PushNtfNotif(action, true));
		}
		
		/// <summary>
		/// Broadcasts the same eleven commands as AppDidBecomeActive but without the true argument.
		/// </summary>
		public void AppWillResignActive()
		{
			Scene.DispatchNotif(new PushNtfNotif("NTF_CMD_SCHEDULE_PUSH_NOTIF_BACK_IN_GAME"));
			Scene.DispatchNotif(new PushNtfNotif("NTF_CMD_SCHEDULE_PUSH_NOTIF_BACK_IN_GAME_TUTO"));
			Scene.DispatchNotif(new PushNtfNotif("NTF_CMD_SCHEDULE_PUSH_NOTIF_DAILY_REWARD"));
			Scene.DispatchNotif(new PushNtfNotif("NTF_CMD_SCHEDULE_PUSH_NOTIF_NRJ_RECOVERY"));
			Scene.DispatchNotif(new PushNtfNotif("NTF_CMD_SCHEDULE_PUSH_NOTIF_AWAKENING"));
			Scene.DispatchNotif(new PushNtfNotif("NTF_CMD_SCHEDULE_PUSH_NOTIF_CARE_BONUS"));
			
			StatesManager statesManager = MainScene.Scene.StatesManager;
            SkinManager skinManager = MainScene.Scene.SkinManager;
            List<string> actions = new List<string>() {
                "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_EYE",
                "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_MOUTH",
                "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_NOSE",
                "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_HAIR",
                "NTF_CMD_SCHEDULE_PUSH_NOTIF_SKIN_LAB_BG"
			};
            foreach (string action in actions)
                Scene.DispatchNotif(new PushNtfNotif(action));
		}
		
		public void AppWillTerminate()
		{
			// Termination reuses the resign path, so the same schedule commands go out before the
			// app ends.
			AppWillResignActive();
		}

		/// <summary>
		/// Removes every listener added in the constructor and in Init, then lets the base class
		/// finish.
		/// </summary>
		public override void Destroy()
		{
			NativeBridge nativeBridge = (Scene as MainScene).NativeBridge;
			nativeBridge.RemoveNotifListener("onLaunchWithNotif",new NotifHandler(onLaunchWithNotif));
			nativeBridge.RemoveNotifListener("onReceiveNotif",new NotifHandler(onReceiveNotif));
			nativeBridge.RemoveNotifListener("onNotifStatusResult",new NotifHandler(onNotifStatusResult));
			
			SettingsManager settingsManager = (Scene as MainScene).SettingsManager;
			settingsManager.RemoveNotifListener("ON_SETTINGS_ONE_CHANGED",new NotifHandler(onSettingsChanged));
			
			TimeManager tm = (Scene as MainScene).TimeManager;
			tm.RemoveNotifListener(Notif.CHANGE,new NotifHandler(onGoToSleepOrWakeUp));
			
			StatesManager statesManager = Scene.StatesManager;
			statesManager.RemoveNotifListener("onEndStateOpen",new NotifHandler(onEndStateOpen));
			
			SkinManager skinManager = MainScene.Scene.SkinManager;
            skinManager.RemoveNotifListener("ON_SKIN_END_GENERATION", new NotifHandler(onSkinEndGeneration));

			base.Destroy();
		}
	}
}
