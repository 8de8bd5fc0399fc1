using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using com.nordevo.fw.unity.coroutine;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.model.dto;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display.data.spritesheet;
using com.nordevo.fw.unity.view.display.data.spritesheet.parser;

namespace com.nordevo.fw.unity.model
{
	/// <summary>
	/// Loads the assets of the Config asset table: sprite sheets and fonts (descriptor + image),
	/// text assets (type xml: XML or JSON text) and sounds (nothing to load: native plays them).
	/// A bundled file name is read with Resources.Load("assets/" + name); a rooted name (a
	/// downloaded file) is read from disk.
	/// Stacked assets load one per frame once StartLoad is called, highest priority stack first;
	/// each load dispatches AsyncActionNotif "progress" (assets done / assets of the run) and the
	/// end of the run "all_complete". A stack's handler is called when its assets are loaded.
	/// Each sheet load dispatches StringNotif "ON_MATERIAL_UPDATED" (TheString = asset id).
	/// Text assets also load on demand, synchronously (GetString, GetXml).
	/// Asset ids missing from the table are asked from the server (getAssets) at the end of a run,
	/// then downloaded to SettingsAppResourcesPath, added to the table and loaded.
	/// </summary>
	public class AssetsManager : AbstractModel
	{
		public const string AssetsManagerActorID = "AssetsManager";
		public const string ON_MATERIAL_UPDATED = "ON_MATERIAL_UPDATED";
		
		private const string RESOURCES_ASSETS_PATH = "assets/";
		
		private Dictionary<string, Spritesheet> sheets = new Dictionary<string, Spritesheet>();
		private Dictionary<string, string> texts = new Dictionary<string, string>();
		private Dictionary<string, XmlDocument> xmls = new Dictionary<string, XmlDocument>();
		private List<string> sounds = new List<string>();
		private Dictionary<string, Hashtable> parsedJsons = new Dictionary<string, Hashtable>();
		/// <summary>
		/// UI ids that stacked each asset (ReleaseAssetsForUis removes an asset none holds).
		/// </summary>
		private Dictionary<string, List<string>> holders = new Dictionary<string, List<string>>();
		
		private List<AssetsStack> stacks = new List<AssetsStack>();
		private int stacksCount;
		private bool isRunning;
		private int runTotal;
		private int runDone;
		
		private int downloadsRunning;
		private List<string> missingDistantIds = new List<string>();
		private List<string> requestedDistantIds = new List<string>();
		
		public AssetsManager( string sceneID ) : base( AssetsManagerActorID, sceneID )
		{
		}
		
		private Config config { get { return Scene.Config; } }
		
		// ------------------------------------------ STACKS
		
		/// <summary>
		/// True while stacked assets load or distant files download.
		/// </summary>
		public bool IsLoading { get { return isRunning || downloadsRunning > 0; } }
		
		/// <summary>
		/// Stacks assets (uiIds: the UIs needing them, may be null) for the next StartLoad; returns
		/// every stacked asset id still to load.
		/// </summary>
		public List<string> StackAssetsForUis( List<string> assetIds, List<string> uiIds ) {
			newStack( assetIds, uiIds, Priority.MEDIUM, null );
			return getPendingIds();
		}
		
		/// <summary>
		/// Stacks and starts loading; handler gets an AsyncActionNotif "complete" (Result = the
		/// stack id) on a later frame, once these assets are loaded. Returns the stack id.
		/// </summary>
		public string StackAssetsForUisAndLoad( List<string> assetIds, List<string> uiIds, Priority priority, NotifHandler handler ) {
			AssetsStack stack = newStack( assetIds, uiIds, priority, handler );
			StartLoad();
			return stack.Id;
		}
		
		/// <summary>
		/// Drops a stack not loaded yet; its handler will not be called.
		/// </summary>
		public void CancelStackForUis( string stackId ) {
			foreach ( AssetsStack stack in new List<AssetsStack>( stacks ) ) {
				if ( stack.Id != stackId ) continue;
				stack.IsCanceled = true;
				stacks.Remove( stack );
			}
		}
		
		/// <summary>
		/// The UIs no longer need these assets; an asset no UI holds any more is removed.
		/// </summary>
		public void ReleaseAssetsForUis( List<string> assetIds, List<string> uiIds ) {
			foreach ( string assetId in assetIds ) {
				List<string> uis;
				if ( !holders.TryGetValue( assetId, out uis ) ) continue;
				if ( uiIds != null ) {
					foreach ( string uiId in uiIds ) uis.Remove( uiId );
				}
				if ( uis.Count == 0 ) RemoveAsset( assetId );
			}
		}
		
