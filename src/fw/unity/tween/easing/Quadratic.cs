/*
 * Quadratic easing curves over progress k from 0 to 1.
 */
namespace com.nordevo.fw.unity.tween.easing
{
    public class Quadratic
    {
        public Quadratic()
        {}

        public static float EaseIn(float k)
        {
            return k * k;
        }

        public static float EaseOut(float k)
        {
            return -k * (k - 2);
        }

        public static float EaseInOut(float k)
        {
            if ((k *= 2) < 1)
            {
                return 0.5f * k * k;
            }
            // k is decremented before k - 2 is read, so k = 0.75 gives 0.875.
            return -0.5f * (--k * (k -2) - 1);
        }
    }
}
