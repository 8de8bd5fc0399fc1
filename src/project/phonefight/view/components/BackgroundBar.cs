/*
 * A container that draws a coloured rectangle with an end sprite placed at its right edge. Setting
 * Width stretches the rectangle to the requested width plus padding of MobiDisplay.Get(20), and
 * moves the end piece so it follows. Reading Width returns the base container's measure.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.utils;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.components
{
	public class BackgroundBar : Container
	{
		private string endSpriteId;
		private Color color;
		private Vector2 size;

		private Shape bg;
		private Shape end;

		private float desiredWidth;


		public BackgroundBar( string endSpriteId, Color color, Vector2 size)
		{
			this.endSpriteId = endSpriteId;
			this.color = color;
			this.size = size;
			init();
		}

		private void init()
		{
			bg = Pools.Shape.Create( size.x, size.y, color);
			AddChild( bg);

			end = Pools.Shape.Create( endSpriteId);
			AddChild( end);

			// Places the end sprite right after the rectangle at its initial size.
			end.X = bg.Width;
		}

		private void onResize()
		{
			// Example: on a 640-wide screen, setting Width to 200 makes the rectangle 220 wide and
			// puts the end sprite at x 220.
			bg.Width = desiredWidth + MobiDisplay.Get( 20);
			end.X = bg.Width;
		}

		public Shape Bg { get { return bg; } }
		public Shape End { get { return end; } }

		public override float Width
		{
			get
			{
				// Returns the container's own width rather than the last value that was set.
				return base.Width;
			}
			set
			{
				desiredWidth = value;
				onResize();
			}
		}
	}
}
