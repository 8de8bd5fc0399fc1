/*
 * Draws a solid-coloured box of the given size with a text label on it; update changes only the
 * text and does not realign it.
 */
using UnityEngine;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.shared
{
	public class SimpleLabel : Container
	{

		public Shape bg;
		public MobiTextField label;

		public SimpleLabel( string txt, float w, float h, Color c )
		{
			bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(c), w, h);
			AddChild ( bg );

			label = new MobiTextField( "font_tekton_38", MobiTextField.MobiTextFieldAlign.Center );
			label.Text = txt;
			// Centring comes first, so the label keeps the centred Y plus 10 scaled units, while
			// the next line replaces its X with 8 scaled units from the left edge.
			UDisplay.align(label, bg, DisplayAlign.Center).Y += MobiDisplay.Get(10);
			label.X = MobiDisplay.Get( 8 );
			AddChild( label );
		}

		//redraw the label with new text
		public void update( string t )
		{
			label.Text = t;
		}
	}
}
