/*
 * Tweens a display object's horizontal and vertical scale toward stored end values, each axis on
 * its own. Setting X or Y stores the end scale and marks bit 1 or 2. InitValues reads the target's
 * current ScaleX and ScaleY as the start and caches the deltas, and Apply writes only the marked
 * axes. Destroy resets every field before the instance goes back to its pool.
 */
using com.nordevo.fw.unity.collections;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.tween
{
    public class ScaleComponent : TweenComponent
    {
        private float startX;
        private float startY;

        private float endX;
        private float endY;

        private float deltaX;
        private float deltaY;

        public ScaleComponent()
        {}

        public override void InitValues(DisplayObject target, EasingFunction ease)
        {
            base.InitValues(target, ease);
            startX = target.ScaleX;
            startY = target.ScaleY;

            deltaX = endX - startX;
            deltaY = endY - startY;
        }

        public override void Apply(float percent)
        {
            if (Has(1))
            {
                // Example: start 1, end 3 and percent 0.5 give 1 + 2 * 0.5 = 2.
                target.ScaleX = startX + deltaX * percent;
            }

            if (Has(2))
            {
                target.ScaleY = startY + deltaY * percent;
            }
        }

        public override TweenComponent Clone(UnityEngine.Vector2 percent)
        {
            // End scales are multiplied per axis by percent, so end X 2 with percent.x 0.5 gives
            // 1; axes that were never set are not copied.
            ScaleComponent scaleComponent = Pool<ScaleComponent>.GetInstance().Create();
            if (Has(1))
            {
                scaleComponent.X = X * percent.x;
            }

            if (Has(2))
            {
                scaleComponent.Y = Y * percent.y;
            }
            return scaleComponent;
        }

        public override void Destroy()
        {
            flags = 0;
            startX = deltaX = endX = 0;
            startY = deltaY = endY = 0;
            base.Destroy();
            if (pooled)
            {
                Pools.TweenComponenent_ScaleComponent.Release(this);
            }
        }

        public float X
        {
            get { return endX; }
            set
            {
                endX = value;
                AddFlag(1);
            }
        }

        public float Y
        {
            get { return endY; }
            set
            {
                endY = value;
                AddFlag(2);
            }
        }
    }
}
