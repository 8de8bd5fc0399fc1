/*
 * Reads one file's bytes inside a coroutine queued on a channel with a priority. On success it
 * keeps the bytes as Result and sets IsLoaded. It then dispatches a single complete or error notif
 * with itself as File.
 */
using System;
using System.Collections;
using com.nordevo.fw.unity.coroutine;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.file
{
	/// <summary>
	/// Reads one local file (File.Name is its path) on a coroutine channel, then dispatches a
	/// FileLoadNotif "complete" (Result = the bytes) or "error".
	/// </summary>
	public class FileLoader : NotifDispatcher
	{
		private Priority priority;
		private CoroutinerChannel channel;
		private string stackedRoutineId;
		private bool isLoaded;
		private byte[] result;
		
		public string Id { get; set; }
		public FileData File { get; set; }
		
		public FileLoader( Priority priority, CoroutinerChannel channel )
		{
			this.priority = priority;
			this.channel = channel;
		}
		
		public bool IsLoaded { get { return isLoaded; } }
		public byte[] Result { get { return result; } }
		
		public void Load() {
			if ( stackedRoutineId != null ) return;
			stackedRoutineId = Scene.DefaultScene.CoroutinerFactory.StackCoroutine( new RoutinePrio( loadRoutine(), priority ), channel );
		}
		
		private IEnumerator loadRoutine() {
			// Waits one frame so the read and its notif never happen inside Load, which lets
			// callers add listeners after starting it.
			yield return null;
			
			byte[] bytes = null;
			Error error = null;
			try {
				// The name is fully qualified because the File property would otherwise be
				// resolved here. A null File or a missing file also lands in the catch.
				bytes = System.IO.File.ReadAllBytes( File.Name );
			} catch ( Exception e ) {
				error = new Error( e.Message );
			}
			stackedRoutineId = null;
			
			FileLoadNotif notif;
			if ( error != null ) {
				notif = new FileLoadNotif( AsyncActionNotif.ERROR );
				notif.Error = error;
			} else {
				// On error, result and isLoaded keep their earlier values.
				result = bytes;
				isLoaded = true;
				notif = new FileLoadNotif( AsyncActionNotif.COMPLETE, (object)bytes );
			}
			notif.File = this;
			DispatchNotif( notif );
		}
		
		public override void Destroy() {
			if ( stackedRoutineId != null ) {
				Scene.DefaultScene.CoroutinerFactory.UnstackCoroutine( stackedRoutineId, channel );
				stackedRoutineId = null;
			}
			base.Destroy();
		}
	}
}
