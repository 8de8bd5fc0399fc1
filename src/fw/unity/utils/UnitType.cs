/*
 * Unit categories; besides None, only Distance is defined.
 */
namespace com.nordevo.fw.unity.utils
{
	public enum UnitType
	{
		None,
		Distance
	}
}
