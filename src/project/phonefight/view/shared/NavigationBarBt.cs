/*
 * Draws a back button whose graphic can face either way, with a text label inset by a margin from
 * the graphic's edge. Text and Orientation both call redraw, which re-adds both children and
 * mirrors the graphic by scale for the non-left case. GetDisplayPositionXZero returns the X shift
 * that leaves a strip as wide as the label plus two margins.
 */
using UnityEngine;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.notif;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.view.shared
{
	public class NavigationBarBt : Container
	{

		public MobiBt bt;
		public MobiTextField txt;

		private Orientation orientation;

		private float margin = MobiDisplay.Get(10);

		public NavigationBarBt()
		{
			bt = new MobiBt("shared_txtbt_back",true);
			txt = new MobiTextField("font_tekton_32_white");
			Text = MobiString.GetString("txt_shared_wording","WORD_BACK" );
			redraw();
		}

		public float GetDisplayWidth()
		{
			return txt.Width + margin*2;
		}

		public float GetDisplayPositionXZero()
		{
			if (orientation == Orientation.Left)
			{
				// E.g. label 60, margin 10 and button width 150 give a display width of 80, so
				// Left returns -70 and the other orientation returns 70.
				return GetDisplayWidth() - Width;
			}

			return Width - GetDisplayWidth();
		}

		public string Text
		{
			get{
				return txt.Text;
			}
			set{
				txt.Text = value;
				redraw();
			}
		}

		private void redraw()
		{
			AddChild (bt);
			AddChild (txt);

			if( orientation == Orientation.Left )
			{
				bt.ScaleX = 1;
				bt.X = 0;
				UDisplay.align( txt, bt, DisplayAlign.Right).X -= margin;
			}
			else
			{
				// ScaleX -1 flips the graphic about its origin, so X moves by its width to keep it
				// in the same box.
				bt.ScaleX = -1;
				bt.X = bt.Width;
				UDisplay.align( txt, bt, DisplayAlign.Left).X += margin;
			}
		}

		public void Activate(){
			bt.Activate ();
			Alpha = 1.0f;
		}
		
		public void Deactivate(){
			bt.Deactivate ();
			Alpha = 0.5f;
		}

		public Orientation Orientation
		{
			get
			{
				return orientation;
			}
			set
			{
				orientation = value;
				redraw();
			}
		}
	}
}
