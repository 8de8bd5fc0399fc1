/*
 * Pooled tweens animate display objects once per frame. Init registers an enter-frame listener,
 * and each tick walks a doubly linked frame list from head. For each tween it eases progress from
 * 0 to 1, applies its TweenParams, and unlinks tweens that are past endTime or marked dead. A
 * second chain through rnext links each target's tweens, newest first, from the running
 * dictionary, so KillTweensOf can reach them. Completions are gathered during the walk and run
 * after it, so callbacks that start or kill tweens never run while the list is being relinked.
 * Init must run first, because running is created there.
 */
using System.Collections.Generic;

namespace com.nordevo.fw.unity.tween
{
    public class Tween : collections.PooledObject
    {
        public Tween()
        {

        }

        /// <summary>
        /// Holds each target's most recently attached tween, which is the head of that target's
        /// rnext chain.
        /// </summary>
        private static Dictionary<view.display.DisplayObject, Tween> running;
        /// <summary>
        /// Incremented by every Setup and decremented by every Destroy that has not already been
        /// cleared.
        /// </summary>
        public static int TweenCount = 0;

        private TweenParams tweenParams;
        private view.display.DisplayObject target;
        private view.display.DisplayObject lastTarget;
        private bool autoStart;
        private float duration;
        private float startTime;
        private float endTime;
        private bool started;
        private bool configured;
        private bool inited;
        private bool isDead;

        private Tween prev;
        private Tween next;
        /// <summary>
        /// Points to the next older tween of the same target.
        /// </summary>
        private Tween rnext;

        /// <summary>
        /// Holds tweens created by Chain with autoStart off. When this tween ends, the list is
        /// handed to its CompleteData.
        /// </summary>
        private List<Tween> chain;
        private bool overwrite;

        static private Tween head = null;
        /// <summary>
        /// The completions of the pass being run, and the index of the one running.
        /// </summary>
        private static List<CompleteData> completing;
        private static int completingIndex;

        private Tween(view.display.DisplayObject target) : this(target, true)
        { }

        private Tween(view.display.DisplayObject target, bool autoStart)
        {
            Setup(target, autoStart);
        }

        private static void onTick(notif.Notif n)
        {
            if (head != null) updateTweens();
        }

        private static void updateTweens()
        {

            List<CompleteData> completeList = new List<CompleteData>();
            float time = UnityEngine.Time.time;
            // update tweens list
            Tween tween = head;
            bool end = false;
            while (tween != null)
            {

                if (tween.isDead)
                {
                    end = true;
                }
                else
                {

                    // At or past endTime, progress is forced to exactly 1, so the final values are
                    // applied. This also avoids dividing by a zero duration. Example: startTime
                    // 2.0, duration 0.5 and time 2.2 give inc 0.4; at time 2.5 or later, inc is 1.
                    end = (time >= tween.endTime);
                    float inc = end ? 1 : (time - tween.startTime) / tween.duration;
                    // Delay tweens have no params, so they only wait out their time.
                    if (tween.tweenParams != null)
                    {

                        float easedInc = tween.tweenParams.ease(inc);
                        tween.tweenParams.apply(easedInc);

                        if (tween.tweenParams.onStart != null)
                        {
                            // onStart fires once, after the first values are applied in the same
                            // tick, and is then cleared.
                            tween.tweenParams.onStart.Execute();
                            tween.tweenParams.onStart = null;
                        }

                        if (tween.tweenParams.onUpdate != null)
                        {
                            tween.tweenParams.onUpdate.Execute();
                        }
                    }
                }

                if (end)
                {

                    // Only tweens that were started produce completion data. The last argument,
                    // endTime minus now, is zero or negative for a tween that ran out, for example
                    // 2.5 - 2.52 = -0.02.
                    if (tween.started)
                    {
                        view.display.DisplayObject target = tween.target;
                        ITweenCommand cmd = tween.tweenParams != null ? tween.tweenParams.onComplete : null;
                        CompleteData c = new CompleteData(target, cmd, tween.chain, tween.endTime - time);
                        // The chain moves to the CompleteData, so the Destroy below does not
                        // destroy the chained tweens.
                        tween.chain = null;
                        // Inserting at the front makes completions run in the reverse order of the
                        // walk.
                        completeList.Insert(0, c);
                    }
                    tween.isDead = true;
                    // detach reads target, so it must come before Destroy, which clears target.
                    tween.detach();
                    tween.Destroy();

                    // remove tween
                    Tween old = tween;
                    Tween prev = tween.prev;
                    // next is read before the links are cleared. A null prev means the removed
                    // tween was head.
                    tween = old.next;
                    if (prev != null)
                    {
                        prev.next = tween;
                        if (tween != null) tween.prev = prev;
                    }
                    else
                    {
                        head = tween;
                        if (tween != null) tween.prev = null;
                    }
                    old.prev = old.next = null;
                }
                else tween = tween.next;
            }

            // do complete callbacks if any
            int count = completeList.Count;
            // Published in static fields, so KillTweensOf called from a callback can reach the
            // completions that have not run yet.
            completing = completeList;
            for (completingIndex = 0; completingIndex < count; completingIndex++)
            {
                completeList[completingIndex].Execute();
            }
            completing = null;
        }

