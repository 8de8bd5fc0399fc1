namespace com.nordevo.fw.unity.utils
{
	/// <summary>
	/// Key ids for the PPHelper *Safe methods (an int, EncKHelper holds keys 0 to 9).
	/// </summary>
	public static class EncryptionEnum
	{
		public const int RC64 = 3;
	}
}
