using UnityEngine;

namespace com.nordevo.fw.unity.view.display.data.spritesheet
{
	/// <summary>
	/// One frame of a sprite sheet or one glyph of a bitmap font.
	/// Frame: the rectangle in the sheet, in pixels, y from the top of the image.
	/// Offset: for sheets the trimmed sprite's source rectangle (TexturePacker spriteSourceSize),
	/// for glyphs (xoffset, yoffset, width, height). XAdvance: glyph advance (0 for sheets).
	/// UVs (after BuildUVs): x = left u, y = bottom v, width = right u, height = top v
	/// (edges, not sizes; v grows upwards as in Unity textures).
	/// </summary>
	public class FrameData
	{
		private string name;
		private Rect frame;
		private Rect origin;
		private Rect offset;
		private int xAdvance;
		private Rect uvs;
		
		public FrameData( string name, Rect frame, Rect origin, Rect offset ) : this( name, frame, origin, offset, 0 )
		{
		}
		
		public FrameData( string name, Rect frame, Rect origin, Rect offset, int xAdvance )
		{
			this.name = name;
			this.frame = frame;
			this.origin = origin;
			this.offset = offset;
			this.xAdvance = xAdvance;
		}
		
		public void BuildUVs( float textureWidth, float textureHeight ) {
			uvs = new Rect(
				origin.x / textureWidth,
				1f - ( origin.y + origin.height ) / textureHeight,
				( origin.x + origin.width ) / textureWidth,
				1f - origin.y / textureHeight );
		}
		
		public string Name { get { return name; } }
		public Rect Frame { get { return frame; } }
		public Rect Origin { get { return origin; } }
		public Rect Offset { get { return offset; } }
		public int XAdvance { get { return xAdvance; } }
		public Rect UVs { get { return uvs; } }
	}
}
