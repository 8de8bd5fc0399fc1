/*
 * Builds a horizontal bar from a coloured middle and optional end sprites. The middle is a 1 by 1
 * coloured shape stretched to innerWidth by innerHeight. When a total width is set, draw derives
 * the middle width by subtracting the end sprites' widths. Setting InnerWidth instead clears the
 * total, so the given width is kept. Each setter redraws the whole bar.
 */
using System;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.shared
{
	public class ExpandableBar : Container
	{
		public enum ExpandableBarEndingSide
		{
			None,
			Left,
			Right,
			Both,
			BothInverted
		}

		public ExpandableBar()
			: this(UnityEngine.Color.white, 0, null, ExpandableBarEndingSide.None)
		{

		}

		public ExpandableBar(Color c)
			: this(c, 0, null, ExpandableBarEndingSide.None)
		{

		}

		public ExpandableBar(Color c, float gWidth)
			: this(c, gWidth, null, ExpandableBarEndingSide.None)
		{

		}

		/// <summary>
		/// Giving an ending sprite without a side defaults to a left ending.
		/// </summary>
		public ExpandableBar(Color c, float gWidth, String eId)
			: this(c, gWidth, eId, ExpandableBarEndingSide.Left)
		{
		
		}

		public ExpandableBar(Color c, float gWidth, String eId, ExpandableBarEndingSide eType)
		{
			innerColor = c;
			endingType = eType;
			endingSpriteId = eId;
			globalWidth = gWidth;

			left = Pools.Shape.Create();
			inner = Pools.Shape.Create();
			right = Pools.Shape.Create();
			
			redraw();
		}

		protected void redraw()
		{
			draw();
		}
		
		
		protected void draw()
		{
			// Without an ending sprite, only the middle is sized, from the stored width and
			// height.
			inner.InitWithColor(1, 1, innerColor);
			
			if (endingSpriteId != null)
			{
				switch (endingType)
				{
				case ExpandableBarEndingSide.None :
					inner.X = 0;
					break;
				// With a total width of 200 and a cap 20 wide, the middle is 180 wide and starts
				// at X 20. The middle's height follows the cap's height.
				case ExpandableBarEndingSide.Left :
					left.AssetId = endingSpriteId;
					
					inner.X = left.Width;
					if (globalWidth != 0)
					{
						innerWidth = globalWidth - left.Width;
					}
					innerHeight = left.Height;
					
					break;
				case ExpandableBarEndingSide.Right :
					right.AssetId = endingSpriteId;
					
					inner.X = 0;
					if (globalWidth != 0)
					{
						innerWidth = globalWidth - right.Width;
					}
					innerHeight = right.Height;
					
					right.X = innerWidth; 
					
					break;
				// The right cap is mirrored, so it extends leftward from its X. Its X is therefore
				// placed at its outer edge, one cap width past the end of the middle.
				case ExpandableBarEndingSide.Both :
					left.AssetId = endingSpriteId;
					right.AssetId = endingSpriteId;
					
					if (globalWidth != 0)
					{
						innerWidth = globalWidth - left.Width - right.Width;
					}
					innerHeight = left.Height;
					
					inner.X = left.Width;
					
					right.ScaleX = -1;
					right.X = inner.X + innerWidth + right.Width; 
					
					break;

				// Here the left cap is the mirrored one, placed with X at its own width, and the
				// right cap is drawn unmirrored right after the middle.
				case ExpandableBarEndingSide.BothInverted :
					left.AssetId = endingSpriteId;
					right.AssetId = endingSpriteId;
					
					if (globalWidth != 0)
					{
						innerWidth = globalWidth - left.Width - right.Width;
					}
					innerHeight = left.Height;
					
					inner.X = left.Width;
					
					left.ScaleX = -1;
					left.X = left.Width;

					right.X = inner.X + innerWidth; 
					
					break;
				}
				
			}
			inner.Scale = 1f;
			inner.Width = innerWidth;
			inner.Height = innerHeight;
			
			AddChild(left);
			AddChild(inner);
			AddChild(right);
		}
		
		public override void Destroy ()
		{
			left.Destroy();
			inner.Destroy();
			right.Destroy();
			
			base.Destroy();
		}

		/// <summary>
		/// Clears the total width, so draw keeps this value instead of deriving one.
		/// </summary>
		public float InnerWidth {
			get { return innerWidth; }
			set {
				globalWidth = 0;
				innerWidth = value;
				
				redraw();
			}
		}

		/// <summary>
		/// Clears the inner width so that draw derives it from the total. With no ending sprite, it
		/// stays 0.
		/// </summary>
		public float GlobalWidth {
			get { return globalWidth; }
			set {
				globalWidth = value;
				innerWidth = 0;
					
				redraw();
			}
		}

		public float InnerHeight {
			get { return innerHeight; }
			set {
				innerHeight = value;
				
				redraw();
			}
		}

		public Color InnerColor {
			get { return innerColor; }
			set {
				innerColor = value;
				draw();
			}
		}

		public String EndingSpriteId {
			get { return endingSpriteId; }
			set {
				endingSpriteId = value;
				draw();
			}
		}

		public Shape Left {
			get { return left; }
		}

		public Shape Inner {
			get { return inner; }
		}

		public Shape Right {
			get { return right; }
		}

		private Shape left, inner, right;
		
		private ExpandableBarEndingSide endingType;
		
		private Color innerColor;
		private ColorMaterial innerMaterial;

		private String endingSpriteId;

		private float innerWidth;
		private float globalWidth;
		private float innerHeight;
	}
}
