/*
 * Base for one animated property of a tween. InitValues binds the target and easing before Apply
 * is given a progress value. Clone returns null here, and the subclasses override it. The Pooled,
 * Released and Cleared flags and the debug ID are bookkeeping for pool use. Destroy drops target
 * and easing and marks the component cleared, and subclasses call it before releasing themselves.
 */
using com.nordevo.fw.unity.collections;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.tween
{
    public class TweenComponent : Flagable, IObjectPool, IDestroyable
    {
        protected DisplayObject target;
        protected EasingFunction ease;
		
		protected bool pooled;
        protected bool released;
        protected bool cleared;

        protected string poolDebugID;

        public TweenComponent()
        {
        }

        public virtual void InitValues(DisplayObject target, EasingFunction ease)
        {
            this.target = target;
            this.ease = ease;
        }

        public virtual void Apply(float percent)
        {}

        public virtual TweenComponent Clone(UnityEngine.Vector2 percent)
        {
            return null;
        }

        public virtual void Setup(params object[] objects)
        {}

        public bool Pooled
		{
			get { return pooled; }
			set { this.pooled = value; }
		}

		public bool Released
		{
			get { return released; }
			set { this.released = value; }
		}

        public bool Cleared
		{
			get { return cleared; }
			set { this.cleared = value; }
		}

        public string PoolDebugID
		{
			get { return poolDebugID; }
			set { this.poolDebugID = value; }
		}

        public virtual void Destroy()
        {
            target = null;
            ease = null;
            cleared = true;
        }
    }
}
