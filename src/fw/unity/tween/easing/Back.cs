namespace com.nordevo.fw.unity.tween.easing
{
    public class Back
    {
        // Penner's default overshoot, about 10% past the target.
        private const float DEFAULT_OVERSHOOT = 1.70158f;

        public Back()
        {}

        public static float EaseIn(float k)
        {
            return EaseIn(k, DEFAULT_OVERSHOOT);
        }

        public static float EaseOut(float k)
        {
            return EaseOut(k, DEFAULT_OVERSHOOT);
        }

        public static float EaseInOut(float k)
        {
            // The overshoot is scaled so each half overshoots as much as the in and out curves.
            float s = DEFAULT_OVERSHOOT * 1.525f;
            if ((k *= 2) < 1)
            {
                return 0.5f * (k * k * ((s + 1) * k - s));
            }
            return 0.5f * ((k -= 2) * k * ((s + 1) * k + s) + 2);
        }

        /// <summary>
        /// An ease out that overshoots by the given amount instead of the default one.
        /// </summary>
        public static EasingFunction EaseOutWith(float overshoot)
        {
            return delegate(float k) { return EaseOut(k, overshoot); };
        }

        private static float EaseIn(float k, float s)
        {
            return k * k * ((s + 1) * k - s);
        }

        private static float EaseOut(float k, float s)
        {
            return --k * k * ((s + 1) * k + s) + 1;
        }
    }
}
