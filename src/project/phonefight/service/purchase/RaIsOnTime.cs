/*
 * Sends the device's current UTC time to the server and passes the boolean "isOnTime" reply, or
 * the error, on to PurchaseManager.
 */
using System;
using System.Collections;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.service.purchase
{
	public class RaIsOnTime : RaBasic
	{
		public RaIsOnTime () { }

		public override Hashtable GetParams()
		{
			Hashtable h = getBasicParams();
            h.Add("localUtcDate", DateUtils.DateToString( DateTime.UtcNow));
			return h;
		}

		private PurchaseManager mPurchase { get { return MainScene.Scene.PurchaseManager; } }

		public override void OnError( Error error)
		{
			base.OnError( error);
			mPurchase._______OnIsOnTimeError( error);
		}

		public override void OnResult( object result)
		{
			// Unboxing to bool throws if the reply has no "isOnTime" entry or that entry is not a
			// boolean.
			bool isOnTime = (bool)((Hashtable)result)["isOnTime"];
			mPurchase._______OnIsOnTimeResult( isOnTime);
		}
	}
}
