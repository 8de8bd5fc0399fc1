/*
 * Describes a reusable tween sequence as a doubly linked list of steps, apart from any target.
 * Each To, Delay or Apply fills the current step, or chains and fills a new one if the current
 * step is already filled, and returns the step it used. GetTween walks the list from the head,
 * turning each step into a call on a Tween built for the given target. It clones each step's
 * parameters, so the same model can be applied many times. Destroy on the last step frees
 * parameters back through every earlier step.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.fw.unity.tween
{
    public class TweenModel
    {
        protected TweenParams tweenParams;
        protected float duration;
        protected bool overwrite;
        protected bool configured;

        protected TweenModel prev;
        protected TweenModel next;
        protected TweenModel head;
        protected EasingFunction ease;

        private TweenModel()
        {}

        protected virtual TweenModel add(float duration, TweenParams tweenParams, bool overwrite)
        {
            // Example: Create().To(1, p).Delay(0.5f) fills the first step with To. Delay then
            // finds that step configured, chains a second step and stores 0.5 with null params
            // there.
            if (configured)
            {
                return Chain().add(duration, tweenParams, overwrite);
            }
            this.duration = duration;
            this.tweenParams = tweenParams;
            this.overwrite = overwrite;
            configured = true;
            return this;
        }

        private Tween combineModelToTween(Tween tween, TweenModel model, UnityEngine.Vector2 percent)
        {
            // Null params mark a delay step, a zero duration with params applies them at once, and
            // anything else tweens over the duration. A zero Delay is still a delay, because the
            // null check comes first.
            if (model.tweenParams == null)
            {
                return tween.Delay(model.duration, model.overwrite);
            }
            else if (model.duration == 0)
            {
                return tween.Apply(model.tweenParams.Clone(percent), model.overwrite);
            }
            return tween.To(model.duration, model.tweenParams.Clone(percent), model.overwrite);
        }

        public TweenModel Chain()
        {
            next = new TweenModel();
            next.prev = this;
            if (prev == null)
            {
                // Only the first step, which has no prev, becomes head; each later step inherits
                // it.
                head = this;
            }
            next.head = head;
            return next;
        }

        public TweenModel To(float duration, TweenParams tweenParams)
        {
            return To(duration, tweenParams, true);
        }

        public TweenModel To(float duration, TweenParams tweenParams, bool overwrite)
        {
            return add(duration, tweenParams, overwrite);
        }

        public TweenModel Delay(float delay)
        {
            return Delay(delay, true);
        }

        public TweenModel Delay(float delay, bool overwrite)
        {
            return add(delay, null, overwrite);
        }

        public TweenModel Apply(TweenParams tweenParams)
        {
            return Apply(tweenParams, true);
        }

        public TweenModel Apply(TweenParams tweenParams, bool overwrite)
        {
            return add(0, tweenParams, overwrite);
        }

        public static TweenModel Create()
        {
            return new TweenModel();
        }

        public Tween GetTween(DisplayObject target)
        {
            return GetTween(target, new UnityEngine.Vector2(1, 1));
        }

        public Tween GetTween(DisplayObject target, UnityEngine.Vector2 percent)
        {
            Tween start = Tween.Create(target, false);
            Tween tween = start;
            // A single unchained model has a null head, so the walk starts from this.
            for (TweenModel model = head != null ? head : this; model != null; model = model.next)
            {
                tween = combineModelToTween(tween, model, percent);
            }
            return start;
        }

        public void Destroy()
        {
            if (tweenParams != null)
            {
				tweenParams.Destroy();
                tweenParams = null;
            }
            if (prev != null)
            {
                prev.Destroy();
                prev = null;
            }
        }
    }
}
