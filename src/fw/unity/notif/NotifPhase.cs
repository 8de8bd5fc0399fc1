/*
 * Notif propagation phases: at target, capturing and bubbling.
 */
namespace com.nordevo.fw.unity.notif
{
	public enum NotifPhase
	{
		AT_TARGET,
		CAPTURING_PHASE,
		BUBBLING_PHASE
	}
}
