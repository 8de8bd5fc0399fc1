/*
 * Keeps the player's MobiState saved on disk and flags when it must be pushed to the server. A
 * System.Timers.Timer fires on its own thread; onTimer stops it and defers to the next frame, and
 * onTimerDefered runs localSave, which restarts the timer, so periodic saves chain for as long as
 * the object lives. localSave writes the state into a fresh temporary file, moves the current file
 * into a bounded history and renames the temporary file into place. distantSave only dispatches an
 * "updateMobiState" service call, and the server result and error handlers feed back here. After a
 * server result, needsReloadMobiState blocks both save paths until LoadMobiState is called.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Timers;
using static com.nordevo.fw.unity.model.ServerCallsManager;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using Timer = System.Timers.Timer;

namespace com.nordevo.project.phonefight.model.db
{
	public class MobiStateSaver : NotifDispatcher
	{

		/// <summary>
		/// Name of the notification dispatched once a state returned by the server has been saved
		/// locally and needsReloadMobiState has been set.
		/// </summary>
		public const string ON_MOBI_STORY_RECOVERY = "onMobiStoryRecovery";
		/// <summary>
		/// Appended to the configured resources path in fqFileName; the same path is also the stem
		/// for the temporary and history file names.
		/// </summary>
		private const string LOCAL_FILE_NAME = "mobistate.mob";
		/// <summary>
		/// JSON for a brand-new state, passed to the MobiState constructor by initMobiState when no
		/// usable local file exists or a reset is asked for.
		/// </summary>
		private const string _DEFAULT = "" +
			"{" +
            "\"level\":1," +
			"\"weakCurrency\":2000," +
			"\"strongCurrency\":3," +
			"\"actionNrj\":5," +
			"\"xp\":0," +
			"\"realPower\":1," +
			"\"realResistance\":1," +
			"\"realAgility\":1," +
			"\"realIntelligence\":1," +
			"\"skillPoints\":2," +
			"\"lotteryTickets\":3," +
			"\"luckyLevel\":0," +
			"\"unlockedSkins\":[\"skin_bg_565656\",\"skin_hair_57\",\"skin_eye_20\",\"skin_nose_52\",\"skin_mouth_2\"]," +
			"\"ownedSkins\":[\"skin_bg_565656\",\"skin_hair_57\",\"skin_eye_20\",\"skin_nose_52\",\"skin_mouth_2\"]," +
			"\"skin\":{\"bg\":\"skin_bg_565656\",\"h\":{\"s\":\"skin_hair_57\",\"a\":\"\"},\"e\":{\"s\":\"\",\"a\":\"\"},\"el\":{\"s\":\"skin_eye_20\",\"a\":\"\"},\"er\":{\"s\":\"skin_eye_20\",\"a\":\"\"},\"n\":{\"s\":\"skin_nose_52\",\"a\":\"\"},\"m\":{\"s\":\"skin_mouth_2\",\"a\":\"\"}}," +
			"\"equipment\":[{\"unlockingLevel\":1,\"isUnlocked\":false},{\"unlockingLevel\":1,\"isUnlocked\":false},{\"unlockingLevel\":1,\"isUnlocked\":false},{\"unlockingLevel\":1,\"isUnlocked\":false}]," +
			"\"missionSlots\":[{\"unlockingLevel\":1,\"isUnlocked\":false},{\"unlockingLevel\":2,\"isUnlocked\":false},{\"unlockingLevel\":2,\"isUnlocked\":false}]" +
			"}";

        /// <summary>
        /// Set by SetNeedsSave, initMobiState and the server result handler; cleared only after
        /// localSave has written and renamed a file, so a failed save is tried again on the next
        /// timer tick.
        /// </summary>
        private bool needsLocalSave;
        /// <summary>
        /// True from a server result until LoadMobiState runs; while set, localSave and distantSave
        /// return early, so the game's in-memory state is not written over the copy just received
        /// from the server.
        /// </summary>
        private bool needsReloadMobiState;
		/// <summary>
		/// Serializes whole localSave runs, which can come from the deferred timer callback and
		/// from SaveNow.
		/// </summary>
		private Object _locker = new Object();
		/// <summary>
		/// Cache of the persisted distant-save flag: -1 means not read yet, 0 means false, 1 means
		/// true.
		/// </summary>
		private int _iNeedsDistantSave = -1;

		private Timer timer= null;
		/// <summary>
		/// Kept in a field so __________destroyTimer can unsubscribe the same delegate that
		/// startTimer added.
		/// </summary>
		private ElapsedEventHandler timerHandler = null;

        /// <summary>
        /// The timer starts right away and reads scene settings, so the scene must already be
        /// reachable when this object is built.
        /// </summary>
        public MobiStateSaver()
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

		private string fqFileName {
            get
            {
				// !!!! Save in Persistent DATA, caution iOS ONLY !!!!
				return scene.Config.GetVar("SettingsAppResourcesPath")+"/"+LOCAL_FILE_NAME;
            }
        }

		private MobiState gameMobiState
        {
            get
            {
				return scene.MobiManager.MobiState;
            }
        }

        private void debug(object message)
        {
        }


        /// <summary>
        /// The getter reads the flag from PPHelper once, under a key that includes the scene ID and
        /// with 0 as the default, so a pending server push survives an app restart. The setter
        /// skips writing when the value is unchanged; otherwise it stores the new value and calls
        /// Save at once.
        /// </summary>
        private bool needsDistantSave
        {
            get
            {
				if (_iNeedsDistantSave < 0) {
					_iNeedsDistantSave = scene.PPHelper.GetIntSafe("MobiStateSaver__"+scene.SceneID, 4, 0);
                }
                return _iNeedsDistantSave == 1;
            }
            set
            {
                if ((value && _iNeedsDistantSave == 1) || (!value && _iNeedsDistantSave == 0))
                    return;

				_iNeedsDistantSave = value ? 1 : 0;

				scene.PPHelper.SetIntSafe("MobiStateSaver__" + scene.SceneID, _iNeedsDistantSave, 4);  
                scene.PPHelper.Save();
            }
        }

        /// <summary>
        /// Writes mobiState, or the game's current state when null, to disk; every return path
        /// restarts the timer, including the early ones.
        /// </summary>
        private void localSave(MobiState mobiState)
        {
            if (needsReloadMobiState)
            {
                startTimer();
                return;
            }


            debug("localSave(" + (mobiState == null ? "null" : "mobiState passed") + ") ==> needs = " + needsLocalSave);

            if (!needsLocalSave)
            {
                startTimer();
                return;
            }

            lock (_locker)
            {
                // If we did not pass any state, we use the one in game.
                if (mobiState == null)
				{
					mobiState = gameMobiState;
				}

                bool bSaveSucceeded = false;
                int iMaxTries = 20;
                int iNbTries = 0;

				// Names of earlier files, oldest first, persisted as a JSON array under
				// "mobistate_saves".
				ArrayList alHistoric;
				if (scene.PPHelper.HasKey("mobistate_saves")){
                    alHistoric = MainScene.Scene.JsonParser.DecodeToArrayList(scene.PPHelper.GetStringSafe("mobistate_saves", 4, "[]"));
				}else{
					alHistoric = new ArrayList();
				}

                while (!bSaveSucceeded)
				{
                    // Make sure we save in a file WE HAVE NEVER USED BEFORE.
                    // If we use the same file as before, it seems that if even 1 save was 
                    // corrupted the Deserialize will be impossible.
                    string fqFileNameNew = fqFileName + "_" + DateTime.Now.Ticks;
                    // If a file with this tick stamp already exists, the loop sleeps 1 ms and
                    // reads the clock again until it finds an unused name.
                    bool bShouldRedoGetNewFile = true;
                    while (bShouldRedoGetNewFile)
                    {
                        if (System.IO.File.Exists(fqFileNameNew))
                        {
                            Thread.Sleep(1);
                            fqFileNameNew = fqFileName + "_" + DateTime.Now.Ticks;
                        }
                        else
                        {
                            bShouldRedoGetNewFile = false;
                        }
                    }

					try
					{
						// The state is wrapped as version-1 JSON in a JsonSerializedObjectSec and
						// written to the temporary file with BinaryFormatter.
						Stream outputStream = File.Open(fqFileNameNew, FileMode.Create);
						BinaryFormatter bf = new BinaryFormatter();
						IJsonSerializedObject obj = new JsonSerializedObjectSec();
						obj.Version = 1;
						obj.SerializedObject = mobiState.ToJson();
						bf.Serialize(outputStream, obj);
						outputStream.Close();

						// The current file is moved aside first because File.Move throws when the
						// destination exists; its history name carries a timestamp down to
						// ten-thousandths of a second.
						if (System.IO.File.Exists(fqFileName)){
							string fqFileNameInHistoric = fqFileName+"_"+DateTime.Now.ToString("yyyyMMddHHmmssffff");
							File.Move(fqFileName, fqFileNameInHistoric);
							alHistoric.Add(fqFileNameInHistoric);
						}

						System.IO.File.Move(fqFileNameNew, fqFileName);

						// Only one entry is dropped per save: with 11 names after an add, the
						// oldest file is deleted and the list goes back to 10.
						if (alHistoric.Count>10){
							string delFile = (string) alHistoric[0];
							if (System.IO.File.Exists(delFile)){
								System.IO.File.Delete(delFile);
							}
							alHistoric.RemoveAt(0);
						}

                        scene.PPHelper.SetStringSafe("mobistate_saves", MainScene.Scene.JsonParser.EncodeArrayList(alHistoric), 4);

                        bSaveSucceeded = true;
					}
					catch (Exception e)
                    {
                        // Any failure in the write or the renames is retried up to 20 times, 1 ms
                        // apart; after the 20th failure the loop exits with needsLocalSave still
                        // set.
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
        /// The flag is cleared as soon as the call is dispatched, not when the server answers;
        /// _____onUpdateMobiStateOnServerError sets it again so that a later SaveNow retries.
        /// </summary>
        private void distantSave()
        {
            debug("distantSave() ==> needs = " + needsDistantSave);
            if (!needsDistantSave)
                return;

			if (needsReloadMobiState){
                return;
			}
            MainScene.Scene.DispatchNotif(new ServiceCallNotif("updateMobiState", RemoteActionUrgency.RemoteActionUrgencyNow));

			needsDistantSave = false;

        }

        /// <summary>
        /// Forcing needsLocalSave before localSave writes the new state to disk immediately instead
        /// of waiting for the timer, and setting the distant flag queues a server push.
        /// </summary>
        private MobiState initMobiState()
        {
            debug("initMobiState()");
            MobiState newMobiState = new MobiState(_DEFAULT, true);
			needsLocalSave = true;
			localSave(newMobiState);
			needsDistantSave = true;
            return newMobiState;
        }












		// ========================= TIMER ==============================
		void startTimer()
		{
			// The timer is created once and reused; each call stops and restarts it so the full
			// interval counts from now. The setting is in seconds, so for example 30 becomes 30000
			// ms; a value of zero or less makes System.Timers.Timer throw on the Interval
			// assignment.
			if (timer==null){
				timer = new Timer();
				timer.Elapsed += timerHandler;
			}

			// If the timer was running, we clear it
			timer.Stop();

			// Set new time interval
			timer.Interval = scene.DbManager.GameSettings.GetInt("MobiStateLocalSaveIntervalInSeconds") * 1000;

			// Start the timer 
			timer.Start();
		}

		/// <summary>
		/// Cancels a callback the Framer may still hold, then unsubscribes, stops and disposes the
		/// timer; a second call returns at once because timer is null.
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
		/// Runs on a thread-pool thread. Stopping the timer here keeps further ticks from firing
		/// while the deferred save waits, until localSave restarts it.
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
		public bool NeedsReloadMobiState
		{
			get
			{
				return needsReloadMobiState;
			}
		}

        /// <summary>
        /// Sets both flags; the file is written on the next timer tick, and the server call is
        /// dispatched on the next SaveNow.
        /// </summary>
        public void SetNeedsSave()
        {
            needsLocalSave = needsDistantSave = true;
        }

        /// <summary>
        /// The local save runs first so the disk copy is current before the server call goes out;
        /// with onlyDistant true, only the distant flag is checked.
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
        /// With reset true the file is ignored and a fresh default state is built and saved; a null
        /// result from FileUtils.DeserializeFile leads to the same path. Both paths clear
        /// needsReloadMobiState, which re-enables saving after a server recovery.
        /// </summary>
        public MobiState LoadMobiState(bool reset)
        {
            debug("LoadMobiState()");

            bool b = !reset;
            string content = null;
            if (b)
            {
                content = FileUtils.DeserializeFile(fqFileName);
                b = content != null;
            }
            if (!b)
            {
                debug("Local MobiState File Does Not Exist");
                needsReloadMobiState = false;
                return initMobiState();
            }

            debug("Local MobiState File Exists");

            MobiState mobiState = new MobiState(content);

			needsReloadMobiState = false;
			return mobiState;
        }




        public override void Destroy()
        {
			__________destroyTimer();
            base.Destroy();
        }

        /// <summary>
        /// For a state from the server: mark it, drop its purchase receipts and force a local save
        /// of it. localSave must run before needsReloadMobiState is set, because localSave returns
        /// early once that flag is true. With null, only the in-game state changes: its receipts
        /// are cleared and ServerUpdateOk is set to false.
        /// </summary>
        public void _____onUpdateMobiStateOnServerResult(MobiState ms)
		{
			if (ms!=null){
				needsLocalSave = true;
				ms.ServerUpdateOk = true;
				ms.ResetInAppPurchaseReceipts();
				localSave(ms);
				needsReloadMobiState = true;
				DispatchNotif(new Notif(ON_MOBI_STORY_RECOVERY));
			}else{
				MobiState currState = gameMobiState;
				currState.ResetInAppPurchaseReceipts();
				currState.ServerUpdateOk = false;
			}
		}

		/// <summary>
		/// Re-arms the persisted distant flag that distantSave cleared when it dispatched the call.
		/// </summary>
		public void _____onUpdateMobiStateOnServerError(Error error)
		{
			needsDistantSave = true;
        }


    }



}
