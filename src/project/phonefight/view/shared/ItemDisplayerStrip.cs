/*
 * Builds a fixed-size coloured strip with a centred text label, plus a tween command that calls
 * DiscoverNow on an ItemDisplayer when it runs. The strip keeps its background shape and text
 * field, so Background and Text can recolour or relabel it later at the same w by h size.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.utils;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.shared
{
	public class ItemDisplayerStrip : Container
	{

		private Shape bg;
		private TextField tf;

		private float w = MobiDisplay.Get(136);
		private float h = MobiDisplay.Get(24);

		public ItemDisplayerStrip(string txt, Color c, string font)
		{
			bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(c),w,h);
			tf = Pools.TextField.Create(font);
			tf.Text = txt;

			AddChild(bg);
			AddChild(tf);

			// Centres the text on the background, then overrides its Y with a fixed scaled offset;
			// the Text setter repeats this so new text stays aligned.
			UDisplay.align(tf, bg, DisplayAlign.Center).Y = MobiDisplay.Get(4);
		}

		public Color Background
		{
			set
			{
				bg.InitWithColor(w,h,value);
			}
		}

		public string Text
		{
			set
			{
				tf.Text = value;
				UDisplay.align(tf, bg, DisplayAlign.Center).Y = MobiDisplay.Get(4);
			}
		}
    }

	public class ItemDisplayerDiscoverCommand : TweenCommand
	{
		private ItemDisplayer it;
		public ItemDisplayerDiscoverCommand(ItemDisplayer it){
			this.it = it;
		}

		/// <summary>
		/// Runs when the tween reaches this command; Dispose only drops the reference.
		/// </summary>
		public override void Execute(){
			it.DiscoverNow();
		}

		public override void Dispose(){
			it = null;
		}

	}
}
