/*
 * Simple footer that draws the default background and shows the footer's Label centred on it in a
 * pooled text field.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.@file;

using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.shop;
using com.nordevo.project.phonefight.view.components;

using com.nordevo.project.phonefight.model.footer;

namespace com.nordevo.project.phonefight.view.ui.smartfooter.footers
{
	public class FooterTest : Footer
	{
		protected TextField testTxt;

		protected DistantFileAvailablerStack distantImgLoader;

		protected Shape img;

		public FooterTest (FooterData data) : base(data)
		{
			AddChild (defaultBg);

			testTxt = Pools.TextField.Create ("font_tekton_25_blue");
			testTxt.Text = Label;
			// Centring uses defaultBg's bounds, so the label is placed relative to the background
			// built by the base constructor.
			UDisplay.align (testTxt, defaultBg, DisplayAlign.Center);

			AddChild (testTxt);
		}
	}
}
