/*
 * On Android only, copies a fixed set of background music assets that still sit in the app bundle
 * out to the configured resources path, then repoints the config's asset entries at the copies. A
 * FileLoadStack reads each file. Every per-file "complete" notification starts a BackgroundWorker
 * that writes the bytes to disk, and each worker's completion schedules checkEnd for the next
 * frame. checkEnd waits until there is one idle worker per asset, updates the config only if no
 * copy failed, restores background sound if it had been on, and releases the loader, workers and
 * asset list.
 */
using UnityEngine;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.coroutine;
using com.nordevo.fw.unity.utils;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;

namespace com.nordevo.project.phonefight.controller.command.conf
{
	public class CmdMoveSoundsFromBundleToHD : Command
	{
        private FileLoadStack fileLoadStack;
        private List<BackgroundWorker> bgWorkers;
        private bool shouldSwitchOnSounds;
        /// <summary>
        /// Written from worker completion callbacks and read in checkEnd. Once true it stays true
        /// until the next Execute, so a single failed copy blocks every config update.
        /// </summary>
        private volatile bool hasCopyFailed;
        private List<LocalAssetData> aLads;
        private DoWorkEventHandler doWorkEventHandler;
        private RunWorkerCompletedEventHandler runWorkerCompletedEventHandler;

        /// <summary>
        /// Makes copyFile run one file at a time, even though several workers may be running.
        /// </summary>
        private object _locker = new object();

		public CmdMoveSoundsFromBundleToHD () : base()
		{

		}

        /// <summary>
        /// Carries the loaded bytes, together with the asset entry they belong to, into a worker.
        /// </summary>
        private class BgWorkerParam
        {
            public byte[] Res;
            public LocalAssetData OldLad;
            public BgWorkerParam(byte[] res, LocalAssetData oldLad)
            {
                Res = res;
                OldLad = oldLad;
            }
        }


        /// <summary>
        /// Returns false and does nothing when env is not "android" or no listed asset lies under
        /// the bundle path. Otherwise it starts asynchronous loading and returns true before any
        /// copy finishes.
        /// </summary>
        override public bool Execute (Notif n)
        {
            if (conf.GetVar("env") != "android")
                return false;

			base.Execute (n);

            List<string> aLadIds = new List<string>() { "sound_bg_sleep", "sound_bg_main", "sound_bg_fight_loading", "sound_bg_fight" };
            aLads = new List<LocalAssetData>();
            LocalAssetData lad;
            foreach (string ldaId in aLadIds)
            {
                lad = conf.GetLocalAssetData(ldaId);
                // Only the first file of each asset is checked and later copied. Assets already
                // outside the bundle path are skipped, so once the config points elsewhere they
                // are no longer picked up.
                if(!lad.Files[0].Name.Contains(bundlePath)){
                    continue;
                }

                aLads.Add(lad);
            }
			if (aLads.Count == 0)
                return false;

            bgWorkers = new List<BackgroundWorker>();
            hasCopyFailed = false;
            // Records whether background sound was on, so checkEnd can switch it back on; it stays
            // off while files are moved.
            shouldSwitchOnSounds = sm.IsOnBg;
            if(shouldSwitchOnSounds)
                sm.IsOnBg = false;
            // The same two delegate instances are attached to every worker so destroyBgWorkers can
            // detach them with -=.
            doWorkEventHandler = new DoWorkEventHandler(bgDoWork);
            runWorkerCompletedEventHandler = new RunWorkerCompletedEventHandler(bgWorkComplete);

            fileLoadStack = new FileLoadStack(Priority.VERY_HIGH, CoroutinerChannel.AssetsManager);
			fileLoadStack.AddNotifListener("all_complete", onAllLoaded);
            fileLoadStack.AddNotifListener("complete", onFileLoaded);
			fileLoadStack.AddNotifListener("error", onLoadError);
            foreach(LocalAssetData lad_ in aLads)
                fileLoadStack.StackFile(lad_.Id, lad_.Files[0]);

            fileLoadStack.StartLoad();

			return true;
		}

        private void onLoadError(Notif ntf)
        {
            FileLoadNotif fln = (FileLoadNotif)ntf;
            DebugMM.BEN.LogError("[CmdMoveSoundsFromBundleToHD] Error de chargement des mp3 !! " + fln.Error.Description);

            // A load error only removes the loader and its listeners; it leaves the workers, the
            // asset list and the sound setting as they are.
            destroyFileLoader();
        }

        private void onFileLoaded(Notif ntf)
        {
            FileLoadNotif fln = (FileLoadNotif)ntf;
            // One worker per loaded file. The size of bgWorkers is what checkEnd compares with
            // aLads to know that every file has arrived.
            BackgroundWorker bw = new BackgroundWorker();
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += doWorkEventHandler;
            bw.RunWorkerCompleted += runWorkerCompletedEventHandler;
            bgWorkers.Add(bw);
            // The asset entry is looked up again by the loaded file's id, which is the asset id
            // passed to StackFile.
            bw.RunWorkerAsync(new BgWorkerParam((byte[])fln.Result, conf.GetLocalAssetData(fln.File.Id)));
        }

        private void onAllLoaded(Notif ntf)
        {
        }


        private void bgDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            BgWorkerParam arg = (BgWorkerParam)e.Argument;
            // copyFile never looks at cancellation, so a pending cancel is only reported after the
            // copy has finished.
            e.Result = copyFile(worker, arg);
            if (worker.CancellationPending)
                e.Cancel = true;
        }

