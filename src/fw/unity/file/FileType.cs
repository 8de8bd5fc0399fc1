using System;

namespace com.nordevo.fw.unity.file
{
	/// <summary>
	/// Kind of a file, named by an id ("image", "json", "xml", "audio") or found from its extension.
	/// </summary>
	public class FileType
	{
		private string id;
		private string[] extensions;
		
		private FileType( string fileTypeID, params string[] extensions ) {
			this.id = fileTypeID;
			this.extensions = extensions;
		}
		
		public static readonly FileType IMAGE	= new FileType("image", ".png", ".jpg", ".jpeg");
		public static readonly FileType JSON	= new FileType("json", ".json", ".txt");
		public static readonly FileType XML		= new FileType("xml", ".xml");
		public static readonly FileType AUDIO	= new FileType("audio", ".mp3", ".ogg", ".wav", ".m4a", ".aac");
		
		private static readonly FileType[] all = { IMAGE, JSON, XML, AUDIO };
		
		/// <summary>
		/// Null for an unknown id.
		/// </summary>
		public static FileType GetFileType( string fileTypeID ) {
			foreach ( FileType t in all ) {
				if ( t.id == fileTypeID ) return t;
			}
			return null;
		}
		
		/// <summary>
		/// Takes ".png" or "png", any case; null for an unknown extension.
		/// </summary>
		public static FileType GetFileTypeWithExtension( string extension ) {
			if ( extension == null ) return null;
			string ext = extension.ToLowerInvariant();
			if ( !ext.StartsWith(".") ) ext = "." + ext;
			foreach ( FileType t in all ) {
				if ( Array.IndexOf( t.extensions, ext ) >= 0 ) return t;
			}
			return null;
		}
		
		public override string ToString() { return base.ToString() + " ("+id+")"; }
		public string ID { get { return id; } }
	}
}
