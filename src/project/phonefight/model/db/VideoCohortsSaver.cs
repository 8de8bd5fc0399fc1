/*
 * Provides video cohort data as a Hashtable cached in htData. On first use, the data is loaded
 * from a local file or, failing that, from the bundled "dbVideoCohorts" asset, which is then
 * written to disk. Saves happen only when load falls back to the bundle or when a server update
 * arrives; no timer is involved. Each successful save clears htData, so the next HashData call
 * decodes again.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.model.db
{
    public class VideoCohortsSaver : NotifDispatcher
    {
        private const string LOCAL_FILE_NAME = "videocohorts.mob";

        /// <summary>
        /// Decoded data; null until the first load and again after each successful save.
        /// </summary>
        private Hashtable htData;
        private Object _locker = new Object();

        public VideoCohortsSaver()
        {
        }

        private MainScene scene
        {
            get
            {
                return MainScene.Scene;
            }
        }

        private string fqFileName
        {
            get
            {
                // !!!! Save in Persistent DATA, caution iOS ONLY !!!!
                return scene.Config.GetVar("SettingsAppResourcesPath")+"/"+LOCAL_FILE_NAME;
            }
        }

        private void debug(object message)
        {
        }

        /// <summary>
        /// Writes the JSON text s through a fresh temporary file that is then renamed over the old
        /// one; a null s is ignored. There are up to 20 attempts, 1 ms apart, and giving up leaves
        /// the cache as it was.
        /// </summary>
        private void localSave(string s)
        {
            debug("localSave()");

            if (s == null)
            {
                return;
            }

            lock (_locker)
            {
                bool bSaveSucceeded = false;
                int iMaxTries = 20;
                int iNbTries = 0;
                while (!bSaveSucceeded)
                {
                    // Make sure we save in a file WE HAVE NEVER USED BEFORE.
                    // If we use the same file as before, it seems that if even 1 save was 
                    // corrupted the Deserialize will be impossible.
                    string fqFileNameNew = fqFileName+"_"+DateTime.Now.Ticks;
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

                        obj.SerializedObject = s;
                        bf.Serialize(outputStream, obj);
                        outputStream.Close();

                        // Deleted before the Move because File.Move throws when the target exists.
                        if (System.IO.File.Exists(fqFileName))
                        {
                            System.IO.File.Delete(fqFileName);
                        }

                        System.IO.File.Move(fqFileNameNew, fqFileName);

                        // Dropping the cache makes the next HashData call load the data again.
                        htData = null;

                        bSaveSucceeded = true;
                    }
                    catch (Exception e)
                    {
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
            }
        }

        /// <summary>
        /// With the flag set, or when the file yields null, the bundled asset is read and saved.
        /// Decoding happens after localSave because that save clears htData.
        /// </summary>
        private void load(bool bShouldForceReloadFromBundle)
        {
            debug("load()");

            bool b = !bShouldForceReloadFromBundle;
            string content = null;
            if (b)
            {
                content = FileUtils.DeserializeFile(fqFileName);
                b = content != null;
            }
            if (!b)
            {
                debug("Local File Does Not Exist OR BUNDLE VERSION IS GREATER");
                content = scene.AssetsManager.GetString("dbVideoCohorts", "/");
                localSave(content);
            }
            else
            {
                debug("Local File Exists AND IS LOADED");
            }
            debug(content);

            htData = scene.JsonParser.DecodeToHashtable(content);
            // A table holding an "ios" key is treated as split per platform and is replaced by its
            // "android" or "ios" sub-table; a table without that key is used whole.
            if (htData.ContainsKey("ios")){
                htData = (Hashtable) htData[scene.Config.EnvIsAndroid ? "android" : "ios"];
            }
        }

        /// <summary>
        /// The flag matters only when nothing is cached; with htData set, the cached table is
        /// returned and no reload happens.
        /// </summary>
        public Hashtable HashData(bool bShouldForceReloadFromBundle)
        {
            if (htData == null)
                load(bShouldForceReloadFromBundle);

            return htData;
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// A null table is ignored; otherwise the table is saved as JSON, and the cleared cache
        /// makes the next HashData decode the saved file unless a bundle reload is forced.
        /// </summary>
        public void OnUpdateFromServer(Hashtable htNew)
        {
            if (htNew!=null){
                localSave(MainScene.Scene.JsonParser.EncodeHashtable(htNew));
            }
        }
    }



}
