/*
 * Quartic easing curves over progress k from 0 to 1.
 */
namespace com.nordevo.fw.unity.tween.easing
{
    public class Quart
    {
        public Quart()
        {}

        public static float EaseIn(float k)
        {
            return k * k * k * k;
        }

        public static float EaseOut(float k)
        {
            // k is decremented first, giving 1 - (k - 1)^4, so k = 0.5 gives 0.9375.
            return -((--k) * k * k * k - 1);
        }

        public static float EaseInOut(float k)
        {
            if ((k *= 2) < 1)
            {
                return 0.5f * k * k * k * k;
            }
            return -0.5f * ((k -= 2) * k * k * k - 2);
        }
    }
}
