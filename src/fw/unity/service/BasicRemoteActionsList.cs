/*
 * Holds remote action names; getAssets keys the provider's switch statements.
 */
namespace com.nordevo.fw.unity.service
{
	public class BasicRemoteActionsList
	{
		public const string RAGetDistantAssets = "getAssets";
	}

}
