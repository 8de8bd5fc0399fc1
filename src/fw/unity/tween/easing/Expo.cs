/*
 * Exponential easing curves built on powers of 2 over progress k from 0 to 1.
 */
using System;

namespace com.nordevo.fw.unity.tween.easing
{
    public class Expo
    {
        public Expo()
        {}

        public static float EaseIn(float k)
        {
            // The formula gives 2^-10, about 0.001, at k = 0, so 0 is returned exactly there;
            // EaseOut does the same at 1.
            return k == 0 ? 0 : (float) Math.Pow(2, 10 * (k - 1));
        }

        public static float EaseOut(float k)
        {
            return k == 1 ? 1 : -(float) Math.Pow(2, -10 * k) + 1;
        }

        public static float EaseInOut(float k)
        {
            if (k == 0)
            {
                return 0;
            }

            if (k == 1)
            {
                return 1;
            }

            if ((k *= 2) < 1)
            {
                return 0.5f * (float) Math.Pow(2, 10 * (k - 1));
            }

            return 0.5f * (-(float) Math.Pow(2, -10 * (k - 1)) + 2);
        }
    }
}
