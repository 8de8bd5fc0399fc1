/*
 * Tweens a display object's rotation from its value at init to a stored end value. The Rotation
 * setter records the end and marks bit 4. InitValues reads the start from the target and caches
 * the difference. Apply writes start plus difference times percent, but only once the setter has
 * run. The instance is pooled, so Destroy clears every field before release.
 */
using com.nordevo.fw.unity.collections;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.tween
{
    public class RotationComponent : TweenComponent
    {
        private float startRotation;
        private float endRotation;
        private float deltaRotation;

        public RotationComponent()
        {}

        public override void InitValues(DisplayObject target, EasingFunction ease)
        {
            base.InitValues(target, ease);
            startRotation = target.Rotation;
            deltaRotation = endRotation - startRotation;
        }

        public override void Apply(float percent)
        {
            if (Has(4))
            {
                // Example: start 30, end 90 and percent 0.5 give 30 + 60 * 0.5 = 60.
                target.Rotation = startRotation + deltaRotation * percent;
            }
        }

        public override TweenComponent Clone(UnityEngine.Vector2 percent)
        {
            RotationComponent rotationComponent = Pool<RotationComponent>.GetInstance().Create();
            rotationComponent.Rotation = Rotation;
            return rotationComponent;
        }

        public override void Destroy()
        {
            flags = 0;
            startRotation = deltaRotation = endRotation = 0;
            base.Destroy();
            if (pooled)
            {
                Pools.TweenComponenent_RotationComponent.Release(this);
            }
        }

        public float Rotation
        {
            get { return endRotation; }
            set
            {
                endRotation = value;
                AddFlag(4);
            }
        }
    }
}
