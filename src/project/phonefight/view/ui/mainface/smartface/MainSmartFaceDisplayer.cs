/*
 * Shows automatic smart faces over the main face at set intervals. Activate reads the intervals
 * from the game settings and starts a repeating system timer. Each tick is moved to the next
 * frame, and if the user has been idle long enough, no smart face is open and the current state is
 * listed as compatible, the next available smart face is taken from the DB. Showing it is a
 * handshake: the timer is paused, AUTO_SMARTFACE_READY is dispatched, and when the main face
 * answers with mainfaceUiReadyForSmartFace the smartface state is requested. When that UI reports
 * it has closed, AUTO_SMARTFACE_CLOSED is dispatched, the face is marked viewed and the timer
 * restarts at the normal interval.
 */
using System;
using System.Linq;
using System.Timers;

using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.control;

using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.mobis;
using com.nordevo.project.phonefight.view.ui.shop;
using com.nordevo.project.phonefight.view.ui.smartface;



namespace com.nordevo.project.phonefight.view.ui.mainface.smartface
{
    public class MainSmartFaceDisplayer : IDestroyable
    {
        public const string AUTO_SMARTFACE_CLOSED = "auto_smartface_closed";
        public const string AUTO_SMARTFACE_READY = "auto_smartface_ready";

        private System.Timers.Timer timer;

        private MainFaceUI mainfaceUI;

        private SmartFaceParam currentSmartFaceParam;

        private System.Timers.ElapsedEventHandler timerHandler;

        private double freq;     //in milliseconds
        private double touchCancelDuration;   //in secondes
        private double retryFreq; //in milliseconds

        public MainSmartFaceDisplayer(MainFaceUI mf)
        {
            mainfaceUI = mf;
            timerHandler = new ElapsedEventHandler(onTimer);
        }

        private DbManager DB
        {
            get { return MainScene.Scene.DbManager; }
        }

        private MobiState mobistate
        {
            get { return MainScene.Scene.MobiManager.MobiState; }
        }
        private StatesManager statesManager
        {
            get { return MainScene.Scene.StatesManager; }
        }
        private MouseManager mouseManager
        {
            get { return MainScene.Scene.MouseManager; }
        }

        private SmartFaceUI ui
        {
            get { return MainScene.Scene.StatesManager.GetUI("uiSmartFace") as SmartFaceUI; }
        }

        public void Activate()
        {
            // Settings given in seconds become milliseconds for the timer, so 30 gives 30000;
            // touchCancelDuration stays in seconds because it is compared with TotalSeconds.
            freq = DB.GetAutoSmartFaceFreq() * 1000;
            touchCancelDuration = DB.GameSettings.GetInt("AutoSmartFaceTouchCancelDuration");
            retryFreq = DB.GameSettings.GetInt("AutoSmartFaceRetryFreq") * 1000;
            // Resume, Pause, HoldOnAndRetry and the close handler all use this timer, so Activate
            // must run first.
            timer = new System.Timers.Timer(freq);
			//Hook up the Elapsed event for the timer. 
            timer.AutoReset = true;
			timer.Elapsed += timerHandler;
			timer.Start();
        }

        public void Resume()
        {
            timer.Start();
        }

        public void Pause()
        {
            timer.Stop();
            // Resetting the interval to freq means the next Resume waits a full period, even if
            // the shorter retry interval was in use.
            timer.Interval = freq;
        }

        public void Close()
        {
            if (ui.HasSmartFace)
            {
                ui.CloseSmartFaceWithoutExitActions();
            }
        }

        private void onTimer(System.Object source, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the check is handed
            // to the frame loop instead of running here.
            MainScene.Scene.Framer.DeferCallForNextFrame(onTimerDefered);
        }

        private void onTimerDefered(Notif n)
        {
            checkNextSmartFace();
        }

