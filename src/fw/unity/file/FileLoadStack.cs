/*
 * Reads queued local files one at a time through FileLoader coroutines. StartLoad records the
 * queue size; loadNext takes the head and listens for its end. onLoaderEnd forwards progress and
 * then the loader's own outcome with its bytes, and loads the next file. Finished loaders are kept
 * in the id dictionary rather than destroyed, so their Result stays readable until ClearStack
 * destroys them.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.coroutine;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.file
{
	/// <summary>
	/// Loads stacked local files one after another. Dispatches FileLoadNotif "progress" (files done
	/// / files of the run), "complete" or "error" per file (File = its loader), then "all_complete".
	/// Loaders stay reachable by id until ClearStack.
	/// </summary>
	public class FileLoadStack : NotifDispatcher
	{
		private Priority priority;
		private CoroutinerChannel channel;
		private Dictionary<string, FileLoader> loaders = new Dictionary<string, FileLoader>();
		private List<FileLoader> pending = new List<FileLoader>();
		private FileLoader current;
		private int runTotal;
		private int runDone;
		
		public FileLoadStack( Priority priority, CoroutinerChannel channel )
		{
			this.priority = priority;
			this.channel = channel;
		}
		
		public void StackFile( string id, FileData file ) {
			FileLoader loader = new FileLoader( priority, channel );
			loader.Id = id;
			loader.File = file;
			// A repeated id replaces the dictionary entry, while both loaders stay in the queue.
			loaders[id] = loader;
			pending.Add( loader );
			if ( current != null ) runTotal++;
		}
		
		public void StartLoad() {
			if ( current != null ) return;
			runTotal = pending.Count;
			runDone = 0;
			loadNext();
		}
		
		public FileLoader GetFileLoader( string id ) {
			FileLoader loader = null;
			// The null id is checked first because a Dictionary key cannot be null.
			if ( id != null ) loaders.TryGetValue( id, out loader );
			return loader;
		}
		
		public int GetStackCount() {
			return pending.Count;
		}
		
		public void ClearStack() {
			// Current is unhooked first so its end notif can no longer reach onLoaderEnd. A
			// cleared run sends no all_complete.
			if ( current != null ) listen( current, false );
			current = null;
			foreach ( FileLoader loader in loaders.Values ) loader.Destroy();
			loaders = new Dictionary<string, FileLoader>();
			pending = new List<FileLoader>();
		}
		
		private void loadNext() {
			if ( pending.Count == 0 ) {
				current = null;
				DispatchNotif( new FileLoadNotif( AsyncActionNotif.ALL_COMPLETE ) );
				return;
			}
			current = pending[0];
			pending.RemoveAt( 0 );
			listen( current, true );
			current.Load();
		}
		
		private void listen( FileLoader loader, bool on ) {
			if ( on ) {
				loader.AddNotifListener( AsyncActionNotif.COMPLETE, onLoaderEnd );
				loader.AddNotifListener( AsyncActionNotif.ERROR, onLoaderEnd );
			} else {
				loader.RemoveNotifListener( AsyncActionNotif.COMPLETE, onLoaderEnd );
				loader.RemoveNotifListener( AsyncActionNotif.ERROR, onLoaderEnd );
			}
		}
		
		private void onLoaderEnd( Notif n ) {
			FileLoadNotif ended = (FileLoadNotif)n;
			FileLoader loader = ended.File;
			listen( loader, false );
			runDone++;
			
			// The fraction works as in the download stack: with 3 files progress reads 1/3, 2/3,
			// then 1, and it always comes before the per-file notif.
			FileLoadNotif progress = new FileLoadNotif( AsyncActionNotif.PROGRESS, runTotal > 0 ? (float)runDone / runTotal : 1f );
			progress.File = loader;
			DispatchNotif( progress );
			
			FileLoadNotif notif = new FileLoadNotif( ended.Type, ended.Result );
			notif.Error = ended.Error;
			notif.File = loader;
			DispatchNotif( notif );
			
			// A listener may have cleared or destroyed the stack meanwhile.
			if ( current != loader ) return;
			// Current is still this loader, so the queue continues; an emptied queue ends in
			// all_complete.
			loadNext();
		}
		
		public override void Destroy() {
			ClearStack();
			base.Destroy();
		}
	}
}