        public static void Init()
        {
            running = new Dictionary<view.display.DisplayObject, Tween>();
            view.display.Scene.DefaultScene.Framer.AddEnterFrameListener(onTick);
        }

        public static void KillAllTweens()
        {
            // The keys are copied first, because KillTweensOf removes entries from running while
            // it works.
            List<view.display.DisplayObject> allTweens = new List<view.display.DisplayObject>();
            foreach (var keyVal in running)
            {
                allTweens.Add(keyVal.Key);
            }
            int count = allTweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tween.KillTweensOf(allTweens[i]);
            }
            // Dropping head discards the frame list, including the tweens just marked dead.
            head = null;
        }

        /// <summary>
        /// Killed tweens stay in the frame list marked dead; the next tick unlinks them. Null
        /// targets are ignored; for an untracked one only the completions still to run are killed.
        /// </summary>
        public static void KillTweensOf(view.display.DisplayObject target)
        {
            if (target == null) return;
            // The target's tweens that ended in this pass but whose completions are still to run
            // are killed as well.
            if (completing != null)
            {
                for (int i = completingIndex + 1; i < completing.Count; i++) completing[i].Kill(target);
            }
            // Only started tweens are in running. Chained tweens that are still waiting are not
            // reached here.
            if (!running.ContainsKey(target)) return;

            Tween tween = running[target];
            while (tween != null)
            {
                // Killed tweens are marked and destroyed, and their rnext links are cleared while
                // walking.
                tween.isDead = true;
                tween.Destroy();
                if (tween.rnext != null)
                {
                    Tween t = tween;
                    tween = tween.rnext;
                    t.rnext = null;
                }
                else tween = null;
            }
            running.Remove(target);
        }

        public static Tween Create(view.display.DisplayObject target)
        {
            return Create(target, true);
        }

        public static Tween Create(view.display.DisplayObject target, bool autoStart)
        {
            return new Tween(target, autoStart);
        }

        private Tween add(float duration, TweenParams tweenParams, bool overwrite)
        {
            // A dead tween has had its target cleared by Destroy, so a fresh tween is made on
            // lastTarget instead.
            if (isDead) return Tween.Create(lastTarget, true).add(duration, tweenParams, overwrite);
            // A configured tween passes further calls to a new chained tween. For example,
            // Create(obj).To(1, a).To(2, b) starts the first tween, returns the second, and the
            // second waits.
            if (configured) return Chain().add(duration, tweenParams, overwrite);
            this.duration = duration;
            this.tweenParams = tweenParams;
            this.overwrite = overwrite;
            configured = true;
            // Only tweens created with autoStart start here. Chained ones wait for an explicit
            // start.
            if (autoStart) start(0);
            return this;
        }

