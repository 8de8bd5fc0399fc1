/*
 * Fetches one URI through a WWW request, run as a coroutine with a priority on a channel. It
 * writes the bytes to the local path, creating the folder if needed. The outcome is reported as a
 * single complete or error notif that carries this downloader as File. stackedRoutineId is set
 * while the coroutine is queued or running, and Destroy uses it to unstack that coroutine.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using com.nordevo.fw.unity.coroutine;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.file
{
	/// <summary>
	/// Fetches one remote file with WWW and writes it to LocalFilePath, then dispatches a
	/// FileDownloadNotif "complete" or "error".
	/// </summary>
	public class FileDownloader : NotifDispatcher
	{
		private string id;
		private FileType type;
		private string distantFileUri;
		private string localFilePath;
		private Priority priority;
		private CoroutinerChannel channel;
		private string stackedRoutineId;
		
		public FileDownloader( string id, FileType type, string distantFileUri, string localFilePath, Priority priority, CoroutinerChannel channel )
		{
			this.id = id;
			this.type = type;
			this.distantFileUri = distantFileUri;
			this.localFilePath = localFilePath;
			this.priority = priority;
			this.channel = channel;
		}
		
		public string Id { get { return id; } }
		public FileType Type { get { return type; } }
		public string DistantFileUri { get { return distantFileUri; } }
		public string LocalFilePath { get { return localFilePath; } }
		
		public void Download() {
			// While a coroutine is queued or running, a repeat call does nothing. The id is
			// cleared when the routine finishes, so Download can run again after that.
			if ( stackedRoutineId != null ) return;
			stackedRoutineId = Scene.DefaultScene.CoroutinerFactory.StackCoroutine( new RoutinePrio( downloadRoutine(), priority ), channel );
		}
		
		private IEnumerator downloadRoutine() {
			WWW www = new WWW( distantFileUri );
			yield return www;
			
			Error error = null;
			if ( !string.IsNullOrEmpty( www.error ) ) {
				error = new Error( www.error );
			} else {
				// Write failures such as a bad path or denied access become the error notif
				// instead of escaping the coroutine.
				try {
					Directory.CreateDirectory( Path.GetDirectoryName( localFilePath ) );
					File.WriteAllBytes( localFilePath, www.bytes );
				} catch ( Exception e ) {
					error = new Error( e.Message );
				}
			}
			www.Dispose();
			// The id is cleared before dispatching, so a listener that calls Destroy does not try
			// to unstack the routine that just finished.
			stackedRoutineId = null;
			
			FileDownloadNotif notif = new FileDownloadNotif( error != null ? AsyncActionNotif.ERROR : AsyncActionNotif.COMPLETE );
			notif.Error = error;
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
