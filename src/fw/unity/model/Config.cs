using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.model
{
	/// <summary>
	/// Application configuration read from the bundled files conf/config.xml (settings and vars),
	/// conf/states.xml, conf/uis.xml and conf/assets.xml (asset table). Asset table changes made
	/// with UpdateAsset are saved in SettingsAppResourcesPath and read back on the next launch.
	/// Nodes are given as Hashtables: attribute a -> key "-a", child elements by name (a Hashtable,
	/// or an ArrayList when repeated), text -> "#text".
	/// </summary>
	public class Config : AbstractModel
	{
		public const string ConfigActorID = "Config";
		/// <summary>
		/// Environment variable that replaces the var ServerBaseUrl (e.g. "http://127.0.0.1:9000").
		/// </summary>
		public const string ServerUrlEnvironmentVariable = "GAME_SERVER_URL";
		
		private const string SERVER_BASE_URL_VAR = "ServerBaseUrl";
		private const string ASSETS_UPDATES_FILE = "assets_updates.xml";
		
		private Dictionary<string, string> vars = new Dictionary<string, string>();
		
		private string defaultState;
		private string mainLoader;
		private bool lockViewOnStateChange;
		private bool promptHdAssets;
		private bool hdIPad;
		private bool googlePlus;
		private string language;
		private string countryCode;
		private string currencyCode;
		private UnitSystem unitSystem;
		private float enlargementRatio;
		
		private Dictionary<string, XmlElement> states = new Dictionary<string, XmlElement>();
		private Dictionary<string, XmlElement> uis = new Dictionary<string, XmlElement>();
		private List<string> preloadAssets = new List<string>();
		private Dictionary<string, LocalAssetData> assets = new Dictionary<string, LocalAssetData>();
		private Dictionary<string, LocalAssetData> updatedAssets = new Dictionary<string, LocalAssetData>();
		
		public Config( string sceneID ) : base( ConfigActorID, sceneID )
		{
		}
		
		// ------------------------------------------ BUILD
		
		/// <summary>
		/// Reads every file, creates SettingsAppResourcesPath, loads the preload assets (the loader
		/// UI draws with them) and dispatches Notif.COMPLETE on the next frame.
		/// </summary>
		public void Build() {
			XmlElement conf = loadXml( "conf/config" );
			defaultState			= attr( conf, "defaultState", null );
			mainLoader				= attr( conf, "mainLoader", null );
			lockViewOnStateChange	= attr( conf, "lockViewOnStateChange", "false" ) == "true";
			promptHdAssets			= attr( conf, "promptHdAssets", "true" ) == "true";
			hdIPad					= attr( conf, "hdIPad", "false" ) == "true";
			googlePlus				= attr( conf, "googlePlus", "false" ) == "true";
			language				= attr( conf, "language", "en" );
			countryCode				= attr( conf, "country", "US" );
			currencyCode			= attr( conf, "currency", "USD" );
			unitSystem				= (UnitSystem)Enum.Parse( typeof(UnitSystem), attr( conf, "unitSystem", "Metric" ), true );
			enlargementRatio		= float.Parse( attr( conf, "enlargementRatio", "1" ), CultureInfo.InvariantCulture );
			
			foreach ( XmlElement v in conf.GetElementsByTagName( "var" ) ) {
				vars[v.GetAttribute( "name" )] = v.GetAttribute( "value" );
			}
			string serverUrl = Environment.GetEnvironmentVariable( ServerUrlEnvironmentVariable );
			if ( !string.IsNullOrEmpty( serverUrl ) ) {
				vars[SERVER_BASE_URL_VAR] = serverUrl.TrimEnd( '/' );
			}
			foreach ( string key in new List<string>( vars.Keys ) ) {
				vars[key] = ParseValue( vars[key] );
			}
			vars["SettingsAppResourcesPath"] = SettingsDataPath + "/AppResources";
			Directory.CreateDirectory( vars["SettingsAppResourcesPath"] );
			
			XmlElement statesRoot = loadXml( "conf/states" );
			foreach ( XmlElement s in statesRoot.GetElementsByTagName( "state" ) ) {
				states[s.GetAttribute( "id" )] = s;
			}
			foreach ( XmlElement p in statesRoot.GetElementsByTagName( "preload" ) ) {
				foreach ( XmlElement a in p.GetElementsByTagName( "asset" ) ) preloadAssets.Add( a.GetAttribute( "id" ) );
			}
			foreach ( XmlElement u in loadXml( "conf/uis" ).GetElementsByTagName( "ui" ) ) {
				uis[u.GetAttribute( "id" )] = u;
			}
			
			readAssets( loadXml( "conf/assets" ), assets );
			string updatesPath = assetsUpdatesPath;
			if ( Scene.DebugResetConfOnLaunch ) {
				if ( File.Exists( updatesPath ) ) File.Delete( updatesPath );
			} else if ( File.Exists( updatesPath ) ) {
				XmlDocument doc = new XmlDocument();
				doc.Load( updatesPath );
				readAssets( doc.DocumentElement, updatedAssets );
				foreach ( LocalAssetData lad in updatedAssets.Values ) assets[lad.Id] = lad;
			}
			
			Scene.AssetsManager.LoadAssetsNow( preloadAssets );
			
			Scene.Framer.DeferCallForNextFrame( onBuilt );
		}
		
		private void onBuilt( Notif n ) {
			DispatchNotif( new Notif( Notif.COMPLETE ) );
		}
		
		private XmlElement loadXml( string path ) {
			TextAsset text = Resources.Load( path ) as TextAsset;
			if ( text == null ) {
				throw new Exception( "Config: missing resource '" + path + "'" );
			}
			XmlDocument doc = new XmlDocument();
			doc.LoadXml( text.text );
			return doc.DocumentElement;
		}
		
		private static string attr( XmlElement e, string name, string defaultValue ) {
			return e.HasAttribute( name ) ? e.GetAttribute( name ) : defaultValue;
		}
		
		/// <summary>
		/// &lt;asset id type version hd&gt;&lt;file type name/&gt;...&lt;/asset&gt;
		/// </summary>
		private static void readAssets( XmlElement root, Dictionary<string, LocalAssetData> table ) {
			foreach ( XmlElement a in root.GetElementsByTagName( "asset" ) ) {
				LocalAssetData lad = new LocalAssetData();
				lad.Init( a.GetAttribute( "id" ), AssetType.GetAssetType( a.GetAttribute( "type" ) ), a.GetAttribute( "version" ), a.GetAttribute( "hd" ) == "true" );
				foreach ( XmlElement f in a.GetElementsByTagName( "file" ) ) {
					lad.AddFile( new FileData( FileType.GetFileType( f.GetAttribute( "type" ) ), f.GetAttribute( "name" ) ) );
				}
				table[lad.Id] = lad;
			}
		}
		
		private string assetsUpdatesPath {
			get { return vars["SettingsAppResourcesPath"] + "/" + ASSETS_UPDATES_FILE; }
		}
		
		// ------------------------------------------ VARS
		
		/// <summary>
		/// Null when the var is not defined.
		/// </summary>
		public string GetVar( string name ) {
			string value = null;
			if ( name != null ) vars.TryGetValue( name, out value );
			return value;
		}
		
		public bool HasVar( string name ) {
			return name != null && vars.ContainsKey( name );
		}
		
		/// <summary>
		/// Replaces each {name} by the var name; unknown names are left as they are.
		/// </summary>
		public string ParseValue( string value ) {
			if ( value == null ) return null;
			return Regex.Replace( value, @"\{([^{}]+)\}", delegate( Match m ) {
				string v = GetVar( m.Groups[1].Value );
				return v != null ? v : m.Value;
			} );
		}
		
		public void OverrideCountryCode( string code ) {
			countryCode = code;
		}
		
		public void SetUniqueDeviceId( string code ) {
			vars["udid"] = code;
		}
		
		public string Env { get { return GetVar( "env" ); } }
		public bool EnvIsAndroid { get { return Env == "android"; } }
		public string SettingsDataPath { get { return Application.persistentDataPath; } }
		/// <summary>
		/// The read-only bundled data root: the application's folder.
		/// </summary>
		public string BundleDataPath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd( '/', '\\' ); } }
		public bool ShouldPromptHdAssets { get { return promptHdAssets; } }
		public bool IsHdIPad { get { return hdIPad; } }
		public bool IsGooglePlusActivated { get { return googlePlus; } }
		public string Language { get { return language; } }
		public string CountryCode { get { return countryCode; } }
		public string CurrencyCode { get { return currencyCode; } }
		public UnitSystem UnitSystem { get { return unitSystem; } }
		public float EnlargementRatio { get { return enlargementRatio; } }
		
		/// <summary>
		/// True for a non-HD asset when the enlargement ratio is not 1.
		/// </summary>
		public bool ShouldEnlargeAsset( string assetId ) {
			LocalAssetData lad = GetLocalAssetData( assetId );
			return enlargementRatio != 1f && lad != null && !lad.IsHD;
		}
		
		// ------------------------------------------ STATES
		
		public string DefaultState { get { return defaultState; } }
		
		public bool ShouldLockViewOnStateChange() {
			return lockViewOnStateChange;
		}
		
		public string GetStatesMainLoader() {
			return mainLoader;
		}
		
		public bool HasState( string stateId ) {
			return stateId != null && states.ContainsKey( stateId );
		}
		
		public Hashtable GetStateNode( string stateId ) {
			XmlElement s = getState( stateId );
			return s == null ? null : toHashtable( s );
		}
		
		/// <summary>
		/// Attribute load_before_close (default true): load the next state's assets before closing
		/// the current UIs.
		/// </summary>
		public bool MustLoadStateBeforeClose( string stateId ) {
			XmlElement s = getState( stateId );
			return s == null || attr( s, "load_before_close", "true" ) == "true";
		}
		
		/// <summary>
		/// Attribute open_uis, comma separated, in order.
		/// </summary>
		public List<string> GetStateUisToOpen( string stateId, bool unused ) {
			List<string> list = new List<string>();
			XmlElement s = getState( stateId );
			if ( s == null ) return list;
			foreach ( string id in s.GetAttribute( "open_uis" ).Split( ',' ) ) {
				string uiId = id.Trim();
				if ( uiId.Length > 0 && !list.Contains( uiId ) ) list.Add( uiId );
			}
			return list;
		}
		
		/// <summary>
		/// Going to an overlay state (overlay="true") closes only the open UIs that only overlay
		/// states show; going to another state closes every open UI it does not list.
		/// </summary>
		public List<string> GetStateUisToClose( string stateId ) {
			List<string> toClose = new List<string>();
			List<string> toOpen = GetStateUisToOpen( stateId, true );
			StatesManager sm = Scene.StatesManager;
			if ( sm == null ) return toClose;
			
			bool overlay = isOverlay( getState( stateId ) );
			List<string> fullStatesUis = new List<string>();
			foreach ( XmlElement s in states.Values ) {
				if ( !isOverlay( s ) ) fullStatesUis.AddRange( GetStateUisToOpen( s.GetAttribute( "id" ), true ) );
			}
			
			foreach ( string uiId in sm.GetOpenedUIsNames() ) {
				if ( toOpen.Contains( uiId ) || toClose.Contains( uiId ) ) continue;
				if ( overlay && fullStatesUis.Contains( uiId ) ) continue;
				toClose.Add( uiId );
			}
			// In depth order, back UIs first: the next state opens as the last one closes, so that
			// one is a front UI, not a back UI such as the main face.
			toClose.Sort( ( a, b ) => int.Parse( attr( getUi( b ), "level", "0" ) ).CompareTo( int.Parse( attr( getUi( a ), "level", "0" ) ) ) );
			return toClose;
		}
		
		/// <summary>
		/// Seconds per UI id from the state's &lt;delay ui="" open="" close=""/&gt; nodes.
		/// </summary>
		public Dictionary<string, double> GetStateDelays( string stateId, bool isClose ) {
			Dictionary<string, double> delays = new Dictionary<string, double>();
			XmlElement s = getState( stateId );
			if ( s == null ) return delays;
			foreach ( XmlElement d in s.GetElementsByTagName( "delay" ) ) {
				string value = attr( d, isClose ? "close" : "open", null );
				if ( value != null ) delays[d.GetAttribute( "ui" )] = double.Parse( value, CultureInfo.InvariantCulture );
			}
			return delays;
		}
		
		/// <summary>
		/// The state's assets, then the assets of the UIs it opens, then (first load only) the
		/// preload assets; each node has "-id".
		/// </summary>
		public List<Hashtable> GetStateAssetsNodes( string stateId, bool unused, bool isFirstLoad ) {
			List<Hashtable> nodes = new List<Hashtable>();
			List<string> ids = new List<string>();
			XmlElement s = getState( stateId );
			if ( s != null ) addAssetNodes( s, nodes, ids );
			foreach ( string uiId in GetStateUisToOpen( stateId, true ) ) {
				XmlElement ui = getUi( uiId );
				if ( ui != null ) addAssetNodes( ui, nodes, ids );
			}
			if ( isFirstLoad ) {
				foreach ( string id in preloadAssets ) {
					if ( ids.Contains( id ) ) continue;
					ids.Add( id );
					Hashtable node = new Hashtable();
					node["-id"] = id;
					nodes.Add( node );
				}
			}
			return nodes;
		}
		
		private void addAssetNodes( XmlElement parent, List<Hashtable> nodes, List<string> ids ) {
			foreach ( XmlNode child in parent.ChildNodes ) {
				XmlElement a = child as XmlElement;
				if ( a == null || a.Name != "asset" || ids.Contains( a.GetAttribute( "id" ) ) ) continue;
				ids.Add( a.GetAttribute( "id" ) );
				nodes.Add( toHashtable( a ) );
			}
		}
		
		private XmlElement getState( string stateId ) {
			XmlElement s = null;
			if ( stateId != null ) states.TryGetValue( stateId, out s );
			return s;
		}
		
		private static bool isOverlay( XmlElement state ) {
			return state != null && state.GetAttribute( "overlay" ) == "true";
		}
		
		// ------------------------------------------ UIS
		
		/// <summary>
		/// Full type name of the UI class; null for an unknown UI id.
		/// </summary>
		public string GetUiClassName( string uiId ) {
			XmlElement ui = getUi( uiId );
			return ui == null ? null : attr( ui, "class", null );
		}
		
		public Hashtable GetUiNode( string uiId ) {
			XmlElement ui = getUi( uiId );
			return ui == null ? null : toHashtable( ui );
		}
		
		/// <summary>
		/// The UI's own assets (removed when it closes); each node has "-id".
		/// </summary>
		public List<Hashtable> GetUiAssetsNodes( string uiId, bool unused ) {
			List<Hashtable> nodes = new List<Hashtable>();
			XmlElement ui = getUi( uiId );
			if ( ui != null ) addAssetNodes( ui, nodes, new List<string>() );
			return nodes;
		}
		
		private XmlElement getUi( string uiId ) {
			XmlElement ui = null;
			if ( uiId != null ) uis.TryGetValue( uiId, out ui );
			return ui;
		}
		
		private static Hashtable toHashtable( XmlElement e ) {
			Hashtable ht = new Hashtable();
			foreach ( XmlAttribute a in e.Attributes ) {
				ht["-" + a.Name] = a.Value;
			}
			foreach ( XmlNode child in e.ChildNodes ) {
				XmlElement ce = child as XmlElement;
				if ( ce == null ) {
					if ( child.NodeType == XmlNodeType.Text || child.NodeType == XmlNodeType.CDATA ) ht["#text"] = child.Value;
					continue;
				}
				Hashtable cht = toHashtable( ce );
				object existing = ht[ce.Name];
				if ( existing == null ) {
					ht[ce.Name] = cht;
				} else if ( existing is ArrayList ) {
					((ArrayList)existing).Add( cht );
				} else {
					ht[ce.Name] = new ArrayList() { existing, cht };
				}
			}
			return ht;
		}
		
		// ------------------------------------------ ASSET TABLE
		
		/// <summary>
		/// Null for an unknown asset id.
		/// </summary>
		public LocalAssetData GetLocalAssetData( string assetId ) {
			LocalAssetData lad = null;
			if ( assetId != null ) assets.TryGetValue( assetId, out lad );
			return lad;
		}
		
		/// <summary>
		/// Adds or replaces an asset of the table; save writes every change made so far to
		/// SettingsAppResourcesPath, so that it is read again on the next launch.
		/// </summary>
		public void UpdateAsset( LocalAssetData lad, bool save ) {
			assets[lad.Id] = lad;
			updatedAssets[lad.Id] = lad;
			if ( !save ) return;
			
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement( "assets" );
			doc.AppendChild( root );
			foreach ( LocalAssetData a in updatedAssets.Values ) {
				XmlElement ae = doc.CreateElement( "asset" );
				ae.SetAttribute( "id", a.Id );
				ae.SetAttribute( "type", a.Type != null ? a.Type.ID : "" );
				ae.SetAttribute( "version", a.Version );
				ae.SetAttribute( "hd", a.IsHD ? "true" : "false" );
				foreach ( FileData f in a.Files ) {
					XmlElement fe = doc.CreateElement( "file" );
					fe.SetAttribute( "type", f.Type != null ? f.Type.ID : "" );
					fe.SetAttribute( "name", f.Name );
					ae.AppendChild( fe );
				}
				root.AppendChild( ae );
			}
			doc.Save( assetsUpdatesPath );
		}
	}
}
