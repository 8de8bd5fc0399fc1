using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.nordevo.fw.unity.view.display.data.spritesheet
{
	/// <summary>
	/// A sprite resolved by AssetsManager.GetSpriteData: its frames in its sheet and the sheet's
	/// material. MetaData is the sheet's metadata (TexturePacker "meta", or for a font the
	/// attributes of its info and common nodes, e.g. "lineHeight", "base", as strings).
	/// </summary>
	public class SpriteData
	{
		private string id;
		private string assetId;
		private List<FrameData> frames;
		private Spritesheet spritesheet;
		
		public SpriteData( string id, Spritesheet spritesheet, List<FrameData> frames )
		{
			this.id = id;
			this.spritesheet = spritesheet;
			this.assetId = spritesheet.AssetId;
			this.frames = frames;
		}
		
		public string Id { get { return id; } }
		public string AssetId { get { return assetId; } }
		public List<FrameData> Frames { get { return frames; } }
		public Material Mat { get { return spritesheet.Mat; } }
		public Hashtable MetaData { get { return spritesheet.Data.MetaData; } }
	}
}
