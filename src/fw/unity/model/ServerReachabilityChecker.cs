/*
 * Polls a URI to tell whether the server answers, and dispatches CHANGE when the answer flips.
 * Polling starts only from SetUnreachable: a high-priority coroutine fetches the URI. An
 * unreachable result sleeps retryDelayMS on a BackgroundWorker and then defers the next test to a
 * frame, until a reachable result stops polling. isChecking gates each step, so after stop any
 * pending retry does nothing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using UnityEngine;
using com.nordevo.fw.unity.coroutine;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.model
{
    public class ServerReachabilityChecker : AbstractModel
    {
        public const String ServerCheckerActorID = "ServerChecker";

        private bool isChecking;
        /// <summary>
        /// Starts true, so the first unreachable result, or SetUnreachable, counts as a change.
        /// </summary>
        private bool wasReachableAtTheLastCheck = true;
        private BackgroundWorker bgTimer;
        private int retryDelayMS;
        private float timeoutSec;
        private String uri;
        private String coroutineId;

        /// <summary>
        /// Delays are given in seconds and kept in milliseconds for the sleep; for example, 2.5
        /// becomes 2500.
        /// </summary>
        public ServerReachabilityChecker(String sceneID, String uri, double retryDelaySeconds, double timeoutSeconds) : base(ServerCheckerActorID, sceneID)
        {
            init(uri, retryDelaySeconds, timeoutSeconds);
        }

        /// <summary>
        /// Without a timeout argument, 5 seconds is used.
        /// </summary>
        public ServerReachabilityChecker(String sceneID, String uri, double retryDelaySeconds) : base(ServerCheckerActorID, sceneID)
        {
            init(uri, retryDelaySeconds, 5);
        }

        /// <summary>
        /// Defaults to a 5 s retry delay and a 10 s timeout.
        /// </summary>
        public ServerReachabilityChecker(String sceneID, String uri) : base(ServerCheckerActorID, sceneID)
        {
            init(uri, 5, 10);
        }

        private void init(String uri, double retryDelaySeconds, double timeoutSeconds)
        {
            retryDelayMS = Convert.ToInt32(retryDelaySeconds * 1000);
            timeoutSec = (float)timeoutSeconds;
            this.bgTimer = new BackgroundWorker();
            bgTimer.WorkerSupportsCancellation = true;
            bgTimer.DoWork += new DoWorkEventHandler(bgTimerStart);
            bgTimer.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgTimerComplete);
            this.uri = uri;
        }

        public String __________________________uri
        {
            set { this.uri = value; }
        }

        /// <summary>
        /// State is updated before CHANGE is dispatched, so listeners reading
        /// WasReachableAtTheLastCheck see the new value. A reachable result ends polling; an
        /// unreachable one schedules a retry.
        /// </summary>
        private void onResult(bool reachable)
        {
            Scene.CoroutinerFactory.UnstackCoroutine(coroutineId, CoroutinerChannel.ReachabilityChecker);

            bool needDispatch = true;

            if (reachable == wasReachableAtTheLastCheck)
            {
                needDispatch = false;
            }
            wasReachableAtTheLastCheck = reachable;
            DebugFW.LOG("REACHABLE = " + wasReachableAtTheLastCheck + " // Dispatch = " + needDispatch);

            if (wasReachableAtTheLastCheck)
            {
                stop();
            }
            else
            {
                endOfTest();
            }
            if (needDispatch)
            {
                DispatchNotif(new Notif(Notif.CHANGE));
            }
        }

        private void bgTimerStart(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            int arg = (int)e.Argument;

            e.Result = delay(worker, arg);

            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The next test is put back on the frame loop through the Framer rather than run from the
        /// worker's completion callback.
        /// </summary>
        private void bgTimerComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            Scene.Framer.DeferCallForNextFrame(startTest);
        }

        /// <summary>
        /// Reachable means the request finished without error within timeoutSec, counted in frame
        /// time, and returned non-empty text. For example, with timeoutSec 10 at about 60 frames
        /// per second, about 600 frames pass before the check fails.
        /// </summary>
        private IEnumerator load()
        {
            float timeCur = 0;
            WWW www = new WWW(uri);
            while (!www.isDone && timeCur <= timeoutSec)
            {
                timeCur += Time.deltaTime;
                yield return null;
            }

            bool res = true;
            if (www.error != null || timeCur > timeoutSec)
            {
                res = false;
            }
            else
            {
                res = www.text.Length > 0;
            }


            onResult(res);
        }

        private bool delay(BackgroundWorker bw, int arg)
        {
            Thread.Sleep(arg);

            return true;
        }
        private void endOfTest()
        {
            if (!isChecking)
            {
                return;
            }
            bgTimer.RunWorkerAsync(retryDelayMS);
        }

        /// <summary>
        /// Does nothing once polling has stopped. Other deferred startTest calls are cancelled, so
        /// duplicates queued on the Framer do not start extra tests.
        /// </summary>
        private void startTest(Notif n)
        {
            if (!isChecking)
            {
                return;
            }
            Scene.Framer.CancelDeferedCall(startTest);

            coroutineId = Scene.CoroutinerFactory.StackCoroutine(new RoutinePrio(load(), Priority.HIGH), CoroutinerChannel.ReachabilityChecker);
        }

        private void start()
        {
            if (isChecking)
            {
                return;
            }

            isChecking = true;
            startTest(null);
        }

        /// <summary>
        /// Unstacks the test coroutine, clears isChecking and asks the worker to cancel. The sleep
        /// itself is not interrupted, but the startTest it leads to returns at once.
        /// </summary>
        private void stop()
        {
            if (!isChecking)
            {
                return;
            }

            Scene.CoroutinerFactory.UnstackCoroutine(coroutineId, CoroutinerChannel.ReachabilityChecker);
            isChecking = false;
            bgTimer.CancelAsync();
        }

        public override void Destroy()
        {
            stop();

            base.Destroy();
        }

        public bool WasReachableAtTheLastCheck
        {
            get { return wasReachableAtTheLastCheck; }
        }

        /// <summary>
        /// Lets callers such as a failed server request mark the server down without waiting for a
        /// test. It dispatches CHANGE and starts polling, and does nothing if the server is already
        /// marked unreachable.
        /// </summary>
        public void SetUnreachable()
        {
            if (!wasReachableAtTheLastCheck)
            {
                return;
            }

            wasReachableAtTheLastCheck = false;
            DispatchNotif(new Notif(Notif.CHANGE));

            start();
        }
    }
}
