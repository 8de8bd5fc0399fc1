/*
 * Scales sizes laid out for a 640-pixel-wide screen to the actual screen width.
 */
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.utils
{
	public class MobiDisplay
	{
		public MobiDisplay() { }

		static private float divValue = 0;
		static private void calc()
		{
			if (divValue > 0) return;
			// Computed once and then reused. For example, with WIDTH 320 the divisor is 2, so
			// Get(20) returns 10.
			divValue = 640.0f / MainScene.WIDTH;
		}
		static public float Get( float value)
		{
			calc();
			// The float overload also truncates toward zero through the int cast, so it always
			// returns a whole number.
			return (int)(value / divValue);
		}
		static public int Get( int value)
		{
			calc();
			return (int)(value / divValue);
		}

	}
}
