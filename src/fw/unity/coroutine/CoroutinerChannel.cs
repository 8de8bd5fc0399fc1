/*
 * Named coroutine channels: AssetsManager, ServerCaller, ReachabilityChecker and
 * DistantFilesAvailabler.
 */
namespace com.nordevo.fw.unity.coroutine
{
	public enum CoroutinerChannel
	{
		AssetsManager,
		ServerCaller,
		ReachabilityChecker,
		DistantFilesAvailabler
	}
}
