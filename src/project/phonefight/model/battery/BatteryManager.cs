/*
 * Follows the battery state reported by native code. The constructor subscribes to onBatteryResult
 * on the scene's NativeBridge and asks the native side to start listening, and Destroy removes
 * that subscription. Each JSON result sets the status from its state string and the level from its
 * level string. It then sends notifications for the first known level, a rise while charging or
 * full, a drop, and a status change.
 */
using System;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using System.Collections;

namespace com.nordevo.project.phonefight.model.battery
{
	public class BatteryManager : AbstractModel
	{
		#region notifs
		
		public const string ON_STATUS_CHANGED = "onBatteryStatusChanged";
		public const string ON_CHARGE_INCREASED = "onBatteryChargeIncreased";
		public const string ON_CHARGE_DECREASED = "onBatteryChargeDecreased";
		public const string ON_CHARGE_KNOWN = "onBatteryChargeKnown";
		
		#endregion
		
		#region properties
		
		public const string BatteryManagerActorID = "BatteryManager";
		public enum BatteryStatus { NotDetermined = 0, Charging = 1, Unplugged = 2, Full = 3 };
		
		BatteryStatus status;
		#endregion
		
		/// <summary>
		/// -1 means no reading yet; the first result sends ON_CHARGE_KNOWN instead of an increase
		/// or a decrease.
		/// </summary>
		private float level = -1f;
		
		#region methods
		
		public BatteryManager(string sceneId) : base("BatteryManager", sceneId)
		{
			bridge.AddNotifListener("onBatteryResult", onNativeResult);
			bridge.CallNative("{\"type\":\"ListenToBattery\"}");
		}
		
		private NativeBridge bridge
		{
			get { return Scene.NativeBridge; }
		}
		
		#region new api
		void onNativeResult(Notif n)
		{
			string text = (n as JsonNotif).JsonData;
			Hashtable jsonResult = MainScene.Scene.JsonParser.DecodeToHashtable(text);
			string s = (string)((Hashtable)jsonResult["result"])["state"];
			bool hasChangedState = setStatusFromString(s);
			// The invariant culture makes "0.85" parse as 0.85 whatever the device locale.
			float newLevel = (float)Convert.ToDouble((string)((Hashtable)jsonResult["result"])["level"], System.Globalization.CultureInfo.InvariantCulture);
			
			if (level < 0f)
			{
				level = newLevel;
				DispatchNotif(new Notif(ON_CHARGE_KNOWN));
			}
			else if (newLevel > level)
			{
				level = newLevel;
				
				// The status was already updated from this same result, so a rise is reported only
				// while it is Charging or Full.
				if (status != BatteryStatus.Unplugged && status != BatteryStatus.NotDetermined)
				{
					DispatchNotif(new Notif(ON_CHARGE_INCREASED));
				}
			}
			else if (newLevel < level)
			{
				level = newLevel;
				DispatchNotif(new Notif(ON_CHARGE_DECREASED));
			}
			
			if (hasChangedState)
			{
				DispatchNotif(new Notif(ON_STATUS_CHANGED));
			}
		}
		
		bool setStatusFromString(string s)
		{
			// Any string other than charging, unplugged or full maps to NotDetermined; the status
			// field starts at NotDetermined, so an unknown first state reports no change.
			BatteryStatus newStatus = BatteryStatus.NotDetermined;
			
			if (s == "charging")
			{
				newStatus = BatteryStatus.Charging;
			}
			else if (s == "unplugged")
			{
				newStatus = BatteryStatus.Unplugged;
			}
			else if (s == "full")
			{
				newStatus = BatteryStatus.Full;
			}
			
			if (newStatus == status)
			{
				return false;
			}
			
			status = newStatus;
			return true;
		}
		#endregion
		
		public override void Destroy()
		{
			bridge.RemoveNotifListener("onBatteryResult", onNativeResult);
			base.Destroy();
		}
		#endregion
	}
}