        internal void start(float timeOffset)
        {
            // Calling this again has no effect, and init runs only once. A positive timeOffset
            // delays both start and end.
            if (started) return;
            if (!inited) init();
            startTime = UnityEngine.Time.time + timeOffset;
            endTime = startTime + duration;
            started = true;
            attach();
        }

        private void init()
        {
            // Starting values are read from the target when the tween first starts, not when it is
            // configured.
            if (tweenParams != null) tweenParams.initValues(target);
            inited = true;
        }

        private void attach()
        {
            Tween t = null;
            // With overwrite, every earlier tween of the target is killed, so the new tween goes
            // in at the head. Otherwise it goes right after the target's newest tween and becomes
            // the new head of the rnext chain.
            if (overwrite) Tween.KillTweensOf(target);
            else if (running.ContainsKey(target)) t = running[target];
            if (t != null)
            {
                prev = t;
                next = t.next;
                if (next != null) next.prev = this;
                t.next = this;
                rnext = t;
            }
            else
            {
                if (head != null) head.prev = this;
                next = head;
                head = this;
            }
            running[target] = this;
        }

        private void detach()
        {
            // Only started tweens were attached. The newest is replaced in running by its rnext,
            // or removed when it has none; an older tween is spliced out of the rnext chain.
            if (target != null && started)
            {
                Tween t = Tween.running[target];
                if (t == this)
                {
                    if (rnext != null) Tween.running[target] = rnext;
                    else Tween.running.Remove(target);

                }
                else if (t != null)
                {
                    Tween o = t;
                    t = t.rnext;
                    while (t != null)
                    {
                        if (t == this)
                        {
                            o.rnext = rnext;
                            break;
                        }
                        o = t;
                        t = t.rnext;
                    }
                }
                rnext = null;
            }
        }

        /// <summary>
        /// Reads parameters[0] as the target and parameters[1] as the autoStart flag, and clears
        /// the state and links.
        /// </summary>
        public override void Setup(params object[] parameters)
        {
            Tween.TweenCount++;
            target = (view.display.DisplayObject)parameters[0];
            lastTarget = target;
            autoStart = (bool)parameters[1];
            startTime = UnityEngine.Time.time;
            isDead = false;
            started = false;
            configured = false;
            inited = false;
            next = null;
            prev = null;
            rnext = null;
        }

        public Tween Chain()
        {
            return Chain(target);
        }

        /// <summary>
        /// The new tween is created with autoStart off, so it waits until it is started.
        /// </summary>
        public Tween Chain(view.display.DisplayObject target)
        {
            Tween t = Tween.Create(target, false);
            if (chain == null) chain = new List<Tween>();
            chain.Add(t);
            return t;
        }

        public Tween To(float duration, TweenParams tweenParams)
        {
            // To, Delay and Apply default to overwrite true, which kills the target's other tweens
            // when this tween starts, not when it is configured.
            return To(duration, tweenParams, true);
        }

        public Tween To(float duration, TweenParams tweenParams, bool overwrite)
        {
            return add(duration, tweenParams, overwrite);
        }

        public Tween Delay(float delay)
        {
            return Delay(delay, true);
        }

        public Tween Delay(float delay, bool overwrite)
        {
            return add(delay, null, overwrite);
        }

        public Tween Apply(TweenParams tweenParams)
        {
            return Apply(tweenParams, true);
        }

        public Tween Apply(TweenParams tweenParams, bool overwrite)
        {
            // With zero duration, the params are applied at full progress on the next tick.
            return add(0, tweenParams, overwrite);
        }

        public Tween Start()
        {
            start(0);
            return this;
        }

        override public void Destroy()
        {
            // The cleared check stops a second Destroy from decrementing TweenCount again.
            if (cleared) return;
            TweenCount--;
            if (tweenParams != null)
            {
                tweenParams.Destroy();
                tweenParams = null;
            }
            target = null;
            if (chain != null)
            {
                int i = chain.Count;
                // Chained tweens that have not run are destroyed along with this tween, from the
                // last one to the first.
                while (--i > -1)
                {
                    chain[i].Destroy();
                }
                chain = null;
            }
            base.Destroy();
        }
    }
}
