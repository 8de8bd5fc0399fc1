using System;
using UnityEngine;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.shaders;

namespace com.nordevo.fw.unity.file
{
	/// <summary>
	/// Turns loaded file bytes into an object of the requested type. Only images into a
	/// Material (a new Texture2D as its main texture) are mounted; anything else gives null.
	/// </summary>
	public class AssetMounter
	{
		private Type objType;
		private FileType fileType;
		
		private AssetMounter( Type objType, FileType fileType ) {
			this.objType = objType;
			this.fileType = fileType;
		}
		
		public static AssetMounter GetMounter( Type objType, FileType fileType, Scene scene ) {
			return new AssetMounter( objType, fileType );
		}
		
		public object Mount( byte[] bytes ) {
			if ( objType == typeof(Material) && fileType == FileType.IMAGE ) {
				Texture2D texture = new Texture2D( 2, 2 );
				texture.LoadImage( bytes );
				Material material = new Material( Shaders.AlphaSelfIllum );
				material.mainTexture = texture;
				return material;
			}
			DebugFW.ERROR( "AssetMounter :: cannot mount " + fileType + " as " + objType );
			return null;
		}
	}
}
