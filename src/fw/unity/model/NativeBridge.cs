/*
 * Sends JSON messages from the game to native host code, batched per tick. On iOS or Android,
 * CallNative queues the string and schedules ProcessIos or ProcessAndroid as a deferred call on
 * the frame manager. The processor joins every queued string into one JSON array and passes it to
 * the platform. On iOS that goes to an internal native function. On Android it goes to a JNI
 * method on a global reference set up in the constructor. On other platforms, calls are recorded
 * and replayed later as scripted notifications from the scene.
 */
namespace com.nordevo.fw.unity.model
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using com.nordevo.fw.unity.notif;
    using UnityEngine;
    using com.nordevo.fw.unity.utils.parsing;
    using System.Collections;

    public class NativeBridge : AbstractModel
    {

        public const String NativeBridgeActorID = "NativeBridge";

        [DllImport("__Internal")]
        static extern void _UnityCall(String json);

        /// <summary>
        /// Pending JSON strings. The processors replace the list after building each batch.
        /// </summary>
        private List<String> aCalls = new List<String>();

        /// <summary>
        /// Static, so the frame counter and recorded calls are shared by every instance.
        /// </summary>
        private static Int32 numFrames;
        private static List<String> fakeJsons = new List<String>();
        /// <summary>
        /// Number of ticks without a new call before recorded calls are replayed.
        /// </summary>
        private static Int32 totFrames = 30;
        private IntPtr JavaClass;
        /// <summary>
        /// Holds the JNI method ID that _callAndroid invokes on JavaClass.
        /// </summary>
        private Int32 getActivityCacheDir;
        private Boolean isAndroid { get { return this.Scene.Config.EnvIsAndroid; } }

        public NativeBridge(String sceneID) : base(NativeBridgeActorID, sceneID)
        {
            if (this.isAndroid)
            {
                // JNI calls need the current thread attached to the Java VM.
                JavaVM.AttachCurrentThread();
                //Do any preinitialization stuff here.
                IntPtr jc = JNI.FindClass("com/nordevo/fw/controller/MilUnityActivity");
                int cacheDir = JNI.GetStaticFieldID(jc, "currentActivity", "Lcom/nordevo/fw/controller/MilUnityActivity;");
                IntPtr obj_Activity = JNI.GetStaticObjectField(jc, cacheDir);
                DebugMM.BEN.Log("obj_Activity = " + obj_Activity);
                // A global reference keeps the activity object valid after this call returns, so
                // later calls can use it.
                this.JavaClass = JNI.NewGlobalRef(obj_Activity);

                this.getActivityCacheDir = JNI.GetMethodID(jc, "unityCall", "(Ljava/lang/String;)V");
                DebugMM.BEN.Log("JavaClass global ref = " + this.JavaClass);
                DebugMM.BEN.Log("JavaClass method id = " + this.getActivityCacheDir);
            }
        }

        public void CallNative(String json)
        {
            if (this.Scene.Config.GetVar("env") == "ios" || this.isAndroid)
            {
                this.addCall(json);
                return;
            }
            DebugMM.BEN.LogWarning("CALL NATIVE => " + json);
            fakeJsons.Add(json);
            // Resetting on every call means replay waits totFrames ticks after the latest call.
            numFrames = 0;
            // Removing before adding keeps fake subscribed only once.
            this.Scene.Framer.RemoveEnterFrameListener(this.fake);
            this.Scene.Framer.AddEnterFrameListener(this.fake);
        }

        private void addCall(String json)
        {
            aCalls.Add(json);
            if (this.isAndroid)
            {
                // Defer ignores duplicates, so cancelling first moves the processor to the end of
                // the queue. Every call made before the drain reaches it is sent in one batch.
                this.Scene.Framer.CancelDeferedCall(this.ProcessAndroid);
                this.Scene.Framer.DeferCallForNextFrame(this.ProcessAndroid);
                return;
            }

            this.Scene.Framer.CancelDeferedCall(this.ProcessIos);
            this.Scene.Framer.DeferCallForNextFrame(this.ProcessIos);
        }

        public void ProcessAndroid(Notif n = null)
        {
            // When called directly, this drops the pending deferred run. The run would otherwise
            // find an empty queue.
            this.Scene.Framer.CancelDeferedCall(this.ProcessAndroid);
            if (aCalls.Count < 1) return;
            // Example: queued {"a":1} and {"b":2} become [{"a":1},{"b":2}].
            String js = "[" + String.Join(",", aCalls.ToArray()) + "]";
            aCalls = new List<String>();
            DebugMM.BEN.LogError("CALL NATIVE ANDROID = " + js);
            if (this.isAndroid) this._callAndroid(js);
        }

        private void _callAndroid(String s)
        {
            JavaVM.AttachCurrentThread();
            IntPtr jstr = JNI.NewStringUTF(s);
            JNI.CallVoidMethod(this.JavaClass, this.getActivityCacheDir, jstr);
            // The local string reference is released after the call.
            JNI.DeleteLocalRef(jstr);
        }

        public void ProcessIos(Notif n = null)
        {
            this.Scene.Framer.CancelDeferedCall(this.ProcessIos);
            if (aCalls.Count < 1) return;
            String js = "[" + String.Join(",", aCalls.ToArray()) + "]";
            aCalls = new List<String>();
            DebugMM.BEN.LogError("CALL NATIVE IOS = " + js);
            if (!this.isAndroid) this._callIos(js);
        }

        private void _callIos(String s)
        {
            _UnityCall(s);
        }

        private void fake(Notif n)
        {
            NativeBridge.numFrames++;
            if (NativeBridge.numFrames < NativeBridge.totFrames) return;
            this.Scene.Framer.RemoveEnterFrameListener(this.fake);

            // A snapshot of the recorded calls is iterated. The static list is replaced only after
            // the replay.
            List<String> fJsons = new List<String>(NativeBridge.fakeJsons);
            foreach (String js in fJsons)
            {
                Hashtable h = StringToObjectFactory.DefaultJsonParser.DecodeToHashtable(js);
                // Calls without a "type" entry, or with no scripted notifs for their type, are
                // skipped.
                String notifType = (String)h["type"];
                List<JsonNotif> jsonNotifList =
                    notifType == null ? null : this.Scene.GetFakeNativeBridgeJsonNotifForType(notifType);
                if (!(jsonNotifList is List<JsonNotif>)) continue;
                foreach (JsonNotif jsonNotif in jsonNotifList)
                {
                    // Each scripted notif goes to listeners on the bridge and then on the scene.
                    this.DispatchNotif(jsonNotif);
                    this.Scene.DispatchNotif(jsonNotif);
                }
            }

            NativeBridge.fakeJsons = new List<String>();
            NativeBridge.numFrames = 0;
        }

    }

}
