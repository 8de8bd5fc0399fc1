/*
 * Turns Unity's variable frame time into ENTER_FRAME notifications at a fixed rate, and runs
 * handlers queued for the next tick. Update adds deltaTime to an accumulator. For each whole
 * frameTime step it dispatches ENTER_FRAME to listeners and then drains the deferred queue.
 * DeferCallForNextFrame, CancelDeferedCall and the drain loop share that queue under a lock. Each
 * drain captures a count first, so handlers added while it runs wait for the next tick.
 */
namespace com.nordevo.fw.unity.model
{

    using System;
    using System.Collections.Generic;
    using notif;

    /**
     *
     * Facade Actor
     * Manages the EnterFrame notifications.
     * Also it allows for some calls to be sent to the next frame
     *
     */
    public class EnterFrameManager : AbstractModel
    {
        /// <summary>
        /// Actor ID passed to the base class for every instance.
        /// </summary>
        public static String EnterFrameManagerActorID = "EnterFrameManager";

        /// <summary>
        /// A rate of zero makes frameTime infinite, so the Update loop never dispatches.
        /// </summary>
        private Int32 frameRate;
        private Single frameTime;
        private Single accumulator;
        /// <summary>
        /// True on every player except iPhone and Android.
        /// </summary>
        private Boolean isDevEnv;

        /// <summary>
        /// FIFO queue of one-shot handlers. Each entry runs once, then is removed.
        /// </summary>
        private List<NotifHandler> deferedHandlers = new List<NotifHandler>();
        /// <summary>
        /// How many handlers of the batch being drained are still to run. CancelDeferedCall lowers
        /// it when it removes one of them.
        /// </summary>
        private Int32 deferedHandlersCount;

        public EnterFrameManager(String sceneID, Int32 frameRate)
            : base(EnterFrameManagerActorID, sceneID)
        {
            this.FrameRate = frameRate;
            UnityEngine.RuntimePlatform platform = UnityEngine.Application.platform;
            this.isDevEnv = platform != UnityEngine.RuntimePlatform.IPhonePlayer
            && platform != UnityEngine.RuntimePlatform.Android;
        }

        private void callDeferedHandlers()
        {
            if (deferedHandlers.Count < 1) return;
            // Store length in case during the call is there are 
            // new defered calls to handlers
            deferedHandlersCount = deferedHandlers.Count;
            // One notif, targeted at this manager, is shared by every handler in the batch.
            Notif n = new Notif(Notif.ENTER_FRAME);
            n.Target = n.CurrentTarget = this;
            while (deferedHandlersCount > 0)
            {
                NotifHandler h;
                lock (deferedHandlers)
                {
                    // A handler may cancel later entries, which can leave the list empty while the
                    // count is still above zero.
                    if (deferedHandlers.Count == 0)
                    {
                        deferedHandlersCount = 0;
                        return;
                    }
                    // The entry is removed under the lock and invoked after the lock is released.
                    // If a handler defers itself again, it lands behind the batch and runs next
                    // tick.
                    h = deferedHandlers[0];
                    deferedHandlers.RemoveAt(0);
                    deferedHandlersCount--;
                }

                if (h is NotifHandler)
                {
                    h(n);
                }
            }
        }

        /*
         *
         * Dispatches the ENTER_FRAME notif.
         * 
         * 
         */
        public void Update()
        {
            accumulator += UnityEngine.Time.deltaTime;
            // Example at 30 fps (frameTime ≈ 0.0333): a deltaTime of 0.08 gives two ticks and
            // carries ≈ 0.0133 into the next Update.
            while (accumulator > this.frameTime)
            {
                accumulator -= this.frameTime;
                this.DispatchNotif(new Notif(Notif.ENTER_FRAME));
                // Deferred handlers run after each tick's dispatch. Several ticks in one Update
                // can therefore drain several batches.
                callDeferedHandlers();
            }
        }

        /**
        * Facade method
        * 
        * Registers a listener for the ENTER_FRAME notification
        */
        public void AddEnterFrameListener(NotifHandler handler)
        {
            this.AddNotifListener(Notif.ENTER_FRAME, handler);
        }

        /**
        * Facade method
        * 
        * Unregisters a listener for the ENTER_FRAME notification
        */
        public void RemoveEnterFrameListener(NotifHandler handler)
        {
            this.RemoveNotifListener(Notif.ENTER_FRAME, handler);
        }

        public void DeferCallForNextFrame(NotifHandler handler)
        {
            if (!(handler is NotifHandler)) return;
            lock(deferedHandlers)
            {
                // Delegates compare by target and method, so a handler that is already queued is
                // not added twice.
                if (deferedHandlers.Contains(handler)) return;
                deferedHandlers.Add(handler);
            }
        }

        public void CancelDeferedCall(NotifHandler handler)
        {
            if (!(handler is NotifHandler)) return;
            lock (deferedHandlers)
            {
                Int32 index = deferedHandlers.IndexOf(handler);
                if (index < 0) return;
                deferedHandlers.RemoveAt(index);
                // Only entries inside the current batch reduce the count. Entries appended during
                // the drain were never counted.
                if (index < deferedHandlersCount)
                {
                    deferedHandlersCount--;
                }
            }
        }

        public Int32 FrameRate
        {
            get { return this.frameRate; }
            set
            {
                this.frameRate = value;
                // Example: FrameRate 60 gives frameTime ≈ 0.0167 seconds.
                this.frameTime = 1.0f / (Single)this.frameRate;
            }
        }
    }

}