		public void StartLoad() {
			if ( isRunning ) return;
			isRunning = true;
			runTotal = getPendingIds().Count;
			runDone = 0;
			Scene.Framer.AddEnterFrameListener( onLoadFrame );
		}
		
		private AssetsStack newStack( List<string> assetIds, List<string> uiIds, Priority priority, NotifHandler handler ) {
			List<string> ids = assetIds != null ? new List<string>( assetIds ) : new List<string>();
			AssetsStack stack = new AssetsStack( ids, uiIds != null ? new List<string>( uiIds ) : new List<string>(), priority, handler, "assets_stack_" + ( ++stacksCount ) );
			
			foreach ( string assetId in ids ) {
				if ( uiIds == null ) continue;
				List<string> uis;
				if ( !holders.TryGetValue( assetId, out uis ) ) holders.Add( assetId, uis = new List<string>() );
				foreach ( string uiId in uiIds ) {
					if ( !uis.Contains( uiId ) ) uis.Add( uiId );
				}
			}
			
			if ( isRunning ) {
				List<string> pending = getPendingIds();
				foreach ( string assetId in ids ) {
					if ( pending.Contains( assetId ) ) runTotal++;
				}
			}
			stacks.Add( stack );
			return stack;
		}
		
		private List<string> getPendingIds() {
			List<string> pending = new List<string>();
			foreach ( AssetsStack stack in stacks ) {
				foreach ( string assetId in stack.AssetsIDs ) {
					if ( !pending.Contains( assetId ) && needsLoad( assetId ) ) pending.Add( assetId );
				}
			}
			return pending;
		}
		
		private bool needsLoad( string assetId ) {
			return !isLoaded( assetId ) && config.GetLocalAssetData( assetId ) != null;
		}
		
		private bool isLoaded( string assetId ) {
			return assetId != null && ( sheets.ContainsKey( assetId ) || texts.ContainsKey( assetId ) || sounds.Contains( assetId ) );
		}
		
		/// <summary>
		/// Loads one asset per frame; a stack whose assets are all there is completed.
		/// </summary>
		private void onLoadFrame( Notif n ) {
			while ( true ) {
				AssetsStack stack = null;
				foreach ( AssetsStack s in stacks ) {
					if ( stack == null || s.Priority.Level > stack.Priority.Level ) stack = s;
				}
				if ( stack == null ) {
					endRun();
					return;
				}
				
				string toLoad = null;
				foreach ( string assetId in stack.AssetsIDs ) {
					if ( isLoaded( assetId ) ) continue;
					if ( config.GetLocalAssetData( assetId ) == null ) {
						if ( !missingDistantIds.Contains( assetId ) && !requestedDistantIds.Contains( assetId ) ) {
							DebugFW.WARN( "AssetsManager :: asset '" + assetId + "' is not in the asset table" );
							missingDistantIds.Add( assetId );
						}
						continue;
					}
					toLoad = assetId;
					break;
				}
				
				if ( toLoad == null ) {
					stacks.Remove( stack );
					stack.IsOK = true;
					if ( stack.HandlerComplete != null && !stack.IsCanceled ) {
						stack.HandlerComplete( new AsyncActionNotif( AsyncActionNotif.COMPLETE, stack.Id ) );
					}
					continue;
				}
				
				loadAsset( toLoad );
				runDone++;
				DispatchNotif( new AsyncActionNotif( AsyncActionNotif.PROGRESS, runTotal > 0 ? Math.Min( 1f, (float)runDone / runTotal ) : 1f ) );
				return;
			}
		}
		
		private void endRun() {
			Scene.Framer.RemoveEnterFrameListener( onLoadFrame );
			isRunning = false;
			requestMissingDistantAssets();
			DispatchNotif( new AsyncActionNotif( AsyncActionNotif.ALL_COMPLETE ) );
		}
		
		// ------------------------------------------ LOADING
		
		/// <summary>
		/// Loads these assets now (those not loaded yet).
		/// </summary>
		internal void LoadAssetsNow( List<string> assetIds ) {
			foreach ( string assetId in assetIds ) {
				if ( !isLoaded( assetId ) ) loadAsset( assetId );
			}
		}
		