        private void bgWorkComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // Error and Cancelled are tested first because reading Result throws in either case.
            // An exception, a cancel and a false result all count as a failed copy.
            if (e.Error != null || e.Cancelled || !(bool)e.Result)
                hasCopyFailed = true;
            // The end check is deferred to the next frame through Framer instead of running here.
            MainScene.Scene.Framer.DeferCallForNextFrame(checkEnd);
        }

        /// <summary>
        /// Writes to a temporary name, then replaces the target with it, so the final path never
        /// holds a partly written file. Returns true once moved, or false after 10 failed tries.
        /// </summary>
        private bool copyFile(BackgroundWorker bw, BgWorkerParam arg)
        {
            lock(_locker){

                bool hasBeenCopied = false;
                int maxCopyTry = 10;
                int crTry = 0;
                string apath = getNewPathFor(arg.OldLad);
                string filePathToWrite;
                while (!hasBeenCopied)
                {
                    // The temporary name is the target plus "_" and the current tick count, e.g.
                    // ".../a.mp3_12345". While that name exists, it sleeps 1 ms and takes a new
                    // tick count.
                    filePathToWrite = apath + "_" + System.DateTime.Now.Ticks;
                    bool isAvailable = false;
                    while (!isAvailable)
                    {
                        if (System.IO.File.Exists(filePathToWrite))
                        {
                            System.Threading.Thread.Sleep(1);
                            filePathToWrite = apath + "_" + System.DateTime.Now.Ticks;
                        }
                        else
                            isAvailable = true;
                    }

                    try
                    {
                        var newFile = new System.IO.FileStream(filePathToWrite, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                        newFile.Write(arg.Res, 0, arg.Res.Length);
                        newFile.Close();
                        // An existing target is deleted first because File.Move throws when the
                        // destination already exists.
                        if (System.IO.File.Exists(apath))
                        {
                            System.IO.File.Delete(apath);
                        }
                        System.IO.File.Move(filePathToWrite, apath);

                        hasBeenCopied = true;
                    }
                    catch (System.Exception)
                    {
                        // Any exception in writing, deleting or moving counts as one try. The
                        // tenth failure leaves the loop with hasBeenCopied still false.
                        crTry++;
                        if (crTry < maxCopyTry)
                        {
                            System.Threading.Thread.Sleep(1);
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                return hasBeenCopied;
            }
        }

        private void checkEnd(Notif n)
        {
            // destroyAll nulls these lists, so a deferred call that arrives afterwards does
            // nothing.
            if(bgWorkers == null || aLads == null)
                return;
            // Until every loaded file has its worker, stop here; each later completion schedules
            // another check.
            if (bgWorkers.Count != aLads.Count)
                return;

            DebugMM.BEN.LogError("YEAAAAHH ! checkEnd");

            foreach (BackgroundWorker bw in bgWorkers)
            {
                // If any worker still reports busy, stop and leave the final work to a later
                // check.
                if(bw.IsBusy)
                    return;
            }

            int ladsCount = aLads.Count;
            LocalAssetData lad;
            LocalAssetData newLad;
            if (!hasCopyFailed)
            {
                for (int i = 0; i < ladsCount; i++)
                {
                    lad = aLads[i];
                    newLad = getNewLadFor(lad);
                    // The second argument is true only for the last entry; with four assets only i
                    // == 3 passes true.
                    conf.UpdateAsset(newLad, i == ladsCount - 1);
                }
            }

            if(shouldSwitchOnSounds)
                sm.IsOnBg = true;
            destroyAll();

            DebugMM.BEN.LogError("YEAAAAHH ! FINITO !");
        }

        private void destroyFileLoader()
        {
            if (fileLoadStack == null)
                return;

            fileLoadStack.RemoveNotifListener("all_complete", onAllLoaded);
            fileLoadStack.RemoveNotifListener("complete", onFileLoaded);
            fileLoadStack.RemoveNotifListener("error", onLoadError);
            fileLoadStack.Destroy();
            fileLoadStack = null;
        }

        private void destroyBgWorkers()
        {
            if (bgWorkers == null)
                return;

            foreach (BackgroundWorker bw in bgWorkers)
            {
                // Busy workers are asked to cancel and then detached, so their completion no
                // longer reaches bgWorkComplete.
                if (bw.IsBusy)
                    bw.CancelAsync();
                 bw.DoWork -= doWorkEventHandler;
                bw.RunWorkerCompleted -= runWorkerCompletedEventHandler;
            }

            bgWorkers = null;
        }

        private void destroyAll()
        {
            destroyFileLoader();
            destroyBgWorkers();
            aLads = null;
        }

        /// <summary>
        /// Builds an entry with the same id, type, version and HD flag as the original, holding a
        /// single file at the new path.
        /// </summary>
        private LocalAssetData getNewLadFor(LocalAssetData lad)
        {
            LocalAssetData newLad = new LocalAssetData();
            newLad.Init(lad.Id, lad.Type, lad.Version, lad.IsHD);

            newLad.AddFile(new FileData(lad.Files[0].Type, getNewPathFor(lad)));

            return newLad;
        }

        private string getNewPathFor(LocalAssetData lad)
        {
            string apath = lad.Files[0].Name;
            
            // Keeps the last path segment with its leading slash, so "bundle/snd/a.mp3" becomes
            // the resources path plus "/a.mp3".
            return conf.GetVar("SettingsAppResourcesPath") + apath.Substring(apath.LastIndexOf("/"));
        }

        /// <summary>
        /// These properties read through MainScene.Scene on every access rather than caching the
        /// objects.
        /// </summary>
        private Config conf { get { return MainScene.Scene.Config; } }
        private string bundlePath{ get { return conf.BundleDataPath; } }
        private SoundManager sm { get { return MainScene.Scene.SoundManager; } }
	}
}
