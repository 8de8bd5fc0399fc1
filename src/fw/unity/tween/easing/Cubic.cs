/*
 * Maps tween progress k to k cubed, so motion starts slowly, then speeds up.
 */
namespace com.nordevo.fw.unity.tween.easing
{
    public class Cubic
    {
        public Cubic()
        {}

        public static float EaseIn(float k)
        {
            // For example, k = 0.5 gives 0.125, and k = 1 gives 1.
            return k * k * k;
        }
    }
}
