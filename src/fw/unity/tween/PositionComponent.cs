/*
 * Tweens a display object's X and Y toward absolute end coordinates, each axis on its own. Setting
 * X or Y stores the end value and marks bit 1 or 2. InitValues reads the current position as the
 * start and caches the start-to-end deltas, and Apply writes only the axes whose bits are set. The
 * position fields are protected because a subclass reuses them.
 */
using com.nordevo.fw.unity.collections;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.tween
{
    public class PositionComponent : TweenComponent
    {
        protected float startX;
        protected float startY;

        protected float endX;
        protected float endY;

        protected float deltaX;
        protected float deltaY;

        public PositionComponent()
        {}

        public override void InitValues(DisplayObject target, EasingFunction ease)
        {
            base.InitValues(target, ease);
            startX = target.X;
            startY = target.Y;

            deltaX = endX - startX;
            deltaY = endY - startY;
        }

        public override void Apply(float percent)
        {
            if (Has(1))
            {
                // Example: start X 10, end 50 and percent 0.25 give 10 + 40 * 0.25 = 20.
                target.XFloat = startX + deltaX * percent;
            }
            if (Has(2))
            {
                target.YFloat = startY + deltaY * percent;
            }
        }

        public override TweenComponent Clone(UnityEngine.Vector2 percent)
        {
            // The copy's end values are scaled per axis, so X 200 with percent.x 0.5 becomes 100;
            // an axis that was never set stays unset.
            PositionComponent positionComponent = Pool<PositionComponent>.GetInstance().Create();

            if (Has(1))
            {
                positionComponent.X = X * percent.x;
            }

            if (Has(2))
            {
                positionComponent.Y = Y * percent.y;
            }

            return positionComponent;
        }

        public override void Destroy()
        {
            // Only flags and end values are reset here; InitValues recomputes start and delta.
            flags = 0;
            endX = 0;
            endY = 0;
            base.Destroy();
            if (pooled)
            {
                Pools.TweenComponenent_PositionComponent.Release(this);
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
