/*
 * Builds an overlay that highlights a display object. It has an optional interactive cover
 * background and a focus icon placed beside the target. The target itself is moved into the
 * overlay, and the overlay adds itself to the main scene when it is constructed.
 */
using com.nordevo.project.phonefight.enums;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.view.components;

namespace com.nordevo.project.phonefight.view.shared
{
	public class FocusDisplayer : Container
	{
		public enum FocusAlign{Default=0,Top,Right,Left,Bottom,Center};

		public Shape bg;
		public Shape focus;

		public FocusDisplayer(DisplayObject d, FocusAlign align, bool cover)
		{
			if (cover)
			{
				bg = Pools.Shape.Create("shared_bg_cover");
				bg.Interactive = true;
				AddChild (bg);
			}

			focus = Pools.Shape.Create("shared_icon_intelligence");
			AddChild(focus);

			// realX and realY are read before AddChild moves d into this container, then reapplied
			// as its local X and Y, so d keeps the position those properties reported.
			float x = d.realX;
			float y = d.realY;
			AddChild(d);

			d.X = x;
			d.Y = y;

			switch(align){
				case FocusAlign.Top :
					UDisplay.juxt(focus, d, DisplayAlign.Top).Y += MobiDisplay.Get(10);
				break;
				
				case FocusAlign.Right :
					UDisplay.juxt(focus, d, DisplayAlign.Right).X += MobiDisplay.Get(10);
					focus.Rotation = -90;
				break;
				
				default :
					UDisplay.juxt(focus, d, DisplayAlign.Top).Y += MobiDisplay.Get(10);
				break;
			}


			MainScene.Scene.AddChild(this);
		}

	}

}
