using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.nordevo.fw.unity.view.display.shaders;

namespace com.nordevo.fw.unity.view.display.data.spritesheet
{
	/// <summary>
	/// A loaded sheet asset (sprite sheet or bitmap font): its parsed data, its texture and the
	/// material drawing it.
	/// </summary>
	public class Spritesheet
	{
		private string assetId;
		private SpritesheetData data;
		private Texture2D texture;
		private bool ownsTexture;
		private Material mat;
		private Dictionary<string, SpriteData> sprites = new Dictionary<string, SpriteData>();
		
		/// <summary>
		/// UVs are built from the size the descriptor declares (meta.size or common scaleW/scaleH),
		/// or the texture's when it declares none. ownsTexture: destroy the texture with the sheet.
		/// </summary>
		public Spritesheet( string assetId, SpritesheetData data, Texture2D texture, bool ownsTexture )
		{
			this.assetId = assetId;
			this.data = data;
			this.texture = texture;
			this.ownsTexture = ownsTexture;
			
			mat = new Material( Shaders.AlphaSelfIllum );
			mat.mainTexture = texture;
			
			float w, h;
			declaredSize( out w, out h );
			data.BuildUVs( w, h );
		}
		
		private void declaredSize( out float w, out float h ) {
			w = texture != null ? texture.width : 1f;
			h = texture != null ? texture.height : 1f;
			Hashtable meta = data.MetaData;
			if ( meta == null ) return;
			Hashtable size = meta["size"] as Hashtable;
			if ( size != null ) {
				w = (float)System.Convert.ToDouble( size["w"] );
				h = (float)System.Convert.ToDouble( size["h"] );
			} else if ( meta["scaleW"] != null && meta["scaleH"] != null ) {
				w = float.Parse( (string)meta["scaleW"], System.Globalization.CultureInfo.InvariantCulture );
				h = float.Parse( (string)meta["scaleH"], System.Globalization.CultureInfo.InvariantCulture );
			}
		}
		
		public string AssetId { get { return assetId; } }
		public SpritesheetData Data { get { return data; } }
		public Material Mat { get { return mat; } }
		
		/// <summary>
		/// Null when the sheet has no such sprite.
		/// </summary>
		public SpriteData GetSpriteData( string spriteId ) {
			SpriteData sd;
			if ( sprites.TryGetValue( spriteId, out sd ) ) return sd;
			List<FrameData> frames = data.Sprites == null ? null : data.GetSpriteData( spriteId );
			if ( frames == null ) return null;
			sd = new SpriteData( spriteId, this, frames );
			sprites.Add( spriteId, sd );
			return sd;
		}
		
		public void Destroy() {
			SpritesheetManager.Instance.UnregisterSprites( data );
			if ( mat != null ) Object.Destroy( mat );
			if ( ownsTexture && texture != null ) Object.Destroy( texture );
			mat = null;
			texture = null;
			sprites.Clear();
		}
	}
}
