/*
 * Builds the tutorial title tab: a grey-green bar sized to the title text, an end graphic joined
 * to its right edge, and the text on top.
 */
using com.nordevo.project.phonefight.view.components;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.enums;
using com.nordevo.fw.unity.view.display.materials;

namespace com.nordevo.project.phonefight.view.ui.luckybubble.panels
{
	public class TutoTitle : fw.unity.view.display.Container
	{
		private Shape bg;
		private Shape bgEnd;
		private fw.unity.view.display.TextField tf;
		
		public TutoTitle()
		{
			tf = fw.unity.collections.pools.Pools.TextField.Create("font_tekton_38");
			tf.X = utils.MobiDisplay.Get(20);
			tf.Text = utils.MobiString.GetString("txt_shared_wording", "LUCKY_BUBBLE_TUTO_TITLE");
			tf.ForcedZValue = -500;
			
			// The bar is 20 units wider than the text. With the text at X = 20, the text ends
			// flush with the bar's right edge.
			bg = fw.unity.collections.pools.Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.GREY_GREEN), tf.Width + utils.MobiDisplay.Get(20), utils.MobiDisplay.Get(59));
			AddChild(bg);
			
			bgEnd = fw.unity.collections.pools.Pools.Shape.Create("luckybubble_instructionsbg");
			// Starts the end graphic where the bar stops, so the tab reads as one shape.
			bgEnd.X = bg.Width;
			AddChild(bgEnd);
			
			// Centres the text vertically in the 59-unit bar. It is added last so it is drawn over
			// both shapes.
			fw.unity.utils.UDisplay.alignV(tf, bg, DisplayAlign.Center);
			AddChild(tf);
			
		}
		
		
		
	}
}
