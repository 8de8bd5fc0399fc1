/*
 * Button whose up and down states are solid rectangles of the stored width and height, redrawn
 * with colorUp or colorDown whenever the base Bt switches state. The three-argument constructor
 * uses a fully transparent up color, so that button shows only while pressed.
 */
using UnityEngine;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.project.phonefight.view.components
{
	public class BtColor : Bt
	{
		#region protected and private attributes
		
		protected Color colorUp;
		protected Color colorDown;

		protected float btWidth;
		protected float btHeight;

		#endregion	
		
		#region constructor and destructor

		public BtColor(float w, float h, Color color_down, Color color_up):base()
		{
			btWidth = w;
			btHeight = h;
			colorUp = color_up;
			colorDown = color_down;
			InitWithColor(w,h,colorUp);
		}
		
		public BtColor(float w, float h, Color color_down):this(w, h, color_down, new Color(0, 0, 0, 0))
		{
		}
		
		#endregion
		
		#region protected methods
		protected override void displayUp()
		{
			base.displayUp();
			InitWithColor(btWidth,btHeight,colorUp);
		}
		
		protected override void displayDown()
		{
			base.displayDown();
			InitWithColor(btWidth,btHeight,colorDown);
		}
		#endregion
	}
}
