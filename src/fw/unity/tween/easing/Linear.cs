/*
 * Identity easing: eased progress equals raw progress k.
 */
namespace com.nordevo.fw.unity.tween.easing
{
    public class Linear
    {
        public Linear()
        {}

        public static float EaseNone(float k)
        {
            return k;
        }
    }
}
