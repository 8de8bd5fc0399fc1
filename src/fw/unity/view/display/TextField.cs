using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display.data.spritesheet;

namespace com.nordevo.fw.unity.view.display
{
	/// <summary>
	/// Text drawn with a bitmap font. The font is a sprite sheet asset parsed by FontParser: each
	/// glyph is the sprite "face_letter" (face = the font asset id) whose frame carries the glyph
	/// offset and x-advance. Lines go downwards from the top, the first line highest; the origin
	/// is the bottom-left of the text block.
	/// </summary>
	public class TextField : ContentObject
	{
		private string fontID;
		private string text;
		private bool multiline;
		private int forcedWidth;
		private Color color;
		private float lineHeight;

		private List<Rect> glyphRects;
		private List<Rect> glyphUVs;

		public TextField() : base()
		{
			text = string.Empty;
			multiline = true;
			color = Color.white;
			glyphRects = new List<Rect>();
			glyphUVs = new List<Rect>();
		}

		/// <summary>
		/// Pool set up: (fontId).
		/// </summary>
		public override void Setup(params object[] objects)
		{
			base.Setup(objects);
			fontID = (objects != null && objects.Length > 0) ? objects[0] as string : null;
			text = string.Empty;
			multiline = true;
			forcedWidth = 0;
			color = Color.white;
			lineHeight = 0f;
			material = null;
			updateMaterial();
			layout();
		}

		//-------------------------------
		// public API
		//

		public string Text {
			get { return text; }
			set {
				text = value == null ? string.Empty : value;
				layout();
			}
		}

		/// <summary>
		/// Maximum width of a line in pixels (0: none). Longer lines wrap at spaces when
		/// Multiline, and are cut otherwise.
		/// </summary>
		public int ForcedWidth {
			get { return forcedWidth; }
			set {
				forcedWidth = value;
				layout();
			}
		}

		/// <summary>
		/// When false the text stays on one line ("\n" shows as a space).
		/// </summary>
		public bool Multiline {
			get { return multiline; }
			set {
				multiline = value;
				layout();
			}
		}

		public Color Color {
			get { return color; }
		}

		/// <summary>
		/// Line height of the font ("lineHeight" of the font description).
		/// </summary>
		public float LineHeight {
			get {
				if (lineHeight <= 0f) {
					lineHeight = readLineHeight();
				}
				return lineHeight;
			}
		}

		//-------------------------------
		// layout
		//

		private SpriteData getGlyph(char c)
		{
			if (fontID == null) {
				return null;
			}
			return Scene.DefaultScene.AssetsManager.GetSpriteData(fontID + "_" + c, fontID);
		}

		private float readLineHeight()
		{
			SpriteData glyph = getGlyph('A');
			if (glyph == null) {
				return 0f;
			}
			Hashtable meta = glyph.MetaData;
			if (meta != null && meta["lineHeight"] != null) {
				return Convert.ToSingle(meta["lineHeight"]);
			}
			FrameData frame = glyph.Frames[0];
			return frame.Offset.y + frame.Frame.height;
		}

		private float advance(SpriteData glyph)
		{
			return glyph == null ? 0f : glyph.Frames[0].XAdvance;
		}

		private float measure(string s)
		{
			float w = 0f;
			for (int i = 0; i < s.Length; i++) {
				w += advance(getGlyph(s[i]));
			}
			return w;
		}

		/// <summary>
		/// Splits the text into the lines to draw.
		/// </summary>
		private List<string> buildLines()
		{
			List<string> lines = new List<string>();
			if (!multiline) {
				string single = text.Replace('\n', ' ');
				if (forcedWidth > 0) {
					float w = 0f;
					int n = 0;
					while (n < single.Length) {
						float a = advance(getGlyph(single[n]));
						if (w + a > forcedWidth) {
							break;
						}
						w += a;
						n++;
					}
					single = single.Substring(0, n);
				}
				lines.Add(single);
				return lines;
			}

			string[] paragraphs = text.Split('\n');
			for (int p = 0; p < paragraphs.Length; p++) {
				if (forcedWidth <= 0) {
					lines.Add(paragraphs[p]);
					continue;
				}
				string[] words = paragraphs[p].Split(' ');
				string line = null;
				for (int i = 0; i < words.Length; i++) {
					string candidate = line == null ? words[i] : line + " " + words[i];
					if (line != null && measure(candidate) > forcedWidth) {
						lines.Add(line);
						line = words[i];
					} else {
						line = candidate;
					}
				}
				lines.Add(line == null ? string.Empty : line);
			}
			return lines;
		}

		/// <summary>
		/// Places one quad per glyph: line i has its top at (lines - i) * LineHeight, each glyph
		/// sits at its offset below the line top and the pen moves by its x-advance.
		/// </summary>
		private void layout()
		{
			glyphRects.Clear();
			glyphUVs.Clear();

			List<string> lines = buildLines();
			float lh = LineHeight;
			float maxWidth = 0f;
			Material fontMaterial = null;

			for (int i = 0; i < lines.Count; i++) {
				string line = lines[i];
				float top = (lines.Count - i) * lh;
				float pen = 0f;
				for (int c = 0; c < line.Length; c++) {
					SpriteData glyph = getGlyph(line[c]);
					if (glyph == null) {
						continue;
					}
					FrameData frame = glyph.Frames[0];
					if (fontMaterial == null) {
						fontMaterial = glyph.Mat;
					}
					if (frame.Frame.width > 0f && frame.Frame.height > 0f) {
						glyphRects.Add(new Rect(pen + frame.Offset.x, top - frame.Offset.y - frame.Frame.height, frame.Frame.width, frame.Frame.height));
						glyphUVs.Add(frame.UVs);
					}
					pen += frame.XAdvance;
				}
				if (pen > maxWidth) {
					maxWidth = pen;
				}
			}

			width = maxWidth;
			height = lines.Count * lh;
			if (fontMaterial != null) {
				material = fontMaterial;
				updateMaterial();
			}
			buildMesh();
		}

		protected override void buildMesh()
		{
			if (glyphRects == null) {
				return;
			}
			setQuads(glyphRects, glyphUVs);
		}

		protected override void releaseToPool()
		{
			Pools.TextField.Release(this);
		}
	}
}
