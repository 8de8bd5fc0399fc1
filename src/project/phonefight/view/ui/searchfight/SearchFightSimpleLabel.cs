/*
 * Builds a solid-colour rectangle of the given size and colour, with a centred caption and a
 * separator shape placed at the rectangle's height. Calling update changes only the caption text
 * and leaves the layout as it is.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display.materials;
using UnityEngine;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.searchfight
{
	public class SearchFightSimpleLabel : Container
	{
		public Shape separator ;
		public Shape bg ;
		public MobiTextField label ;

		public SearchFightSimpleLabel(string txt, float w, float h, Color c) : base()
		{
			bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(c), w, h) ;
			AddChild(bg) ;

			label = new MobiTextField("font_tekton_38", MobiTextField.MobiTextFieldAlign.Center) ;
			label.Text = txt ;
			// Centres the caption on the background and then moves it a scaled 10 units on Y.
			UDisplay.align(label, bg, DisplayAlign.Center).Y += MobiDisplay.Get(10) ;
			// Setting X after the alignment replaces the horizontal centring with a fixed scaled 8
			// units, while the vertical result from the alignment stays.
			label.X = MobiDisplay.Get(8) ;
			AddChild(label) ;

			separator = Pools.Shape.Create("smartfooter_top_separator") ;
			// Puts the separator at a Y equal to the background's height, directly at its far
			// edge.
			separator.Y = bg.Height ;
			AddChild(separator) ;
		}

		public void update(string t)
		{
			label.Text = t ;
		}
	}
}
