/*
 * Shows a fighter's name in capitals on a background bar sized to the text width, with the text 20
 * units in. The Left orientation mirrors the background and right-aligns the text 20 units from
 * the mirrored edge.
 */
using com.nordevo.fw.unity.view.display;
using UnityEngine;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.enums;

namespace com.nordevo.project.phonefight.view.ui.fights.infos.ui.elements
{
	public class NameBar : InfosBar
	{
		private string mobiName;

		private BackgroundBar bg;
		private TextField tfName;

		public NameBar (string mobiName)
		{
			this.mobiName = mobiName;
			init();
		}
		
		private void init ()
		{
			bg = new BackgroundBar("fight_bg_uibar_end", Color.white, new Vector2(MobiDisplay.Get(332f), MobiDisplay.Get(56f)));
			AddChild(bg);

			tfName = Pools.TextField.Create ("font_tekton_38");
			tfName.Text = mobiName.ToUpper();
			tfName.X = MobiDisplay.Get(20f);
			tfName.Y = (bg.Height-tfName.Height)*0.5f;
			tfName.ForcedZValue = -500;
			AddChild(tfName);
			// Set after the text exists, since the width comes from the measured text.
			bg.Width = tfName.Width;
		}

		public override Orientation Orientation {
			get {
				return orientation;
			}
			set {
				orientation = value;
				if (orientation == Orientation.Left) {
					bg.ScaleX = -1;
					bg.X = bg.Width;
					tfName.X = bg.Width - tfName.Width - MobiDisplay.Get(20);
				}
			}
		}

	}
}
