/*
 * Keeps the User model saved to a local file on a timer and flags when it must be sent to the
 * server. The timer thread only stops itself and defers to the next frame, where localSave writes
 * the user and restarts the timer, so ticks chain for the object's lifetime. Each save goes to a
 * fresh temporary file that then replaces the previous one; no history is kept. distantSave
 * dispatches an "updateUser" service call. The result handler stores and merges the server's user,
 * and the error handler re-arms the distant flag.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using com.nordevo.fw.unity.utils;
using static com.nordevo.fw.unity.model.ServerCallsManager;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.notif;
using System.Timers;
using Timer = System.Timers.Timer;

namespace com.nordevo.project.phonefight.model.db
{
    public class UserSaver : NotifDispatcher
    {
        private const string LOCAL_FILE_NAME = "user.mob";
        /// <summary>
        /// Empty JSON object given to a new User when no local file can be read.
        /// </summary>
        private const string _DEFAULT = "{}";

        /// <summary>
        /// Set by SetNeedsSave, initUser and a server result; cleared only after a successful
        /// write, so a failed save is retried on the next tick.
        /// </summary>
        private bool needsLocalSave;
        private Object _locker = new Object();
        /// <summary>
        /// -1 means not read yet; otherwise 0 or 1 mirrors the value stored in PPHelper.
        /// </summary>
        private int _iNeedsDistantSave = -1;

        private Timer timer= null;
        /// <summary>
        /// Held so that __________destroyTimer can remove the same delegate that startTimer added.
        /// </summary>
        private ElapsedEventHandler timerHandler = null;

        /// <summary>
        /// Starts the timer at once, which reads scene.DbManager.GameSettings, so the scene must be
        /// ready when this object is built.
        /// </summary>
        public UserSaver()
        {
            timerHandler = new ElapsedEventHandler(onTimer);
            startTimer();
        }

        private MainScene scene
        {
            get
            {
                return MainScene.Scene;
            }
        }

        // !!!! Save in Persistent DATA, caution iOS ONLY !!!!
        private string fqFileName
        {
            get
            {
                return scene.Config.GetVar("SettingsAppResourcesPath")+"/"+LOCAL_FILE_NAME;
            }
        }

        private User gameUser
        {
            get
            {
                return scene.UserModel.User;
            }
        }

        private void debug(object message)
        {
        }



        /// <summary>
        /// Reads the flag once from PPHelper under "UserSaver__" plus the scene ID, so a pending
        /// server push survives a restart; the setter writes and saves only when the value changes.
        /// </summary>
        private bool needsDistantSave
        {
            get
            {
                if (_iNeedsDistantSave < 0) {
                    _iNeedsDistantSave = scene.PPHelper.GetIntSafe("UserSaver__"+scene.SceneID, 4, 0);
                }
                return _iNeedsDistantSave == 1;
            }
            set
            {
                if ((value && _iNeedsDistantSave == 1) || (!value && _iNeedsDistantSave == 0))
                    return;

                _iNeedsDistantSave = value ? 1 : 0;

                scene.PPHelper.SetIntSafe("UserSaver__" + scene.SceneID, _iNeedsDistantSave, 4);  
                scene.PPHelper.Save();
            }
        }

        /// <summary>
        /// Saves user, or the game's current user when null; every return path restarts the timer.
        /// </summary>
        private void localSave(User user)
        {
            debug("localSave(" + (user==null ? "null" : "user passed") + ") ==> needs = " + needsLocalSave);

            if (!needsLocalSave)
            {
                startTimer();
                return;
            }

            lock (_locker)
            {
                // If we did not pass any state, we use the one in game.
                if (user == null)
                    user = gameUser;

                bool bSaveSucceeded = false;
                int iMaxTries = 20;
                int iNbTries = 0;
                while (!bSaveSucceeded)
                {
                    // Make sure we save in a file WE HAVE NEVER USED BEFORE.
                    // If we use the same file as before, it seems that if even 1 save was 
                    // corrupted the Deserialize will be impossible.
                    string fqFileNameNew = fqFileName+"_"+DateTime.Now.Ticks;
                    // While a file with the same tick name exists, the loop sleeps 1 ms and
                    // re-reads the clock until the name is unused.
                    bool bShouldRedoGetNewFile = true;
                    while (bShouldRedoGetNewFile)
                    {
                        if (System.IO.File.Exists(fqFileNameNew))
                        {
                            Thread.Sleep(1);
                            fqFileNameNew = fqFileName+"_"+DateTime.Now.Ticks;
                        }
                        else
                        {
                            bShouldRedoGetNewFile = false;
                        }
                    }

                    try
                    {
                        Stream outputStream = File.Open(fqFileNameNew, FileMode.Create);
                        BinaryFormatter bf = new BinaryFormatter();
                        IJsonSerializedObject obj = new JsonSerializedObjectSec();
                        obj.Version = 1;
                            obj.SerializedObject = user.ToJson();
                        bf.Serialize(outputStream, obj);
                        outputStream.Close();

                        // The old file is deleted first because File.Move throws when the target
                        // exists.
                        if (System.IO.File.Exists(fqFileName))
                        {
                            System.IO.File.Delete(fqFileName);
                        }

                        System.IO.File.Move(fqFileNameNew, fqFileName);


                        bSaveSucceeded = true;
                    }
                    catch (Exception e)
                    {
                        // Failures are retried up to 20 times, 1 ms apart; after that,
                        // needsLocalSave stays true and the next tick tries again.
                        DebugUtils.Channel("Dev").LogError("Error " + e.StackTrace);
                        iNbTries++;
                        if (iNbTries < iMaxTries)
                        {
                            Thread.Sleep(1);
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                if (bSaveSucceeded)
                {
                    needsLocalSave = false;
                }
                startTimer();
            }
        }

        private void localSave()
        {
            localSave(null);
        }

        /// <summary>
        /// A null MilID clears any pending flag, so no call is dispatched for that user. Otherwise
        /// the flag is cleared as soon as the call is dispatched, and the error handler sets it
        /// back.
        /// </summary>
        private void distantSave()
        {
            if (gameUser.MilID==null && needsDistantSave) {
                needsDistantSave = false;
            }

            debug("distantSave() ==> needs = " + needsDistantSave);
            if (!needsDistantSave)
                return;

            MainScene.Scene.DispatchNotif(new ServiceCallNotif("updateUser", RemoteActionUrgency.RemoteActionUrgencyNow));

            needsDistantSave = false;

        }

        /// <summary>
        /// Builds a user from "{}", writes it at once by forcing needsLocalSave, and queues a
        /// server push.
        /// </summary>
        private User initUser()
        {
            debug("initUser()");
            User newUser = new User();
            newUser.FromJson(_DEFAULT);

            needsLocalSave = true;
            localSave(newUser);

            needsDistantSave = true;

            return newUser;
        }






        // ========================= TIMER ==============================
        void startTimer()
        {
            // The interval is the "UserLocalSaveIntervalInSeconds" setting times 1000, so 60 gives
            // 60000 ms; a value of zero or less makes the Interval assignment throw.
            if (timer==null){
                timer = new Timer();
                timer.Elapsed += timerHandler;
            }

            // If the timer was running, we clear it
            timer.Stop();

            // Set new time interval
            timer.Interval = scene.DbManager.GameSettings.GetInt("UserLocalSaveIntervalInSeconds") * 1000;

            // Start the timer 
            timer.Start();
        }

        /// <summary>
        /// Cancels a deferred callback the Framer may still hold, then unsubscribes, stops and
        /// disposes the timer; it returns at once when the timer is already gone.
        /// </summary>
        public void __________destroyTimer(){
            if (timer==null) return;

            scene.Framer.CancelDeferedCall(this.onTimerDefered);
            timer.Elapsed -= timerHandler;
            timer.Stop();
            timer.Dispose();
            timer = null;
        }


        /// <summary>
        /// Runs on a thread-pool thread; stopping the timer here keeps further ticks from firing
        /// until localSave restarts it.
        /// </summary>
        private void onTimer(System.Object source, System.Timers.ElapsedEventArgs e)
        {
            ((Timer) source).Stop();

            // Defer next frame to avoid a unity crash "Ressource locked for writing" in images
            scene.Framer.DeferCallForNextFrame(this.onTimerDefered);
        }


        // Let delay elapse to the model updater
        private void onTimerDefered(Notif n)
        {
            debug("onTimerDefered => periodic localSave launched");
            localSave();
        }






        // ========================= INTERFACE =============================
        public void SetNeedsSave()
        {
            // Sets both flags; the file is written on the next tick, and the server call is
            // dispatched on the next SaveNow.
            needsLocalSave = needsDistantSave = true;
        }

        /// <summary>
        /// The local save runs first and the server call second, so the file is up to date before
        /// the push.
        /// </summary>
        public void SaveNow(bool onlyDistant)
        {
            debug("SaveNow(onlyDistant = " + onlyDistant + ")");

            if (!onlyDistant)
                localSave();
            distantSave();
        }

        public void SaveNow()
        {
            SaveNow(false);
        }

        /// <summary>
        /// A null result from FileUtils.DeserializeFile leads to a fresh default user, which is
        /// saved and flagged for the server.
        /// </summary>
        public User LoadUser()
        {
            debug("LoadUser()");

            string content = FileUtils.DeserializeFile(fqFileName);

            if (content==null)
            {
                debug("Local User File Does Not Exist");
                return initUser();
            }

            debug("Local User File Exists");

            User user = new User();
            user.FromJson(content);
            return user;
        }




        public override void Destroy()
        {
            __________destroyTimer();
            base.Destroy();
        }

        /// <summary>
        /// Writes the server's user to disk first, then merges it into the in-game user; a null
        /// result changes nothing.
        /// </summary>
        public void _____onUpdateUserOnServerResult(User user)
        {
            if (user!=null) {
                needsLocalSave = true;
                localSave(user);
                gameUser.UpdateWithUserFromServer(user);
            }
        }

        /// <summary>
        /// Re-arms the distant flag that distantSave cleared when it dispatched the call, so the
        /// next SaveNow sends again.
        /// </summary>
        public void _____onUpdateUserOnServerError(Error error)
        {
            needsDistantSave = true;
        }
    }



}
