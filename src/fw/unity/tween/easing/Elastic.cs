using System;

namespace com.nordevo.fw.unity.tween.easing
{
    public class Elastic
    {
        private const float DEFAULT_AMPLITUDE = 0.1f;
        private const float DEFAULT_PERIOD = 0.4f;

        public Elastic()
        {}

        public static float EaseOut(float k)
        {
            return EaseOut(k, DEFAULT_AMPLITUDE, DEFAULT_PERIOD);
        }

        /// <summary>
        /// An ease out with the given amplitude and period (the period is in units of the 0 to 1
        /// progress, so 0.5 gives two oscillations).
        /// </summary>
        public static EasingFunction EaseOutWith(float amplitude, float period)
        {
            return delegate(float k) { return EaseOut(k, amplitude, period); };
        }

        private static float EaseOut(float k, float a, float p)
        {
            if (k == 0)
            {
                return 0;
            }
            if (k == 1)
            {
                return 1;
            }
            float s;
            // An amplitude below 1 cannot reach the target with a sine of that size, so it is
            // raised to 1 and the phase starts at a quarter period.
            if (a < 1)
            {
                a = 1;
                s = p / 4;
            }
            else
            {
                s = p * (float) Math.Asin(1 / a) / (2 * (float) Math.PI);
            }
            return a * (float) Math.Pow(2, -10 * k) * (float) Math.Sin((k - s) * (2 * Math.PI) / p) + 1;
        }
    }
}