		private bool loadAsset( string assetId ) {
			LocalAssetData lad = config.GetLocalAssetData( assetId );
			if ( lad == null ) {
				DebugFW.ERROR( "AssetsManager :: unknown asset '" + assetId + "'" );
				return false;
			}
			try {
				if ( lad.Type == AssetType.SPRITESHEET || lad.Type == AssetType.FONT ) {
					loadSheet( lad );
				} else if ( lad.Type == AssetType.XML ) {
					texts[assetId] = readText( lad.Files[0] );
					xmls.Remove( assetId );
				} else if ( lad.Type == AssetType.AUDIO ) {
					if ( !sounds.Contains( assetId ) ) sounds.Add( assetId );
				} else {
					DebugFW.ERROR( "AssetsManager :: asset '" + assetId + "' has no known type" );
					return false;
				}
			} catch ( Exception e ) {
				DebugFW.ERROR( "AssetsManager :: cannot load asset '" + assetId + "': " + e.Message );
				return false;
			}
			return true;
		}
		
		private void loadSheet( LocalAssetData lad ) {
			FileData descriptor = null;
			FileData image = null;
			foreach ( FileData f in lad.Files ) {
				if ( f.Type == FileType.IMAGE ) image = f;
				else if ( descriptor == null ) descriptor = f;
			}
			
			parsedJsons.Remove( lad.Id );
			IParser parser;
			if ( lad.Type == AssetType.FONT ) parser = new FontParser( lad.IsHD );
			else parser = new AssetParser( lad.Id );
			SpritesheetData data = new SpritesheetData( readText( descriptor ), parser );
			
			Texture2D texture = null;
			bool ownsTexture = false;
			if ( image == null ) {
				DebugFW.ERROR( "AssetsManager :: sheet '" + lad.Id + "' has no image file" );
			} else if ( Path.IsPathRooted( image.Name ) ) {
				texture = new Texture2D( 2, 2 );
				texture.LoadImage( File.ReadAllBytes( image.Name ) );
				ownsTexture = true;
			} else {
				texture = Resources.Load( RESOURCES_ASSETS_PATH + image.Name ) as Texture2D;
				if ( texture == null ) DebugFW.ERROR( "AssetsManager :: missing image '" + image.Name + "' for sheet '" + lad.Id + "'" );
			}
			
			Spritesheet old;
			if ( sheets.TryGetValue( lad.Id, out old ) ) old.Destroy();
			sheets[lad.Id] = new Spritesheet( lad.Id, data, texture, ownsTexture );
			
			DispatchNotif( new StringNotif( ON_MATERIAL_UPDATED, false, lad.Id ) );
		}
		
		private string readText( FileData file ) {
			if ( Path.IsPathRooted( file.Name ) ) return File.ReadAllText( file.Name );
			TextAsset text = Resources.Load( RESOURCES_ASSETS_PATH + file.Name ) as TextAsset;
			if ( text == null ) throw new Exception( "missing resource '" + RESOURCES_ASSETS_PATH + file.Name + "'" );
			return text.text;
		}
		
		/// <summary>
		/// Forgets a loaded asset (a sheet's material is destroyed); it loads again if stacked or,
		/// for a text, if read.
		/// </summary>
		public void RemoveAsset( string assetId ) {
			if ( assetId == null ) return;
			Spritesheet sheet;
			if ( sheets.TryGetValue( assetId, out sheet ) ) {
				sheets.Remove( assetId );
				sheet.Destroy();
			}
			texts.Remove( assetId );
			xmls.Remove( assetId );
			sounds.Remove( assetId );
			parsedJsons.Remove( assetId );
			holders.Remove( assetId );
		}
		
		/// <summary>
		/// The loaded content: a Spritesheet, a text, or the LocalAssetData of a sound; null when
		/// not loaded.
		/// </summary>
		public object GetAssetContents( string assetId ) {
			if ( assetId == null ) return null;
			Spritesheet sheet;
			if ( sheets.TryGetValue( assetId, out sheet ) ) return sheet;
			string text;
			if ( texts.TryGetValue( assetId, out text ) ) return text;
			if ( sounds.Contains( assetId ) ) return config.GetLocalAssetData( assetId );
			return null;
		}
		
		// ------------------------------------------ SPRITES
		
		/// <summary>
		/// The sprite in that loaded sheet, or (assetId null) in the sheet that registered it last;
		/// null when not found.
		/// </summary>
		public SpriteData GetSpriteData( string spriteId, string assetId ) {
			if ( spriteId == null ) return null;
			if ( assetId == null ) assetId = GetAssetIdWithSpriteId( spriteId );
			Spritesheet sheet;
			if ( assetId == null || !sheets.TryGetValue( assetId, out sheet ) ) return null;
			return sheet.GetSpriteData( spriteId );
		}
		
