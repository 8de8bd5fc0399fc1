/*
 * Moves a display object by an offset rather than to a fixed point. X and Y, set through the
 * inherited setters, hold offsets until InitValues turns them into absolute ends by adding the
 * current position. After that the inherited Apply interpolates as usual.
 */
using com.nordevo.fw.unity.collections;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.tween
{
    public class RelativePositionComponent : PositionComponent
    {
        public RelativePositionComponent()
        {
        }

        public override void InitValues(DisplayObject target, EasingFunction ease)
        {
            base.InitValues(target, ease);
            startX = target.X;
            startY = target.Y;

            // Example: current X 30 and offset 100 give end 130 and delta 100.
            endX = startX + endX;
            endY = startY + endY;

            deltaX = endX - startX;
            deltaY = endY - startY;
        }

        public override TweenComponent Clone(UnityEngine.Vector2 percent)
        {
            // The offsets are copied unscaled, and percent is not used.
            RelativePositionComponent relativePositionComponent = Pool<RelativePositionComponent>.GetInstance().Create();
            if (Has(1))
            {
                relativePositionComponent.X = X;
            }

            if (Has(2))
            {
                relativePositionComponent.Y = Y;
            }
            return relativePositionComponent;
        }

        public override void Destroy()
        {
            flags = 0;
            startX = deltaX = endX = 0;
            startY = deltaY = endY = 0;
            target = null;
            ease = null;
            base.Destroy();
            if (pooled)
            {
                Pools.TweenComponenent_RelativePositionComponent.Release(this);
            }
        }
    }
}
