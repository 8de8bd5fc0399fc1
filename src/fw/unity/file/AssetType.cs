/*
 * Represents a fixed set of four asset kinds as shared instances, each holding a string ID, and
 * maps those IDs back to their instances.
 */
using UnityEngine;

namespace com.nordevo.fw.unity.file
{
	public class AssetType
	{
		private string id;
		/// <summary>
		/// The private constructor keeps these four as the only instances, so callers can compare
		/// them by reference.
		/// </summary>
		private AssetType( string assetTypeID ) { id = assetTypeID;}
		public static readonly AssetType SPRITESHEET 	= new AssetType("spritesheet");
		public static readonly AssetType FONT 			= new AssetType("font");
		public static readonly AssetType XML 			= new AssetType("xml");
		public static readonly AssetType AUDIO 			= new AssetType("audio");
		
		public static AssetType GetAssetType( string assetTypeID )
		{
			switch ( assetTypeID )
			{
				case "spritesheet":
					return AssetType.SPRITESHEET;
				case "font":
					return AssetType.FONT;
				case "xml":
					return AssetType.XML;
				case "audio":
					return AssetType.AUDIO;
				// A null, unknown or differently-cased ID returns null.
				default:
					return null;
			}
		}
		
		/// <summary>
		/// This gives, for example, "com.nordevo.fw.unity.file.AssetType (font)".
		/// </summary>
		public override string ToString() { return base.ToString() + " ("+id+")"; }
		public string ID{ get{return id;} }
	}
}
