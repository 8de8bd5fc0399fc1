/*
 * Downloads remote files into a per-instance temporary folder, then loads their bytes on the
 * DistantFilesAvailabler channel, passing results on as one notification stream. StackFile queues
 * ids onto the FileDownloadStack, sharing one download among ids whose uris map to the same local
 * file. StartLoad runs the downloads, and each finished download is stacked onto the
 * FileLoadStack, which starts when all downloads complete. Complete and error notifications go out
 * next frame, progress is rescaled over both phases, and GetContentOfType mounts loaded bytes,
 * caching materials.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.coroutine;

namespace com.nordevo.fw.unity.file
{	
	public class DistantFileAvailablerStack : NotifDispatcher, IDestroyable
	{
		private Scene scene;
		private FileDownloadStack fds;
		private FileLoadStack fls;
		private bool isWorking = false;
		private string instanceID;
		private string localPath;
		private List<AsyncActionNotif> toDispatch;
		
		/// <summary>
		/// Materials built by GetContentOfType, keyed by the requested id. Destroy destroys them
		/// along with their main textures.
		/// </summary>
		private Dictionary<string, Material> dMaterials;
		/// <summary>
		/// Maps a local file name to every id stacked for it. The first id in each list is the one
		/// whose loader holds the bytes.
		/// </summary>
		private Dictionary<string, List<string>> dIdsByFileNames;
		/// <summary>
		/// Maps an id to its local file name. An id is accepted only once per instance, because
		/// this map is never cleared.
		/// </summary>
		private Dictionary<string, string> dFileNames;
		/// <summary>
		/// File names whose download started in the current run. A second id for one of these files
		/// waits for that download instead of starting another.
		/// </summary>
		private List<string> runFileNames = new List<string>();
		private Priority priority;
		
		public DistantFileAvailablerStack ( Scene scene, Priority priority )
		{
			this.scene = scene;
			this.priority = priority;
			
			fls = new FileLoadStack( priority, CoroutinerChannel.DistantFilesAvailabler);
			fls.AddNotifListener( "all_complete", onFileAllLoaded );
			fls.AddNotifListener( "complete", onFileLoaded );
			fls.AddNotifListener( "error", onFileLoadingError );
			fls.AddNotifListener( "progress", onFileLoadingProgress );
			
			fds = new FileDownloadStack( priority, CoroutinerChannel.DistantFilesAvailabler );
			fds.AddNotifListener( "all_complete", onFileAllLoaded );
			fds.AddNotifListener( "complete", onFileLoaded );
			fds.AddNotifListener( "error", onFileLoadingError );
			fds.AddNotifListener( "progress", onFileLoadingProgress );
				
			// instancesNum is shared by all instances, so each gets its own numbered folder; the
			// third instance uses ".../AppResources/tmp/DistantFileAvailabler3/".
			instanceID = "DistantFileAvailabler" + (++ instancesNum);
			localPath = scene.Config.SettingsDataPath + "/AppResources/tmp/" + instanceID + "/";
			
			toDispatch = new List<AsyncActionNotif>();
			dMaterials = new Dictionary<string, UnityEngine.Material>();
			dIdsByFileNames = new Dictionary<string, List<string>>();
			dFileNames = new Dictionary<string, string>();
		}
		
		private static int instancesNum = 0;
		
		public bool CanAddFiles() {
			return !isWorking;
		}
		
		public bool StackFile( string id, string uri ) {
			if ( uri == null || uri.Length == 0) {
				DebugFW.ERROR( "DistantFileAvailablerStack :: StackFile error, you are trying to add a file with invalid url ! (id = '" + id + "'; url = '" + uri + "')" );
				return false;
			}
			
			if ( !CanAddFiles() ) {
				return false;
			}
			
			fls.ClearStack();
			
			if ( dFileNames.ContainsKey( id ) ) {
				return false;
			}
						
			// A uri ending in "/img/pic.png" gives localPath + "pic/pic.png". Uris with the same
			// file name therefore share one local file, even from different folders.
			string fileName = localPath + Path.GetFileNameWithoutExtension( uri ) + "/" + Path.GetFileName( uri );
			dFileNames.Add( id, fileName );
			
			List<string> sames = null;
			if ( !dIdsByFileNames.TryGetValue( fileName, out sames ) ) {
				dIdsByFileNames.Add( fileName, sames = new List<string>() );
			}
			
			// The first id for a file name in a run downloads it, unless its bytes are still loaded.
			// A later id is answered straight away as complete if the bytes are already loaded;
			// otherwise it waits for the shared download.
			if ( sames.Count == 0 || ( GetFileBytes( sames[0] ) == null && !runFileNames.Contains( fileName ) ) ) {
				// Clearing drops ids from an earlier run whose bytes are gone, so this id becomes
				// the head whose loader will hold the bytes.
				sames.Clear();
				runFileNames.Add( fileName );
				fds.StackFile( id, FileType.GetFileTypeWithExtension(Path.GetExtension( uri )), uri, fileName );
			} else if ( GetFileBytes( sames[0] ) != null ) {
				// The bytes are already loaded. A loader that never runs carries the id and file
				// type, and a "complete" notification for it is sent next frame like a real load.
				FileLoader loader = new FileLoader( priority, CoroutinerChannel.DistantFilesAvailabler );
				loader.Id = id;
				loader.File = new FileData( FileType.GetFileTypeWithExtension(Path.GetExtension( uri )), fileName );
				FileLoadNotif notif = new FileLoadNotif( "complete" );
				notif.File = loader;
				toDispatch.Add( notif );
				scene.Framer.DeferCallForNextFrame( dispatchFile );
			}
			
			// Every accepted id joins the list, including an id that waits for a download another
			// id started.
			sames.Add( id );
			
			return true;
		}
		
		public bool StartLoad() {
			if ( isWorking ) {
				return false;
			}
			
			if ( fds.GetStackCount() < 1 ) {
				return false;
			}
			
			isWorking = true;
			fds.StartLoad();
			
			return true;
		}
		
		
		public byte[] GetFileBytes( string id ) {
			FileLoader loader = fls.GetFileLoader( id );
			
			if ( loader == null ) {
				// An id that waited on a shared download has no loader of its own, so the head id
				// of its file is asked instead.
				loader = fls.GetFileLoader( getSames( id )[0] );
			}
			
			if ( loader == null ) {
				return null;
			}
			
			if ( !loader.IsLoaded ) {
				return null;
			}
			
			return loader.Result;
		}
		
		public object GetContentOfType( System.Type objType, string id ) {
			List<string> sames = getSames( id );
			
			if ( objType == typeof(Material) ) {
				Material m = null;
				// A material is looked up under the requested id first, then under the head id of
				// its file.
				if ( dMaterials.TryGetValue( id, out m ) ) {
					return m;
				}
				if ( dMaterials.TryGetValue( sames[0], out m ) ) {
					return m;
				}
			}
			
			byte[] bytes = GetFileBytes( id );
			
			if ( bytes == null )
				return null;
			
			FileLoader loader = fls.GetFileLoader( id );
			
			if(loader == null) loader = fls.GetFileLoader( sames[0] );
			
			AssetMounter mounter = AssetMounter.GetMounter( objType, loader.File.Type, scene );
			
			object result = mounter.Mount(bytes);
			if ( result != null && result.GetType() == typeof(Material) ) {
				// Cached under the requested id only. Another id of the same file finds it only
				// when this id is that file's head.
				dMaterials.Add( id, (Material)result );
			}
			
			return result;
		}
		
		private List<string> getSames( string id ) {
			List<string> sames = null;
			string fileName = null;
			if ( id == null || !dFileNames.TryGetValue( id, out fileName ) || !dIdsByFileNames.TryGetValue( fileName, out sames ) || sames.Count == 0 ) {
				// A null or unknown id falls back to a one-item list holding the id itself, so
				// callers can always read sames[0].
				sames = new List<string>(){ id };
			}
			return sames;
		}
		
		#region Loading events listeners
		
		private void onFileAllLoaded( Notif n ) {
			AsyncActionNotif async = (AsyncActionNotif)n;
			// When downloads finish, loading from disk starts; when loads finish, the run ends on
			// the next frame.
			if ( async is FileDownloadNotif ) {
				fls.StartLoad();
			} else {
				scene.Framer.DeferCallForNextFrame( onFileAllLoadedDefered );
			}
		}
		
		private void onFileAllLoadedDefered( Notif n ) {
			// Clearing runFileNames lets a later run download a file again once its bytes are no
			// longer loaded.
			isWorking = false;
			runFileNames.Clear();
			DispatchNotif( new AsyncActionNotif( "all_complete" ) );
		}
		
		private void onFileLoaded( Notif n ) {
			AsyncActionNotif async = (AsyncActionNotif)n;
			if ( async is FileDownloadNotif ) {
				FileDownloader file = ((FileDownloadNotif)async).File;
				
				FileData fd = new FileData( file.Type, file.LocalFilePath );
				fls.StackFile( file.Id, fd );
			} else {
				toDispatch.Add( async as FileLoadNotif );
				scene.Framer.DeferCallForNextFrame( dispatchFile );
			}
		}
		
		private void dispatchFile( Notif n ) {
			foreach ( AsyncActionNotif notif in new List<AsyncActionNotif>(toDispatch) ) {
				DispatchNotif( notif );
			}
			toDispatch = new List<AsyncActionNotif>();
		}
		
		private void onFileLoadingError( Notif n ) {
			AsyncActionNotif async = (AsyncActionNotif)n;
			
			if ( async is FileDownloadNotif ) {
				toDispatch.Add( async as FileDownloadNotif );
				FileDownloader file = ((FileDownloadNotif)async).File;
				DebugFW.ERROR("DistantFileAvailablerStack :: Download error '" + async.Error.Description + "' on file '" + file.DistantFileUri + "'");
				
			} else {
				toDispatch.Add( async as FileLoadNotif );
				FileLoader file = ((FileLoadNotif)async).File;
				DebugFW.ERROR("DistantFileAvailablerStack :: Load from disk error '" + async.Error.Description + "' on file '" + file.File.Name + "'");
			}
			
			scene.Framer.DeferCallForNextFrame( dispatchFile );
		}
		
		private void onFileLoadingProgress( Notif n ) {
			AsyncActionNotif async = (AsyncActionNotif)n;
			if ( async is FileDownloadNotif ) {
				// Maps both phases onto one scale: downloading covers 0 to 0.9 and loading covers
				// 0.9 to 1, so a load at 0.5 reports 0.95.
				async.Progress *= 0.9f;
			} else {
				async.Progress = 0.9f + (async.Progress * 0.1f);
			}
			DispatchNotif( async );
		}
		#endregion
		
		override public void Destroy() {
			// dMaterials is nulled at the end of Destroy, so a second call returns here and does
			// nothing.
			if(dMaterials == null) return;
			
			fls.RemoveNotifListener( "all_complete", onFileAllLoaded );
			fls.RemoveNotifListener( "complete", onFileLoaded );
			fls.RemoveNotifListener( "error", onFileLoadingError );
			fls.RemoveNotifListener( "progress", onFileLoadingProgress );
			
			fds.RemoveNotifListener( "all_complete", onFileAllLoaded );
			fds.RemoveNotifListener( "complete", onFileLoaded );
			fds.RemoveNotifListener( "error", onFileLoadingError );
			fds.RemoveNotifListener( "progress", onFileLoadingProgress );
			
			fds.Destroy();
			fls.Destroy();
			
			scene.Framer.CancelDeferedCall( dispatchFile );
			scene.Framer.CancelDeferedCall( onFileAllLoadedDefered );
			
			if(System.IO.Directory.Exists(localPath))
				System.IO.Directory.Delete(localPath, true);
			
			toDispatch = null;
			
			foreach(KeyValuePair<string, UnityEngine.Material> kvp in dMaterials) {
				UnityEngine.Material m = kvp.Value;
				if(m != null) {
					if(m.mainTexture != null) {
						MonoBehaviour.Destroy(m.mainTexture);
					}
					MonoBehaviour.Destroy(m);
				}
			}
			dMaterials = null;
			
			base.Destroy();
		}
	}
}
