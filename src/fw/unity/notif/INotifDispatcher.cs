/*
 * Listener registry contract: handlers are added and removed per notif type string, optionally
 * with a useCapture flag, and DispatchNotif sends a Notif.
 */
using System;

namespace com.nordevo.fw.unity.notif
{
	public interface INotifDispatcher
	{
		void AddNotifListener (String type, NotifHandler handler);
		void AddNotifListener (String type, NotifHandler handler, bool useCapture);
		void RemoveNotifListener (String type, NotifHandler handler);
		void RemoveNotifListener (String type, NotifHandler handler, bool useCapture);
		void DispatchNotif (Notif notif);
	}
}
