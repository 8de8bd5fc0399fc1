using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using com.nordevo.project.phonefight.model.db;

namespace com.nordevo.fw.unity.utils
{
	public static class FileUtils
	{
		/// <summary>
		/// Reads a save file written with BinaryFormatter (an IJsonSerializedObject) and returns its
		/// serialized text; null when the file is missing, unreadable or rejected on load.
		/// </summary>
		public static string DeserializeFile( string path ) {
			if ( !File.Exists( path ) ) return null;
			try {
				using ( Stream stream = File.Open( path, FileMode.Open, FileAccess.Read ) ) {
					BinaryFormatter formatter = new BinaryFormatter();
					IJsonSerializedObject jso = formatter.Deserialize( stream ) as IJsonSerializedObject;
					return jso == null ? null : jso.SerializedObject;
				}
			} catch ( Exception e ) {
				DebugFW.WARN( "FileUtils.DeserializeFile('" + path + "') failed: " + e.Message );
				return null;
			}
		}
	}
}
