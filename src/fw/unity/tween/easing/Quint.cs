/*
 * Quintic easing curves over progress k from 0 to 1.
 */
namespace com.nordevo.fw.unity.tween.easing
{
    public class Quint
    {
        public Quint()
        {}

        public static float EaseIn(float k)
        {
            return k * k * k * k * k;
        }

        public static float EaseOut(float k)
        {
            // k is decremented first, giving (k - 1)^5 + 1, so k = 0.5 gives 0.96875.
            return ((--k) * k * k * k * k + 1);
        }

        public static float EaseInOut(float k)
        {
            if ((k *= 2) < 1)
            {
                return 0.5f * k * k * k * k * k;
            }
            return 0.5f * ((k -= 2) * k * k * k * k + 2);
        }
    }
}
