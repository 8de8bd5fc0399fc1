/*
 * Easing callback type that maps a float value to a float.
 */
namespace com.nordevo.fw.unity.tween
{
	public delegate float EasingFunction (float value);
}
