/*
 * A sliding panel that shows one line of text over a background shape. Callers set Text and
 * OpendedX, then Open and Close tween the panel horizontally.
 */
using System;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.awakening
{
	public class AwakeningLoader : Container
	{
		private TextField txt;
		private Shape bg;
		
		public float OpendedX = 0;
		
		public AwakeningLoader()
		{
			bg = Pools.Shape.Create( "awakening_loading_pourcent_bg", "awakening" );
			txt = Pools.TextField.Create( "font_tekton_25" );
			txt.X = MobiDisplay.Get( 10 );
			txt.Y = MobiDisplay.Get( 8 );
			
			AddChild ( bg );
			AddChild ( txt );
		}
		
		public String Text {
			set {
                txt.Text = value;
            }
		}
		
		public void Open()
		{
			Tween.Create( this ).To ( 1, TweenParams.Create().PositionX(OpendedX) );
		}
		
		public void Close()
		{
			// Unlike the clock's Close, the off-screen target goes through MobiDisplay.Get, the
			// same conversion used for the text offsets.
			Tween.Create( this ).To ( 1, TweenParams.Create().PositionX(MobiDisplay.Get ( 1000) )  );
		}
	}
}
