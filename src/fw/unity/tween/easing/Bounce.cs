/*
 * Bounce easing curves that map progress k, normally 0 to 1, to eased progress.
 */
namespace com.nordevo.fw.unity.tween.easing
{
    public class Bounce
    {
        public Bounce()
        {}

        public static float EaseIn(float k)
        {
            return 1 - EaseOut(1 - k);
        }

        public static float EaseOut(float k)
        {
            // Four parabolas of equal curvature, split at k = 4/11, 8/11 and 10/11. At k = 1 the
            // last one gives 7.5625 * (0.125/2.75)² + 0.984375 = 1.
            if ((k /= 1f) < (1/2.75f))
            {
				return 7.5625f * k * k;
			}
			else if (k < (2/2.75f))
            {
				return 7.5625f * (k -= (1.5f/2.75f)) * k + 0.75f;
			}
			else if (k < (2.5f/2.75f))
            {
				return 7.5625f * (k -= (2.25f/2.75f)) * k + 0.9375f;
			}
			else
            {
				return 7.5625f * (k -= (2.625f/2.75f)) * k + 0.984375f;
            }
        }

        public static float EaseInOut(float k)
        {
            if (k < 0.5)
            {
                return EaseIn(k * 2) * 0.5f;
            }
            return EaseOut(k * 2 - 1) * 0.5f + 0.5f;
        }
    }
}
