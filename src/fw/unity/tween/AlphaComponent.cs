/*
 * Tweens a display object's alpha from its value at init to a stored end value. The Alpha setter
 * records the end and marks bit 8 with AddFlag. InitValues then reads the start from the target
 * and caches the difference, and each Apply writes start plus difference times percent. Instances
 * come from and return to a pool, so Destroy wipes every field before release.
 */
using com.nordevo.fw.unity.collections;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.tween
{
    public class AlphaComponent : TweenComponent
    {
        private float startAlpha;
        private float endAlpha;
        private float deltaAlpha;

        public AlphaComponent()
        {}

        public override void InitValues(DisplayObject target, EasingFunction ease)
        {
            base.InitValues(target, ease);
            startAlpha = target.Alpha;
            deltaAlpha = endAlpha - startAlpha;
        }

        public override void Apply(float percent)
        {
            if (Has(8))
            {
                target.Alpha = startAlpha + deltaAlpha * percent;
            }
        }

        public override TweenComponent Clone(UnityEngine.Vector2 percent)
        {
            // The copy gets the same end alpha, and percent is not used here.
            AlphaComponent alphaComponent = Pool<AlphaComponent>.GetInstance().Create();
            alphaComponent.Alpha = Alpha;
            return alphaComponent;
        }

        public override void Destroy()
        {
            flags = 0;
            startAlpha = deltaAlpha = endAlpha = 0;
            base.Destroy();
            if (pooled)
            {
                Pools.TweenComponenent_AlphaComponent.Release(this);
            }
        }

        public float Alpha
        {
            get { return endAlpha; }
            set
            {
                endAlpha = value;
                AddFlag(8);
            }
        }
    }
}