        private void checkNextSmartFace()
        {
            // A touch within the last touchCancelDuration seconds reschedules the check after
            // retryFreq; with 10 s and only 4 s of idle time, it retries. If the user is idle but
            // a smart face is already open or the state is not listed, the repeating timer keeps
            // its current interval.
            if (mouseManager.Idle.TotalSeconds > touchCancelDuration)
            {
                if (ui != null && ui.HasSmartFace == false && States.SMARTFACE_COMPATIBLE_STATES_LIST.Contains(statesManager.CurrentState))
                {
                    showNextSmartFace();
                }
            }
            else
            {
                timer.Stop();
                timer.Interval = retryFreq;
                timer.Start();
            }
        }

        private void showNextSmartFace()
        {
            DebugUtils.Channel("sfAlex").LogError("MainSmartFaaceDisplayer > showNextSmartFace");
            currentSmartFaceParam = DB.GetNextAvailableSmartFace();

            showSmartFace();
        }

        /// <summary>
        /// True only means a high-priority param was found; showSmartFace may still skip it while
        /// statesManager is running.
        /// </summary>
        public bool ShowNextHighPrioritySmartFace()
        {
            DebugUtils.Channel("sfAlex").LogError("MainSmartFaaceDisplayer > ShowNextHighPrioritySmartFace");
            SmartFaceParam sfp = DB.GetHighPrioritySmartface();
            if (sfp == null)
                return false;

            currentSmartFaceParam = sfp;
            showSmartFace();
            return true;
        }

        private void showSmartFace()
        {
            if (currentSmartFaceParam != null)
            {
                DebugUtils.Channel("sfAlex").LogError("MainSmartFaaceDisplayer > showSmartFace");
                if (!statesManager.IsRunning)
                {
                    // The timer stays stopped during the handshake until onSmartFaceClosed or
                    // HoldOnAndRetry starts it again.
                    this.Pause();
                    mainfaceUI.AddNotifListener("mainfaceUiReadyForSmartFace", onMainFaceReadyForSmartFace);
					mainfaceUI.DispatchNotif(new Notif(AUTO_SMARTFACE_READY, true));
                }
                else
                {
                    DebugUtils.Channel("sfAlex").LogError("MainSmartFaaceDisplayer > showSmartFace NULL");
                }
            }
        }

        public void HoldOnAndRetry()
        {
            DebugUtils.Channel("debugAlex").LogError("MainSmartFaaceDisplayer > HoldOnAndRetry");
            timer.Start();
        }

        private void onMainFaceReadyForSmartFace(Notif n)
        {
            // The listener is removed first so that each ready answer sets the smartface state
            // only once.
            mainfaceUI.RemoveNotifListener("mainfaceUiReadyForSmartFace", onMainFaceReadyForSmartFace);
            ui.AddNotifListener("shared_smartface_closed", onSmartFaceClosed);
			mainfaceUI.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "smartface", currentSmartFaceParam));
        }

        private void onSmartFaceClosed(Notif n)
        {
            if (this.ui != null)
                this.ui.RemoveNotifListener("shared_smartface_closed", onSmartFaceClosed);
            mainfaceUI.DispatchNotif(new Notif(AUTO_SMARTFACE_CLOSED, true));
            // Marks the shown param as viewed, then restarts at the normal interval in case the
            // retry interval had been set.
            DB.SetSmartFaceAsViewed(currentSmartFaceParam);

            timer.Interval = freq;
            

            timer.Start();
        }

        public void Destroy()
        {
            if (this.ui != null)
                this.ui.RemoveNotifListener("shared_smartface_closed", onSmartFaceClosed);

            if(mainfaceUI != null)
                mainfaceUI.RemoveNotifListener("mainfaceUiReadyForSmartFace", onMainFaceReadyForSmartFace);

            if (timer != null)
            {
                this.timer.Elapsed -= this.timerHandler;
                this.timer.Stop();
                this.timer.Dispose();
            }
            // Cancels a tick already handed to the frame loop so it cannot run after destruction.
            MainScene.Scene.Framer.CancelDeferedCall(onTimerDefered);
        }
    }
}
