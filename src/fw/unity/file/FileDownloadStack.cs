/*
 * Downloads queued files strictly one at a time. StartLoad records the queue size; downloadNext
 * takes the head and listens for its end. onDownloaderEnd re-dispatches progress and then that
 * file's own result, destroys the finished downloader and starts the next one. A non-null current
 * marks a run in progress, and it is cleared just before all_complete, so an empty queue ends the
 * run at once.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.coroutine;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.file
{
	/// <summary>
	/// Downloads stacked files one after another. Dispatches FileDownloadNotif "progress",
	/// "complete" or "error" per file (File = its downloader), then "all_complete".
	/// </summary>
	public class FileDownloadStack : NotifDispatcher
	{
		private Priority priority;
		private CoroutinerChannel channel;
		private List<FileDownloader> pending = new List<FileDownloader>();
		private FileDownloader current;
		/// <summary>
		/// runTotal and runDone give the progress fraction. A file stacked mid-run raises runTotal,
		/// so 2 queued files plus 1 stacked later report 1/3, 2/3, then 1.
		/// </summary>
		private int runTotal;
		private int runDone;
		
		public FileDownloadStack( Priority priority, CoroutinerChannel channel )
		{
			this.priority = priority;
			this.channel = channel;
		}
		
		/// <summary>
		/// localFilePath: where the downloaded bytes are written.
		/// </summary>
		public void StackFile( string id, FileType type, string distantFileUri, string localFilePath ) {
			pending.Add( new FileDownloader( id, type, distantFileUri, localFilePath, priority, channel ) );
			if ( current != null ) runTotal++;
		}
		
		/// <summary>
		/// Number of files still waiting to be downloaded.
		/// </summary>
		public int GetStackCount() {
			return pending.Count;
		}
		
		public void StartLoad() {
			// A second StartLoad during a run is ignored, because files stacked meanwhile already
			// join the current run.
			if ( current != null ) return;
			runTotal = pending.Count;
			runDone = 0;
			downloadNext();
		}
		
		private void downloadNext() {
			if ( pending.Count == 0 ) {
				current = null;
				DispatchNotif( new FileDownloadNotif( AsyncActionNotif.ALL_COMPLETE ) );
				return;
			}
			current = pending[0];
			pending.RemoveAt( 0 );
			current.AddNotifListener( AsyncActionNotif.COMPLETE, onDownloaderEnd );
			current.AddNotifListener( AsyncActionNotif.ERROR, onDownloaderEnd );
			current.Download();
		}
		
		private void onDownloaderEnd( Notif n ) {
			FileDownloadNotif ended = (FileDownloadNotif)n;
			FileDownloader downloader = ended.File;
			downloader.RemoveNotifListener( AsyncActionNotif.COMPLETE, onDownloaderEnd );
			downloader.RemoveNotifListener( AsyncActionNotif.ERROR, onDownloaderEnd );
			runDone++;
			
			// Progress is sent before the per-file notif, so with 4 files listeners see 0.25, 0.5,
			// 0.75, 1. A zero total reports 1 instead of dividing by zero.
			FileDownloadNotif progress = new FileDownloadNotif( AsyncActionNotif.PROGRESS, runTotal > 0 ? (float)runDone / runTotal : 1f );
			progress.File = downloader;
			DispatchNotif( progress );
			
			FileDownloadNotif notif = new FileDownloadNotif( ended.Type );
			notif.Error = ended.Error;
			notif.File = downloader;
			DispatchNotif( notif );
			
			// A listener that called Destroy has cleared current, so the chain stops here rather
			// than starting a download on a destroyed stack.
			if ( current != downloader ) return;
			downloader.Destroy();
			downloadNext();
		}
		
		public override void Destroy() {
			if ( current != null ) {
				current.RemoveNotifListener( AsyncActionNotif.COMPLETE, onDownloaderEnd );
				current.RemoveNotifListener( AsyncActionNotif.ERROR, onDownloaderEnd );
				current.Destroy();
				current = null;
			}
			pending = new List<FileDownloader>();
			base.Destroy();
		}
	}
}
