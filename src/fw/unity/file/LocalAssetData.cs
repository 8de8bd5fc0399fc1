using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace com.nordevo.fw.unity.file
{
	/// <summary>
	/// One entry of the asset table: id, asset type, version, HD flag and its files.
	/// </summary>
	public class LocalAssetData
	{
		private string id;
		private AssetType type;
		private string version;
		private bool isHD;
		private List<FileData> files = new List<FileData>();
		
		public LocalAssetData ()
		{
		}
		
		public void Init( string id, AssetType type, string version, bool isHD ) {
			this.id = id;
			this.type = type;
			this.version = version;
			this.isHD = isHD;
			this.files = new List<FileData>();
		}
		
		/// <summary>
		/// Keys: "id", "type" (AssetType id), "version", "isHD", "files": [{"type": FileType id, "name"}].
		/// </summary>
		public void Init( Hashtable ht ) {
			Init( (string)ht["id"],
				AssetType.GetAssetType( (string)ht["type"] ),
				Convert.ToString( ht["version"], CultureInfo.InvariantCulture ),
				ht["isHD"] != null && Convert.ToBoolean( ht["isHD"], CultureInfo.InvariantCulture ) );
			
			ArrayList jsFiles = ht["files"] as ArrayList;
			if ( jsFiles == null ) return;
			foreach ( Hashtable jsFile in jsFiles ) {
				AddFile( new FileData( FileType.GetFileType( (string)jsFile["type"] ), (string)jsFile["name"] ) );
			}
		}
		
		public void AddFile( FileData file ) {
			files.Add( file );
		}
		
		public string Id { get { return id; } }
		public AssetType Type { get { return type; } }
		public string Version { get { return version; } }
		public bool IsHD { get { return isHD; } }
		public List<FileData> Files { get { return files; } }
	}
}
