/*
 * Measurement systems: None, Metric or Imperial; None is the default value 0.
 */
namespace com.nordevo.fw.unity.utils
{
	public enum UnitSystem
	{
		None,
		Metric,
		Imperial
	}
}
