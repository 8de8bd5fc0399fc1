/*
 * Callback type for notif listeners; it receives the dispatched Notif.
 */
namespace com.nordevo.fw.unity.notif
{
	public delegate void NotifHandler (Notif n);

}
