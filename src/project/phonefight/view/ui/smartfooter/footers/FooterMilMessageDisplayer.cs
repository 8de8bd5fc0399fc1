/*
 * Message strip: a fixed backdrop shape with a text field laid over it, using a 30-unit scaled
 * line height.
 */
using UnityEngine;



using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.utils;

using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;

namespace com.nordevo.project.phonefight.view.ui.smartfooter.footers
{
	public class FooterMilMessageDisplayer : Container
	{
		public MobiTextField txt;
		public Shape bg;

		public FooterMilMessageDisplayer () : base()
		{
			bg = Pools.Shape.Create("smartfooter_message_bg","smartfooter");
			AddChild (bg);


			txt = new MobiTextField ("font_tekton_38");
			txt.LineHeight = MobiDisplay.Get (30);
			AddChild (txt);
		}

		public void SetMessage (string message)
		{
			txt.Text = message;

			// The text hugs the backdrop's right side, inset 12 scaled units and centred
			// vertically plus 4. FooterMil relies on this placement when it slides only the text
			// width into view.
			UDisplay.align (txt, bg, DisplayAlign.Right);
			txt.X -= MobiDisplay.Get (12);

			UDisplay.alignV (txt, bg, DisplayAlign.Center).Y += MobiDisplay.Get (4);
		}

		override public void Destroy ()
		{
			bg.Destroy ();
			txt.Destroy ();

			base.Destroy ();
		}

	}
}