		/// <summary>
		/// The loaded sheet holding this sprite (the one registered last); null when none.
		/// </summary>
		public string GetAssetIdWithSpriteId( string spriteId ) {
			SpritesheetData data = SpritesheetManager.Instance.GetSpritesheetData( spriteId );
			Spritesheet found = null;
			foreach ( Spritesheet sheet in sheets.Values ) {
				if ( sheet.Data == data ) return sheet.AssetId;
				if ( data == null && sheet.Data.Sprites != null && sheet.Data.Sprites.ContainsKey( spriteId ) ) found = sheet;
			}
			return found != null ? found.AssetId : null;
		}
		
		/// <summary>
		/// The material of a loaded sheet; null when not loaded.
		/// </summary>
		public Material GetMaterial( string assetId ) {
			Spritesheet sheet;
			if ( assetId == null || !sheets.TryGetValue( assetId, out sheet ) ) return null;
			return sheet.Mat;
		}
		
		public Hashtable GetCachedParsedJson( string assetId ) {
			Hashtable ht = null;
			if ( assetId != null ) parsedJsons.TryGetValue( assetId, out ht );
			return ht;
		}
		
		public void CacheParsedJson( string assetId, Hashtable parsed ) {
			if ( assetId == null ) return;
			parsedJsons[assetId] = parsed;
		}
		
		// ------------------------------------------ TEXTS
		
		/// <summary>
		/// path "/" gives the whole text; any other path is an XPath evaluated from the document
		/// element (so "KEY" and "/root/KEY" both work) and gives the node's inner text. Null when
		/// the asset or the node does not exist.
		/// </summary>
		public string GetString( string assetId, string path ) {
			return GetString( assetId, path, false, null );
		}
		
		public string GetString( string assetId, string path, bool evaluate ) {
			return GetString( assetId, path, evaluate, null );
		}
		
		/// <summary>
		/// evaluate: {name} placeholders go through the scene's runtime evaluator; then vars
		/// replace {0}, {1}...
		/// </summary>
		public string GetString( string assetId, string path, bool evaluate, params string[] vars ) {
			string s;
			if ( path == "/" ) {
				s = getText( assetId );
			} else {
				XmlDocument doc = GetXml( assetId ) as XmlDocument;
				XmlNode node = doc == null ? null : doc.DocumentElement.SelectSingleNode( path );
				s = node == null ? null : node.InnerText;
			}
			if ( s == null ) {
				DebugFW.WARN( "AssetsManager :: no string '" + path + "' in '" + assetId + "'" );
				return "";
			}
			return processString( s, evaluate, vars );
		}
		
		/// <summary>
		/// Inner texts of every node the XPath selects (from the document element).
		/// </summary>
		public List<string> GetStringsFromXml( string assetId, string path, bool evaluate, params string[] vars ) {
			List<string> strings = new List<string>();
			XmlDocument doc = GetXml( assetId ) as XmlDocument;
			if ( doc == null ) return strings;
			foreach ( XmlNode node in doc.DocumentElement.SelectNodes( path ) ) {
				strings.Add( processString( node.InnerText, evaluate, vars ) );
			}
			return strings;
		}
		
		/// <summary>
		/// The parsed document of a text asset (an XmlDocument); null when missing or not XML.
		/// </summary>
		public XmlNode GetXml( string assetId ) {
			XmlDocument doc;
			if ( assetId != null && xmls.TryGetValue( assetId, out doc ) ) return doc;
			string text = getText( assetId );
			if ( text == null ) return null;
			doc = new XmlDocument();
			try {
				doc.LoadXml( text );
			} catch ( XmlException e ) {
				DebugFW.ERROR( "AssetsManager :: asset '" + assetId + "' is not XML: " + e.Message );
				return null;
			}
			xmls[assetId] = doc;
			return doc;
		}
		
		private string getText( string assetId ) {
			if ( assetId == null ) return null;
			string text;
			if ( !texts.TryGetValue( assetId, out text ) ) {
				LocalAssetData lad = config.GetLocalAssetData( assetId );
				if ( lad == null || lad.Type != AssetType.XML || !loadAsset( assetId ) ) return null;
				texts.TryGetValue( assetId, out text );
			}
			return text;
		}
		
		private string processString( string s, bool evaluate, string[] vars ) {
			if ( evaluate && Scene.StringRuntimeEvaluator != null ) s = StringUtils.MatchRuntimeVariable( s, Scene.StringRuntimeEvaluator );
			if ( vars != null && vars.Length > 0 ) s = StringUtils.InjectVars( s, vars );
			return s;
		}
		
		// ------------------------------------------ DISTANT ASSETS
		
		/// <summary>
		/// Asset ids asked for but missing from the asset table, to fetch with getAssets.
		/// </summary>
		public List<string> GetMissingDistantAssetsIds() {
			return new List<string>( requestedDistantIds );
		}
		
