/*
 * Two stacking methods for remote actions: Normal and Exclu.
 */
namespace com.nordevo.fw.unity.service
{
	public enum RemoteActionStackingMethod
	{
		Normal,
		Exclu
	}
}