		private void requestMissingDistantAssets() {
			if ( missingDistantIds.Count == 0 || requestedDistantIds.Count > 0 || Scene.ServerCaller == null ) return;
			requestedDistantIds.AddRange( missingDistantIds );
			missingDistantIds.Clear();
			Scene.ServerCaller.AddRemoteAction( BasicRemoteActionsList.RAGetDistantAssets, ServerCallsManager.RemoteActionUrgency.RemoteActionUrgencyASAP );
		}
		
		public void SetMissingDistantAssetsCallError( Error error ) {
			DebugFW.WARN( "AssetsManager :: getAssets failed: " + ( error != null ? error.Description : "" ) );
			requestedDistantIds.Clear();
		}
		
		public void SetMissingDistantAssetsCallResult( DistantAssetData data ) {
			requestedDistantIds.Clear();
			download( data, false );
		}
		
		/// <summary>
		/// Downloads the files of an asset pack, adds its assets to the table and loads them;
		/// "all_complete" ends the load run (or "error" when a download fails). No pack (null)
		/// downloads nothing: the run ends with "all_complete".
		/// </summary>
		public void StartLoadDistantAssets( DistantAssetData data ) {
			download( data, true );
		}
		
		/// <summary>
		/// Each file of each asset is fetched from data.Uri + "/" + its name into
		/// SettingsAppResourcesPath + "/" + its name.
		/// </summary>
		private void download( DistantAssetData data, bool notify ) {
			if ( data == null ) { StartLoad(); return; }
			string localDir = config.GetVar( "SettingsAppResourcesPath" );
			string baseUri = data.Uri == null ? "" : data.Uri.TrimEnd( '/' );
			FileDownloadStack fds = new FileDownloadStack( Priority.HIGH, CoroutinerChannel.AssetsManager );
			List<LocalAssetData> lads = new List<LocalAssetData>( data.GetLocalAssets().Values );
			foreach ( LocalAssetData lad in lads ) {
				foreach ( FileData f in lad.Files ) {
					fds.StackFile( lad.Id, f.Type, baseUri + "/" + f.Name, localDir + "/" + f.Name );
				}
			}
			
			bool failed = false;
			NotifHandler onNotif = null;
			onNotif = delegate( Notif n ) {
				AsyncActionNotif async = (AsyncActionNotif)n;
				if ( n.Type == AsyncActionNotif.PROGRESS ) {
					if ( notify ) DispatchNotif( new AsyncActionNotif( AsyncActionNotif.PROGRESS, async.Progress * 0.9f ) );
					return;
				}
				if ( n.Type == AsyncActionNotif.ERROR ) {
					failed = true;
					DebugFW.ERROR( "AssetsManager :: download error '" + async.Error.Description + "' on '" + ((FileDownloadNotif)n).File.DistantFileUri + "'" );
					return;
				}
				if ( n.Type != AsyncActionNotif.ALL_COMPLETE ) return;
				
				fds.RemoveNotifListener( AsyncActionNotif.PROGRESS, onNotif );
				fds.RemoveNotifListener( AsyncActionNotif.ERROR, onNotif );
				fds.RemoveNotifListener( AsyncActionNotif.ALL_COMPLETE, onNotif );
				fds.Destroy();
				downloadsRunning--;
				
				if ( failed ) {
					if ( notify ) {
						AsyncActionNotif error = new AsyncActionNotif( AsyncActionNotif.ERROR );
						error.Error = new Error( "AssetsManager :: asset pack download failed (" + data.Uri + ")" );
						DispatchNotif( error );
					}
					return;
				}
				
				List<string> ids = new List<string>();
				for ( int i = 0; i < lads.Count; i++ ) {
					LocalAssetData lad = lads[i];
					LocalAssetData local = new LocalAssetData();
					local.Init( lad.Id, lad.Type, lad.Version, lad.IsHD );
					foreach ( FileData f in lad.Files ) local.AddFile( new FileData( f.Type, localDir + "/" + f.Name ) );
					config.UpdateAsset( local, i == lads.Count - 1 );
					RemoveAsset( lad.Id );
					ids.Add( lad.Id );
				}
				newStack( ids, null, Priority.HIGH, null );
				StartLoad();
			};
			fds.AddNotifListener( AsyncActionNotif.PROGRESS, onNotif );
			fds.AddNotifListener( AsyncActionNotif.ERROR, onNotif );
			fds.AddNotifListener( AsyncActionNotif.ALL_COMPLETE, onNotif );
			downloadsRunning++;
			fds.StartLoad();
		}
	}
}
